/*
 * Central place for the texts shown to the user and for the dialog and sound helpers that show
 * them. The public constants hold the fixed messages. ShowError, ShowQuestion and ShowInfo wrap
 * MessageBox with a fixed caption and icon. Beep plays a system sound through PlaySound, imported
 * from coredll.dll, the Windows CE core library. RemoteService uses ShowError for a connection
 * timeout and ShowInfo for a parked table.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace EasyBill.Forms.Utils
{
    class Messages
    {
        /// <summary>
        /// Dialog captions: ShowError uses WARN, ShowInfo uses INFO and ShowQuestion uses CONFIRM.
        /// </summary>
        private const string ERROR = "Error";
        private const string WARN = "Warning";
        private const string INFO = "Info";
        private const string CONFIRM = "Confirm";

        public const string COMM_GENERIC_ERROR = "Errore di Comunicazione";
        public const string UNION_ERROR = "Non è stato possibile unire sul pc. Controllare su Easybill i tavoli interessati";
        public const string DIVISION_ERROR = "Non è stato possibile dividere sul pc. Controllare su Easybill i tavoli interessati";
        public const string TIMEOUT_ERROR = "Connection Server Timeout";
        public const string EXPORT_ERROR = "ERRORE IN ESPORTAZIONE";
        /// <summary>
        /// This text and TABLE_FREE end in "nr. ", so a table number can be appended directly.
        /// </summary>
        public const string TABLE_FREE_ERROR = "Non è stato possibile liberare il tavolo nr. ";
        public const string BILL_ERROR = "ERRORE IN RICHIESTA CONTO";
        public const string AUTH_ERROR = "Codice non valido !";
        public const string COVERNUM_ERROR = "Deve essere indicato obbligatoriamente un numero di coperti";
        public const string CLEAN_ROOMS = "Verrà rispristinata la situazione iniziale delle sale.\nVuoi continuare?";
        public const string CLEAN_ROOMS_COMPLETE = "Ripristino sale effettuato";
        public const string CLEAN_COMANDA = "Sicuro di voler cancellare l'intera comanda ?";
        public const string PARKED = "Tavolo Parcheggiato: non si puo esportare in questo momento";
        public const string BILL = "Vuoi chiedere il conto?";
        public const string BILL_TOTAL = "Totale conto: ";
        public const string TABLE_FREE = "Liberare il tavolo nr. ";
        public const string EXPORT = "Vuoi esportare la comanda ? ";
        public const string EXPORT_EMPTY = "Nessuna comanda da esportare ! ";
        public const string MAX_VARIANTS = "Numero massimo di Varianti raggiunto ";
        public const string MAX_MESSAGES = "Numero massimo di Messaggi raggiunto ";
        public const string NEW_MENU = "Vuoi creare un nuovo menù ?";
        public const string DEMO_END = "La modalità DEMO è terminata, l'applicazione verrà chiusa e i dati locali cancellati. Prima di eseguire nuovamente l'applicazione sarà necessario allineare i dati con EasyPocketPc.";

        /// <summary>
        /// Platform invoke into coredll.dll, so Beep works only where that Windows CE library is
        /// present. Beep does not read the int result.
        /// </summary>
        [DllImport("coredll.dll")]
        public static extern int PlaySound(string szSound, IntPtr hModule, int flags);

        /// <summary>
        /// The values are bit flags meant to be combined with OR. SND_SYNC is 0, so leaving out
        /// SND_ASYNC gives synchronous playback.
        /// </summary>
        public enum PlaySoundFlags : int
        {
            SND_SYNC = 0x0000,  /* play synchronously (default) */
            SND_ASYNC = 0x0001,  /* play asynchronously */
            SND_NODEFAULT = 0x0002,  /* silence (!default) if sound not found */
            SND_MEMORY = 0x0004,  /* pszSound points to a memory file */
            SND_LOOP = 0x0008,  /* loop the sound until next sndPlaySound */
            SND_NOSTOP = 0x0010,  /* don't stop any currently playing sound */
            SND_NOWAIT = 0x00002000, /* don't wait if the driver is busy */
            SND_ALIAS = 0x00010000, /* name is a registry alias */
            SND_ALIAS_ID = 0x00110000, /* alias is a predefined id */
            SND_FILENAME = 0x00020000, /* name is file name */
            SND_RESOURCE = 0x00040004, /* name is resource name or atom */
        }

        public static void ShowError(String msg)
        {
            MessageBox.Show(msg, WARN, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
        }

        /// <summary>
        /// Yes is the default button. The caller receives DialogResult.Yes or DialogResult.No.
        /// </summary>
        public static DialogResult ShowQuestion(String msg)
        {
            return MessageBox.Show(msg, CONFIRM, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
        }

        public static void ShowInfo(String msg)
        {
            // Uses the same exclamation icon as ShowError, so only the caption tells an
            // information message apart from an error.
            MessageBox.Show(msg, INFO, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
        }

        public static void Beep()
        {
            String wavFile = "\\Windows\\Voicbeep";
            // Only SND_FILENAME is passed, so playback is synchronous and the call waits for the
            // sound to finish before returning.
            PlaySound(wavFile, IntPtr.Zero, (int)PlaySoundFlags.SND_FILENAME);
        }

    }
}
