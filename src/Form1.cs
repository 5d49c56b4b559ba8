/*
 * Main editor window for script text: toolbar menus and buttons insert command lines and inline
 * tags into the Editor control, while the side tabs list scenes, labels and comments and show the
 * state at the caret. Menus are built at startup from tab-indented text files under res, read as
 * code page 932, and templates come from the template folder. The vars field caches the state
 * returned by editor.GetSelectedVariables; insert handlers compare their choice against it, emit
 * an assignment only when the value differs, then update it, and each editor click reloads it.
 * Open and save paths share fileName and editor.Changed, and each successful open or save ends
 * with refreshLists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Text;

namespace sil2editor {

    public class Form1 : Form {

        private IContainer components;
        private ToolStrip toolStrip1;
        private ToolStripSeparator toolStripSeparator6;
        private TabControl tabControl1;
        private TabPage tabPage1;
        private TabPage tabPage2;
        private TabPage tabPage3;
        private TabPage tabPage4;
        private sil2editor.control.Editor editor;
        private sil2editor.control.Preview preview;
        private ToolStripComboBox hukusou;
        private ToolStripDropDownButton kaoItem;
        private ToolStripSeparator toolStripSeparator7;
        private ToolStripDropDownButton bgItem;
        private ToolStripSeparator toolStripSeparator8;
        private ToolStripDropDownButton bgmItem;
        private ToolStripComboBox hiruyoru;
        private ToolStripButton 新規作成NToolStripButton;
        private ToolStripButton 開くOToolStripButton;
        private ToolStripButton 上書き保存SToolStripButton;
        private ToolStrip toolStrip2;
        private ToolStripButton 名前をつけて保存ToolStripButton;
        private ToolStripDropDownButton bgsItem;
        private ToolStripDropDownButton seItem;
        private sil2editor.control.SimpleViewer sceneView;
        private sil2editor.control.SimpleViewer labelView;
        private sil2editor.control.SimpleViewer commentView;
        private ToolStripSeparator toolStripSeparator1;
        private TextBox varView;
        private ToolStripSeparator toolStripSeparator19;
        private ToolStripButton toolStripButton1;
        private ToolStripButton toolStripButton2;
        private ToolStripButton toolStripButton3;
        private ToolStripButton toolStripButton4;
        private ToolStripButton toolStripButton5;
        private ToolStripDropDownButton templateItem;
        private ToolStripLabel toolStripLabel1;
        private ToolStripTextBox waitText;
        private ToolStripButton toolStripButton6;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripLabel toolStripLabel2;
        private ToolStripLabel toolStripLabel3;
        private ToolStripComboBox fontColor;
        private ToolStripComboBox fontSize;
        private Label label2;
        private ToolStripSeparator toolStripSeparator3;
        private CheckBox checkBox1;
        private ToolStripButton toolStripButton7;

        /// <summary>
        /// Face number to the full trimmed line from res\顔.txt; editor_Clicked looks up vars.faceNo
        /// here, and a number with no entry shows nothing because the Hashtable indexer yields
        /// null.
        /// </summary>
        Hashtable kaoList;
        /// <summary>
        /// Path of the text being edited; empty means no path yet, which makes overwrite-save ask
        /// for one.
        /// </summary>
        string fileName;
        /// <summary>
        /// Null until the first editor click or insert; after that it mirrors the state the
        /// inserted commands produce, so handlers can skip assignments that would repeat the
        /// current value.
        /// </summary>
        S2Variables vars;
        /// <summary>
        /// Set by a mouse click on the matching combo box and cleared once a tag is inserted, so
        /// only a change that follows a click writes a tag.
        /// </summary>
        bool enableChangeColor, enableChangeSize;

        /// <summary>
        /// Static, so it is fixed from Program.CurrentDirectory when the type is first used.
        /// </summary>
        public static string templateDir = Program.CurrentDirectory + "\\template";

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Two tool strips sit at y 0 and 25, the tab control on the left, the editor above the
        /// preview on the right. Item order in hukusou, hiruyoru and fontColor matters because
        /// handlers write SelectedIndex directly into the script.
        /// </summary>
        private void InitializeComponent() {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(Form1));
            this.toolStrip1 = new ToolStrip();
            this.新規作成NToolStripButton = new ToolStripButton();
            this.開くOToolStripButton = new ToolStripButton();
            this.上書き保存SToolStripButton = new ToolStripButton();
            this.名前をつけて保存ToolStripButton = new ToolStripButton();
            this.toolStripSeparator19 = new ToolStripSeparator();
            this.toolStripLabel1 = new ToolStripLabel();
            this.toolStripSeparator6 = new ToolStripSeparator();
            this.hukusou = new ToolStripComboBox();
            this.kaoItem = new ToolStripDropDownButton();
            this.toolStripSeparator7 = new ToolStripSeparator();
            this.hiruyoru = new ToolStripComboBox();
            this.bgItem = new ToolStripDropDownButton();
            this.toolStripSeparator8 = new ToolStripSeparator();
            this.bgmItem = new ToolStripDropDownButton();
            this.bgsItem = new ToolStripDropDownButton();
            this.seItem = new ToolStripDropDownButton();
            this.toolStripSeparator1 = new ToolStripSeparator();
            this.tabControl1 = new TabControl();
            this.tabPage1 = new TabPage();
            this.tabPage2 = new TabPage();
            this.tabPage3 = new TabPage();
            this.tabPage4 = new TabPage();
            this.varView = new TextBox();
            this.toolStrip2 = new ToolStrip();
            this.templateItem = new ToolStripDropDownButton();
            this.toolStripSeparator3 = new ToolStripSeparator();
            this.toolStripButton1 = new ToolStripButton();
            this.toolStripButton2 = new ToolStripButton();
            this.toolStripButton7 = new ToolStripButton();
            this.toolStripButton3 = new ToolStripButton();
            this.toolStripButton4 = new ToolStripButton();
            this.toolStripButton5 = new ToolStripButton();
            this.waitText = new ToolStripTextBox();
            this.toolStripButton6 = new ToolStripButton();
            this.toolStripSeparator2 = new ToolStripSeparator();
            this.toolStripLabel2 = new ToolStripLabel();
            this.fontSize = new ToolStripComboBox();
            this.toolStripLabel3 = new ToolStripLabel();
            this.fontColor = new ToolStripComboBox();
            this.label2 = new Label();
            this.checkBox1 = new CheckBox();
            this.preview = new sil2editor.control.Preview();
            this.editor = new sil2editor.control.Editor();
            this.sceneView = new sil2editor.control.SimpleViewer();
            this.labelView = new sil2editor.control.SimpleViewer();
            this.commentView = new sil2editor.control.SimpleViewer();
            this.toolStrip1.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.tabPage3.SuspendLayout();
            this.tabPage4.SuspendLayout();
            this.toolStrip2.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new ToolStripItem[] {
                this.新規作成NToolStripButton,
                this.開くOToolStripButton,
                this.上書き保存SToolStripButton,
                this.名前をつけて保存ToolStripButton,
                this.toolStripSeparator19,
                this.toolStripLabel1,
                this.toolStripSeparator6,
                this.hukusou,
                this.kaoItem,
                this.toolStripSeparator7,
                this.hiruyoru,
                this.bgItem,
                this.toolStripSeparator8,
                this.bgmItem,
                this.bgsItem,
                this.seItem,
                this.toolStripSeparator1});
            this.toolStrip1.Location = new Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.RenderMode = ToolStripRenderMode.System;
            this.toolStrip1.Size = new Size(792, 25);
            this.toolStrip1.TabIndex = 1;
            this.toolStrip1.Text = "SE";
            // 
            // 新規作成NToolStripButton
            // 
            this.新規作成NToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.新規作成NToolStripButton.Image = (Image)resources.GetObject("新規作成NToolStripButton.Image");
            this.新規作成NToolStripButton.ImageTransparentColor = Color.Magenta;
            this.新規作成NToolStripButton.Name = "新規作成NToolStripButton";
            this.新規作成NToolStripButton.Size = new Size(23, 22);
            this.新規作成NToolStripButton.Text = "新規作成";
            this.新規作成NToolStripButton.ToolTipText = "新規作成";
            this.新規作成NToolStripButton.Click += new EventHandler(this.新規作成NToolStripButton_Click);
            // 
            // 開くOToolStripButton
            // 
            this.開くOToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.開くOToolStripButton.Image = (Image)resources.GetObject("開くOToolStripButton.Image");
            this.開くOToolStripButton.ImageTransparentColor = Color.Magenta;
            this.開くOToolStripButton.Name = "開くOToolStripButton";
            this.開くOToolStripButton.Size = new Size(23, 22);
            this.開くOToolStripButton.Text = "開く";
            this.開くOToolStripButton.ToolTipText = "開く";
            this.開くOToolStripButton.Click += new EventHandler(this.開くOToolStripButton_Click);
            // 
            // 上書き保存SToolStripButton
            // 
            this.上書き保存SToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.上書き保存SToolStripButton.Image = (Image)resources.GetObject("上書き保存SToolStripButton.Image");
            this.上書き保存SToolStripButton.ImageTransparentColor = Color.Magenta;
            this.上書き保存SToolStripButton.Name = "上書き保存SToolStripButton";
            this.上書き保存SToolStripButton.Size = new Size(23, 22);
            this.上書き保存SToolStripButton.Text = "上書き保存";
            this.上書き保存SToolStripButton.ToolTipText = "上書き保存";
            this.上書き保存SToolStripButton.Click += new EventHandler(this.上書き保存SToolStripButton_Click);
            // 
            // 名前をつけて保存ToolStripButton
            // 
            this.名前をつけて保存ToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.名前をつけて保存ToolStripButton.Image = (Image)resources.GetObject("名前をつけて保存ToolStripButton.Image");
            this.名前をつけて保存ToolStripButton.ImageTransparentColor = Color.Magenta;
            this.名前をつけて保存ToolStripButton.Name = "名前をつけて保存ToolStripButton";
            this.名前をつけて保存ToolStripButton.Size = new Size(23, 22);
            this.名前をつけて保存ToolStripButton.Text = "名前をつけて保存";
            this.名前をつけて保存ToolStripButton.ToolTipText = "名前をつけて保存";
            this.名前をつけて保存ToolStripButton.Click += new EventHandler(this.名前をつけて保存ToolStripButton_Click);
            // 
            // toolStripSeparator19
            // 
            this.toolStripSeparator19.Name = "toolStripSeparator19";
            this.toolStripSeparator19.Size = new Size(6, 25);
            // 
            // toolStripLabel1
            // 
            this.toolStripLabel1.Name = "toolStripLabel1";
            this.toolStripLabel1.Size = new Size(85, 22);
            this.toolStripLabel1.Text = "       \u3000\u3000         ";
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new Size(6, 25);
            // 
            // hukusou
            // 
            this.hukusou.DropDownStyle = ComboBoxStyle.DropDownList;
            this.hukusou.Items.AddRange(new object[] {
                "全裸",
                "私服",
                "制服",
                "生首"});
            this.hukusou.Name = "hukusou";
            this.hukusou.Size = new Size(75, 25);
            // 
            // kaoItem
            // 
            this.kaoItem.AutoToolTip = false;
            this.kaoItem.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.kaoItem.Image = (Image)resources.GetObject("kaoItem.Image");
            this.kaoItem.ImageTransparentColor = Color.Magenta;
            this.kaoItem.Name = "kaoItem";
            this.kaoItem.Size = new Size(47, 22);
            this.kaoItem.Text = "顔グラ";
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            this.toolStripSeparator7.Size = new Size(6, 25);
            // 
            // hiruyoru
            // 
            this.hiruyoru.DropDownStyle = ComboBoxStyle.DropDownList;
            this.hiruyoru.Items.AddRange(new object[] {
                "昼",
                "夜"});
            this.hiruyoru.Name = "hiruyoru";
            this.hiruyoru.Size = new Size(75, 25);
            // 
            // bgItem
            // 
            this.bgItem.AutoToolTip = false;
            this.bgItem.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.bgItem.Image = (Image)resources.GetObject("bgItem.Image");
            this.bgItem.ImageTransparentColor = Color.Magenta;
            this.bgItem.Name = "bgItem";
            this.bgItem.Size = new Size(42, 22);
            this.bgItem.Text = "背景";
            // 
            // toolStripSeparator8
            // 
            this.toolStripSeparator8.Name = "toolStripSeparator8";
            this.toolStripSeparator8.Size = new Size(6, 25);
            // 
            // bgmItem
            // 
            this.bgmItem.AutoToolTip = false;
            this.bgmItem.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.bgmItem.Image = (Image)resources.GetObject("bgmItem.Image");
            this.bgmItem.ImageTransparentColor = Color.Magenta;
            this.bgmItem.Name = "bgmItem";
            this.bgmItem.Size = new Size(43, 22);
            this.bgmItem.Text = "BGM";
            // 
            // bgsItem
            // 
            this.bgsItem.AutoToolTip = false;
            this.bgsItem.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.bgsItem.Image = (Image)resources.GetObject("bgsItem.Image");
            this.bgsItem.ImageTransparentColor = Color.Magenta;
            this.bgsItem.Name = "bgsItem";
            this.bgsItem.Size = new Size(41, 22);
            this.bgsItem.Text = "BGS";
            // 
            // seItem
            // 
            this.seItem.AutoToolTip = false;
            this.seItem.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.seItem.ImageTransparentColor = Color.Magenta;
            this.seItem.Name = "seItem";
            this.seItem.Size = new Size(32, 22);
            this.seItem.Text = "SE";
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new Size(6, 25);
            // 
            // tabControl1
            // 
            this.tabControl1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Controls.Add(this.tabPage3);
            this.tabControl1.Controls.Add(this.tabPage4);
            this.tabControl1.Location = new Point(0, 52);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new Size(194, 454);
            this.tabControl1.TabIndex = 2;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.sceneView);
            this.tabPage1.Location = new Point(4, 21);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new Padding(3);
            this.tabPage1.Size = new Size(186, 429);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "シーン";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.labelView);
            this.tabPage2.Location = new Point(4, 21);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new Padding(3);
            this.tabPage2.Size = new Size(186, 429);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "ラベル";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // tabPage3
            // 
            this.tabPage3.Controls.Add(this.commentView);
            this.tabPage3.Location = new Point(4, 21);
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.Padding = new Padding(3);
            this.tabPage3.Size = new Size(186, 429);
            this.tabPage3.TabIndex = 2;
            this.tabPage3.Text = "コメント";
            this.tabPage3.UseVisualStyleBackColor = true;
            // 
            // tabPage4
            // 
            this.tabPage4.Controls.Add(this.varView);
            this.tabPage4.Location = new Point(4, 21);
            this.tabPage4.Name = "tabPage4";
            this.tabPage4.Padding = new Padding(3);
            this.tabPage4.Size = new Size(186, 429);
            this.tabPage4.TabIndex = 3;
            this.tabPage4.Text = "var";
            this.tabPage4.UseVisualStyleBackColor = true;
            // 
            // varView
            // 
            this.varView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.varView.Location = new Point(8, 6);
            this.varView.Multiline = true;
            this.varView.Name = "varView";
            this.varView.ReadOnly = true;
            this.varView.Size = new Size(172, 415);
            this.varView.TabIndex = 0;
            this.varView.WordWrap = false;
            // 
            // toolStrip2
            // 
            this.toolStrip2.Items.AddRange(new ToolStripItem[] {
                this.templateItem,
                this.toolStripSeparator3,
                this.toolStripButton1,
                this.toolStripButton2,
                this.toolStripButton7,
                this.toolStripButton3,
                this.toolStripButton4,
                this.toolStripButton5,
                this.waitText,
                this.toolStripButton6,
                this.toolStripSeparator2,
                this.toolStripLabel2,
                this.fontSize,
                this.toolStripLabel3,
                this.fontColor});
            this.toolStrip2.Location = new Point(0, 25);
            this.toolStrip2.Name = "toolStrip2";
            this.toolStrip2.RenderMode = ToolStripRenderMode.System;
            this.toolStrip2.Size = new Size(792, 25);
            this.toolStrip2.TabIndex = 6;
            this.toolStrip2.Text = "toolStrip2";
            // 
            // templateItem
            // 
            this.templateItem.AutoToolTip = false;
            this.templateItem.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.templateItem.Image = (Image)resources.GetObject("templateItem.Image");
            this.templateItem.ImageTransparentColor = Color.Magenta;
            this.templateItem.Name = "templateItem";
            this.templateItem.Size = new Size(184, 22);
            this.templateItem.Text = "\u3000\u3000\u3000\u3000 \u3000\u3000\u3000テンプレートの貼り付け";
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new Size(6, 25);
            // 
            // toolStripButton1
            // 
            this.toolStripButton1.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.toolStripButton1.Image = (Image)resources.GetObject("toolStripButton1.Image");
            this.toolStripButton1.ImageTransparentColor = Color.Magenta;
            this.toolStripButton1.Name = "toolStripButton1";
            this.toolStripButton1.Size = new Size(23, 22);
            this.toolStripButton1.Text = "#";
            this.toolStripButton1.ToolTipText = "コメント";
            this.toolStripButton1.Click += new EventHandler(this.toolStripButton1_Click);
            // 
            // toolStripButton2
            // 
            this.toolStripButton2.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.toolStripButton2.Image = (Image)resources.GetObject("toolStripButton2.Image");
            this.toolStripButton2.ImageTransparentColor = Color.Magenta;
            this.toolStripButton2.Name = "toolStripButton2";
            this.toolStripButton2.Size = new Size(23, 22);
            this.toolStripButton2.Text = "##";
            this.toolStripButton2.ToolTipText = "ラベル";
            this.toolStripButton2.Click += new EventHandler(this.toolStripButton2_Click);
            // 
            // toolStripButton7
            // 
            this.toolStripButton7.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.toolStripButton7.Image = (Image)resources.GetObject("toolStripButton7.Image");
            this.toolStripButton7.ImageTransparentColor = Color.Magenta;
            this.toolStripButton7.Name = "toolStripButton7";
            this.toolStripButton7.Size = new Size(23, 22);
            this.toolStripButton7.Text = "\\r";
            this.toolStripButton7.ToolTipText = "ルビ";
            this.toolStripButton7.Click += new EventHandler(this.toolStripButton7_Click_1);
            // 
            // toolStripButton3
            // 
            this.toolStripButton3.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.toolStripButton3.Image = (Image)resources.GetObject("toolStripButton3.Image");
            this.toolStripButton3.ImageTransparentColor = Color.Magenta;
            this.toolStripButton3.Name = "toolStripButton3";
            this.toolStripButton3.Size = new Size(23, 22);
            this.toolStripButton3.Text = "\\s";
            this.toolStripButton3.ToolTipText = "文停止";
            this.toolStripButton3.Click += new EventHandler(this.toolStripButton3_Click);
            // 
            // toolStripButton4
            // 
            this.toolStripButton4.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.toolStripButton4.Image = (Image)resources.GetObject("toolStripButton4.Image");
            this.toolStripButton4.ImageTransparentColor = Color.Magenta;
            this.toolStripButton4.Name = "toolStripButton4";
            this.toolStripButton4.Size = new Size(29, 22);
            this.toolStripButton4.Text = "\\wh";
            this.toolStripButton4.ToolTipText = "ハート";
            this.toolStripButton4.Click += new EventHandler(this.toolStripButton4_Click);
            // 
            // toolStripButton5
            // 
            this.toolStripButton5.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.toolStripButton5.Image = (Image)resources.GetObject("toolStripButton5.Image");
            this.toolStripButton5.ImageTransparentColor = Color.Magenta;
            this.toolStripButton5.Name = "toolStripButton5";
            this.toolStripButton5.Size = new Size(29, 22);
            this.toolStripButton5.Text = "\\wx";
            this.toolStripButton5.ToolTipText = "文中wait(200ms)";
            this.toolStripButton5.Click += new EventHandler(this.toolStripButton5_Click);
            // 
            // waitText
            // 
            this.waitText.MaxLength = 2;
            this.waitText.Name = "waitText";
            this.waitText.Size = new Size(18, 25);
            this.waitText.Text = "10";
            // 
            // toolStripButton6
            // 
            this.toolStripButton6.AutoToolTip = false;
            this.toolStripButton6.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.toolStripButton6.Image = (Image)resources.GetObject("toolStripButton6.Image");
            this.toolStripButton6.ImageTransparentColor = Color.Magenta;
            this.toolStripButton6.Name = "toolStripButton6";
            this.toolStripButton6.Size = new Size(74, 22);
            this.toolStripButton6.Text = "/60(sec)wait";
            this.toolStripButton6.ToolTipText = "wait";
            this.toolStripButton6.Click += new EventHandler(this.toolStripButton6_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new Size(6, 25);
            // 
            // toolStripLabel2
            // 
            this.toolStripLabel2.Name = "toolStripLabel2";
            this.toolStripLabel2.Size = new Size(67, 22);
            this.toolStripLabel2.Text = "フォントサイズ";
            // 
            // fontSize
            // 
            this.fontSize.DropDownStyle = ComboBoxStyle.DropDownList;
            this.fontSize.Items.AddRange(new object[] {
                "8",
                "12",
                "16",
                "18",
                "20",
                "22",
                "24",
                "28",
                "32",
                "48"});
            this.fontSize.Name = "fontSize";
            this.fontSize.Size = new Size(75, 25);
            this.fontSize.ComboBox.Click += new EventHandler(this.fontSize_Click);
            // 
            // toolStripLabel3
            // 
            this.toolStripLabel3.Name = "toolStripLabel3";
            this.toolStripLabel3.Size = new Size(50, 22);
            this.toolStripLabel3.Text = "フォント色";
            // 
            // fontColor
            // 
            this.fontColor.DropDownStyle = ComboBoxStyle.DropDownList;
            this.fontColor.Items.AddRange(new object[] {
                "白色",
                "黄色",
                "赤色",
                "緑色",
                "青色",
                "灰色",
                "黒色"});
            this.fontColor.Name = "fontColor";
            this.fontColor.Size = new Size(75, 25);
            this.fontColor.ComboBox.Click += new EventHandler(this.fontColor_Click_1);
            // 
            // label2
            // 
            this.label2.Anchor = AnchorStyles.Bottom;
            this.label2.AutoSize = true;
            this.label2.Location = new Point(686, 371);
            this.label2.Name = "label2";
            this.label2.Size = new Size(17, 12);
            this.label2.TabIndex = 7;
            this.label2.Text = "↓";
            // 
            // checkBox1
            // 
            this.checkBox1.Anchor = AnchorStyles.Bottom;
            this.checkBox1.AutoSize = true;
            this.checkBox1.Location = new Point(196, 370);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new Size(144, 16);
            this.checkBox1.TabIndex = 8;
            this.checkBox1.Text = "プレビュー(当てにならない)";
            this.checkBox1.UseVisualStyleBackColor = true;
            // 
            // preview
            // 
            this.preview.Anchor = AnchorStyles.Bottom;
            this.preview.Location = new Point(196, 386);
            this.preview.MinimumSize = new Size(20, 20);
            this.preview.Name = "preview";
            this.preview.ScrollBarsEnabled = false;
            this.preview.Size = new Size(596, 116);
            this.preview.TabIndex = 4;
            // 
            // editor
            // 
            this.editor.AllowDrop = true;
            this.editor.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.editor.Changed = false;
            this.editor.Font = new Font("MS UI Gothic", 11.25F, FontStyle.Regular, GraphicsUnit.Point, (byte)128);
            this.editor.Location = new Point(196, 52);
            this.editor.Multiline = true;
            this.editor.Name = "editor";
            this.editor.ScrollBars = ScrollBars.Both;
            this.editor.Size = new Size(596, 316);
            this.editor.TabIndex = 3;
            this.editor.WordWrap = false;
            this.editor.Click += new EventHandler(this.editor_Clicked);
            // 
            // sceneView
            // 
            this.sceneView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.sceneView.FormattingEnabled = true;
            this.sceneView.ItemHeight = 12;
            this.sceneView.Items.AddRange(new object[] {
                "Scene:0 (0)",
                "  タイトル",
                "  "});
            this.sceneView.Location = new Point(8, 6);
            this.sceneView.Name = "sceneView";
            this.sceneView.Size = new Size(172, 412);
            this.sceneView.TabIndex = 0;
            // 
            // labelView
            // 
            this.labelView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.labelView.FormattingEnabled = true;
            this.labelView.ItemHeight = 12;
            this.labelView.Items.AddRange(new object[] {
                "Label:0 (0)",
                "  ラベル"});
            this.labelView.Location = new Point(8, 6);
            this.labelView.Name = "labelView";
            this.labelView.Size = new Size(172, 412);
            this.labelView.TabIndex = 1;
            // 
            // commentView
            // 
            this.commentView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.commentView.FormattingEnabled = true;
            this.commentView.ItemHeight = 12;
            this.commentView.Items.AddRange(new object[] {
                "Comment:0 (0)",
                "  コメント"});
            this.commentView.Location = new Point(8, 6);
            this.commentView.Name = "commentView";
            this.commentView.Size = new Size(172, 412);
            this.commentView.TabIndex = 1;
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(792, 506);
            this.Controls.Add(this.checkBox1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.toolStrip2);
            this.Controls.Add(this.preview);
            this.Controls.Add(this.editor);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.toolStrip1);
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.Name = "Form1";
            this.ShowIcon = false;
            this.Text = "sil2editor";
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            this.tabPage3.ResumeLayout(false);
            this.tabPage4.ResumeLayout(false);
            this.tabPage4.PerformLayout();
            this.toolStrip2.ResumeLayout(false);
            this.toolStrip2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public Form1() {
            InitializeComponent();
            editor.Click += new EventHandler(editor_Clicked);
            fileName = "";
            hiruyoru.SelectedIndex = 0;
            hukusou.SelectedIndex = 1;

            sceneView.SetEditor(editor);
            commentView.SetEditor(editor);
            labelView.SetEditor(editor);

            sceneView.SetText("Scene");
            commentView.SetText("Comment");
            labelView.SetText("Label");

            editor.DragEnter += new DragEventHandler(textDraged);
            editor.DragDrop += new DragEventHandler(textDroped);

            // The initial indexes are set before the SelectedIndexChanged handlers are attached,
            // so startup does not insert a \c or \f tag.
            fontColor.SelectedIndex = 0;
            fontColor.SelectedIndexChanged += new EventHandler(fontColor_Changed);
            fontSize.SelectedIndex=5;
            fontSize.SelectedIndexChanged += new EventHandler(fontSize_Changed);
            FormClosing += new FormClosingEventHandler(Form1_FormClosing);

            // Any failure in this block, including a missing or malformed res file read later by
            // init, lands in the single catch, shows the error box and leaves the remaining menus
            // unbuilt.
            try {
                kaoList = new Hashtable();
                String path = Program.CurrentDirectory + "\\res\\顔.txt";
                StreamReader sr = new StreamReader(
                File.OpenRead(path), Encoding.GetEncoding(932));
                string file = sr.ReadToEnd();
                sr.Close();
                StringReader r = new StringReader(file);
                String s;
                while ((s = r.ReadLine()) != null) {
                    // A line counts only if it has both parentheses; the key is the text between
                    // the last "(" and the last ")", so "x (101)" gives key 101. A non-numeric key
                    // or a repeated number makes int.Parse or Hashtable.Add throw and ends
                    // loading.
                    if (s.Contains("(") && s.Contains(")")) {
                        String str = s.Substring(s.LastIndexOf("(") + 1, s.LastIndexOf(")") - s.LastIndexOf("(") - 1);
                        int key = int.Parse(str);
                        kaoList.Add(key, s.Trim());
                    }
                }

                // init runs only after the face list loads, since an exception above skips it.
                init();

            } catch (Exception) {
                MessageBox.Show("リソース読み込みに失敗しますた。\r\nresフォルダ内のファイルが破損してるかも。", "初期化エラー", MessageBoxButtons.OK);
            }
        }

        /// <summary>
        /// Yes saves, and keeps the form open if the save dialog was cancelled. No keeps a backup
        /// copy of the text and then closes. Cancel keeps the form open. Nothing is asked when the
        /// text is unchanged.
        /// </summary>
        void Form1_FormClosing(object sender, FormClosingEventArgs e) {
            if (editor.Changed) {
                DialogResult r = MessageBox.Show("保存しますか？", "message", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);
                if (r == DialogResult.Yes) {
                    上書き保存SToolStripButton_Click(null, null);
                    // Overwrite-save clears Changed only after writing, so a cancelled save dialog
                    // leaves it true and the close is cancelled.
                    e.Cancel = editor.Changed;
                } else if (r == DialogResult.No) {
                    FileManager.BackupFile(editor.Text);
                } else if (r == DialogResult.Cancel) {
                    e.Cancel = true;
                }
            }
        }

        void init() {
            // setMenuItem does not catch, so a missing res file stops the rest of this chain and
            // the exception reaches the constructor's catch; setTemplateItem swallows its own
            // errors.
            setMenuItem(kaoItem, "顔", new EventHandler(addFace));
            setMenuItem(bgItem, "背景", new EventHandler(addBg));
            setMenuItem(bgmItem, "BGM", new EventHandler(addBgm));
            setMenuItem(bgsItem, "BGS", new EventHandler(addBgs));
            setMenuItem(seItem, "SE", new EventHandler(addSe));
            setTemplateItem();
        }

        void setTemplateItem() {
            try {
                // A missing template folder leaves the template menu empty; each item's text is
                // the file name, which addTemplate joins back onto templateDir.
                if (Directory.Exists(templateDir)) {
                    String[] array = Directory.GetFiles(templateDir, "*.txt");
                    for (int i = 0; i < array.Length; i++) {
                        ToolStripMenuItem m = new ToolStripMenuItem(
                        Path.GetFileName(array[i]));
                        m.Click += new EventHandler(addTemplate);
                        templateItem.DropDownItems.Add(m);
                    }
                }
            } catch (Exception) { }
        }

        /// <summary>
        /// Builds a nested menu from a res text file where depth comes from tabs; items with no
        /// deeper child get the handler, items with children only open their submenu.
        /// </summary>
        void setMenuItem(ToolStripDropDownButton dropdown, String resource, EventHandler handler) {
            // リソースを文字列で取得
            String path = Program.CurrentDirectory +"\\res\\" + resource + ".txt";
            StreamReader sr = new StreamReader(File.OpenRead(path), Encoding.GetEncoding(932));
            string file = sr.ReadToEnd();
            sr.Close();
            StringReader r = new StringReader(file);

            // タブインデントの深さを記録
            List<int> inds = new List<int>();
            List<String> lists = new List<string>();
            String s;
            while ((s = r.ReadLine()) != null) {
                if (s.Length == 0) continue;
                // Depth is the first index from which the rest of the line has no tab, that is one
                // past the last tab: "\t\tA" gives depth 2 and item text "A", and a line with no
                // tab gives 0.
                int i = -1;
                do {
                    i = i + 1;
                } while (s.Substring(i).Contains("\t"));
                inds.Add(i);
                lists.Add(s.Substring(i));
            }

            int[] indent = inds.ToArray();
            String[] names = lists.ToArray();

            // idnenにそって、メニュー項目を生成
            for (int i = 0; i < inds.Count; i++) {
                ToolStripMenuItem menu;
                if (i == indent.Length - 1) {
                    menu = new ToolStripMenuItem(names[i]);
                    menu.Click += handler;
                } else {
                    menu = new ToolStripMenuItem(names[i]);
                    // An item is a leaf when the next line is not deeper; for depths 0,1,1,0 the
                    // first item opens a submenu and the other three get the handler. The last
                    // line gets the handler unconditionally.
                    if (indent[i] >= indent[i + 1]) {
                        menu.Click += handler;
                    }
                }

                //indentにそってメニューをリンク
                if (indent[i] == 0) {
                    //最上位階
                    dropdown.DropDownItems.Add(menu);
                } else {
                    //最上位階ではない
                    // indentは
                    // 1 2 3 3 4 1 2 3 4 4 5 とか
                    ToolStripMenuItem e = (ToolStripMenuItem)
                        dropdown.DropDownItems[dropdown.DropDownItems.Count - 1];
                    // Placement starts at the last top-level item and takes the last child depth-1
                    // times; with depths 0,1,2 the depth-2 item goes under the depth-1 item.
                    for (int j = 1; j < indent[i]; j++) {
                        int size = e.DropDownItems.Count;
                        if (size == 0) break; // 無いはずだけどね。。
                        e = (ToolStripMenuItem)e.DropDownItems[size - 1];
                    }
                    e.DropDownItems.Add(menu);
                }
            }
        }

        void textDraged(object sender, DragEventArgs e) {
            // Only file drops get the Copy effect; other data keeps the default effect, so no drop
            // happens.
            if (e.Data.GetDataPresent(DataFormats.FileDrop)) {
                e.Effect = DragDropEffects.Copy;
            }
        }

        void textDroped(Object o, DragEventArgs e) {
            // ここで取得した文字列は処理するファイル名の一覧文字列
            //ここではその内最初で一つだけを対象とすることにする
            string[] str;
            str = (string[])e.Data.GetData(DataFormats.FileDrop);

            // OpenFile handles the unsaved-changes prompt, so dropping behaves like the open
            // button.
            OpenFile(str[0]);
        }

        public void OpenFile(String path) {
            // すでに新規で内容を入力している場合はメッセージを出す
            if (editor.Changed == true) {
                DialogResult result = MessageBox.Show(
                "保存しますか？", "", MessageBoxButtons.YesNoCancel);
                if (result == DialogResult.Cancel) {
                    return;
                } else if (result == DialogResult.Yes) {
                    String savePath = FileManager.SaveDialog();
                    if (savePath == null) {
                        return;
                    }
                    FileManager.SaveText(savePath, editor.Text);
                }
            }

            editor.Text = FileManager.OpenText(path);
            fileName = path;
            this.Text = "sil2editor - " + path;
            refreshLists(null, null);

            // Changed is cleared last, after the text and lists are replaced, so the loaded file
            // starts out unchanged.
            editor.Changed = false;
        }

        void addFace(Object sender, EventArgs e) {
            // Loads the state lazily when no editor click has happened yet.
            if (vars == null) vars = editor.GetSelectedVariables();

            try {
                ToolStripMenuItem m = (ToolStripMenuItem)sender;
                String str = m.Text;
                // Menu text without parentheses inserts nothing; the number in the last
                // parentheses is the face number, and faceNo / 10 picks the case, so 103 gives 10
                // and 814 gives 81.
                if (str.Contains("(") && str.Contains(")")) {
                    str = str.Substring(str.LastIndexOf("(") + 1, str.LastIndexOf(")")
                        - str.LastIndexOf("(") - 1);
                    int faceNo = int.Parse(str);
                    // hukusou index 3 either aborts the insert or is mapped to 0 depending on the
                    // case; groups with no case insert only the face line.
                    int fukusou = hukusou.SelectedIndex;
                    int no = faceNo / 10;
                    switch (no) {
                        case 10:
                            // シシト
                            if (fukusou == 3) return;
                            // Faces 106 and 107 skip the v27 update, but the break still reaches
                            // the face line below.
                            if (faceNo == 106 || faceNo == 107) break;
                            // The assignment line is written only when the choice differs from the
                            // cached value, and the cache is updated so a second face from the
                            // same group writes nothing more.
                            if (vars.v27 != fukusou) {
                                vars.v27 = fukusou;
                                editor.AppendLine("!v27=" + fukusou + "\r\n");
                            }
                            break;

                        case 20:
                            // リョウヘイ
                            if (fukusou == 3) fukusou = 0;
                            if (vars.v28 != fukusou) {
                                vars.v28 = fukusou;
                                editor.AppendLine("!v28=" + fukusou + "\r\n");
                            }
                            break;

                        case 26:
                            // 制服
                            if (fukusou == 2 || fukusou == 3) return;
                            if (vars.v29 != fukusou) {
                                vars.v29 = fukusou;
                                editor.AppendLine("!v29=" + fukusou + "\r\n");
                            }
                            break;

                        case 40:
                            // セト
                            if (fukusou == 3) fukusou = 0;
                            if (faceNo == 408 || faceNo == 409) break;
                            if (vars.v35 != fukusou) {
                                vars.v35 = fukusou;
                                editor.AppendLine("!v35=" + fukusou + "\r\n");
                            }
                            break;

                        case 41:
                            // サユキ
                            if (fukusou == 3) fukusou = 0;
                            if (vars.v36 != fukusou) {
                                vars.v36 = fukusou;
                                editor.AppendLine("!v36=" + fukusou + "\r\n");
                            }
                            break;

                        case 81:
                            // スケイル
                            if (fukusou == 3) return;
                            // For face 814 the value becomes 1 whatever is selected.
                            if (faceNo == 814) fukusou = 1; // 制服は取得できないので無効にする
                            if (vars.v37 != fukusou) {
                                vars.v37 = fukusou;
                                editor.AppendLine("!v37=" + fukusou + "\r\n");
                            }
                            break;
                    }

                    // The face line comes after any assignment line, so the script sets the
                    // variable before the face.
                    editor.AppendLine("@" + faceNo + "\r\n");
                    editor.Focus();
                }
            } catch (FormatException) { }
        }

        void addTemplate(object sender, EventArgs e) {
            try {
                String templatePath = ((ToolStripMenuItem)sender).Text;
                // The menu text is the template's file name, so the path is rebuilt from
                // templateDir; a read failure shows an error box instead of inserting.
                String path = templateDir + "\\" + templatePath;
                editor.AppendLine(FileManager.OpenText(path));
            } catch (Exception) {
                MessageBox.Show("templateが読めません", "エラー", MessageBoxButtons.OK);
            }
        }

        void addBg(object sender, EventArgs e) {
            if (vars == null) vars = editor.GetSelectedVariables();

            // 昼夜
            int dayNight = vars.v5;
            // A day/night assignment goes first, written only when hiruyoru differs from the
            // cached v5.
            if (hiruyoru.SelectedIndex != dayNight) {
                vars.v5 = hiruyoru.SelectedIndex;
                editor.AppendLine("!v5=" + hiruyoru.SelectedIndex + "\r\n");
            }

            ToolStripMenuItem item = (ToolStripMenuItem)sender;

            // bgがかぶったら!mvnil
            if (vars.v2.Equals(item.Text)) {
                editor.AppendLine("!mvnil\r\n");
            }

            editor.AppendLine("!mv" + item.Text + "\r\n");
            vars.v2 = item.Text;
            editor.Focus();
        }

        void addBgm(object sender, EventArgs e) {
            ToolStripMenuItem item = (ToolStripMenuItem)sender;
            // The item with text "停止" writes the bare command; any other item appends its text, so
            // "X" gives "!bgmX".
            if (item.Text.Equals("停止")) {
                editor.AppendLine("!bgm\r\n");
            } else {
                editor.AppendLine("!bgm" + item.Text + "\r\n");
            }
            editor.Focus();
        }
        void addBgs(object sender, EventArgs e) {
            ToolStripMenuItem item = (ToolStripMenuItem)sender;
            // Same pattern as addBgm with the !bgs prefix.
            if (item.Text.Equals("停止")) {
                editor.AppendLine("!bgs\r\n");
            } else {
                editor.AppendLine("!bgs" + item.Text + "\r\n");
            }
            editor.Focus();
        }
        void addSe(object sender, EventArgs e) {
            ToolStripMenuItem item = (ToolStripMenuItem)sender;
            // Same pattern as addBgm with the !se prefix.
            if (item.Text.Equals("停止")) {
                editor.AppendLine("!se\r\n");
            } else {
                editor.AppendLine("!se" + item.Text + "\r\n");
            }
            editor.Focus();
        }

        void 新規作成NToolStripButton_Click(object sender, EventArgs e) {
            try {
                // Starts a separate editor process instead of clearing this window, so the current
                // text stays open. It starts from the working folder taken at startup, which a file
                // dialog may have changed since.
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(Path.Combine(Program.CurrentDirectory, "sil2editor.exe")) { WorkingDirectory = Program.CurrentDirectory });
            } catch (Exception) { }
        }

        void 開くOToolStripButton_Click(object sender, EventArgs e) {
            // ファイルダイアログを開き、パスを取得する
            String path = FileManager.OpenDialog();
            // A null path from OpenDialog is taken as cancel.
            if (path == null) return;
            OpenFile(path);
        }

        void 上書き保存SToolStripButton_Click(object sender, EventArgs e) {
            // Nothing is written when unchanged, even if fileName is set.
            if (!editor.Changed) return;

            // The first save of a new text asks for a path and keeps it in fileName, so later
            // saves go there without asking.
            if (fileName.Length == 0) {
                // 何も開いていない、もしくは新規の場合はダイアログを出す
                String path = FileManager.SaveDialog();
                if (path == null) {
                    return;
                }
                fileName = path;
            }

            FileManager.SaveText(fileName, editor.Text);
            // Changed is cleared only after SaveText returns, which Form1_FormClosing relies on.
            editor.Changed = false;
            this.Text = "sil2editor - " + fileName;
            refreshLists(null, null);
        }

        void 名前をつけて保存ToolStripButton_Click(object sender, EventArgs e) {
            // Always asks, even when fileName is set, and the chosen path becomes the new
            // fileName.
            String path = FileManager.SaveDialog();
            if (path == null) {
                return;
            }
            fileName = path;
            FileManager.SaveText(fileName, editor.Text);
            editor.Changed = false;
            this.Text = "sil2editor - " + fileName;
            refreshLists(null, null);
        }

        void editor_Clicked(object sender, EventArgs e) {
            // Reloads vars for the caret position on each click, replacing any state cached by
            // insert handlers.
            vars = editor.GetSelectedVariables();
            StringBuilder buff = new StringBuilder(1024);

            buff.Append("[状態1]\r\n");
            buff.Append(vars.loc).Append("(").Append((vars.v5 == 0) ? "昼" : "夜").Append(")\r\n");
            buff.Append("BGM=").Append(vars.bgm).Append("\r\n");
            buff.Append("BGS=").Append(vars.bgs).Append("\r\n");
            // An unknown face number appends nothing, since the lookup yields null.
            buff.Append("顔=").Append(kaoList[vars.faceNo]).Append("\r\n\r\n");

            buff.Append("[状態2]\r\n");
            // tof turns each outfit value into the text of hukusou entries 0 to 2; any other value
            // prints empty.
            buff.Append("シシト\t").Append(tof(vars.v27)).Append("\r\n");
            buff.Append("リョウヘイ\t").Append(tof(vars.v28)).Append("\r\n");
            buff.Append("アナス\t").Append(tof(vars.v29)).Append("\r\n");
            buff.Append("セト\t").Append(tof(vars.v35)).Append("\r\n");
            buff.Append("サユキ\t").Append(tof(vars.v36)).Append("\r\n");
            buff.Append("スケイル\t").Append(tof(vars.v37)).Append("\r\n\r\n\r\n");

            buff.Append("[詳細]\r\n");
            buff.Append("v2=").Append(vars.v2).Append("\r\n");
            buff.Append("v5=").Append(vars.v5).Append("\r\n");
            buff.Append("v27=").Append(vars.v27).Append("\r\n");
            buff.Append("v28=").Append(vars.v28).Append("\r\n");
            buff.Append("v29=").Append(vars.v29).Append("\r\n");
            buff.Append("v35=").Append(vars.v35).Append("\r\n");
            buff.Append("v36=").Append(vars.v36).Append("\r\n");
            buff.Append("v37=").Append(vars.v37).Append("\r\n");
            buff.Append("bg=").Append(vars.loc).Append("\r\n");
            buff.Append("bgm=").Append(vars.bgm).Append("\r\n");
            buff.Append("bgs=").Append(vars.bgs).Append("\r\n");
            buff.Append("se=").Append(vars.se).Append("\r\n");
            buff.Append("face=").Append(vars.faceNo).Append("\r\n\r\n\r\n");

            varView.Text = buff.ToString();
            // The preview is updated only while checkBox1 is ticked.
            if (checkBox1.Checked) preview.SetText(vars.body);
        }

        /// <summary>
        /// hukusou index 3 has no case here, so it prints empty.
        /// </summary>
        String tof(int x) {
            switch (x) {
                case 0: return "全裸";
                case 1: return "私服";
                case 2: return "制服";
                default: return "";
            }
        }

        void refreshLists(object sender, EventArgs e) {
            S2Scenes s = editor.GetScenes();

            // Each viewer is cleared before Add so the lists are rebuilt from the current text
            // instead of appended to.
            commentView.Clear();
            commentView.Add(s.comment);

            sceneView.Clear();
            sceneView.Add(s.scene);

            labelView.Clear();
            labelView.Add(s.label);
        }

        void fontColor_Changed(object sender, EventArgs e) {
            // Clicking fontColor and picking the third entry writes "\c[2]"; the flag is then
            // cleared, so index changes without a new click write nothing.
            if (enableChangeColor) {
                editor.AppendText("\\c[" + fontColor.SelectedIndex + "]");
                enableChangeColor = false;
            }
            editor.Focus();
        }

        private void fontColor_Click_1(object sender, EventArgs e) {
            enableChangeColor = true;
        }

        private void fontSize_Click(object sender, EventArgs e) {
            enableChangeSize = true;
        }

        void fontSize_Changed(object sender, EventArgs e) {
            // Same click gate as fontColor_Changed.
            if (!enableChangeSize) return;
            enableChangeSize = false;
            String s = fontSize.Text;
            try {
                int size = int.Parse(s);
                // Clamps to 6 to 96; the list entries are 8 to 48, so clamping only matters if
                // Text holds another value. "22" writes "\f[22]", and unparsable text resets to
                // "22" and writes no tag.
                if (size < 6) {
                    size = 6;
                    fontSize.Text = "" + size;
                }
                if (size > 96) {
                    size = 96;
                    fontSize.Text = "" + size;
                }
                editor.AppendText("\\f[" + size + "]");
            } catch (FormatException) {
                fontSize.Text = "" + 22;
            }
            editor.Focus();
        }

        void toolStripButton1_Click(object sender, EventArgs e) {
            editor.AppendLine("#");
            editor.Focus();
        }

        void toolStripButton2_Click(object sender, EventArgs e) {
            editor.AppendLine("##");
            editor.Focus();
        }

        void toolStripButton3_Click(object sender, EventArgs e) {
            editor.AppendText("\\s");
            editor.Focus();
        }

        void toolStripButton4_Click(object sender, EventArgs e) {
            editor.AppendText("\\wh");
            editor.Focus();
        }

        void toolStripButton5_Click(object sender, EventArgs e) {
            if (vars == null) vars = editor.GetSelectedVariables();
            // If v2 already starts with "\wx", only "\n[2]" is added; otherwise the "!mv" line
            // with twelve "\wx" and the current face line come first, and v2 is set to a value
            // starting with "\wx" so the next click takes the short path.
            if (vars.v2.StartsWith("\\wx")) {
                editor.AppendText("\\n[2]");
                editor.Focus();
                return;
            }
            editor.AppendLine("!mv\\wx\\wx\\wx\\wx\\wx\\wx\\wx\\wx\\wx\\wx\\wx\\wx\r\n");
            editor.AppendLine("@" + vars.faceNo + "\r\n");
            vars.v2 = "\\wx\\wx\\wx\\wx\\wx\\wx";
            editor.AppendText("\\n[2]");
            editor.Focus();
        }

        void toolStripButton7_Click(object sender, EventArgs e) {
            editor.AppendLine("test");
            editor.Focus();
        }

        void toolStripButton6_Click(object sender, EventArgs e) {
            // waitText holds at most two characters; "30" writes "!wait30", while unparsable text
            // resets the box to "10" and writes "!wait10".
            String s = waitText.Text;
            try {
                int size = int.Parse(s);
                editor.AppendLine("!wait" + size + "\r\n");
            } catch (FormatException) {
                waitText.Text = "" + 10;
                editor.AppendLine("!wait10\r\n");
            }
            editor.Focus();
        }

        private void toolStripButton7_Click_1(object sender, EventArgs e) {
            editor.AppendText("\\r[,]");
            // Moving back two characters from the end of the inserted "\r[,]" leaves the caret
            // between "[" and ",".
            editor.SelectionStart -= 2;
            editor.Focus();
        }
    }
}
