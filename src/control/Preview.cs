/*
 * Shows script text as it might be drawn, in a browser control. SetText turns the text into an
 * HTML page, writes it to preview.html in the working directory, then navigates there. The
 * conversion removes skip and symbol commands and escapes markup characters. It then turns color,
 * font-size and ruby commands into font and ruby tags, one command at a time. A malformed command
 * adds a red error line and leaves the remaining commands of that kind as plain text.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace sil2editor.control
{
    public class Preview : System.Windows.Forms.WebBrowser
    {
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

        /// <summary>
        /// If building or loading the page throws, the exception is ignored and the browser keeps
        /// whatever it showed before.
        /// </summary>
        public void SetText(string text) {
            try {
                createHtml(text);
                this.Navigate(Program.CurrentDirectory + @"\preview.html");
            } catch (Exception) {
            }
        }
        
        private void createHtml(string text) {
            // head
            StringBuilder html = new StringBuilder(1024);
            html.Append("<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 4.01 Transitional//EN\">\r\n");
            html.Append("<HTML><HEAD>\r\n");
            // The charset declared here matches the code page 932 used when the page is written.
            html.Append("<META http-equiv=\"Content-Type\" content=\"text/html; charset=Shift_JIS\">\r\n");
            html.Append("<META http-equiv=\"Content-Style-Type\" content=\"text/css\">\r\n");
            html.Append("<style TYPE=\"text/css\">\r\n");
            html.Append("<!--\r\n");
            html.Append("BODY{\r\n");
            html.Append("  background-color : #a2a2a2;\r\n");
            html.Append("  font-family : \"ＭＳ Ｐゴシック\" ;\r\n");
            html.Append("  font-size : 24px;\r\n");
            html.Append("  color : #000000;\r\n");
            html.Append("  margin: 14px 0px 0px 12px;\r\n");
            html.Append("  letter-spacing: 0px\r\n");
            html.Append("}\r\n");
            
            // color
            html.Append(".fc0{color:#ffffff;}\r\n");
            html.Append(".fc1{color:#ffffc8;}\r\n");
            html.Append(".fc2{color:#eca6a6;}\r\n");
            html.Append(".fc3{color:#aff8af;}\r\n");
            html.Append(".fc4{color:#5a5a80;}\r\n");
            html.Append(".fc5{color:#2a2a2a;}\r\n");
            html.Append(".fc6{color:#000000;}\r\n");
            
            // Builds the classes f6 to f96 that the font-size command can select, each 2px larger
            // than its number; f24 is 26px.
            for(int i=6 ; i<=96 ; i++) {
                html.Append(".f" + i + "{font-size:" + (i + 2) + "px;}\r\n");
            }
            
            html.Append("-->\r\n");
            html.Append("</style></head>\r\n<body>\r\n<table width=\"720\">");
            html.Append("<font class=\"fc0\">\r\n");
            
            // 描画初期位置からのオフセットを揃えるため、列飛ばしコマンドを消す
            text = text.Replace("\\n[2]", "");
            
            // 飛ばしコマンドを消す
            text = text.Replace("\\s", "");
            
            // 記号コマンドを消す
            text = text.Replace("\\wx", "");
            // The heart entity goes in before the escaping below, which only touches < and >, so
            // it stays intact.
            text = text.Replace("\\wh", "&hearts;");
            
            // < > をHTML文字実体参照に置換
            text = text.Replace("<", "&lt;");
            text = text.Replace(">", "&gt;");
            // Pairs of half-width spaces and each full-width space become spaces the browser will
            // not collapse.
            text = text.Replace("  ", "&ensp;");
            text = text.Replace("　", "&ensp;");
            text = text.Replace("\r\n", "<BR>\r\n");

            // 色コマンドの除去
            int colorTagCount = 0;
            // Each \c command must be exactly five characters with a digit 0-6 in the fourth
            // place, matching fc0 to fc6. The closing bracket is found by scanning forward from
            // the command; with none after it, the command is a bad one. A bad command prints an
            // error and stops the loop, and the rest stays as literal text.
            while(text.Contains(@"\c")) {
                int start = text.IndexOf(@"\c");
                int end = start;
                string tmp = "";
                if(text.LastIndexOf("]") >= start) {
                    while(text.ToCharArray()[end++] != ']') ;
                    string command = text.Substring(start, end - start);
                    // For example, "\c[3]" is found at start 0 and the scan leaves end at 5. The
                    // command is 5 characters, its fourth character '3' gives class fc3, and that
                    // font tag replaces the command.
                    if(command.Length == 5) {
                        char c = command.ToCharArray()[3];
                        if('0' <= c && c <= '6') {
                            int i = c - '0';
                            tmp += "<font class=\"fc" + i + "\">";
                        }
                        else {
                            html.Append("<font color=\"red\">Wrong Color Code</font>\r\n");
                            break;
                        }
                    }
                    else {
                        html.Append("<font color=\"red\">Wrong Format</font>\r\n");
                        break;
                    }
                    text = text.Substring(0, start) + tmp + text.Substring(end);
                    // Color and font-size tags share this count so that each one opened gets a
                    // closing tag after the text.
                    colorTagCount++;
                }
                else {
                    html.Append("<font color=\"red\">Wrong Format</font>\r\n");
                    break;
                }
            }
            
            // フォントサイズコマンドの除去
            while(text.ToLower().Contains(@"\f")) {
                // Unlike the color command, this one and the ruby command are matched in either
                // case.
                int start = text.ToLower().IndexOf(@"\f");
                int end = start;
                string tmp = "";
                if(text.LastIndexOf("]") >= start) {
                    while(text.ToCharArray()[end++] != ']');
                    // Takes what lies between "\f[" and "]"; with "\f[24]", start is 0, end is 6,
                    // and Substring(3, 2) gives "24".
                    string sizeString = text.Substring(start + 3, end - start - 4);
                    int size = 22;
                    try {
                        size = int.Parse(sizeString);
                    } catch (FormatException) {
                        html.Append("<font color=\"red\">Wrong Format</font>\r\n");
                        break;
                    }
                    // Only sizes that have a matching f class are accepted.
                    if(6 <= size && size <= 96) {
                        tmp += "<font class=\"f" + size + "\">";
                    }
                    else {
                        html.Append("<font color=\"red\">Wrong Font Size</font>\r\n");
                        break;
                    }
                    text = text.Substring(0, start) + tmp + text.Substring(end);
                    colorTagCount++;
                }
                else {
                    html.Append("<font color=\"red\">Wrong Format</font>\r\n");
                    break;
                }
            }
            
            // ルビコマンドの除去
            while(text.ToLower().Contains(@"\r")) {
                // The +3 skips the "\r[" prefix, so start points at the first character inside the
                // brackets.
                int start = text.ToLower().IndexOf(@"\r") + 3;
                int end = start;
                string tmp = "";
                if(text.LastIndexOf("]") >= start) {
                    while(text.ToCharArray()[end++] != ']') ;
                    // With "\r[ab,cd]", start is 3 and end is 9, so the length 9-3-1 = 5 gives
                    // "ab,cd" without the bracket.
                    string str = text.Substring(start , end - start - 1);
                    if(!str.Contains(",")) {
                        html.Append("<font color=\"red\">Wrong Format</font>\r\n");
                        break;
                    }
                    // The part before the first comma is the base text and the part after it is
                    // the reading; anything after a second comma is dropped.
                    string body = str.Split(',')[0];
                    string ruby = str.Split(',')[1];
                    tmp = "<Ruby><RB>" + body + "<RT>" + ruby + "</ruby>";
                    text = text.Substring(0, start - 3) + tmp + text.Substring(end);
                }
                else {
                    html.Append("<font color=\"red\">Wrong Format</font>\r\n");
                    break;
                }
            }
            
            html.Append(text);
            
            // table, font閉じる
            for(int i=0 ; i<colorTagCount ; i++) {
                // Closes every color and font-size tag, then the initial fc0 font and the table.
                html.Append("</font>");
            }
            html.Append("</font></table></body></html>");
            
            // 書き出し
            using(StreamWriter sw = new StreamWriter( new FileStream(Program.CurrentDirectory + @"\preview.html",FileMode.Create), System.Text.Encoding.GetEncoding(932))) {
                sw.Write(html.ToString());
                sw.Flush();
            }
        }
    }
}
