using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using sil2editor.control;
using Xunit;

// Every test drives a Form1 on the same working folder, one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace sil2editor.Tests {
	/// <summary>
	/// A Form1 started from the build output folder, where res/ lies, driven through its own
	/// controls found by name, as a user's clicks reach them.
	/// </summary>
	public class FormDriver {
		public static readonly string Dir = AppDomain.CurrentDomain.BaseDirectory;
		public static readonly Encoding Sjis = Encoding.GetEncoding(932);

		public const string Script =
			"タイトル行\r\n!bgm朝\r\n!mv教室\r\n!v5=１\r\n@100\r\nおはよう。\r\n##start\r\n#メモ\r\n" +
			"!mv\\wx\\wx\r\n@101\r\n\\c[2]赤\\f[32]大\\r[漢字,かんじ]\r\n!bgm日常\r\n";

		static FormDriver() {
			// Program.CurrentDirectory is taken from the working folder when the form first needs it.
			Directory.SetCurrentDirectory(Dir);
		}

		public readonly Form1 Form = new Form1();

		public Editor Editor { get { return Get<Editor>("editor"); } }

		public T Get<T>(string name) where T : Control {
			return (T)Form.Controls.Find(name, true)[0];
		}

		public ToolStripItem Item(string name) {
			return Get<ToolStrip>("toolStrip1").Items[name] ?? Get<ToolStrip>("toolStrip2").Items[name];
		}

		/// <summary>The menu entry reached from a drop-down button through the given texts.</summary>
		public ToolStripMenuItem Menu(string button, params string[] texts) {
			ToolStripItemCollection items = ((ToolStripDropDownItem)Item(button)).DropDownItems;
			ToolStripMenuItem m = null;
			foreach (string text in texts) {
				m = null;
				foreach (ToolStripItem i in items) {
					if (i.Text == text) m = (ToolStripMenuItem)i;
				}
				Assert.True(m != null, "no menu entry " + text);
				items = m.DropDownItems;
			}
			return m;
		}

		/// <summary>Clicks in the editor with the caret at the given place.</summary>
		public void ClickEditor(int caret) {
			Editor.SelectionStart = caret;
			Raise(Editor, "OnClick", EventArgs.Empty);
		}

		/// <summary>Clicks in the editor with the preview on, and reads the preview.html it writes.</summary>
		public string Preview(int caret) {
			string path = Path.Combine(Dir, "preview.html");
			File.Delete(path);
			Get<CheckBox>("checkBox1").Checked = true;
			ClickEditor(caret);
			return File.ReadAllText(path, Sjis);
		}

		/// <summary>Calls a control's protected On… method, which raises its event.</summary>
		public static void Raise(Control control, string method, EventArgs e) {
			control.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { e.GetType() }, null)
				.Invoke(control, new object[] { e });
		}

		public static string WriteScript() {
			string dir = Path.Combine(Path.GetTempPath(), "sil2editor-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			string path = Path.Combine(dir, "script.txt");
			File.WriteAllText(path, Script, Sjis);
			return path;
		}
	}
}
