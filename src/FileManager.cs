/*
 * Wraps the open and save dialogs and the text reading and writing for the editor. Both dialogs
 * offer a .txt filter with an all-files fallback, and both return null when the user does not
 * press OK. Text is read and written in code page 932. SaveText always writes a copy of the text
 * to the backup folder before it writes the chosen path.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.IO;

namespace sil2editor {
	class FileManager {

		/// <summary>
		/// Backups go in a "bak" folder under the working directory that Program captured at start.
		/// </summary>
		public static string backupDir = Program.CurrentDirectory + @"\bak";
		
		public static string OpenDialog() {
			OpenFileDialog ofd = new OpenFileDialog();
			ofd.Filter = "txt files (*.txt)|*.txt|All files (*.*)|*.*";
			DialogResult result = ofd.ShowDialog();
			if(result == DialogResult.OK) {
				return ofd.FileName;
			}
			else {
				return null;
			}
		}
		
		public static string SaveDialog() {
			SaveFileDialog ofd = new SaveFileDialog();
			ofd.Filter = "txt files (*.txt)|*.txt|All files (*.*)|*.*";
			DialogResult result = ofd.ShowDialog();
			if(result == DialogResult.OK) {
				return ofd.FileName;
			}
			else {
				return null;
			}
		}
		
		public static void SaveText(string path, string text) {
			BackupFile(text);
			using(StreamWriter sw = new StreamWriter( new FileStream(path, FileMode.Create), System.Text.Encoding.GetEncoding(932))) {
				sw.Write(text);
			}
		}
		
		public static string OpenText(string path) {
			// Reads the whole file in code page 932; FileMode.Open throws if the path does not
			// exist.
			StreamReader sr = new StreamReader(new FileStream(path, FileMode.Open), System.Text.Encoding.GetEncoding(932));
			string text = sr.ReadToEnd();
			sr.Close();
			return text;
		}
		
		public static void BackupFile(string text) {
			// Creates the folder on the first backup, so the folder never needs to exist
			// beforehand.
			if(!Directory.Exists(backupDir)) {
				Directory.CreateDirectory(backupDir);
			}
			// Names the file after the current local time as text, with colons and slashes removed
			// so the name is a valid file name; two saves within the same second write to the same
			// backup name.
			string path = backupDir + @"\" + DateTime.Now.ToString().Replace(":","").Replace("/","") + ".txt";
			using(StreamWriter sw = new StreamWriter(new FileStream(path, FileMode.Create), System.Text.Encoding.GetEncoding(932))) {
				sw.Write(text);
			}
		}
	}
}
