/*
 * Client side of a text request/reply protocol with the order server. It refreshes table statuses,
 * joins and splits tables, opens a table, sends orders, requests or reads bills and frees tables.
 * A single instance, created on the first GetInstance call, owns one SocketClient built from the
 * configured server address and port. A typical operation calls Connect, which opens the socket
 * and announces the device, then sends one or two "DATA::" requests and matches each reply against
 * the reply constants. Close runs in a finally block on every exit path, including early returns,
 * and each operation catches every exception and turns it into a false or unchanged result.
 */
using System;
using System.Collections.Generic;
using EasyBill.Comunication.Socket;
using EasyBill.Model;
using EasyBill.Model.Instances;
using EasyBill.Model.Instances.Menu;
using System.IO;
using EasyBill.Model.Menu;

namespace EasyBill.Comunication
{
    class RemoteService
    {
        /// <summary>
        /// Reply tokens and control words of the protocol. Replies are compared with string Equals,
        /// so a reply must match exactly, including case and with no extra characters.
        /// </summary>
        public const string END = "FINE";
        public const string OK = "OK";
        public const string ERROR = "ERRORE";
        /// <summary>
        /// TableOpen, TableBill, TableFree and SendOrder's second reply treat this reply as
        /// success. TableOpen first clears the table's exported list.
        /// </summary>
        public const string CHIUDERE = "TCHIUDERE";
        public const string CLOSE = "CLOSE";
        /// <summary>
        /// When the server sends this reply, SendOrder shows Messages.PARKED to the user and
        /// reports failure.
        /// </summary>
        public const string PARKED = "PARCHEGGIO";

        /// <summary>
        /// Set by the first GetInstance call and reused afterwards, so every caller shares the same
        /// socket.
        /// </summary>
        private static RemoteService service = null;
        private SocketClient socket = null;

        private string deviceName = System.Net.Dns.GetHostName();
        private string serverAddress = "";
        /// <summary>
        /// Initial values only: the constructor replaces the address and port with the configured
        /// ones.
        /// </summary>
        private int serverPort = 4900;

        /// <summary>
        /// Reads the server address and port once. Later changes to the configuration do not reach
        /// the socket, although RefreshTables rereads ServerIp to decide whether to contact the
        /// server at all.
        /// </summary>
        private RemoteService()
        {
            serverAddress = DataManager.GetInstance().GetApplication().ServerIp;
            serverPort = DataManager.GetInstance().GetApplication().ServerPort;
            socket = new SocketClient(serverAddress, serverPort);
        }

        public static RemoteService GetInstance()
        {
            if (service == null)
            {
                service = new RemoteService();
            }
            return service;
        }
        /// <summary>
        /// Apertura della connessione
        /// </summary>
        /// <returns></returns>
        public bool Connect()
        {
            // When the socket cannot be opened, the user sees the timeout dialog here, so callers
            // only need to return false.
            if (!socket.Open()) 
            {
                Forms.Utils.Messages.ShowError(Forms.Utils.Messages.TIMEOUT_ERROR);
                return false;
            }
            else 
            {
                // The first message of each session names the device: a host named "PDA1" sends
                // "USERPDA1". Connect returns true only if this send reports no error.
                string message = "USER" + System.Net.Dns.GetHostName();
                return !socket.Send(message).Error;
            }
        }

        /// <summary>
        /// Chiusura della connessione
        /// </summary>
        /// <returns></returns>
        public bool Close()
        {
            String message = CLOSE;
            // CLOSE is sent before the socket is shut. The result is true only when both the close
            // and this send succeed.
            SocketClient.OutputMessage outputMessage = socket.Send(message);

            if (!socket.Close())
            {
                return false;
            }
            else
            {
                return !outputMessage.Error;
            }
        }

        /// <summary>
        /// Aggiorna lo status dei tavoli
        /// </summary>
        /// <returns></returns>
        public bool RefreshTables()
        {
            try
            {
                // With no server IP configured, the method reports success without any network
                // traffic. The finally block still calls Close.
                if (DataManager.GetInstance().GetApplication().ServerIp == null || DataManager.GetInstance().GetApplication().ServerIp.Length == 0)
                    return true;

                if (!this.Connect())
                {
                    return false;
                }

                String message = "DATA::REFRESHTAVTAVOLI";
                SocketClient.OutputMessage outputMessage = socket.Send(message);

                if (outputMessage.Error)
                {
                    return false;
                }

                // Drops the first character of the reply, then splits the rest into one entry per
                // table.
                string messageStatus = outputMessage.Message.Substring(1);
                string[] tableStatuses = messageStatus.Split('|');

                foreach (String tableStatus in tableStatuses)
                {
                    String desc = "";
                    String tableCode = "";
                    // Each character is classified by trying to parse it. Digits are appended to
                    // the table code; any other character replaces the status, upper-cased, so the
                    // last non-digit wins. For example, "a12b" gives table 12 with status "B".
                    foreach (char c in tableStatus)
                    {
                        try
                        {
                            int.Parse(c.ToString());
                            tableCode += c;
                        }
                        catch (Exception)
                        {
                            desc = c.ToString().ToUpper();
                        }
                    }

                    // Entries without digits, such as the empty piece after a trailing '|', are
                    // skipped. A code too large for int throws and ends the refresh with false,
                    // leaving later tables unchanged.
                    if (tableCode.Length > 0)
                        DataManager.GetInstance().UpdateTableStatus(Convert.ToInt32(tableCode), desc);
                }
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                this.Close();
            }
            return true;
        }

        /// <summary>
        /// Sends the codes of the tables to join. The server answers ERROR, FINE, or the
        /// character-code sum of what it received. UNIONETAVOLIOK is sent only when that sum
        /// matches; otherwise the join fails.
        /// </summary>
        public bool TableUnion(List<Forms.Buttons.TableButton> tables)
        {
            try
            {
                if (!this.Connect())
                {
                    return false;
                }
                String message = "DATA::UNIONETAVOLI";
                string cods = "";
                // The null check comes after Connect, so a null list still opens and closes a
                // session.
                if (tables == null)
                {
                    return false;
                }

                foreach (Forms.Buttons.TableButton tb in tables)
                {
                    Table table = tb.Table;
                    // Each code is followed by '|' and the result is appended directly after the
                    // command: tables 3 and 5 give "3|5|".
                    cods += table.Code.ToString() + '|';
                }
                message = message + cods;
                SocketClient.OutputMessage outputMessage = socket.Send(message);

                //COMUNICATION ERROR
                if (outputMessage.Error)
                {
                    return false;
                }

                //SERVICE ERROR
                if (outputMessage.Message.Equals(ERROR))
                {
                    return false;
                }

                //SERVICE END
                if (outputMessage.Message.Equals(END))
                {
                    return true;
                }

                //VERIFY TRANSMISSION
                int ascii = Convert.ToInt32(outputMessage.Message);
                // A non-numeric reply has already thrown in the conversion above and is caught as
                // failure. The expected sum covers only the codes: for "3|5|" it is 51+124+53+124
                // = 352.
                if (ascii == getAsciiCount(cods))
                {
                    outputMessage = socket.Send("DATA::UNIONETAVOLIOK");
                }
                else
                {
                    return false;
                }

                // At this stage only ERRORE fails. Any other reply to the confirmation, FINE
                // included, counts as success.
                if (outputMessage.Message.Equals(ERROR))
                {
                    return false;
                }

            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                this.Close();
            }
            return true;
        }

        /// <summary>
        /// Same exchange as TableUnion, using the DIVISIONETAVOLI commands. Codes are joined with
        /// '|', the numeric reply is checked against their character-code sum, and then
        /// DIVISIONETAVOLIOK is sent.
        /// </summary>
        public bool TableDivision(List<Forms.Buttons.TableButton> tables)
        {
            try
            {
                if (!this.Connect())
                {
                    return false;
                }
                String message = "DATA::DIVISIONETAVOLI";
                string cods = "";
                if (tables == null)
                {
                    return false;
                }

                foreach (Forms.Buttons.TableButton tb in tables)
                {
                    Table table = tb.Table;
                    cods += table.Code.ToString() + '|';
                }
                message = message + cods;
                SocketClient.OutputMessage outputMessage = socket.Send(message);

                //COMUNICATION ERROR
                if (outputMessage.Error)
                {
                    return false;
                }

                //SERVICE ERROR
                if (outputMessage.Message.Equals(ERROR))
                {
                    return false;
                }

                //SERVICE END
                if (outputMessage.Message.Equals(END))
                {
                    return true;
                }

                //VERIFY TRANSMISSION
                int ascii = Convert.ToInt32(outputMessage.Message);
                if (ascii == getAsciiCount(cods))
                {
                    outputMessage = socket.Send("DATA::DIVISIONETAVOLIOK");
                }
                else
                {
                    return false;
                }

                if (outputMessage.Message.Equals(ERROR))
                {
                    return false;
                }

            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                this.Close();
            }
            return true;
        }
        /// <summary>
        /// Apertura di un tavolo: carica articoli, varianti e menubasics
        /// </summary>
        /// <param name="table"></param>
        /// <returns></returns>
        public bool TableOpen(Table table)
        {
            try
            {
                if (!this.Connect())
                {
                    return false;
                }

                if (table == null)
                {
                    return false;
                }

                // The request carries the handheld number, '|', the table's server code, '+', and
                // the current order code, with no separator between the command and the handheld
                // number.
                String message = "DATA::RECEIVE" + DataManager.GetInstance().GetApplication().NroPalmare + '|' + table.GetServerCode() 
                    + "+" + DataManager.GetInstance().GetApplication().CodeComanda;
                SocketClient.OutputMessage outputMessage = socket.Send(message);
                Log(message);
                //COMUNICATION ERROR
                if (outputMessage.Error)
                {
                    return false;
                }

                //SERVICE ERROR
                if (outputMessage.Message.Equals(ERROR))
                {
                    return false;
                }

                //SERVICE END
                if (outputMessage.Message.Equals(END))
                {
                    return true;
                }

                // TCHIUDERE clears the table's exported list and ends in success.
                if (outputMessage.Message.Equals(CHIUDERE))
                {
                    table.CleanExportedList();
                    return true;
                }

                // "N" means there is nothing to apply. A reply starting with "T" is split on '|',
                // passed to DataManager.UpdateTableServer and acknowledged. Any other reply skips
                // the acknowledgement and, as it is not ERRORE, ends in success.
                if (!outputMessage.Message.Equals("N"))
                {
                    if (outputMessage.Message.StartsWith("T"))
                    {
                        string[] articlesList = outputMessage.Message.Split('|');
                        Table newTable = DataManager.GetInstance().UpdateTableServer(table, articlesList);
                        if (newTable != null)
                            table = newTable;
                        // The acknowledgement carries the character-code sum of the whole reply,
                        // leading 'T' and separators included: "T1|2" gives 84+49+124+50 = 307,
                        // sent as "DATA::RECEIVE307". After it, only ERRORE fails.
                        int ascii = getAsciiCount(outputMessage.Message);
                        outputMessage = socket.Send("DATA::RECEIVE" + ascii);
                    }
                }

                //SERVICE ERROR
                if (outputMessage.Message.Equals(ERROR))
                {
                    return false;
                }

            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                this.Close();
            }
            return true;
        }

        /// <summary>
        /// Invio di un ordine
        /// </summary>
        /// <param name="table"></param>
        /// <returns></returns>
        public bool SendOrder(Table table)
        {
            try
            {
                if (!this.Connect())
                {
                    return false;
                }

                if (table == null)
                {
                    return false;
                }

                String message = "DATA::SEND";
                DataManager.WaiterConfiguration conf = DataManager.GetInstance().GetCurrentWaiterConf();
                // The order counter is advanced before the message is built, so the code sent is
                // the new value. The counter stays advanced even if the send later fails.
                DataManager.GetInstance().IncreaseCodComanda();
                // The header is "T" followed by the handheld number and the waiter, with no
                // separator: handheld 2 and waiter 7 give "DATA::SENDT27".
                message = message + "T" + DataManager.GetInstance().GetApplication().NroPalmare + DataManager.GetInstance().GetApplication().Cameriere;

                //Codice comanda
                String code = "" + DataManager.GetInstance().GetApplication().CodeComanda;
                // The order code and the waiter code are each left-padded to eight digits: 42
                // becomes "00000042|".
                message += code.PadLeft(8, '0') + '|';

                //Codice cameriere
                code = "" + DataManager.GetInstance().GetApplication().Cameriere;
                message += code.PadLeft(8, '0') + '|';

                code = table.GetServerCode();
                message += "T" + code + '|';

                // Only ArticleInstance items are encoded; any other object in the export list is
                // ignored.
                foreach (Object item in table.GetToExportList())
                {

                    if (item is ArticleInstance) //se item e un articolo
                    {
                        ArticleInstance articleInstance = (ArticleInstance)item;

                        // A spacer contributes only the waiter configuration's Livello value, as a
                        // field of its own.
                        if (articleInstance.IsSpacer)
                        {
                            message += conf.Livello.ToString() + '|';
                        }
                        else
                        {
                            message += 'A' + articleInstance.GetServerCode() + '|';
                            if (articleInstance.MenuItemInstance != null)
                            {
                                 // An article that belongs to a menu is followed by a "Z" field
                                 // with the menu's Id, for example "Z3|".
                                 message += MenuInstance.SERVER_PREFIX + articleInstance.MenuItemInstance.Parent.MenuA.Id + '|';
                            }

                            // In the storno branch, messages whose Message is null are left out,
                            // and the configuration's Storno value closes the article's fields.
                            if (articleInstance.Storno)
                            {
                                //Codice VARIANTE
                                foreach (VariantInstance varInst in articleInstance.SelVariants)
                                {
                                    code = varInst.GetServerCode();
                                    message += 'V' + code + '|';
                                }

                                //Codice MESSAGGIO
                                foreach (MessageInstance msgInst in articleInstance.SelMessages)
                                {
                                    if (msgInst.Message != null)
                                    {
                                        message += 'M' + msgInst.GetServerCode() + '|';
                                    }
                                }

                                //STORNO
                                message += conf.Storno.ToString() + '|';
                            }
                            else
                            {
                                //Codice VARIANTE
                                foreach (VariantInstance varInst in articleInstance.SelVariants)
                                {
                                    code = varInst.GetServerCode();
                                    message += 'V' + code + '|';
                                }

                                //Codice MESSAGGIO
                                foreach (MessageInstance msgInst in articleInstance.SelMessages)
                                {
                                    message += 'M' + msgInst.GetServerCode() + '|';
                                }
                            }
                        }
                    }
                }

                SocketClient.OutputMessage outputMessage = socket.Send(message);
                Log(message);

                //COMUNICATION ERROR
                if (outputMessage.Error)
                {
                    return false;
                }

                //SERVICE ERROR
                if (outputMessage.Message.Equals(ERROR))
                {
                    return false;
                }

                // PARCHEGGIO means the table is parked: the user is told, and the order counts as
                // not sent.
                if (outputMessage.Message.Equals(PARKED))
                {
                    Forms.Utils.Messages.ShowInfo(Forms.Utils.Messages.PARKED);
                    return false;
                }

                //SERVICE END
                if (outputMessage.Message.Equals(END))
                {
                    return true;
                }

                // Any first reply other than ERRORE, FINE or PARCHEGGIO is confirmed with SENDOK.
                outputMessage = socket.Send("DATA::SENDOK");

                //SERVICE ERROR
                if (outputMessage.Message.Equals(ERROR))
                {
                    return false;
                }

                //SERVICE END
                if (outputMessage.Message.Equals(END) || outputMessage.Message.Equals(CHIUDERE))
                {
                    return true;
                }

                // Apart from PARCHEGGIO, any reply to SENDOK that is not ERRORE ends in success.
                if (outputMessage.Message.Equals(PARKED))
                {
                    Forms.Utils.Messages.ShowInfo(Forms.Utils.Messages.PARKED);
                    return false;
                }

            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                this.Close();
            }
            return true;
        }

        /// <summary>
        /// Payload is the table code, '-', the conto type number, '&gt;', and the waiter code. For
        /// example, table 4, type 1 and waiter 7 give "4-1&gt;7". RICHIESTACONTOOK is sent only if
        /// the server echoes the payload exactly; otherwise the request fails.
        /// </summary>
        public bool TableBill(Table table, DataManager.CONTO contoType)
        {
            try
            {
                if (!this.Connect())
                {
                    return false;
                }

                if (table == null)
                {
                    return false;
                }

                // Uses table.Code rather than the server code. This same string is what the server
                // must echo back.
                String message = table.Code.ToString() + '-' + ((int)contoType) + '>'
                    + DataManager.GetInstance().GetApplication().Cameriere;

                SocketClient.OutputMessage outputMessage = socket.Send("DATA::RICHIESTACONTO" + message);
                Log("DATA::RICHIESTACONTO" + message);

                //COMUNICATION ERROR
                if (outputMessage.Error)
                {
                    return false;
                }

                //SERVICE ERROR
                if (outputMessage.Message.Equals(ERROR))
                {
                    return false;
                }

                //SERVICE END
                if (outputMessage.Message.Equals(END) || outputMessage.Message.Equals(CHIUDERE))
                {
                    // FINE or TCHIUDERE here ends in success without the confirmation step.
                    return true;
                }

                //VERIFY TRANSMISSION
                if (outputMessage.Message.Equals(message))
                {
                    outputMessage = socket.Send("DATA::RICHIESTACONTOOK");
                }
                else
                {
                    return false;
                }

                // After RICHIESTACONTOOK only ERRORE fails; any other reply falls through to
                // success.
                if (outputMessage.Message.Equals(ERROR))
                {
                    return false;
                }

                //SERVICE END
                if (outputMessage.Message.Equals(END) || outputMessage.Message.Equals(CHIUDERE))
                {
                    return true;
                }


            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                this.Close();
            }

            return true;
        }

        /// <summary>
        /// This overload returns the server's reply itself instead of a bool, so the caller must
        /// inspect Error and Message. When Connect fails, the table is null, or the send throws,
        /// the result is a freshly constructed OutputMessage.
        /// </summary>
        public SocketClient.OutputMessage TableBill(Table table)
        {
            SocketClient.OutputMessage outputMessage = new SocketClient.OutputMessage();
            try
            {
                if (!this.Connect())
                {
                    return outputMessage;
                }

                if (table == null)
                {
                    return outputMessage;
                }

                string code = table.GetServerCode();
                outputMessage = socket.Send("DATA::CONTO" + code);
                Log("DATA::CONTO" + code);

                //COMUNICATION ERROR
                if (outputMessage.Error)
                {
                    return outputMessage;
                }

                //SERVICE ERROR
                if (outputMessage.Message.Equals(ERROR))
                {
                    return outputMessage;
                }
                
            }
            catch (Exception)
            {
                return outputMessage;
            }
            finally
            {
                this.Close();
            }
            return outputMessage;
        }

        public bool TableFree(Table table)
        {
            try
            {
                if (!this.Connect())
                {
                    return false;
                }

                if (table == null)
                {
                    return false;
                }

                // Frees by table.Code, not the server code: table 4 sends "DATA::LIBERATAVOLO4".
                String tableCode = table.Code.ToString();

                SocketClient.OutputMessage outputMessage = socket.Send("DATA::LIBERATAVOLO" + tableCode);
                Log("DATA::LIBERATAVOLO" + tableCode);

                //COMUNICATION ERROR
                if (outputMessage.Error)
                {
                    return false;
                }

                //SERVICE ERROR
                if (outputMessage.Message.Equals(ERROR))
                {
                    return false;
                }

                //SERVICE END
                if (outputMessage.Message.Equals(END) || outputMessage.Message.Equals(CHIUDERE))
                {
                    return true;
                }

                // Confirmation step; after it only ERRORE fails.
                outputMessage = socket.Send("DATA::LIBERATAVOLOOK");

                //SERVICE ERROR
                if (outputMessage.Message.Equals(ERROR))
                {
                    return false;
                }

                //SERVICE END
                if (outputMessage.Message.Equals(END) || outputMessage.Message.Equals(CHIUDERE))
                {
                    return true;
                }


            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                this.Close();
            }
            return true;
        }

        #region METODI DI UTILITA

        /// <summary>
        /// Restituisce il controllo di parita
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        private int getAsciiCount(String s)
        {
            // Adds the UTF-16 code of every character: "12|" gives 49+50+124 = 223, and an empty
            // string gives 0.
            int ascii = 0;
            foreach (char c in s)
            {
                ascii = ascii + c;
            }
            return ascii;
        }

        #endregion

        /// <summary>
        /// Appends one line per call to EasyBill.log, in the directory given by GetXMLPath,
        /// prefixed with the local time in the current culture's general date/time format. Every
        /// exception is swallowed, so a logging problem never reaches the caller.
        /// </summary>
        public static void Log(String message)
        {
            try
            {
                String filename = DataManager.GetInstance().GetXMLPath("EasyBill.log");

                using (StreamWriter writer = File.AppendText(filename))
                {
                    DateTime time = DateTime.Now;
                    string dateTime = string.Format("{0:G}", time);
                    writer.WriteLine(dateTime + " " + message);
                    writer.Close();
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
