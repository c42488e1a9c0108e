/*
 * Lets a user browse and edit a server-side tree of XML entries through a progress-request
 * session. Selecting a tree node sends a get-files-tree request, and FillTree adds the returned
 * children. When content comes back, FillTree decrypts it into the raw XML editor and then parses
 * that editor text into the value editor's text box and attribute and child tables. Saving from
 * either tab checks the XML, encrypts it, sends set-file-content, and then re-fetches the node.
 * Leaving a tab or node first runs handleSave, which compares the tab against the snapshot taken
 * when it was filled and asks whether to save or revert.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using com.precise.shared.BaseControls;
using com.precise.shared.clsRequest;
using com.precise.shared.message;
using com.precise.shared.progressRequest;
using com.precise.shared.resource;
using com.precise.shared.encryption;
using com.precise.shared.utils;
using com.precise.registry.editor.Controls;

namespace com.precise.registry.editor
{
	public class RegistryEditorForm : PreciseForm
	{
		private const string TITLE = "Registry Editor";

		private const string PATH_ELEMENT = "path";			// file path and name
		private const string CONTENT_ELEMENT = "content";	// file content

		/// <summary>
		/// Column keys for the attribute and child tables, used both when fillValueEditor adds rows
		/// and when createContent reads cells back.
		/// </summary>
		private const string ATTRIBUTE_NAME = "attributeName";
		private const string ATTRIBUTE_VALUE = "attributeValue";
		private const string CHILD_NAME = "childName";

		/// <summary>
		/// Used both as the request parameter name for a path and as the search table's column key.
		/// </summary>
		private const string PATH = "path";
		private const string CHILD_VALUE = "childValue";

		/// <summary>
		/// Name of the root tree node; OpenPath strips this prefix or ROOT_NAME from typed paths
		/// and rebuilds request paths from it.
		/// </summary>
		private const string ROOT_PATH = "/registry";
		private const string ROOT_NAME = "registry";

		private PreciseTextBox txtPath;
		private System.Windows.Forms.ImageList imageList1;
		private PreciseTabControl tabControl1;
		private PreciseTabPage tabXmlEditor;
		private PreciseRichTextBox txtEditor;
		private PreciseTabPage tabValueEditor;
		private PreciseButton btnSave;
		private PreciseTextBox txtText;
		private PreciseLabel lblText;
		private PreciseButton btnSaveValues;
		private PreciseTextBox txtFind;
		private PreciseLabel label1;
		private PreciseTree treeView1;
		private PreciseLabel label2;
		private PreciseLabel lblDesc;
		private PreciseButton btnGo;
		private PreciseButton btnUpdate;
		private PreciseButton btnListThreads;
		private System.ComponentModel.IContainer components = null;
		private PrecisePanel pnlChildren;
		private PrecisePanel pnlAttributes;
		private System.Windows.Forms.TabPage tabSearch;
		private PrecisePanel pnlSearch;
		private PreciseButton btnSearch;
		private PreciseTextBox txtSearch;
		private PreciseLabel lblSearch;
		private PreciseLabel lblUnder;
		private PreciseLabel lblExplain;
		private PreciseButton btnLogs;
		private PreciseButton btnUpdateAgent;
		private PreciseButton btnSts;
		private PreciseButton preciseQueryPmdb;
		private PreciseButton btnFiles;

		private System.Drawing.Color COMMENT_COLOR = Color.Green;
		private System.Drawing.Color ATTRIBUTE_VALUE_COLOR = Color.Purple;

		/// <summary>
		/// Session for tree, save and search requests; the tool buttons send from clones of it with
		/// their own service ids.
		/// </summary>
		private clsProgressRequest m_requestor;
		/// <summary>
		/// Encrypts content before set-file-content and decrypts the content element of
		/// get-files-tree responses.
		/// </summary>
		private EncryptionMethodI3Internal m_i3Encryption;

		private PreciseTable m_tableAttributes;
		private PreciseTable m_tableChildren;
		private PreciseTable m_tableSearch;
		/// <summary>
		/// Deep clone of the root element last parsed into the value editor; createContent imports
		/// it to keep the root's name, and saveContent does nothing while it is null.
		/// </summary>
		private XmlNode m_element;

		/// <summary>
		/// Snapshots taken when each editor is filled; shouldSave compares the current state
		/// against them, and fillValueEditor sets m_contentOrigValue to an empty string when the
		/// XML does not parse.
		/// </summary>
		private string	m_xmlEditorOrigValue;
		private string  m_contentOrigValue;

		/// Clean up any resources being used.
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RegistryEditorForm));
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.txtPath = new com.precise.shared.BaseControls.PreciseTextBox();
			this.treeView1 = new com.precise.registry.editor.Controls.PreciseTree();
			this.tabControl1 = new com.precise.shared.BaseControls.PreciseTabControl();
			this.tabXmlEditor = new com.precise.shared.BaseControls.PreciseTabPage();
			this.label1 = new com.precise.shared.BaseControls.PreciseLabel();
			this.txtFind = new com.precise.shared.BaseControls.PreciseTextBox();
			this.btnSave = new com.precise.shared.BaseControls.PreciseButton();
			this.txtEditor = new com.precise.shared.BaseControls.PreciseRichTextBox();
			this.tabValueEditor = new com.precise.shared.BaseControls.PreciseTabPage();
			this.pnlAttributes = new com.precise.shared.BaseControls.PrecisePanel();
			this.pnlChildren = new com.precise.shared.BaseControls.PrecisePanel();
			this.btnSaveValues = new com.precise.shared.BaseControls.PreciseButton();
			this.txtText = new com.precise.shared.BaseControls.PreciseTextBox();
			this.lblText = new com.precise.shared.BaseControls.PreciseLabel();
			this.tabSearch = new System.Windows.Forms.TabPage();
			this.lblUnder = new com.precise.shared.BaseControls.PreciseLabel();
			this.lblExplain = new com.precise.shared.BaseControls.PreciseLabel();
			this.pnlSearch = new com.precise.shared.BaseControls.PrecisePanel();
			this.btnSearch = new com.precise.shared.BaseControls.PreciseButton();
			this.txtSearch = new com.precise.shared.BaseControls.PreciseTextBox();
			this.lblSearch = new com.precise.shared.BaseControls.PreciseLabel();
			this.label2 = new com.precise.shared.BaseControls.PreciseLabel();
			this.lblDesc = new com.precise.shared.BaseControls.PreciseLabel();
			this.btnGo = new com.precise.shared.BaseControls.PreciseButton();
			this.btnUpdate = new com.precise.shared.BaseControls.PreciseButton();
			this.btnListThreads = new com.precise.shared.BaseControls.PreciseButton();
			this.btnLogs = new com.precise.shared.BaseControls.PreciseButton();
			this.btnUpdateAgent = new com.precise.shared.BaseControls.PreciseButton();
			this.btnSts = new com.precise.shared.BaseControls.PreciseButton();
			this.preciseQueryPmdb = new com.precise.shared.BaseControls.PreciseButton();
			this.btnFiles = new com.precise.shared.BaseControls.PreciseButton();
			this.tabControl1.SuspendLayout();
			this.tabXmlEditor.SuspendLayout();
			this.tabValueEditor.SuspendLayout();
			this.tabSearch.SuspendLayout();
			this.SuspendLayout();
			// 
			// imageList1
			// 
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList1.Images.SetKeyName(0, "file.gif");
			this.imageList1.Images.SetKeyName(1, "folder.gif");
			this.imageList1.Images.SetKeyName(2, "network_neighborhood.gif");
			// 
			// txtPath
			// 
			this.txtPath.BackColor = System.Drawing.Color.White;
			this.txtPath.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
			this.txtPath.DoGotFocus = false;
			this.txtPath.DrawBorder = true;
			this.txtPath.ForeColor = System.Drawing.Color.White;
			this.txtPath.Location = new System.Drawing.Point(110, 75);
			this.txtPath.MaxLength = 32767;
			this.txtPath.Name = "txtPath";
			this.txtPath.PasswordChar = '\0';
			this.txtPath.SelectionLength = 0;
			this.txtPath.SelectionStart = 0;
			this.txtPath.Size = new System.Drawing.Size(835, 18);
			this.txtPath.TabIndex = 1;
			// 
			// treeView1
			// 
			this.treeView1.BackColor = System.Drawing.Color.White;
			this.treeView1.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.treeView1.HideSelection = false;
			this.treeView1.ImageIndex = 0;
			this.treeView1.ImageList = this.imageList1;
			this.treeView1.Location = new System.Drawing.Point(19, 99);
			this.treeView1.Name = "treeView1";
			this.treeView1.PathSeparator = "/";
			this.treeView1.SelectedImageIndex = 0;
			this.treeView1.Size = new System.Drawing.Size(278, 581);
			this.treeView1.TabIndex = 1;
			// 
			// tabControl1
			// 
			this.tabControl1.Controls.Add(this.tabXmlEditor);
			this.tabControl1.Controls.Add(this.tabValueEditor);
			this.tabControl1.Controls.Add(this.tabSearch);
			this.tabControl1.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(178)));
			this.tabControl1.Location = new System.Drawing.Point(314, 96);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(722, 585);
			this.tabControl1.TabIndex = 1;
			// 
			// tabXmlEditor
			// 
			this.tabXmlEditor.BackColor = System.Drawing.Color.White;
			this.tabXmlEditor.Controls.Add(this.label1);
			this.tabXmlEditor.Controls.Add(this.txtFind);
			this.tabXmlEditor.Controls.Add(this.btnSave);
			this.tabXmlEditor.Controls.Add(this.txtEditor);
			this.tabXmlEditor.Location = new System.Drawing.Point(4, 25);
			this.tabXmlEditor.Name = "tabXmlEditor";
			this.tabXmlEditor.Padding = new System.Windows.Forms.Padding(3);
			this.tabXmlEditor.Size = new System.Drawing.Size(714, 556);
			this.tabXmlEditor.TabIndex = 0;
			this.tabXmlEditor.Text = "Xml Editor";
			this.tabXmlEditor.UseVisualStyleBackColor = true;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.DoGotFocus = false;
			this.label1.DrawBorder = false;
			this.label1.EnableChangeColor = false;
			this.label1.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
			this.label1.Location = new System.Drawing.Point(19, 19);
			this.label1.Name = "label1";
			this.label1.ShowFocus = false;
			this.label1.Size = new System.Drawing.Size(58, 14);
			this.label1.TabIndex = 4;
			this.label1.TabStop = false;
			this.label1.Text = "Highlight:";
			// 
			// txtFind
			// 
			this.txtFind.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.txtFind.BackColor = System.Drawing.Color.White;
			this.txtFind.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
			this.txtFind.DoGotFocus = false;
			this.txtFind.DrawBorder = true;
			this.txtFind.ForeColor = System.Drawing.Color.White;
			this.txtFind.Location = new System.Drawing.Point(83, 19);
			this.txtFind.MaxLength = 32767;
			this.txtFind.Name = "txtFind";
			this.txtFind.PasswordChar = '\0';
			this.txtFind.SelectionLength = 0;
			this.txtFind.SelectionStart = 0;
			this.txtFind.Size = new System.Drawing.Size(610, 18);
			this.txtFind.TabIndex = 3;
			this.txtFind.TextChanged += new System.EventHandler(this.txtFind_TextChanged);
			// 
			// btnSave
			// 
			this.btnSave.AllowResize = false;
			this.btnSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnSave.BackColor = System.Drawing.Color.Transparent;
			this.btnSave.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnSave.BackgroundImage")));
			this.btnSave.FlatAppearance.BorderSize = 0;
			this.btnSave.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnSave.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.btnSave.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(99)))), ((int)(((byte)(160)))));
			this.btnSave.Location = new System.Drawing.Point(614, 532);
			this.btnSave.Name = "btnSave";
			this.btnSave.Size = new System.Drawing.Size(81, 18);
			this.btnSave.TabIndex = 2;
			this.btnSave.Text = "Save";
			this.btnSave.UseVisualStyleBackColor = true;
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			// 
			// txtEditor
			// 
			this.txtEditor.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.txtEditor.Location = new System.Drawing.Point(19, 44);
			this.txtEditor.Name = "txtEditor";
			this.txtEditor.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Vertical;
			this.txtEditor.Size = new System.Drawing.Size(676, 482);
			this.txtEditor.TabIndex = 1;
			this.txtEditor.Text = "";
			// 
			// tabValueEditor
			// 
			this.tabValueEditor.BackColor = System.Drawing.Color.White;
			this.tabValueEditor.Controls.Add(this.pnlAttributes);
			this.tabValueEditor.Controls.Add(this.pnlChildren);
			this.tabValueEditor.Controls.Add(this.btnSaveValues);
			this.tabValueEditor.Controls.Add(this.txtText);
			this.tabValueEditor.Controls.Add(this.lblText);
			this.tabValueEditor.Location = new System.Drawing.Point(4, 25);
			this.tabValueEditor.Name = "tabValueEditor";
			this.tabValueEditor.Padding = new System.Windows.Forms.Padding(3);
			this.tabValueEditor.Size = new System.Drawing.Size(714, 556);
			this.tabValueEditor.TabIndex = 1;
			this.tabValueEditor.Text = "Value Editor";
			this.tabValueEditor.UseVisualStyleBackColor = true;
			// 
			// pnlAttributes
			// 
			this.pnlAttributes.BackColor = System.Drawing.Color.Gray;
			this.pnlAttributes.DoGotFocus = false;
			this.pnlAttributes.DrawBorder = false;
			this.pnlAttributes.Location = new System.Drawing.Point(19, 279);
			this.pnlAttributes.Name = "pnlAttributes";
			this.pnlAttributes.Size = new System.Drawing.Size(674, 225);
			this.pnlAttributes.TabIndex = 5;
			// 
			// pnlChildren
			// 
			this.pnlChildren.BackColor = System.Drawing.Color.Gray;
			this.pnlChildren.DoGotFocus = false;
			this.pnlChildren.DrawBorder = false;
			this.pnlChildren.Location = new System.Drawing.Point(19, 44);
			this.pnlChildren.Name = "pnlChildren";
			this.pnlChildren.Size = new System.Drawing.Size(674, 216);
			this.pnlChildren.TabIndex = 4;
			// 
			// btnSaveValues
			// 
			this.btnSaveValues.AllowResize = false;
			this.btnSaveValues.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnSaveValues.BackColor = System.Drawing.Color.Transparent;
			this.btnSaveValues.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnSaveValues.BackgroundImage")));
			this.btnSaveValues.FlatAppearance.BorderSize = 0;
			this.btnSaveValues.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnSaveValues.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.btnSaveValues.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(99)))), ((int)(((byte)(160)))));
			this.btnSaveValues.Location = new System.Drawing.Point(612, 519);
			this.btnSaveValues.Name = "btnSaveValues";
			this.btnSaveValues.Size = new System.Drawing.Size(81, 18);
			this.btnSaveValues.TabIndex = 3;
			this.btnSaveValues.Text = "Save";
			this.btnSaveValues.UseVisualStyleBackColor = true;
			this.btnSaveValues.Click += new System.EventHandler(this.btnSaveValues_Click);
			// 
			// txtText
			// 
			this.txtText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.txtText.BackColor = System.Drawing.Color.White;
			this.txtText.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
			this.txtText.DoGotFocus = false;
			this.txtText.DrawBorder = true;
			this.txtText.ForeColor = System.Drawing.Color.White;
			this.txtText.Location = new System.Drawing.Point(52, 19);
			this.txtText.MaxLength = 32767;
			this.txtText.Name = "txtText";
			this.txtText.PasswordChar = '\0';
			this.txtText.SelectionLength = 0;
			this.txtText.SelectionStart = 0;
			this.txtText.Size = new System.Drawing.Size(641, 18);
			this.txtText.TabIndex = 1;
			// 
			// lblText
			// 
			this.lblText.AutoSize = true;
			this.lblText.DoGotFocus = false;
			this.lblText.DrawBorder = false;
			this.lblText.EnableChangeColor = false;
			this.lblText.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
			this.lblText.Location = new System.Drawing.Point(19, 19);
			this.lblText.Name = "lblText";
			this.lblText.ShowFocus = false;
			this.lblText.Size = new System.Drawing.Size(33, 14);
			this.lblText.TabIndex = 0;
			this.lblText.TabStop = false;
			this.lblText.Text = "Text:";
			// 
			// tabSearch
			// 
			this.tabSearch.Controls.Add(this.lblUnder);
			this.tabSearch.Controls.Add(this.lblExplain);
			this.tabSearch.Controls.Add(this.pnlSearch);
			this.tabSearch.Controls.Add(this.btnSearch);
			this.tabSearch.Controls.Add(this.txtSearch);
			this.tabSearch.Controls.Add(this.lblSearch);
			this.tabSearch.Location = new System.Drawing.Point(4, 25);
			this.tabSearch.Name = "tabSearch";
			this.tabSearch.Padding = new System.Windows.Forms.Padding(3);
			this.tabSearch.Size = new System.Drawing.Size(714, 556);
			this.tabSearch.TabIndex = 2;
			this.tabSearch.Text = "Search";
			this.tabSearch.UseVisualStyleBackColor = true;
			// 
			// lblUnder
			// 
			this.lblUnder.DoGotFocus = false;
			this.lblUnder.DrawBorder = false;
			this.lblUnder.EnableChangeColor = false;
			this.lblUnder.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.BOLD;
			this.lblUnder.Location = new System.Drawing.Point(20, 39);
			this.lblUnder.Name = "lblUnder";
			this.lblUnder.ShowFocus = false;
			this.lblUnder.Size = new System.Drawing.Size(675, 49);
			this.lblUnder.TabIndex = 46;
			this.lblUnder.TabStop = false;
			this.lblUnder.Text = "search under";
			// 
			// lblExplain
			// 
			this.lblExplain.AutoSize = true;
			this.lblExplain.DoGotFocus = false;
			this.lblExplain.DrawBorder = false;
			this.lblExplain.EnableChangeColor = false;
			this.lblExplain.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
			this.lblExplain.Location = new System.Drawing.Point(19, 19);
			this.lblExplain.Name = "lblExplain";
			this.lblExplain.ShowFocus = false;
			this.lblExplain.Size = new System.Drawing.Size(123, 14);
			this.lblExplain.TabIndex = 45;
			this.lblExplain.TabStop = false;
			this.lblExplain.Text = "Search is for branch:";
			// 
			// pnlSearch
			// 
			this.pnlSearch.BackColor = System.Drawing.Color.Gray;
			this.pnlSearch.DoGotFocus = false;
			this.pnlSearch.DrawBorder = false;
			this.pnlSearch.Location = new System.Drawing.Point(20, 130);
			this.pnlSearch.Name = "pnlSearch";
			this.pnlSearch.Size = new System.Drawing.Size(675, 404);
			this.pnlSearch.TabIndex = 44;
			// 
			// btnSearch
			// 
			this.btnSearch.AllowResize = false;
			this.btnSearch.BackColor = System.Drawing.Color.Transparent;
			this.btnSearch.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnSearch.BackgroundImage")));
			this.btnSearch.FlatAppearance.BorderSize = 0;
			this.btnSearch.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnSearch.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.btnSearch.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(99)))), ((int)(((byte)(160)))));
			this.btnSearch.Location = new System.Drawing.Point(614, 94);
			this.btnSearch.Name = "btnSearch";
			this.btnSearch.Size = new System.Drawing.Size(81, 18);
			this.btnSearch.TabIndex = 43;
			this.btnSearch.Text = "Search";
			this.btnSearch.UseVisualStyleBackColor = false;
			this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
			// 
			// txtSearch
			// 
			this.txtSearch.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.txtSearch.BackColor = System.Drawing.Color.White;
			this.txtSearch.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
			this.txtSearch.DoGotFocus = false;
			this.txtSearch.DrawBorder = true;
			this.txtSearch.ForeColor = System.Drawing.Color.White;
			this.txtSearch.Location = new System.Drawing.Point(74, 94);
			this.txtSearch.MaxLength = 32767;
			this.txtSearch.Name = "txtSearch";
			this.txtSearch.PasswordChar = '\0';
			this.txtSearch.SelectionLength = 0;
			this.txtSearch.SelectionStart = 0;
			this.txtSearch.Size = new System.Drawing.Size(534, 18);
			this.txtSearch.TabIndex = 3;
			// 
			// lblSearch
			// 
			this.lblSearch.AutoSize = true;
			this.lblSearch.DoGotFocus = false;
			this.lblSearch.DrawBorder = false;
			this.lblSearch.EnableChangeColor = false;
			this.lblSearch.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
			this.lblSearch.Location = new System.Drawing.Point(20, 98);
			this.lblSearch.Name = "lblSearch";
			this.lblSearch.ShowFocus = false;
			this.lblSearch.Size = new System.Drawing.Size(48, 14);
			this.lblSearch.TabIndex = 2;
			this.lblSearch.TabStop = false;
			this.lblSearch.Text = "Search:";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.DoGotFocus = false;
			this.label2.DrawBorder = false;
			this.label2.EnableChangeColor = false;
			this.label2.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
			this.label2.Location = new System.Drawing.Point(19, 75);
			this.label2.Name = "label2";
			this.label2.ShowFocus = false;
			this.label2.Size = new System.Drawing.Size(85, 14);
			this.label2.TabIndex = 4;
			this.label2.TabStop = false;
			this.label2.Text = "Registry Path:";
			// 
			// lblDesc
			// 
			this.lblDesc.DoGotFocus = false;
			this.lblDesc.DrawBorder = false;
			this.lblDesc.EnableChangeColor = false;
			this.lblDesc.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(177)));
			this.lblDesc.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
			this.lblDesc.Location = new System.Drawing.Point(19, 19);
			this.lblDesc.Name = "lblDesc";
			this.lblDesc.ShowFocus = false;
			this.lblDesc.Size = new System.Drawing.Size(817, 46);
			this.lblDesc.TabIndex = 4;
			this.lblDesc.TabStop = false;
			this.lblDesc.Text = "~RegistryEditorDesc";
			// 
			// btnGo
			// 
			this.btnGo.AllowResize = false;
			this.btnGo.BackColor = System.Drawing.Color.Transparent;
			this.btnGo.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnGo.BackgroundImage")));
			this.btnGo.FlatAppearance.BorderSize = 0;
			this.btnGo.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnGo.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.btnGo.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(99)))), ((int)(((byte)(160)))));
			this.btnGo.Location = new System.Drawing.Point(951, 75);
			this.btnGo.Name = "btnGo";
			this.btnGo.Size = new System.Drawing.Size(81, 18);
			this.btnGo.TabIndex = 42;
			this.btnGo.Text = "Go";
			this.btnGo.UseVisualStyleBackColor = false;
			this.btnGo.Click += new System.EventHandler(this.btnGo_Click);
			// 
			// btnUpdate
			// 
			this.btnUpdate.AllowResize = true;
			this.btnUpdate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnUpdate.BackColor = System.Drawing.Color.Transparent;
			this.btnUpdate.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnUpdate.BackgroundImage")));
			this.btnUpdate.FlatAppearance.BorderSize = 0;
			this.btnUpdate.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnUpdate.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.btnUpdate.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(99)))), ((int)(((byte)(160)))));
			this.btnUpdate.Location = new System.Drawing.Point(930, 696);
			this.btnUpdate.Name = "btnUpdate";
			this.btnUpdate.Size = new System.Drawing.Size(102, 18);
			this.btnUpdate.TabIndex = 5;
			this.btnUpdate.Text = "Update All Focals";
			this.btnUpdate.UseVisualStyleBackColor = true;
			this.btnUpdate.Click += new System.EventHandler(this.btnUpdate_Click);
			// 
			// btnListThreads
			// 
			this.btnListThreads.AllowResize = false;
			this.btnListThreads.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnListThreads.BackColor = System.Drawing.Color.Transparent;
			this.btnListThreads.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnListThreads.BackgroundImage")));
			this.btnListThreads.FlatAppearance.BorderSize = 0;
			this.btnListThreads.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnListThreads.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.btnListThreads.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(99)))), ((int)(((byte)(160)))));
			this.btnListThreads.Location = new System.Drawing.Point(544, 696);
			this.btnListThreads.Name = "btnListThreads";
			this.btnListThreads.Size = new System.Drawing.Size(81, 18);
			this.btnListThreads.TabIndex = 43;
			this.btnListThreads.Text = "List Threads";
			this.btnListThreads.UseVisualStyleBackColor = true;
			this.btnListThreads.Click += new System.EventHandler(this.btnListThreads_Click);
			// 
			// btnLogs
			// 
			this.btnLogs.AllowResize = true;
			this.btnLogs.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnLogs.BackColor = System.Drawing.Color.Transparent;
			this.btnLogs.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnLogs.BackgroundImage")));
			this.btnLogs.FlatAppearance.BorderSize = 0;
			this.btnLogs.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnLogs.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.btnLogs.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(99)))), ((int)(((byte)(160)))));
			this.btnLogs.Location = new System.Drawing.Point(631, 696);
			this.btnLogs.Name = "btnLogs";
			this.btnLogs.Size = new System.Drawing.Size(81, 18);
			this.btnLogs.TabIndex = 44;
			this.btnLogs.Text = "Loggers...";
			this.btnLogs.UseVisualStyleBackColor = true;
			this.btnLogs.Click += new System.EventHandler(this.btnLogs_Click);
			// 
			// btnUpdateAgent
			// 
			this.btnUpdateAgent.AllowResize = true;
			this.btnUpdateAgent.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnUpdateAgent.BackColor = System.Drawing.Color.Transparent;
			this.btnUpdateAgent.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnUpdateAgent.BackgroundImage")));
			this.btnUpdateAgent.FlatAppearance.BorderSize = 0;
			this.btnUpdateAgent.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnUpdateAgent.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.btnUpdateAgent.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(99)))), ((int)(((byte)(160)))));
			this.btnUpdateAgent.Location = new System.Drawing.Point(718, 696);
			this.btnUpdateAgent.Name = "btnUpdateAgent";
			this.btnUpdateAgent.Size = new System.Drawing.Size(100, 18);
			this.btnUpdateAgent.TabIndex = 45;
			this.btnUpdateAgent.Text = "Handle Agent...";
			this.btnUpdateAgent.UseVisualStyleBackColor = true;
			this.btnUpdateAgent.Click += new System.EventHandler(this.btnUpdateAgent_Click);
			// 
			// btnSts
			// 
			this.btnSts.AllowResize = true;
			this.btnSts.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnSts.BackColor = System.Drawing.Color.Transparent;
			this.btnSts.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnSts.BackgroundImage")));
			this.btnSts.FlatAppearance.BorderSize = 0;
			this.btnSts.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnSts.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.btnSts.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(99)))), ((int)(((byte)(160)))));
			this.btnSts.Location = new System.Drawing.Point(824, 696);
			this.btnSts.Name = "btnSts";
			this.btnSts.Size = new System.Drawing.Size(100, 18);
			this.btnSts.TabIndex = 46;
			this.btnSts.Text = "STS instance...";
			this.btnSts.UseVisualStyleBackColor = true;
			this.btnSts.Click += new System.EventHandler(this.btnSts_Click);
			// 
			// preciseQueryPmdb
			// 
			this.preciseQueryPmdb.AllowResize = false;
			this.preciseQueryPmdb.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.preciseQueryPmdb.BackColor = System.Drawing.Color.Transparent;
			this.preciseQueryPmdb.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("preciseQueryPmdb.BackgroundImage")));
			this.preciseQueryPmdb.FlatAppearance.BorderSize = 0;
			this.preciseQueryPmdb.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.preciseQueryPmdb.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.preciseQueryPmdb.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(99)))), ((int)(((byte)(160)))));
			this.preciseQueryPmdb.Location = new System.Drawing.Point(457, 696);
			this.preciseQueryPmdb.Name = "preciseQueryPmdb";
			this.preciseQueryPmdb.Size = new System.Drawing.Size(81, 18);
			this.preciseQueryPmdb.TabIndex = 47;
			this.preciseQueryPmdb.Text = "Query PMDB";
			this.preciseQueryPmdb.UseVisualStyleBackColor = true;
			this.preciseQueryPmdb.Click += new System.EventHandler(this.preciseQueryPmdb_Click);
			// 
			// btnFiles
			// 
			this.btnFiles.AllowResize = false;
			this.btnFiles.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnFiles.BackColor = System.Drawing.Color.Transparent;
			this.btnFiles.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnFiles.BackgroundImage")));
			this.btnFiles.FlatAppearance.BorderSize = 0;
			this.btnFiles.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnFiles.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.btnFiles.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(99)))), ((int)(((byte)(160)))));
			this.btnFiles.Location = new System.Drawing.Point(370, 696);
			this.btnFiles.Name = "btnFiles";
			this.btnFiles.Size = new System.Drawing.Size(81, 18);
			this.btnFiles.TabIndex = 48;
			this.btnFiles.Text = "Files...";
			this.btnFiles.UseVisualStyleBackColor = true;
			this.btnFiles.Click += new System.EventHandler(this.btnFiles_Click);
			// 
			// RegistryEditorForm
			// 
			this.ClientSize = new System.Drawing.Size(1052, 735);
			this.Controls.Add(this.btnFiles);
			this.Controls.Add(this.preciseQueryPmdb);
			this.Controls.Add(this.btnSts);
			this.Controls.Add(this.btnUpdateAgent);
			this.Controls.Add(this.btnLogs);
			this.Controls.Add(this.btnListThreads);
			this.Controls.Add(this.btnUpdate);
			this.Controls.Add(this.treeView1);
			this.Controls.Add(this.tabControl1);
			this.Controls.Add(this.btnGo);
			this.Controls.Add(this.lblDesc);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.txtPath);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Name = "RegistryEditorForm";
			this.Text = TITLE;
			this.tabControl1.ResumeLayout(false);
			this.tabXmlEditor.ResumeLayout(false);
			this.tabXmlEditor.PerformLayout();
			this.tabValueEditor.ResumeLayout(false);
			this.tabValueEditor.PerformLayout();
			this.tabSearch.ResumeLayout(false);
			this.tabSearch.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		/// <summary>
		/// The tables need their panels, so they are built after InitializeComponent; the root node
		/// is added last, and selecting it fires AfterSelect, which sends the first get-files-tree
		/// request for ROOT_PATH.
		/// </summary>
		public RegistryEditorForm(clsProgressRequest progressRequestor)
		{
			InitializeComponent();

			m_requestor = progressRequestor;
			Text += " (" + m_requestor.Host + ":" + m_requestor.Port + ")";

			txtEditor.BackColor = Color.White;
			treeView1.BackColor = Color.White;

			InitTableAttributes();
			InitTableChildren();
			InitTableSearch();

			clsResource.TranslateControls(this.Controls);

			m_i3Encryption = new EncryptionMethodI3Internal();

			treeView1.AfterSelect += new TreeViewEventHandler(treeView1_AfterSelect);
			treeView1.BeforeSelect += new TreeViewCancelEventHandler(treeView1_BeforeSelect);
			tabControl1.Deselecting += new TabControlCancelEventHandler(tabControl1_Deselecting);
			this.FormClosing += new FormClosingEventHandler(RegistryEditorForm_FormClosing);
			this.Shown += new EventHandler(RegistryEditorForm_Shown);
			txtPath.TextChanged += new EventHandler(txtPath_TextChanged);

			m_requestor.setServiceId("in-registry-editor");
			m_requestor.StartSessionSynchronized(this);
		
			// BeforeSelect also fires here, but handleSave returns at once because both snapshots
			// are still null.
			treeView1.SelectedNode = treeView1.Nodes.Add(ROOT_PATH,ROOT_NAME,1,1);
		}

		/// <summary>
		/// Deselecting fires before the switch, so SelectedTab is still the tab being left, and its
		/// edits are saved or reverted.
		/// </summary>
		private void tabControl1_Deselecting(object sender, TabControlCancelEventArgs e)
		{
			handleSave();
		}

		/// <summary>
		/// BeforeSelect fires while the old node is still selected, so a save here goes to the old
		/// node's path.
		/// </summary>
		private void treeView1_BeforeSelect(object sender, TreeViewCancelEventArgs e)
		{
			handleSave();
		}

		/// <summary>
		/// A save chosen here takes the same path as the Save buttons, and its request is sent
		/// asynchronously, so the tab or node change goes ahead without waiting for the reply.
		/// </summary>
		private void handleSave()
		{
			if (!shouldSave())
			{
				return;
			}

			if (tabControl1.SelectedTab == tabXmlEditor)
			{
				saveXmlEditor();
			}
			else
			{
				saveContent();
			}
		}

		/// <summary>
		/// Returns true only when the active tab differs from its snapshot and the user answers
		/// Yes; any other answer reverts the tab to its snapshot and returns false.
		/// </summary>
		private bool shouldSave()
		{
			if (( m_contentOrigValue == null )&&( m_xmlEditorOrigValue == null ))
				return false;

			if (tabControl1.SelectedTab == tabXmlEditor)
			{
				if (m_xmlEditorOrigValue.Equals(txtEditor.Text))
				{
					return false;
				}
			}
			else
			{
				if (m_element == null)
				{
					return false;
				}

				// An empty snapshot means the XML did not parse in fillValueEditor, so the value
				// editor has nothing to compare.
				if (m_contentOrigValue == "") {
					return false;
				}
				string currentContent = null;
				try
				{
					currentContent = createContent();
				}
				catch (Exception)
				{
					// An invalid name leaves currentContent null, so the entry counts as changed
					// and saveContent shows the invalid-xml message.
				}
				if (m_contentOrigValue.Equals(currentContent))
				{
					return false;
				}
			}

			// clsMessage.Show returns the text of the chosen button; only "Yes" leads to a save.
			if (clsMessage.Show(TITLE,"Do you want to save the cahnges?",this,MessageBoxExIcon.Question,false,false,true) == "Yes")
			{	
				return true;
			} 
			else
			{
				revertChanges();
				return false;
			}
		}

		private void revertChanges()
		{
			if (tabControl1.SelectedTab == tabXmlEditor)
			{
				fillXmlEditor(m_xmlEditorOrigValue);
			}
			else
			{
				fillValueEditor(m_contentOrigValue);
			}
		}

		/// <summary>
		/// Keeps the Search tab's branch label equal to the path box, so it shows which path
		/// btnSearch will send.
		/// </summary>
		private void txtPath_TextChanged(object sender, EventArgs e)
		{
			lblUnder.Text = txtPath.Text;
		}

		/// <summary>
		/// Read-only results table with one Path column; clicking a row opens that path.
		/// </summary>
		private void InitTableSearch()
		{
			m_tableSearch	= InitTable("search",pnlSearch,false);
			m_tableSearch.SetColumnText("Path",PATH,null,100,null,false,false,false);
			m_tableSearch.ResizeColumns(false);
			m_tableSearch.Click += new EventHandler(m_tableSearch_Click);
		}

		/// <summary>
		/// OpenPath selects nodes along the way, so BeforeSelect may offer to save before the Value
		/// Editor tab is shown.
		/// </summary>
		private void m_tableSearch_Click(object sender, EventArgs e)
		{
			string path = m_tableSearch.GetSelectedRowColumn(PATH);
			OpenPath(path);
			tabControl1.SelectedTab = tabValueEditor;
		}

		private void InitTableChildren()
		{
			m_tableChildren	= InitTable("children",pnlChildren,true);
			m_tableChildren.SetColumnText("ChildName",CHILD_NAME,null,36,null,false,false,false);
			m_tableChildren.SetColumnText("ChildValue",CHILD_VALUE,null,64,null,false,false,false);
			m_tableChildren.ResizeColumns(false);
		}

		private void InitTableAttributes()
		{
			m_tableAttributes	= InitTable("attributes",pnlAttributes,true);
			m_tableAttributes.SetColumnText("AttributeName",ATTRIBUTE_NAME,null,36,null,false,false,false);
			m_tableAttributes.SetColumnText("AttributeValue",ATTRIBUTE_VALUE,null,64,null,false,false,false);
			m_tableAttributes.ResizeColumns(false);
		}

		/// <summary>
		/// Only editable tables get writable cells, a new-row line and row deletion; that new-row
		/// line is why createContent stops at IsNewRow.
		/// </summary>
		private PreciseTable InitTable(string name, Control container, bool updateAllowed)
		{
			PreciseTable table	= new PreciseTable(this,name);
			table.Dock			= DockStyle.Fill;
			if (updateAllowed)
			{
				table.ReadOnly					= false;
				table.AllowUserToAddRows		= true;
				table.AllowHorizontalScrollBar	= false;
				table.AllowUserToDeleteRows		= true;
			}
			container.Controls.Add(table);
			return table;
		}

		private void RegistryEditorForm_Shown(object sender, EventArgs e)
		{
			this.Activate();
		}

		/// <summary>
		/// Cancels the normal close and ends the whole process with exit code 0.
		/// </summary>
		private void RegistryEditorForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			e.Cancel = true;
			System.Environment.Exit(0);
		}

		/// <summary>
		/// FullPath joins display texts with "/", while the request uses the node's Name, which
		/// addFileToTree sets to the server path.
		/// </summary>
		private void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
		{
			txtPath.Text = e.Node.FullPath;
			sendGetTreeRequest(e.Node.Name,true);
		}

		/// <summary>
		/// Disables input until FillTree runs; OpenPath passes async false so the children are in
		/// the tree before it looks for the next segment.
		/// </summary>
		private void sendGetTreeRequest(string path, bool async)
		{
			Request request = new Request("get-files-tree");
			request.AddParameter(PATH,path);

			EnableFields(false);
			m_requestor.LockParallelRequests = false;
			m_requestor.SendProgressRequest(request.GetData(),async,new clsRequest.RequestCallback(FillTree),"",this);
		}

		/// <summary>
		/// Re-enables input first, so a failed response leaves the form usable.
		/// </summary>
		private void FillTree(string Response)
		{
			EnableFields(true);

			if (clsProgressRequest.CheckResponse(Response) != clsProgressRequest.ResponseState.RESPONSE_OK)
			{
				return;
			}

			XmlDocument doc = new XmlDocument();
			doc.LoadXml(Response);
			XmlNodeList files = doc.SelectNodes("responses/response/files/file");

			// Taken before nodes are added: only a selected node that had no children yet is
			// expanded, so re-fetching a loaded node keeps its expansion as it was.
			bool expandCurrent = treeView1.SelectedNode != null && treeView1.SelectedNode.Nodes.Count == 0;

			treeView1.BeginUpdate();
			foreach (System.Xml.XmlNode file in files) 
			{
				addFileToTree(file);
			}

			if (expandCurrent)
			{
				treeView1.SelectedNode.Expand();
			}

			treeView1.EndUpdate();

			bool editAllowed = false;

			// The XML editor is filled first, because fillValueEditor parses txtEditor.Text; value
			// edits are allowed only when that parse succeeds, ShouldDisplay accepts every element
			// child, and the path passes isPathAllowedChange.
			XmlNode content = doc.SelectSingleNode("responses/response/content");
			if (content != null)
			{
				string decryptedContent = m_i3Encryption.decrypt(content.InnerText);
				fillXmlEditor(decryptedContent);
				editAllowed = fillValueEditor(decryptedContent) && isPathAllowedChange();
			}

			btnSave.Enabled			= isSaveXmlAllow() && isPathAllowedChange();
			btnSaveValues.Enabled	= editAllowed;
			m_tableAttributes.Enabled	= editAllowed;
			m_tableChildren.Enabled	= editAllowed;
		}

		/// <summary>
		/// A name without ')' passes; a name containing ')' passes only if it ends with it. For
		/// example, "a/b(x)" passes and "a/b(x)/c" does not.
		/// </summary>
		private bool isPathAllowedChange()
		{
			TreeNode n = treeView1.SelectedNode;
			if (!n.Name.Contains(")"))
				return true;

			return (n.Name[n.Name.Length - 1] == ')');
		}

		bool isSaveXmlAllow() {
			return txtEditor.Text != "";
		}

		/// <summary>
		/// Parses txtEditor.Text, so fillXmlEditor must run first, as FillTree does. It returns
		/// false when the text does not parse or ShouldDisplay rejects any element child.
		/// </summary>
		private bool fillValueEditor(string contentText)
		{
			m_tableAttributes.ClearRows();
			m_tableChildren.ClearRows();

			txtText.Text	= "";
			txtText.Enabled	= false;

			XmlDocument doc = new XmlDocument();
			try
			{
				doc.LoadXml(txtEditor.Text);
			} 
			catch (XmlException)
			{
				m_contentOrigValue = "";
				return false;
			}
			XmlNode root = doc.DocumentElement;
			// The clone keeps the root's name for createContent after this document is gone.
			m_element = root.CloneNode(true);

			// First child is a text child or no children - Add text editor
			if (root.ChildNodes.Count == 0 || root.ChildNodes[0] is XmlText)
			{
				txtText.Text	= root.InnerText;
				txtText.Enabled	= true;
			}

			// Get Attributes
			Hashtable row;
			foreach(XmlAttribute attribute in root.Attributes)
			{
				row = new Hashtable();
				row.Add(ATTRIBUTE_NAME, attribute.Name);
				row.Add(ATTRIBUTE_VALUE, attribute.Value);
				m_tableAttributes.AddRow(row);
			}

			// Comments and other non-element children are skipped without affecting editAllowed;
			// elements with nested content are hidden and turn editing off.
			bool editAllowed = true;
			foreach (XmlNode child in root.ChildNodes)
			{
				if (!ShouldDisplay(child,ref editAllowed))
				{
					continue;
				}
				row = new Hashtable();
				row.Add(CHILD_NAME, child.Name);
				row.Add(CHILD_VALUE, child.InnerText);
				m_tableChildren.AddRow(row);
			}

			// The snapshot comes from createContent over the freshly filled controls, so
			// shouldSave compares two strings built the same way.
			m_contentOrigValue = createContent();
			return editAllowed;
		}

		/// <summary>
		/// Shows elements that are empty or hold exactly one text node. For example,
		/// &lt;port&gt;80&lt;/port&gt; is shown, while &lt;a&gt;&lt;b/&gt;&lt;/a&gt; and
		/// &lt;a&gt;x&lt;!--c--&gt;&lt;/a&gt; are hidden and clear enable.
		/// </summary>
		private bool ShouldDisplay(XmlNode child, ref bool enable)
		{
			if (!(child is XmlElement))
			{
				return false;
			}
			// No children - should display
			if (child.ChildNodes.Count == 0)
			{
				return true;
			}
			if (child.ChildNodes.Count > 1)
			{
				enable = false;
				return false;
			}
			if (child.ChildNodes[0] is XmlText)
			{
				return true;
			}
			enable = false;
			return false;
		}

		/// <summary>
		/// The snapshot reads the text back from the control, so shouldSave compares against the
		/// rich text box's own form of the text. Comments are colored after attribute values, so
		/// green wins inside comments.
		/// </summary>
		private void fillXmlEditor(string contentText)
		{
			txtEditor.Text			= contentText;
			m_xmlEditorOrigValue	= txtEditor.Text;
			updateAttributeValueColor();
			updateCommentColor();
		}

		private void updateAttributeValueColor()
		{
			updateColorInText("=\"", "\"", ATTRIBUTE_VALUE_COLOR);
		}

		/// <summary>
		/// Each start marker is paired with the next end marker after it, and the span including
		/// both markers is colored. The scan then resumes after the end marker. For example, in
		/// &lt;a x="1" y="2"/&gt; the spans ="1" and ="2" are colored.
		/// </summary>
		private void updateColorInText(string startPositionText, string endPositionText,Color textColor)
		{
			string editorText					= txtEditor.Text;
			int fromPos							= 0;

			while (true)
			{
				int commentStartPos				= editorText.IndexOf(startPositionText,fromPos);
				if (commentStartPos == -1)
				{
					break;
				}
				fromPos							= editorText.IndexOf(endPositionText,commentStartPos + startPositionText.Length);
				if (fromPos == -1)
				{
					break;
				}
				fromPos							= fromPos + endPositionText.Length;
				if (fromPos > editorText.Length - 1)
				{
					break;
				}
				txtEditor.Select(commentStartPos,fromPos - commentStartPos);
				txtEditor.SelectionColor		= textColor;
			}
			
			// Collapses the last selection so the colored span is not left highlighted.
			txtEditor.SelectionLength			= 0;
		}

		private void updateCommentColor()
		{
			updateColorInText("<!--", "-->", COMMENT_COLOR);
		}

		/// <summary>
		/// Skips a path already anywhere in the tree, so re-fetching a node adds only new entries.
		/// A node goes under the node whose Name equals parent-id, or at top level when none
		/// matches.
		/// </summary>
		private void addFileToTree(XmlNode file) 
		{
			string path				= file.SelectSingleNode("path").InnerText;
			string fileType			= file.SelectSingleNode("file-type").InnerText;
			string isSpecific		= file.SelectSingleNode("is-specific").InnerText;
			string display			= file.SelectSingleNode("display").InnerText;
			string parentId			= file.SelectSingleNode("parent-id").InnerText;

			TreeNodeCollection nodes =  treeView1.Nodes;
			if (nodes.Find(path,true).Length > 0)
			{
				return;
			}
			TreeNode[] parentNodes		= nodes.Find(parentId, true);
			if (parentNodes.Length > 0)
			{
				nodes					= parentNodes[0].Nodes;
			}
			// file-type is used directly as the image index, and Convert.ToInt32 throws on
			// non-numeric text.
			int imageIndex				= Convert.ToInt32(fileType);
			PreciseTreeNode newNode	= new PreciseTreeNode(display,imageIndex,imageIndex);
			newNode.Name				= path;
			nodes.Add(newNode);
		}

		private void btnSave_Click(object sender, EventArgs e)
		{
			saveXmlEditor();
		}

		private void saveXmlEditor()
		{
			sendSaveRequest(txtEditor.Text);
		}

		/// <summary>
		/// Parses only to check that the XML is well formed; the original string is encrypted and
		/// sent for the selected node's Name, together with this machine's name.
		/// </summary>
		private void sendSaveRequest(string content)
		{
			XmlDocument data = new XmlDocument();
			try
			{
				data.LoadXml(content);
			}
			catch (XmlException exc)
			{
				MessageBox.Show("The xml is not valid\r\n" + exc.Message);
				return;
			}
			Request request = new Request("set-file-content");
			request.AddParameter(PATH, treeView1.SelectedNode.Name);
			request.AddParameter(CONTENT_ELEMENT, m_i3Encryption.encrypt(content));
			request.AddParameter("setup-client-machine", System.Environment.MachineName);
			
			EnableFields(false);
			m_requestor.SendProgressRequest(request.GetData(),true,new clsRequest.RequestCallback(setFileContentCallback),"",this);
		}

		/// <summary>
		/// On success, clears the node's children and re-fetches it; with no children left,
		/// FillTree expands the node again and refills both editors.
		/// </summary>
		private void setFileContentCallback(string Response)
		{
			EnableFields(true);

			if (clsProgressRequest.CheckResponse(Response) != clsProgressRequest.ResponseState.RESPONSE_OK)
			{
				return;
			}
			
			string path = treeView1.SelectedNode.Name;
			treeView1.SelectedNode.Nodes.Clear();
			sendGetTreeRequest(path,true);
		}

		private void btnSaveValues_Click(object sender, EventArgs e)
		{
			saveContent();
		}

		/// <summary>
		/// An empty or invalid name in the tables makes createContent throw, and the exception
		/// message is shown the same way as a parse failure.
		/// </summary>
		private void saveContent()
		{
			if (m_element == null)
			{
				return;
			}
			try
			{
				string content = createContent();
				this.sendSaveRequest(content);
			} 
			catch (Exception exc)
			{
				MessageBox.Show("The xml is not valid\r\n" + exc.Message);
				return;
			}
		}
	
		/// <summary>
		/// Imports the clone and uses RemoveAll to drop its attributes and children but keep its
		/// name, then adds text, attributes and child elements from the controls in row order. For
		/// example, root &lt;svc&gt; with attribute row (port, " 80 ") and child row (host, h)
		/// gives &lt;svc port="80"&gt;&lt;host&gt;h&lt;/host&gt;&lt;/svc&gt;.
		/// </summary>
		private string createContent()
		{
			XmlDocument doc				= new XmlDocument();
			XmlNode root				= doc.ImportNode(m_element,true);

			root.RemoveAll();
						
			if (txtText.Text.Length > 0)
			{
				root.InnerText			= txtText.Text;
			}

			// Stops at the table's new-row line; cell values are trimmed, but txtText is written
			// as it stands.
			for (int row = 0; row < m_tableAttributes.Rows.Count && !m_tableAttributes.Rows[row].IsNewRow; row++)
			{
				XmlAttribute attrbutes	= doc.CreateAttribute(getAttributeName(row));
				attrbutes.Value			= m_tableAttributes.GetCellValue(row,ATTRIBUTE_VALUE).Trim();
				root.Attributes.Append(attrbutes);
			}

			for (int row = 0; row < m_tableChildren.Rows.Count && !m_tableChildren.Rows[row].IsNewRow; row++)
			{
				XmlNode	child			= doc.CreateElement(getChildName(row));
				child.InnerText			= m_tableChildren.GetCellValue(row,CHILD_VALUE).Trim();
				root.AppendChild(child);
			}

			return root.OuterXml;
		}

		/// <summary>
		/// A null cell becomes an empty name, which makes CreateAttribute throw in createContent;
		/// getChildName does the same for child elements.
		/// </summary>
		private string getAttributeName(int row)
		{
			string attributeName		= m_tableAttributes.GetCellValue(row,ATTRIBUTE_NAME);
			if (attributeName == null)
			{
				return "";
			}
			return attributeName.Trim();
		}

		private string getChildName(int row)
		{
			string childName			= m_tableChildren.GetCellValue(row,CHILD_NAME);
			if (childName == null)
			{
				return "";
			}
			return childName.Trim();
		}

		/// <summary>
		/// Paints the whole text white to clear earlier highlights before marking new matches;
		/// blank input only clears.
		/// </summary>
		private void txtFind_TextChanged(object sender, EventArgs e)
		{
			txtEditor.BackColor		= Color.White;

			txtEditor.SelectAll();
			txtEditor.SelectionBackColor = Color.White;

			if (txtFind.Text.Trim().Length == 0)
			{
				return;
			}

			selectAllSearch(txtFind.Text);
		}

		/// <summary>
		/// Matches are case-sensitive and do not overlap: searching for "aa" in "aaaa" highlights
		/// positions 0 and 2.
		/// </summary>
		private void selectAllSearch(string search)
		{
			string textEditor = txtEditor.Text;

			int found = 0;
			while ((found = textEditor.IndexOf(search, found)) != -1)
			{
				txtEditor.Select(found, search.Length);
				txtEditor.SelectionBackColor = Color.Yellow;
				found += search.Length;
			}
		}

		private void btnGo_Click(object sender, EventArgs e)
		{
			OpenPath(txtPath.Text);
		}
		
		/// <summary>
		/// Strips a leading "/registry" or "registry" (case-insensitively), then walks the segments
		/// one at a time. For each segment it synchronously fetches the path built so far, looks
		/// for the segment among the current node's children, and selects it. For example,
		/// "registry/a/b" requests /registry/a, then /registry/a/b.
		/// </summary>
		private void OpenPath(string registryPath)
		{
			registryPath			= registryPath.Trim();
			if (clsUtils.lower(registryPath).StartsWith(ROOT_PATH))
			{
				registryPath		= registryPath.Substring(ROOT_PATH.Length);
			}
			if (clsUtils.lower(registryPath).StartsWith(ROOT_NAME))
			{
				registryPath		= registryPath.Substring(ROOT_NAME.Length);			
			}
			string[] paths			= registryPath.Split('/');
			string relativePath			= ROOT_PATH;
			// Starts from the root node added in the constructor.
			TreeNode parent				= treeView1.Nodes[0];
			foreach (string path in paths)
			{
				string trimPath			= path.Trim();
				if (trimPath.Length == 0)
				{
					continue;
				}
				if (relativePath.Length > 0)
				{
					relativePath		= relativePath + "/";
				}
				relativePath			= relativePath + trimPath;
				sendGetTreeRequest(relativePath,false);
				parent					= GetChild(parent,trimPath);
				// Stops at the first missing segment, leaving the last found node selected.
				if (parent == null)
				{
					clsMessage.ShowError(TITLE,"Path not found " + relativePath,this);
					return;
				}
				treeView1.SelectedNode	= parent;
			}
		}

		/// <summary>
		/// Compares display Text exactly and case-sensitively among direct children only; the first
		/// match wins.
		/// </summary>
		private TreeNode GetChild(TreeNode parent, string name)
		{
			foreach (TreeNode child in parent.Nodes)
			{
				if (child.Text == name)
				{
					return child;
				}
			}
			return null;
		}

		/// <summary>
		/// Sends from a clone with its own service id, leaving m_requestor as it is.
		/// </summary>
		private void btnUpdate_Click(object sender, EventArgs e)
		{
			clsProgressRequest requestor = m_requestor.Clone();
			requestor.setServiceId("in-update-all");
			EnableFields(false);
			string request				 = "<dummy><include-listeners>true</include-listeners></dummy>";
			requestor.SendProgressRequest(request,true,new clsRequest.RequestCallback(UpdateCallback),"",this);
		}

		private void UpdateCallback(string Response)
		{
			EnableFields(true);
			if (clsProgressRequest.CheckResponse(Response) != clsProgressRequest.ResponseState.RESPONSE_OK)
			{
				return;
			}
			ShowUpdateDone(this);
		}

		public static void ShowUpdateDone(Form owner)
		{
			clsMessage.Show(TITLE, "Update done", owner, MessageBoxExIcon.Information, true, false, false);
		}

		private void btnListThreads_Click(object sender, EventArgs e)
		{
			clsProgressRequest requestor = m_requestor.Clone();
			requestor.setServiceId("in-list-threads");
			EnableFields(false);
			requestor.SetDirectDelegate(true);
			requestor.SendProgressRequest("<dummy/>",true,new clsRequest.RequestCallback(ListThreadsCallback),"",this);
		}

		/// <summary>
		/// Shows the response without calling CheckResponse, so error replies are displayed as
		/// well.
		/// </summary>
		private void ListThreadsCallback(string Response)
		{
			EnableFields(true);
			Viewer viewer = new Viewer(Response,Viewer.GetThreadsTitle());
			viewer.Show();
		}

		/// <summary>
		/// Sends txtPath.Text as it stands, whether typed or set from a node's FullPath.
		/// </summary>
		private void btnSearch_Click(object sender, EventArgs e)
		{
			Request request = new Request("search");
			request.AddParameter(PATH, txtPath.Text);
			request.AddParameter("search", txtSearch.Text);
			
			EnableFields(false);
			m_requestor.LockParallelRequests = false;
			m_requestor.SendProgressRequest(request.GetData(), true, new clsRequest.RequestCallback(FillSearch), "", this);
		}

		/// <summary>
		/// Old rows are cleared only after a good response, so a failed search keeps the previous
		/// results.
		/// </summary>
		private void FillSearch(string Response)
		{
			EnableFields(true);

			if (clsProgressRequest.CheckResponse(Response) != clsProgressRequest.ResponseState.RESPONSE_OK)
			{
				return;
			}

			m_tableSearch.ClearRows();

			XmlDocument doc = new XmlDocument();
			doc.LoadXml(Response);
			m_tableSearch.Fill(doc,null);
		}

		/// <summary>
		/// Each tool window gets its own clone of the session, is placed relative to this form and
		/// shown modeless; the buttons below follow the same pattern.
		/// </summary>
		private void btnLogs_Click(object sender, EventArgs e)
		{
			clsProgressRequest requestor  = m_requestor.Clone();
			Loggers loggers				  = new Loggers(requestor);
			Locator.LocateSubWindow(this,loggers);
			loggers.Show();
		}
		private void btnUpdateAgent_Click(object sender, EventArgs e)
		{
			clsProgressRequest requestor = m_requestor.Clone();
			AgentUpdate agentUpdate		  = new AgentUpdate(requestor);
			Locator.LocateSubWindow(this,agentUpdate);
			agentUpdate.Show();
		}

		private void btnSts_Click(object sender, EventArgs e)
		{
			clsProgressRequest requestor = m_requestor.Clone();
			StsInstance stsInstance		 = new StsInstance(requestor);
			Locator.LocateSubWindow(this,stsInstance);
			stsInstance.Show();
		}

		private void preciseQueryPmdb_Click(object sender, EventArgs e)
		{
			clsProgressRequest requestor = m_requestor.Clone();
			QueryPmdb queryWindow		 = new QueryPmdb(requestor);
			Locator.LocateSubWindow(this,queryWindow);
			queryWindow.Show();		
		}

		private void btnFiles_Click(object sender, EventArgs e)
		{
			clsProgressRequest requestor = m_requestor.Clone();
			FilesBrowser filesBrowser	 = new FilesBrowser(requestor);
			Locator.LocateSubWindow(this,filesBrowser);
			filesBrowser.Show();
		}

	}
}
