using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using EasyBill.Model.Instances;
using EasyBill.Model.Instances.Menu;
using EasyBill.Model.Menu;

namespace EasyBill.Model
{
    /// <summary>
    /// Holds the settings, the waiters and the catalogue read from the XML files in the
    /// program's folder, and the tables with their orders.
    /// </summary>
    public class DataManager
    {
        public const string APPL_NAME = "EasyBill";
        private const string DEMO_MARK = " DEMO";
        private const string APPLICATION_FILE = "Application.xml";
        private const string DATA_FILE = "Data.xml";
        /// <summary>
        /// How long the program runs in demo mode.
        /// </summary>
        private const int DEMO_MINUTES = 60;

        /// <summary>
        /// The program's settings, kept in Application.xml.
        /// </summary>
        public struct Application
        {
            public string ServerIp;
            public int ServerPort;
            public int NroPalmare;
            public int Cameriere;
            public int CodeComanda;
            public string License;
        }

        /// <summary>
        /// A waiter's code, the numbers that mark a spacer (Livello) and a cancelled line
        /// (Storno), and the offsets added to a variant's code for each modifier.
        /// </summary>
        public class WaiterConfiguration
        {
            public int Code;
            public int Livello;
            public int Storno;
            public int Cameriere_v_meno;
            public int Cameriere_v_molto;
            public int Cameriere_v_piu;
            public int Cameriere_v_poco;
        }

        /// <summary>
        /// The kinds of bill the till prints.
        /// </summary>
        public enum CONTO
        {
            Conto = 1,
            Preconto = 2
        }

        /// <summary>
        /// A menu item as the data file lists it: the menu, the article and its place in the menu.
        /// </summary>
        public class MenuItemRow
        {
            public int IdMenu;
            public int Article;
            public int Group;
            public int Level;
        }

        /// <summary>
        /// The contents of the data file.
        /// </summary>
        public class Catalog
        {
            public List<WaiterConfiguration> Waiters = new List<WaiterConfiguration>();
            public List<Room> Rooms = new List<Room>();
            public List<Table> Tables = new List<Table>();
            public List<Category> Categories = new List<Category>();
            public List<Article> Articles = new List<Article>();
            public List<Variant> Variants = new List<Variant>();
            public List<Message> Messages = new List<Message>();
            public List<MenuA> Menus = new List<MenuA>();
            public List<MenuItemRow> MenuItems = new List<MenuItemRow>();
        }

        private static DataManager instance = null;

        private Application application;
        private Dictionary<int, WaiterConfiguration> byCodeWaiterMap = new Dictionary<int, WaiterConfiguration>();
        private Dictionary<int, Room> rooms = new Dictionary<int, Room>();
        private Dictionary<int, Table> tables = new Dictionary<int, Table>();
        private List<Category> categories = new List<Category>();
        private Dictionary<int, Article> articles = new Dictionary<int, Article>();
        private List<Variant> variants = new List<Variant>();
        private List<Message> messages = new List<Message>();
        private List<MenuA> menus = new List<MenuA>();
        private System.Windows.Forms.Timer demoTimer;
        private bool demo;

        private DataManager()
        {
        }

        public static DataManager GetInstance()
        {
            if (instance == null)
            {
                instance = new DataManager();
                instance.Load();
            }
            return instance;
        }

        #region loading

        private static T Read<T>(string path)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            using (StreamReader reader = new StreamReader(path))
            {
                return (T)serializer.Deserialize(reader);
            }
        }

        /// <summary>
        /// Writes the object as XML, by its own type, to the file.
        /// </summary>
        internal static void Write(string path, object data)
        {
            XmlSerializer serializer = new XmlSerializer(data.GetType());
            using (StreamWriter writer = new StreamWriter(path))
            {
                serializer.Serialize(writer, data);
            }
        }

        private void Load()
        {
            string appPath = GetXMLPath(APPLICATION_FILE);
            if (File.Exists(appPath))
                application = Read<Application>(appPath);

            string dataPath = GetXMLPath(DATA_FILE);
            Catalog catalog = File.Exists(dataPath) ? Read<Catalog>(dataPath) : new Catalog();

            foreach (WaiterConfiguration waiter in catalog.Waiters)
                byCodeWaiterMap[waiter.Code] = waiter;
            foreach (Room room in catalog.Rooms)
                rooms[room.Code] = room;
            foreach (Table table in catalog.Tables)
            {
                if (table.Room != null && rooms.ContainsKey(table.Room.Code))
                    table.Room = rooms[table.Room.Code];
                tables[table.Code] = table;
            }

            categories = catalog.Categories;
            categories.Sort(delegate(Category a, Category b) { return a.Index.CompareTo(b.Index); });
            Dictionary<int, Category> byCode = new Dictionary<int, Category>();
            foreach (Category category in categories)
                byCode[category.Code] = category;
            foreach (Article article in catalog.Articles)
            {
                articles[article.Code] = article;
                if (byCode.ContainsKey(article.Category))
                    byCode[article.Category].AddArticle(article);
            }

            variants = catalog.Variants;
            messages = catalog.Messages;
            menus = catalog.Menus;
            foreach (MenuItemRow row in catalog.MenuItems)
            {
                MenuA menu = GetMenu(row.IdMenu);
                if (menu == null || !articles.ContainsKey(row.Article))
                    continue;
                MenuItem item = new MenuItem(articles[row.Article]);
                item.IdMenu = row.IdMenu;
                item.Group = row.Group;
                item.Level = row.Level;
                menu.Items.Add(item);
            }

            foreach (Table table in tables.Values)
                LoadTableFile(table);
        }

        /// <summary>
        /// Takes the lines of a table's saved file, if any; the menu items get back the article of
        /// their own line, which the file does not hold.
        /// </summary>
        private void LoadTableFile(Table table)
        {
            string path = table.GetXMLPath();
            if (!File.Exists(path))
                return;
            Table saved = Read<Table>(path);
            foreach (ArticleInstance line in saved.UserSelectedList)
            {
                if (line.MenuItemInstance != null && line.MenuItemInstance.Item != null)
                    line.MenuItemInstance.Item.Article = line.Article;
            }
            table.UserSelectedList = saved.UserSelectedList;
        }

        #endregion

        public string GetXMLPath(string name)
        {
            string folder = Path.GetDirectoryName(typeof(DataManager).Assembly.Location);
            return Path.Combine(folder, name);
        }

        public Application GetApplication()
        {
            return application;
        }

        public void SetApplication(Application application)
        {
            this.application = application;
        }

        public void SaveApplicationConf()
        {
            Write(GetXMLPath(APPLICATION_FILE), application);
        }

        /// <summary>
        /// Writes the order number into the settings file and leaves the rest of the file as it is.
        /// </summary>
        public void SaveCodeComanda()
        {
            string path = GetXMLPath(APPLICATION_FILE);
            Application saved = File.Exists(path) ? Read<Application>(path) : application;
            saved.CodeComanda = application.CodeComanda;
            Write(path, saved);
        }

        public void IncreaseCodComanda()
        {
            application.CodeComanda++;
        }

        public Dictionary<int, WaiterConfiguration> ByCodeWaiterMap
        {
            get { return byCodeWaiterMap; }
        }

        /// <summary>
        /// The configuration of the waiter logged in; a waiter with no configuration gets zeros.
        /// </summary>
        public WaiterConfiguration GetCurrentWaiterConf()
        {
            WaiterConfiguration conf;
            if (byCodeWaiterMap.TryGetValue(application.Cameriere, out conf))
                return conf;
            return new WaiterConfiguration();
        }

        public Dictionary<int, Room> Rooms
        {
            get { return rooms; }
        }

        public Dictionary<int, Table> Tables
        {
            get { return tables; }
        }

        /// <summary>
        /// The categories in the order of their Index.
        /// </summary>
        public List<Category> Categories
        {
            get { return categories; }
        }

        public Dictionary<int, Article> Articles
        {
            get { return articles; }
        }

        public List<Variant> Variants
        {
            get { return variants; }
        }

        public List<Message> Messages
        {
            get { return messages; }
        }

        public List<MenuA> Menus
        {
            get { return menus; }
        }

        public MenuA GetMenu(int id)
        {
            foreach (MenuA menu in menus)
            {
                if (menu.Id == id)
                    return menu;
            }
            return null;
        }

        #region tables

        public void UpdateTableStatus(int code, string state)
        {
            Table table;
            if (tables.TryGetValue(code, out table))
                table.State = state;
        }

        public void UpdateTable(Table table)
        {
            tables[table.Code] = table;
        }

        /// <summary>
        /// Replaces the table's sent lines with those the server holds, decoded from the fields
        /// SendOrder writes, and keeps the unsent ones after them. The server does not say which
        /// waiter sent a line, so each field is read with the numbers of the waiter it matches,
        /// the logged-in waiter first.
        /// </summary>
        public Table UpdateTableServer(Table table, string[] fields)
        {
            List<WaiterConfiguration> confs = new List<WaiterConfiguration>(byCodeWaiterMap.Values);
            confs.Insert(0, GetCurrentWaiterConf());
            List<ArticleInstance> lines = new List<ArticleInstance>();
            ArticleInstance line = null;

            // fields[0] is "T" and the table
            for (int i = 1; i < fields.Length; i++)
            {
                string field = fields[i];
                if (field.Length == 0)
                    continue;
                char prefix = field[0];
                string value = field.Substring(1);

                if (char.IsDigit(prefix))
                {
                    int number = Convert.ToInt32(field);
                    WaiterConfiguration conf = confs.Find(delegate(WaiterConfiguration c) { return c.Livello == number || c.Storno == number; });
                    if (conf == null)
                        continue;
                    if (number == conf.Livello)
                    {
                        line = new ArticleInstance();
                        line.IsSpacer = true;
                        lines.Add(line);
                    }
                    else if (line != null)
                    {
                        line.Storno = true;
                    }
                }
                else if (field.StartsWith(ArticleInstance.SERVER_PREFIX))
                {
                    string[] parts = value.Split('+');
                    Article article;
                    if (!articles.TryGetValue(Convert.ToInt32(parts[0]), out article))
                    {
                        line = null;
                        continue;
                    }
                    line = new ArticleInstance(article);
                    if (parts.Length > 1)
                        line.Count = Convert.ToInt32(parts[1]);
                    lines.Add(line);
                }
                else if (line == null || line.IsSpacer)
                {
                    continue;
                }
                else if (field.StartsWith(VariantInstance.SERVER_PREFIX))
                {
                    VariantInstance variant = DecodeVariant(Convert.ToInt32(value), confs);
                    if (variant != null)
                        line.SelVariants.Add(variant);
                }
                else if (field.StartsWith(MessageInstance.SERVER_PREFIX))
                {
                    int code = Convert.ToInt32(value);
                    Message message = messages.Find(delegate(Message m) { return m.Code == code; });
                    if (message != null)
                        line.SelMessages.Add(new MessageInstance(message));
                }
                else if (field.StartsWith(MenuInstance.SERVER_PREFIX))
                {
                    MenuA menu = GetMenu(Convert.ToInt32(value));
                    if (menu == null)
                        continue;
                    MenuItem item = menu.Items.Find(delegate(MenuItem mi) { return mi.Article.Code == line.Article.Code; });
                    if (item == null)
                    {
                        item = new MenuItem(line.Article);
                        item.IdMenu = menu.Id;
                    }
                    line.MenuItemInstance = new MenuItemInstance(item);
                    line.MenuItemInstance.Parent = new MenuInstance(menu);
                }
            }

            foreach (ArticleInstance sent in lines)
                sent.Exported = true;

            table.CleanExportedList();
            table.UserSelectedList.InsertRange(0, lines);
            return table;
        }

        /// <summary>
        /// The inverse of VariantInstance.GetServerCode: takes off the offset of the first waiter
        /// that makes the code a known variant, that waiter's largest first, and sets that
        /// offset's modifier; a code that is a variant as it is, with no waiter's offset, gets no
        /// modifier.
        /// </summary>
        private VariantInstance DecodeVariant(int code, List<WaiterConfiguration> confs)
        {
            VariantInstance best = null;
            int bestOffset = -1;
            foreach (WaiterConfiguration conf in confs)
            {
                int[] offsets = { 0, conf.Cameriere_v_meno, conf.Cameriere_v_molto, conf.Cameriere_v_piu, conf.Cameriere_v_poco };
                string[] modifiers = { null, VariantInstance.SENZA, VariantInstance.MOLTO, VariantInstance.CON, VariantInstance.POCO };
                for (int i = 0; i < offsets.Length; i++)
                {
                    int variantCode = code - offsets[i];
                    Variant variant = variants.Find(delegate(Variant v) { return v.Code == variantCode; });
                    if (variant != null && offsets[i] > bestOffset)
                    {
                        best = new VariantInstance(variant);
                        best.Modifier = modifiers[i];
                        bestOffset = offsets[i];
                    }
                }
                if (bestOffset > 0)
                    break;
            }
            return best;
        }

        public void SaveTablesState()
        {
            foreach (Table table in tables.Values)
                BaseData.Serialize(table);
        }

        public void CleanAll()
        {
            foreach (Table table in tables.Values)
                table.CleanAll();
        }

        #endregion

        #region demo

        public void StartDemoTimer()
        {
            demo = true;
            demoTimer = new System.Windows.Forms.Timer();
            demoTimer.Interval = DEMO_MINUTES * 60 * 1000;
            demoTimer.Tick += new EventHandler(DemoTimer_Tick);
            demoTimer.Start();
        }

        /// <summary>
        /// The demo is over: the local data files are deleted and the program ends.
        /// </summary>
        private void DemoTimer_Tick(object sender, EventArgs e)
        {
            demoTimer.Stop();
            EasyBill.Forms.Utils.Messages.ShowInfo(EasyBill.Forms.Utils.Messages.DEMO_END);
            foreach (Table table in tables.Values)
                File.Delete(table.GetXMLPath());
            File.Delete(GetXMLPath(APPLICATION_FILE));
            File.Delete(GetXMLPath(DATA_FILE));
            EasyBill.Forms.Keyboard.HookKeys.GetInstance().Stop();
            System.Windows.Forms.Application.Exit();
        }

        public string GetApplName()
        {
            return demo ? APPL_NAME + DEMO_MARK : APPL_NAME;
        }

        #endregion
    }
}
