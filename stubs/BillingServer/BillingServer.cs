// Stand-in for the billing program on the till PC, which the handheld talks to over TCP.
// It keeps the tables' states and the order lines it was sent, read at start from
// billing.txt, and answers every request of RemoteService from that state.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace EasyBill.Stubs
{
    public class BillingServer
    {
        private class TableState
        {
            public string State = "L";
            public List<string> Lines = new List<string>();
            public bool Freed;
            public bool Parked;
        }

        /// <summary>
        /// What one connection has asked and waits to be confirmed.
        /// </summary>
        private class Session
        {
            public string Pending;
            public List<int> Tables = new List<int>();
            public List<string> Fields = new List<string>();
            public int Type;
            public int Sum = -1;
        }

        private readonly Dictionary<int, TableState> tables = new Dictionary<int, TableState>();
        private readonly Dictionary<int, decimal> prices = new Dictionary<int, decimal>();
        private readonly List<int> stornoNumbers = new List<int>();
        private readonly object sync = new object();
        private TcpListener listener;

        public BillingServer(string dataFile)
        {
            foreach (string row in File.ReadAllLines(dataFile))
            {
                string[] words = row.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length < 2 || words[0].StartsWith("#"))
                    continue;
                int code = int.Parse(words[1]);
                switch (words[0])
                {
                    case "table":
                        tables[code] = new TableState();
                        tables[code].State = words[2];
                        break;
                    case "price":
                        prices[code] = decimal.Parse(words[2].Replace(',', '.'), CultureInfo.InvariantCulture);
                        break;
                    case "storno":
                        stornoNumbers.Add(code);
                        break;
                    case "parked":
                        tables[code].Parked = true;
                        break;
                }
            }
        }

        public int Port { get; private set; }

        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 4900;
            string data = args.Length > 1 ? args[1]
                : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "billing.txt");
            BillingServer server = new BillingServer(data);
            server.Start(port);
            Console.WriteLine("Billing stand-in listening on 127.0.0.1:" + server.Port);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// Listens on the loopback address; port 0 takes a free one, which Port then tells.
        /// </summary>
        public void Start(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            Thread accept = new Thread(Accept);
            accept.IsBackground = true;
            accept.Start();
        }

        public void Stop()
        {
            listener.Stop();
        }

        private void Accept()
        {
            try
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    Thread serve = new Thread(delegate() { Serve(client); });
                    serve.IsBackground = true;
                    serve.Start();
                }
            }
            catch (SocketException)
            {
                // stopped
            }
            catch (ObjectDisposedException)
            {
            }
        }

        private void Serve(TcpClient client)
        {
            Session session = new Session();
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                byte[] buffer = new byte[65536];
                try
                {
                    while (true)
                    {
                        StringBuilder request = new StringBuilder();
                        do
                        {
                            int read = stream.Read(buffer, 0, buffer.Length);
                            if (read == 0)
                                return;
                            request.Append(Encoding.ASCII.GetString(buffer, 0, read));
                        }
                        while (stream.DataAvailable);

                        string text = request.ToString();
                        Console.WriteLine(text);
                        byte[] reply = Encoding.ASCII.GetBytes(Answer(session, text));
                        stream.Write(reply, 0, reply.Length);
                        if (text == "CLOSE")
                            return;
                    }
                }
                catch (IOException)
                {
                }
            }
        }

        private static int AsciiSum(string s)
        {
            int sum = 0;
            foreach (char c in s)
                sum += c;
            return sum;
        }

        /// <summary>
        /// The table of a code as the handheld writes it ("12", "012" or "T012"); null when unknown.
        /// </summary>
        private TableState Find(string code, out int number)
        {
            number = -1;
            code = code.TrimStart('T');
            if (!int.TryParse(code, out number) || !tables.ContainsKey(number))
                return null;
            return tables[number];
        }

        private string Answer(Session session, string request)
        {
            lock (sync)
            {
                if (request.StartsWith("USER") || request == "CLOSE")
                    return "OK";
                if (request == "DATA::REFRESHTAVTAVOLI")
                {
                    StringBuilder reply = new StringBuilder("S");
                    foreach (KeyValuePair<int, TableState> table in tables)
                        reply.Append(table.Key).Append(table.Value.State).Append('|');
                    return reply.ToString();
                }
                if (request == "DATA::UNIONETAVOLIOK" || request == "DATA::DIVISIONETAVOLIOK")
                    return Confirm(session, request == "DATA::UNIONETAVOLIOK" ? "UNION" : "DIVISION");
                if (request.StartsWith("DATA::UNIONETAVOLI"))
                    return AskTables(session, "UNION", request.Substring("DATA::UNIONETAVOLI".Length));
                if (request.StartsWith("DATA::DIVISIONETAVOLI"))
                    return AskTables(session, "DIVISION", request.Substring("DATA::DIVISIONETAVOLI".Length));
                if (request.StartsWith("DATA::RECEIVE"))
                    return Receive(session, request.Substring("DATA::RECEIVE".Length));
                if (request == "DATA::SENDOK")
                    return Confirm(session, "SEND");
                if (request.StartsWith("DATA::SEND"))
                    return Send(session, request.Substring("DATA::SEND".Length));
                if (request == "DATA::RICHIESTACONTOOK")
                    return Confirm(session, "BILL");
                if (request.StartsWith("DATA::RICHIESTACONTO"))
                    return AskBill(session, request.Substring("DATA::RICHIESTACONTO".Length));
                if (request.StartsWith("DATA::CONTO"))
                    return Total(request.Substring("DATA::CONTO".Length));
                if (request == "DATA::LIBERATAVOLOOK")
                    return Confirm(session, "FREE");
                if (request.StartsWith("DATA::LIBERATAVOLO"))
                {
                    int number;
                    if (Find(request.Substring("DATA::LIBERATAVOLO".Length), out number) == null)
                        return "ERRORE";
                    session.Pending = "FREE";
                    session.Tables = new List<int> { number };
                    return "OK";
                }
                return "ERRORE";
            }
        }

        private string AskTables(Session session, string operation, string payload)
        {
            List<int> numbers = new List<int>();
            foreach (string code in payload.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int number;
                if (Find(code, out number) == null)
                    return "ERRORE";
                numbers.Add(number);
            }
            session.Pending = operation;
            session.Tables = numbers;
            return AsciiSum(payload).ToString();
        }

        /// <summary>
        /// Carries out what the session asked, when it is what the confirmation names.
        /// </summary>
        private string Confirm(Session session, string operation)
        {
            if (session.Pending != operation)
                return "ERRORE";
            session.Pending = null;
            switch (operation)
            {
                case "UNION":
                    for (int i = 1; i < session.Tables.Count; i++)
                        tables[session.Tables[i]].State = "U";
                    break;
                case "DIVISION":
                    foreach (int number in session.Tables)
                        tables[number].State = "L";
                    break;
                case "SEND":
                    TableState sent = tables[session.Tables[0]];
                    sent.Lines.AddRange(session.Fields);
                    sent.State = "O";
                    sent.Freed = false;
                    break;
                case "BILL":
                    if (session.Type == 1)
                        tables[session.Tables[0]].State = "P";
                    break;
                case "FREE":
                    TableState freed = tables[session.Tables[0]];
                    freed.State = "L";
                    freed.Lines.Clear();
                    freed.Freed = true;
                    break;
            }
            return "FINE";
        }

        /// <summary>
        /// "handheld|table+order" sends the lines held for the table; a number alone is the
        /// checksum of that reply.
        /// </summary>
        private string Receive(Session session, string payload)
        {
            string[] parts = payload.Split('|');
            if (parts.Length == 1)
            {
                int sum;
                bool match = int.TryParse(payload, out sum) && sum == session.Sum;
                session.Sum = -1;
                return match ? "OK" : "ERRORE";
            }

            string code = parts[1].Split('+')[0];
            int number;
            TableState table = Find(code, out number);
            if (table == null)
                return "ERRORE";
            if (table.Freed)
            {
                table.Freed = false;
                return "TCHIUDERE";
            }
            if (table.Lines.Count == 0)
                return "N";

            StringBuilder reply = new StringBuilder("T" + code + "|");
            foreach (string field in table.Lines)
                reply.Append(field).Append('|');
            session.Sum = AsciiSum(reply.ToString());
            return reply.ToString();
        }

        /// <summary>
        /// "T&lt;handheld&gt;&lt;waiter&gt;&lt;order&gt;|&lt;waiter&gt;|T&lt;table&gt;|fields..."
        /// </summary>
        private string Send(Session session, string payload)
        {
            string[] parts = payload.Split('|');
            int number;
            TableState table = parts.Length > 2 ? Find(parts[2], out number) : Find("", out number);
            if (table == null)
                return "ERRORE";
            if (table.Parked)
                return "PARCHEGGIO";
            session.Pending = "SEND";
            session.Tables = new List<int> { number };
            session.Fields = new List<string>();
            for (int i = 3; i < parts.Length; i++)
            {
                if (parts[i].Length > 0)
                    session.Fields.Add(parts[i]);
            }
            return "OK";
        }

        /// <summary>
        /// "table-type>waiter", echoed back to be confirmed.
        /// </summary>
        private string AskBill(Session session, string payload)
        {
            int dash = payload.IndexOf('-');
            int arrow = payload.IndexOf('>');
            int number;
            if (dash < 0 || arrow < dash || Find(payload.Substring(0, dash), out number) == null)
                return "ERRORE";
            session.Pending = "BILL";
            session.Tables = new List<int> { number };
            session.Type = int.Parse(payload.Substring(dash + 1, arrow - dash - 1));
            return payload;
        }

        /// <summary>
        /// The table's total: count times price of every article line, storno lines taken off.
        /// </summary>
        private string Total(string code)
        {
            int number;
            TableState table = Find(code, out number);
            if (table == null)
                return "ERRORE";

            decimal total = 0;
            decimal line = 0;
            bool storno = false;
            foreach (string field in table.Lines)
            {
                int value;
                if (field.StartsWith("A"))
                {
                    total += storno ? -line : line;
                    string[] article = field.Substring(1).Split('+');
                    decimal price;
                    prices.TryGetValue(int.Parse(article[0]), out price);
                    line = price * (article.Length > 1 ? int.Parse(article[1]) : 1);
                    storno = false;
                }
                else if (int.TryParse(field, out value) && stornoNumbers.Contains(value))
                {
                    storno = true;
                }
            }
            total += storno ? -line : line;
            return total.ToString("0.00", CultureInfo.InvariantCulture).Replace('.', ',');
        }
    }
}
