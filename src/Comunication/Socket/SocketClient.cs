/*
 * Keeps one TCP connection to a server given by address and port and exchanges ASCII text messages
 * over it. Open connects and takes the network stream, and Close releases them. Send stores the
 * message and starts a worker thread running Transmit, then polls until the completed flag is
 * raised. Transmit writes the message, reads the reply into the shared output and raises the flag.
 * A one-shot 5-second timer calls ForceClose, which aborts the worker and stores a timeout error
 * instead. Open must have succeeded before Send, since Transmit uses both the client and the
 * stream.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Net.Sockets;
using System.Threading;

namespace EasyBill.Comunication.Socket
{
    //***********************************************************************
    //*                        SocketClient
    //***********************************************************************
    // Invia un messaggio al server e riceve una risposta
    //***********************************************************************
    class SocketClient
    {
        private TcpClient client;
        private NetworkStream stream;
        private String serverIP;
        private System.Threading.Timer timer;
        private int serverPort;

        // variabili per invio/ricezione messaggio
        public struct OutputMessage 
        {
            public String Message;
            public bool Error;
        };
        /// <summary>
        /// Shared result written by the worker thread or by the timer thread and read by Send. Open
        /// and ForceClose replace it with a fresh struct, whose Message is null and Error is false.
        /// </summary>
        OutputMessage output;

        /// <summary>
        /// Handed from Send to the worker thread, because ThreadStart takes no arguments.
        /// </summary>
        private String message;
        /// <summary>
        /// Raised by Transmit's finally block or by ForceClose. Send's wait loop ends on it.
        /// </summary>
        private bool completed;
        private Thread sendThread;

        public SocketClient(String serverIP, int serverPort)
        {
            this.serverIP = serverIP;
            this.serverPort = serverPort;
        }

        /// <summary>
        /// Returns false instead of throwing when the connection cannot be made, so callers must
        /// check the result before calling Send.
        /// </summary>
        public bool Open()
        {
            try
            {
                output = new OutputMessage();
                client = new TcpClient(this.serverIP, this.serverPort);
                stream = client.GetStream();
                return true;
            }
            catch (Exception e) 
            {
                return false;
            }
        }

        /// <summary>
        /// Null checks let Close run after a failed Open. It returns false if either close call
        /// throws.
        /// </summary>
        public bool Close()
        {
            try
            {
                if(client!=null)
                    client.Close();
                if(stream!=null)
                    stream.Close();
            }
            catch (Exception e)
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// invia il messaggio al server, attende la risposta e la ritorna
        /// </summary>
        public OutputMessage Send(String message)
        {
            // The calling thread blocks here until the worker or the timeout finishes. Errors
            // inside Transmit do not reach these catch blocks; they arrive as output with Error
            // set.
            try
            {
                this.completed = false;
                this.message = message;
                sendThread = new Thread(new ThreadStart(Transmit));
                sendThread.Start();
                // Polling in 500 ms steps means a reply that is complete after 120 ms is still
                // returned only after the first sleep, about 500 ms after the call.
                while (!this.completed) 
                {
                    Thread.Sleep(500);
                }
                return this.output;
            }
            catch (ArgumentNullException ane)
            {
                this.output.Message = "ArgumentNullException " + ane;
                this.output.Error = true;
            }
            catch (SocketException se)
            {
                this.output.Message = "SocketException: " + se.ToString();
                this.output.Error = true;
            }

            return this.output;
        }

        private void Transmit()
        {

            try
            {
                // The due time is 5000 ms and the period is Infinite, so ForceClose fires at most
                // once. If the exchange ends first, the finally block disposes the timer.
                this.timer = new System.Threading.Timer(new TimerCallback(this.ForceClose), null, 5000, Timeout.Infinite);

                // Translate the passed message into ASCII and store it as a Byte array.
                Byte[] data = System.Text.Encoding.ASCII.GetBytes(message);

                // Send the message to the connected TcpServer. 
                stream.Write(data, 0, message.Length);

                // Read the first batch of the TcpServer response bytes.
                data = new Byte[512];
                StringBuilder responseData = new StringBuilder(String.Empty);
                Int32 bytes = 0;
                // The culture only affects AppendFormat. With a plain string argument and "{0}",
                // the appended text is the same in any culture.
                System.Globalization.CultureInfo ci = new System.Globalization.CultureInfo("it-IT",true);

                // Reads until no more bytes come within 300 ms, so a reply arriving in separate
                // chunks after a short pause is read whole.
                do
                {
                    // Read blocks until at least one byte arrives. It returns 0 when the server
                    // has closed the connection, and then nothing is appended.
                    bytes = stream.Read(data, 0, data.Length);
                    responseData.AppendFormat(ci,"{0}", System.Text.Encoding.ASCII.GetString(data, 0, bytes));
                }
                while (stream.DataAvailable || (client.Client.Poll(300000, SelectMode.SelectRead) && stream.DataAvailable));

                // An empty buffer means the server closed the connection without replying, so this
                // is reported as a generic communication error.
                if (responseData.Length == 0)
                {
                    this.output.Message = Forms.Utils.Messages.COMM_GENERIC_ERROR;
                    this.output.Error = true;
                }
                else
                {
                    this.output.Message = responseData.ToString();
                    this.output.Error = false;
                }
            }
            catch (Exception e)
            {
                this.output.Message = "Exception " + e;
                this.output.Error = true;
            }
            finally
            {
                // Disposing the timer first keeps ForceClose from overwriting a result that
                // arrived in time. Raising completed afterwards releases Send.
                try
                {
                    this.timer.Dispose();
                    this.completed = true;
                }
                catch (Exception exc)
                {
                }
            }
        }

        /// <summary>
        /// Runs on a timer thread 5 s after Transmit started. A new output replaces any partial
        /// result, so Send always sees the timeout message with Error set.
        /// </summary>
        private void ForceClose(Object threadEvent)
        {
            if (this.sendThread != null)
            {
                try 
                {
                    this.sendThread.Abort();
                }
                catch (Exception e)
                {
                }
            }
            this.completed = true;
            this.output = new OutputMessage();
            this.output.Error = true;
            this.output.Message = Forms.Utils.Messages.TIMEOUT_ERROR;
        }


    }
}
