/*
 * Starts the main form and shows the message of any exception that escapes the message loop in a
 * dialog, instead of letting the program end unhandled.
 */
using System;
using System.Windows.Forms;
using System.IO;

namespace sil2editor {
	static class Program {
		
		/// <summary>
		/// アプリケーションのメイン
		/// </summary>
		[STAThread]
		static void Main() {
			try {
				Application.EnableVisualStyles();
				Application.SetCompatibleTextRenderingDefault(false);
				Application.Run(new Form1());
			} catch (Exception e) {
				MessageBox.Show(e.Message, "何かエラー", MessageBoxButtons.OK);
			}
		}
		
		/// <summary>
		/// Holds the working directory as it was when Program was first used; FileManager and
		/// Preview build their paths from it.
		/// </summary>
		public static string CurrentDirectory = Directory.GetCurrentDirectory();
	}
}
