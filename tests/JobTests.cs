/*
 * Each test builds a fresh FormDriver, and so a new Form1, then drives one editor job through
 * toolbar items, menu entries, combos or raised On… methods. It checks the editor text, the side
 * lists, the var text box or the files written. Menus are reached by their display texts, so the
 * expected paths depend on the res/ data the form reads at start. Some tests write into the shared
 * output folder (bak, template, preview.html).
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using sil2editor.control;
using Xunit;

namespace sil2editor.Tests {
	/// <summary>One test for each job of the editor that runs without a modal dialog or a new process.</summary>
	public class JobTests {
		/// <summary>
		/// Reads a list box, found by control name, as the strings it shows, so a whole list can be
		/// compared in one Assert.Equal.
		/// </summary>
		static string[] Items(FormDriver d, string list) {
			return d.Get<ListBox>(list).Items.Cast<object>().Select(o => o.ToString()).ToArray();
		}

		[Fact]
		public void StartBuildsTheMenusFromResAndALeafInserts() {
			FormDriver d = new FormDriver();
			Assert.Equal(new[] { "シーン", "ラベル", "コメント", "var" },
				d.Get<TabControl>("tabControl1").TabPages.Cast<TabPage>().Select(p => p.Text));
			Assert.NotNull(d.Get<CheckBox>("checkBox1"));
			foreach (string button in new[] { "bgmItem", "bgsItem", "seItem" }) {
				// Index 0 is checked, so the stop entry must come first under each sound button.
				Assert.Equal("停止", ((ToolStripDropDownItem)d.Item(button)).DropDownItems[0].Text);
			}
			// Tab depth nests: 屋外 → 学校 → 校庭, and 公園 goes back up under 屋外.
			d.Menu("bgItem", "屋外", "学校", "校庭");
			d.Menu("bgItem", "屋外", "公園");

			// An entry whose next line is deeper only opens its submenu.
			d.Menu("kaoItem", "シシト").PerformClick();
			d.Menu("bgItem", "屋外", "学校").PerformClick();
			Assert.Equal("", d.Editor.Text);

			// EndsWith leaves room for a costume variable line that a face click may add first, as
			// the face test below expects.
			d.Menu("kaoItem", "シシト", "シシト 通常 (100)").PerformClick();
			Assert.EndsWith("@100\r\n", d.Editor.Text);
		}

		[Fact]
		public void OpenFillsTheEditorAndSaveWritesShiftJisWithABackup() {
			FormDriver d = new FormDriver();
			string path = FormDriver.WriteScript();
			// OpenFile is called directly, which skips the open dialog; WriteScript gives a fresh
			// temp folder each time.
			d.Form.OpenFile(path);
			Assert.Equal(FormDriver.Script, d.Editor.Text);
			Assert.Equal("sil2editor - " + path, d.Form.Text);
			// A freshly opened file must not count as changed, and the unchanged save below relies
			// on this.
			Assert.False(d.Editor.Changed);

			// Unchanged text is not written.
			File.WriteAllText(path, "外で書き換え", FormDriver.Sjis);
			d.Item("上書き保存SToolStripButton").PerformClick();
			Assert.Equal("外で書き換え", File.ReadAllText(path, FormDriver.Sjis));

			// bak lies in the output folder shared by every test, so it is emptied first, letting
			// Single below find just this save's copy.
			string bak = Path.Combine(FormDriver.Dir, "bak");
			if (Directory.Exists(bak)) Directory.Delete(bak, true);
			d.Editor.Text += "##end\r\n";
			d.Item("上書き保存SToolStripButton").PerformClick();
			Assert.Equal(d.Editor.Text, File.ReadAllText(path, FormDriver.Sjis));
			// The backup holds the text just saved, not the file's earlier content.
			Assert.Equal(d.Editor.Text, File.ReadAllText(Directory.GetFiles(bak).Single(), FormDriver.Sjis));
			// Saving also refreshes the label list, whose entries are indented by two spaces.
			Assert.Contains("  ##end", Items(d, "labelView"));
		}

		[Fact]
		public void DroppingAFileOnTheEditorOpensIt() {
			FormDriver d = new FormDriver();
			string path = FormDriver.WriteScript();
			DataObject data = new DataObject(DataFormats.FileDrop, new[] { path });
			// No real drag happens, so OnDragDrop is raised with a FileDrop list of one path.
			FormDriver.Raise(d.Editor, "OnDragDrop",
				new DragEventArgs(data, 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy));
			Assert.Equal(FormDriver.Script, d.Editor.Text);
			// A filled scene list shows the drop does more than set the text.
			Assert.Contains("  教室: 朝", Items(d, "sceneView"));
		}

		[Fact]
		public void ListsNumberScenesLabelsAndCommentsAndAClickJumpsToTheLine() {
			FormDriver d = new FormDriver();
			d.Form.OpenFile(FormDriver.WriteScript());
			// The !mv holding \wx starts no scene; a ## line is a label only.
			Assert.Equal(new[] { "Scene:0 (0)", "  タイトル", "  タイトル行", "Scene:1 (3)", "  教室: 朝", "  おはよう。" },
				Items(d, "sceneView"));
			Assert.Equal(new[] { "Label:1 (7)", "  ##start", "" }, Items(d, "labelView"));
			Assert.Equal(new[] { "Comment:1 (8)", "  #メモ", "" }, Items(d, "commentView"));

			ListBox scenes = d.Get<ListBox>("sceneView");
			// Entry 4 is the 教室 scene under the Scene:1 (3) head, so the click must put the caret
			// where !mv教室 starts.
			scenes.SelectedIndex = 4;
			FormDriver.Raise(scenes, "OnClick", EventArgs.Empty);
			Assert.Equal(FormDriver.Script.IndexOf("!mv教室"), d.Editor.SelectionStart);

			// A list name holding parentheses still jumps by the line number after it.
			SimpleViewer labels = d.Get<SimpleViewer>("labelView");
			labels.SetText("Label (sub)");
			labels.Add(2, "##two", "");
			labels.SelectedIndex = labels.Items.Count - 1;
			FormDriver.Raise(labels, "OnClick", EventArgs.Empty);
			Assert.Equal(FormDriver.Script.IndexOf("!bgm朝"), d.Editor.SelectionStart);
		}

		[Fact]
		public void AClickInTheEditorShowsTheStateAtTheCaretInTheVarTab() {
			FormDriver d = new FormDriver();
			d.Editor.Text = FormDriver.Script;
			// The caret on 大 sits in the message after @101, so the state shown is built from
			// every line above it.
			d.ClickEditor(FormDriver.Script.IndexOf("大"));
			string vars = d.Get<TextBox>("varView").Text;
			// The !bgm after the message is not reached; !v5=１ reads as 1.
			Assert.Contains("教室(夜)\r\nBGM=朝\r\n", vars);
			Assert.Contains("顔=シシト 笑顔 (101)\r\n", vars);
			// The \wx argument of the second !mv is listed as v2.
			Assert.Contains("v2=\\wx\\wx\r\n", vars);
			Assert.Contains("v5=1\r\n", vars);
		}

		[Fact]
		public void PreviewWritesTheMessageAtTheCaretAsHtml() {
			FormDriver d = new FormDriver();
			d.Editor.Text = FormDriver.Script;
			// Only the message holding the caret is written, so the first message, おはよう。, must be
			// absent.
			string html = d.Preview(FormDriver.Script.IndexOf("大"));
			// Color 2 becomes class fc2, size 32 class f32, and the \r pair a Ruby, RB and RT run.
			Assert.Contains("<font class=\"fc2\">赤<font class=\"f32\">大<Ruby><RB>漢字<RT>かんじ</ruby>", html);
			Assert.DoesNotContain("おはよう", html);
		}

		[Fact]
		public void FaceInsertsTheCostumeVariableOnlyWhenItDiffers() {
			FormDriver d = new FormDriver();
			ToolStripComboBox costume = (ToolStripComboBox)d.Item("hukusou");
			d.Menu("kaoItem", "シシト", "シシト 笑顔 (101)").PerformClick();
			d.Menu("kaoItem", "シシト", "シシト 通常 (100)").PerformClick();
			costume.SelectedIndex = 3;
			d.Menu("kaoItem", "シシト", "シシト 通常 (100)").PerformClick();
			costume.SelectedIndex = 0;
			d.Menu("kaoItem", "シシト", "シシト 驚き (106)").PerformClick();
			// As the expected text shows, only the first click adds !v27=1 before its @ line, and
			// the later three clicks, with the combo at 0, 3 and back at 0, each add just their @
			// line.
			Assert.Equal("!v27=1\r\n@101\r\n@100\r\n@106\r\n", d.Editor.Text);
		}

		[Fact]
		public void BackgroundInsertsDayNightAndNilBeforeARepeat() {
			FormDriver d = new FormDriver();
			((ToolStripComboBox)d.Item("hiruyoru")).SelectedIndex = 1;
			d.Menu("bgItem", "教室").PerformClick();
			d.Menu("bgItem", "教室").PerformClick();
			// The day/night choice adds !v5=1 once; the repeated background gets !mvnil before it.
			Assert.Equal("!v5=1\r\n!mv教室\r\n!mvnil\r\n!mv教室\r\n", d.Editor.Text);
		}

		[Fact]
		public void SoundInsertsBgmBgsSeAndTheirStop() {
			FormDriver d = new FormDriver();
			d.Menu("bgmItem", "停止").PerformClick();
			d.Menu("bgmItem", "日常", "日常1").PerformClick();
			d.Menu("bgsItem", "停止").PerformClick();
			d.Menu("bgsItem", "雨").PerformClick();
			d.Menu("seItem", "停止").PerformClick();
			d.Menu("seItem", "効果", "ドア").PerformClick();
			// A stop entry inserts its command with no argument, and a leaf inserts the command
			// followed by its own text, whatever submenu holds it.
			Assert.Equal("!bgm\r\n!bgm日常1\r\n!bgs\r\n!bgs雨\r\n!se\r\n!seドア\r\n", d.Editor.Text);
		}

		[Fact]
		public void TemplateItemIsNamedAfterItsFileAndInsertsItsText() {
			string dir = Path.Combine(FormDriver.Dir, "template");
			// The folder is filled before the form is built, so the menu must already list the
			// file.
			Directory.CreateDirectory(dir);
			File.WriteAllText(Path.Combine(dir, "挨拶.txt"), "こんにちは\r\n", FormDriver.Sjis);
			FormDriver d = new FormDriver();
			d.Menu("templateItem", "挨拶.txt").PerformClick();
			Assert.Equal("こんにちは\r\n", d.Editor.Text);
		}

		[Fact]
		public void ToolbarInsertsMarkup() {
			FormDriver d = new FormDriver();
			d.Editor.Text = "@100\r\nあ";
			d.Editor.SelectionStart = d.Editor.Text.Length;
			foreach (string b in new[] { "toolStripButton1", "toolStripButton2", "toolStripButton3", "toolStripButton4", "toolStripButton7" }) {
				d.Item(b).PerformClick();
			}
			// \r leaves the caret between [ and ,.
			Assert.Equal("[,", d.Editor.Text.Substring(d.Editor.SelectionStart - 1, 2));

			// The caret is put back at the end, past \r[,], so the next insertions follow it.
			d.Editor.SelectionStart = d.Editor.Text.Length;
			d.Item("toolStripButton5").PerformClick();
			d.Item("toolStripButton5").PerformClick();
			// A wait text that is not a number is expected to be reset to 10, and 10 is what the
			// !wait line gets.
			d.Item("waitText").Text = "ab";
			d.Item("toolStripButton6").PerformClick();
			Assert.Equal("10", d.Item("waitText").Text);
			Assert.Equal("@100\r\nあ\r\n#\r\n##\\s\\wh\\r[,]\r\n!mv" + string.Concat(Enumerable.Repeat("\\wx", 12)) +
				"\r\n@100\r\n\\n[2]\\n[2]\r\n!wait10\r\n", d.Editor.Text);
		}

		[Fact]
		public void FontCombosInsertOnlyAfterAClick() {
			FormDriver d = new FormDriver();
			ToolStripComboBox size = (ToolStripComboBox)d.Item("fontSize");
			ToolStripComboBox color = (ToolStripComboBox)d.Item("fontColor");
			size.SelectedIndex = 0;
			color.SelectedIndex = 1;
			// Changing a selection alone inserts nothing.
			Assert.Equal("", d.Editor.Text);

			// After a click on the inner ComboBox, the next selection inserts markup: size index 9
			// gives \f[48], color index 2 gives \c[2].
			FormDriver.Raise(size.ComboBox, "OnClick", EventArgs.Empty);
			size.SelectedIndex = 9;
			FormDriver.Raise(color.ComboBox, "OnClick", EventArgs.Empty);
			color.SelectedIndex = 2;
			Assert.Equal("\\f[48]\\c[2]", d.Editor.Text);
		}
	}
}
