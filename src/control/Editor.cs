/*
 * Extends the text box with script-aware helpers. Line-based inserts place text on a line of its
 * own. ScrollTo turns a 1-based line number into a caret offset. GetSelectedVariables rereads the
 * text up to the caret's message block and returns the command state there. GetScenes indexes
 * scenes, labels and comments for the list views. Offsets are counted with two-character line
 * breaks, so every line is taken to end in "\r\n".
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.IO;

namespace sil2editor.control
{
	public class Editor : System.Windows.Forms.TextBox
	{
		
		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// Set by every TextChanged, including changes made in code; only a caller writing to
		/// Changed can clear it.
		/// </summary>
		private bool change;
		protected override void Dispose(bool disposing) {
			if(disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#region コンポーネント デザイナで生成されたコード
		
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
		}
		
		#endregion

        // コンストラクタ
        public Editor() {
			change = false;
			this.TextChanged += new EventHandler(changed);
		}
		
		public bool Changed {
			get { return change; }
			set { change = value; }
		}
		
		public void AppendTextEnd(string text) {
			base.AppendText(text);
		}
		
		/// <summary>
		/// Pastes at the caret, so it replaces any selection rather than adding at the end;
		/// AppendTextEnd is the call that adds at the end.
		/// </summary>
		public void AppendText(string text) {
			Paste(text);
		}
		
		public void AppendText(string text, int count) {
			this.SelectionStart = count;
			this.SelectionLength = 0;
			Paste(text);
		}
		
		public void AppendLine(string line) {
			AppendLine(line, this.SelectionStart);
		}
		
		/// <summary>
		/// Puts text on its own line. At offset 0, or right after a line break, it is pasted as
		/// given. Otherwise it scans forward to the end of the current line and pastes a break
		/// first. For example, with "ab\r\ncd" and count 1, the scan stops at the '\r' at index 2
		/// and pastes "\r\n"+text there.
		/// </summary>
		public void AppendLine(string text, int count) {
			if(count <= 0) {
				AppendText(text, 0);
				return;
			}
			string t = this.Text;
			if(t.ToCharArray()[count-1] == '\r' || t.ToCharArray()[count-1] == '\n') {
				AppendText(text, count);
				return;
			}
			while(count < t.Length) {
				if(t.ToCharArray()[count] == '\r' || t.ToCharArray()[count] == '\n') {
					AppendText("\r\n"+text, count);
					return;
				}
				count ++;
			}
			// Reached when the current line is the last one and has no break after it, so the new
			// line goes at the very end.
			if(count == t.Length) {
				AppendText("\r\n"+text, count);
			}
		}
		
		public void ScrollTo(int line) {
			StringReader str = new StringReader(this.Text);
			int count = 0;
			for(int i=1 ; i<line ; i++) {
				string s = str.ReadLine();
				// A line number past the end of the text moves the caret to the end.
				if(s == null) {
					this.SelectionStart = this.Text.Length;
					this.ScrollToCaret();
					return;
				}
				count += s.Length + 2;
			}
			// Moves to the end first and then back to the target, so the view scrolls back up to
			// reach the target line.
			this.SelectionStart = this.Text.Length;
			this.ScrollToCaret();
			this.SelectionStart = count;
			this.ScrollToCaret();
		}
		
		/// <summary>
		/// Replays the command lines from the top, so each field keeps the last value seen before
		/// the stop. Message lines are gathered into body and cleared at each end-of-message line.
		/// The body that is returned therefore belongs to the block that holds the caret.
		/// </summary>
		public S2Variables GetSelectedVariables() {
			S2Variables result = new S2Variables();
			StringReader str = new StringReader(this.Text);
			StringBuilder body = new StringBuilder(256);
			int count = 0;
			bool selected = false;
			string s = "";
			while((s=str.ReadLine())!=null) {
				// The stop only applies after the caret's line has been read, and it happens at
				// the next end-of-message or comment line, so that line's own command is not
				// applied.
				if( selected && (isEndOfSelif(s) || s.StartsWith("#") || s.StartsWith("＃"))) {
					break;
				}
				if(s.StartsWith(@"!mv")) {
					if(s.Length > 3) {
						string t = s.Substring(3);
						// An !mv whose argument starts with \wx goes to v2 and leaves loc as it
						// was.
						if(t.StartsWith(@"\wx")) {
							result.v2 = t;
						}
						else {
							result.loc = t;
						}
					}
				}
				else if(s.StartsWith(@"!v")) {
					if(s.StartsWith("!v5=")) {
						result.v5 = toInteger(s, 4);
					}
					else if(s.StartsWith("!v27=")) {
						result.v27 = toInteger(s, 5);
					}
					else if(s.StartsWith("!v28=")) {
						result.v28 = toInteger(s, 5);
					}
					else if(s.StartsWith("!v29=")) {
						result.v29 = toInteger(s, 5);
					}
					else if(s.StartsWith("!v35=")) {
						result.v35 = toInteger(s, 5);
					}
					else if(s.StartsWith("!v36=")) {
						result.v36 = toInteger(s, 5);
					}
					else if(s.StartsWith("!v37=")) {
						result.v37 = toInteger(s, 5);
					}
				}
				else if(s.StartsWith(@"!bgm")) {
					if(s.Equals("!bgm")) {
						result.bgm = "";
					}
					else {
						result.bgm = s.Substring(4);
					}
				}
				else if(s.StartsWith(@"!bgs")) {
					if(s.Equals("!bgs")) {
						result.bgs = "";
					}
					else {
						result.bgs = s.Substring(4);
					}
				}
				else if(s.StartsWith(@"!se")) {
					if(s.Equals("!se")) {
						result.se = "";
					}
					else {
						result.se = s.Substring(3);
					}
				}
				else if(s.StartsWith("@") || s.StartsWith("＠")) {
					// A face line such as "@3" or "＠３" gives 3; text that does not parse gives 0.
					result.faceNo = toInteger(s, 1);
				}
				// Comment lines are left out of body but do not clear it.
				if(isEndOfSelif(s)) {
					body.Remove(0, body.Length);
				}
				else if(!s.StartsWith("#") && !s.StartsWith("＃")) {
					body.Append(s).Append("\r\n");
				}
				// Adds 2 for the line break so count stays in step with SelectionStart; once it
				// passes the caret, the caret's line has been read.
				count += s.Length + 2;
				if(count > this.SelectionStart) {
					selected = true;
				}
			}
			// Drops the final "\r\n"; a body of 2 characters or fewer is left as the empty
			// default.
			if(body.Length > 2) {
				result.body = body.ToString().Substring(0, body.Length-2);
			}
			return result;
		}
		
		/// <summary>
		/// A scene begins at an !mv and is entered at the first message line after it. The recorded
		/// line is moved back by linesSinceMv to point at the !mv itself.
		/// </summary>
		public S2Scenes GetScenes() {
			System.Collections.Generic.List<string> scenes = new System.Collections.Generic.List<string>();
			System.Collections.Generic.List<string> labels = new System.Collections.Generic.List<string>();
            System.Collections.Generic.List<string> comments = new System.Collections.Generic.List<string>();
            
			scenes.Add("Scene:0 (0)");
			scenes.Add("  タイトル");
			scenes.Add("  " + new StringReader(this.Text).ReadLine());
			
			StringReader str = new StringReader(this.Text);
			int count = 0;
			string mv = "";
			string bgm = "";
			int linesSinceMv = 0;
			bool sceneStarted = false;
			int sceneCount = 1;
			int labelCount = 1;
            int commentCount = 1;
            string s;
			while((s=str.ReadLine())!=null) {
				// Line numbers here are 1-based, and each list header ends in "(line)", which
				// SimpleViewer reads back when an entry is clicked.
				count++;
				if(sceneStarted) {
					linesSinceMv++;
				}
				// Labels must be tested before comments, because a "##" line also starts with "#".
				if(s.StartsWith("##") || s.StartsWith("＃＃")) {
					labels.Add("Label:" + labelCount++ + " (" + count + ")");
					labels.Add("  " + s);
					labels.Add("");
				}
                else if(s.StartsWith("#") || s.StartsWith("＃"))
                {
                    comments.Add("Comment:" + commentCount++ + " (" + count + ")");
                    comments.Add("  " + s);
                    comments.Add("");
                }
				else if(s.ToLower().StartsWith(@"!bgm")) {
					if(s.ToLower().Trim().Equals("!bgm")) {
						bgm = "";
					}
					else {
						bgm = s.Substring(4);
					}
				}
				else if(s.ToLower().StartsWith(@"!mv")) {
					if(s.ToLower().Trim().Equals("!mv")) {
						mv = "";
					}
					else {
						// An !mv containing \wx is skipped entirely, so it neither starts a scene
						// nor changes mv.
						if(s.Contains(@"\wx")) {
							continue;
						}
						mv = s.Substring(3);
					}
					// A later !mv before any message line keeps linesSinceMv counting, so the
					// scene still points at the first !mv; its mv text is the last one.
					sceneStarted = true;
				}
				else {
					if(!isEndOfSelif(s) && sceneStarted) {
						scenes.Add("Scene:" + sceneCount++ + " (" + (count-linesSinceMv) + ")");
						scenes.Add("  " + mv + ": " + bgm);
						scenes.Add("  " + s);
						sceneStarted = false;
						linesSinceMv = 0;
					}
				}
			}
			S2Scenes scene = new S2Scenes();
			scene.label = labels.ToArray();
			scene.scene = scenes.ToArray();
            scene.comment = comments.ToArray();
            return scene;
		}
		
		// 文字列s内の全角数字を半角数字に変換し、指定された箇所から指定された範囲(末尾)までを数値に変換する。
		// 全角1文字:０-９ → 半角1文字:0-9
		private int toInteger(string s, int from) {
			return toInteger(s, from, s.Length-from);
		}
		/// <summary>
		/// Returns 0 if len is 0 or less, or if the text does not parse. Full-width digits are
		/// converted first, so "!v5=１２" gives 12. A value too large for int also gives 0.
		/// </summary>
		private int toInteger(string s, int from, int len) {
			// A len of 0 or less comes from a line that holds nothing after the prefix, such as
			// "!v5=".
			if(len <= 0) {
				return 0;
			}
			try {
				for(int i=0 ; i<10 ; i++) {
					s = s.Replace((char)('０'+i), (char)('0'+i));
				}
				return int.Parse(s.Substring(from, len));
			} catch(FormatException) {
				return 0;
			} catch(OverflowException) {
				return 0;
			}
		}
		
	  	/// <summary>
	  	/// An empty line, any "!" command line or a face line ends the current message block.
	  	/// </summary>
	  	private bool isEndOfSelif(string line) {
			if(line.Length == 0 || line.StartsWith("!") || line.StartsWith("@") || line.StartsWith("＠")) {
				return true;
			}
			return false;
		}
		
		private void changed(Object sender, EventArgs e) {
			change = true;
		}
		
	}
}
