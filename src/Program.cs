using System;
using System.Windows.Forms;
using EasyBill.Forms;
using EasyBill.Forms.Keyboard;

namespace  EasyBill
{
	/// <summary>
	/// Starts the global key hook before the first form, so forms can subscribe as soon as they
	/// activate.
	/// </summary>
	internal static class Program 
	{
		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[MTAThread]
		static void Main() 
		{
            // The hook is stopped only by the Chiudi path in TableForm.
            HookKeys.GetInstance().Start();
            Application.Run(new SplashDialog());
		}
	}
}
