/*
 * Lists entries in groups of three, a header such as "Scene:3 (42)" followed by two text lines.
 * Clicking any entry scrolls the linked Editor to the line number in its group's header. SetEditor
 * must be called before the first click.
 */
using System;
using System.Windows.Forms;

namespace sil2editor.control {
	public class SimpleViewer : System.Windows.Forms.ListBox {
		
		private System.ComponentModel.IContainer components = null;
		
		protected override void Dispose(bool disposing) {
			if(disposing && ( components != null )) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		#region コンポーネント デザイナで生成されたコード
		
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
		}
		
		#endregion

		private Editor editor;
		private string text;
        // コンストラクタ
        public SimpleViewer() {
			InitializeComponent();
			// Handles Click rather than selection changes, so only user clicks move the editor.
			Click += new EventHandler(clicked);
		}
		
		public void SetEditor(Editor e) {
			editor = e;
		}
		
		public void SetText(string f) {
			this.text = f;
		}
		
		private void clicked(Object sender, EventArgs e) {
			if(this.Items.Count == 0) {
				return;
			}
			// Rounds the index down to the item's header entry, since Add writes three entries per
			// item. The line number is read from between the last parentheses, after the list's name.
			int i = this.SelectedIndex / 3 * 3;
			string s = this.Items[i].ToString();
			s = s.Substring(s.LastIndexOf("(")+1);
			s = s.Substring(0, s.IndexOf(")"));
			int count = int.Parse(s);
			// Sends the editor to the end before ScrollTo, which itself moves to the end and then
			// back to the target line.
			editor.SelectionStart = editor.Text.Length;
			editor.ScrollToCaret();
			editor.ScrollTo(count);
			editor.Focus();
		}
		
		public void Clear() {
			this.Items.Clear();
		}
		
		public void Add(string[] strs) {
			for(int i=0 ; i<strs.Length ; i++) {
				this.Items.Add(strs[i]);
			}
		}
		
		public void Add(int line, string body, string body2) {
			// Prefixes the header with the name set by SetText and numbers it by the entry count
			// before the add, so the header's number is a multiple of 3.
			this.Items.Add(this.text + ":" + this.Items.Count + " (" + line + ")");
			this.Items.Add("  " + body);
			this.Items.Add("  " + body2);
		}
	}
}
