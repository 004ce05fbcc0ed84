/*
 * Main window of a file splitter. The user opens one source file, and a split mode (disc type,
 * maximum size in MB or GB, or number of parts) fills the ListView with linked PartFile items
 * whose sizes are rounded up to whole multiples of PartFile.PacketSize. Part positions, times and
 * names can then be edited, previewed, saved singly or all written out. Writing runs on the UI
 * thread. The static PartFile.Progress event drives both progress bars through shared counters,
 * and it aborts a run by throwing once Splitting is false. Settings are loaded into the controls
 * at construction and saved on closing. Joining is handed to JoinForm or JoinDiskForm.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;

namespace TSSplitter
{
	public class MainForm : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.TextBox txtFile;
		private System.Windows.Forms.Button btnFile;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.GroupBox gbCalculate;
		private System.Windows.Forms.ComboBox cbDisc;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Button btnDisc;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Button btnParts;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Button btnGBSize;
		private System.Windows.Forms.Button btnMBSize;
		private System.Windows.Forms.ComboBox cbParts;
		private System.Windows.Forms.ComboBox cbGBSize;
		private System.Windows.Forms.ComboBox cbMBSize;
		private System.Windows.Forms.GroupBox gbDest;
		private System.Windows.Forms.ListView listView;
		private System.Windows.Forms.GroupBox gbFileInfo;
		private System.Windows.Forms.TextBox txtFileSize;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.ComboBox cbName;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.ColumnHeader FileName;
		private System.Windows.Forms.ColumnHeader FileSize;
		private System.Windows.Forms.ColumnHeader SourceStart;
		private System.Windows.Forms.ColumnHeader SourceEnd;
		private System.Windows.Forms.ProgressBar progressBar;
		private System.Windows.Forms.Button btnProcess;
		private System.Windows.Forms.Button btnPreviews;
		private System.Windows.Forms.TextBox txtPartName;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.NumericUpDown numPosition;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.GroupBox gbPart;
		private System.Windows.Forms.TextBox txtFolder;
		private System.Windows.Forms.Button btnFolder;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.MenuStrip menuStrip;
		private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem openForSplittingToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem openForJoiningToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem joinFromDiscToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
		private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem settingsToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem useSourceFolderAsDestinationToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem overwriteWithoutPromptToolStripMenuItem;
		private System.Windows.Forms.ProgressBar progressBarFile;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.Label label12;
		private System.Windows.Forms.GroupBox gbSource;
		private System.Windows.Forms.Button btnPreviewEnd;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripMenuItem previewSize16MBToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem previewSize32MBToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem previewSize64MBToolStripMenuItem;
		private System.Windows.Forms.TextBox txtDuration;
		private System.Windows.Forms.Label label13;
		private System.Windows.Forms.ColumnHeader TimeStart;
		private System.Windows.Forms.DateTimePicker dateTimePicker;
		private System.Windows.Forms.Label label14;
		private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem visitTSSplitterWebsiteToolStripMenuItem;
		private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
		private System.Windows.Forms.ToolStripMenuItem saveAsToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem generateSampleToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem2;
		private System.Windows.Forms.ToolStripMenuItem previewStartToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem previewEndToolStripMenuItem;
		/// <summary>
		/// Restored as the window caption whenever Splitting is set to false, replacing the
		/// percentage caption shown during a run.
		/// </summary>
		private string Title = "TransportStream Splitter v1.2";

		/// <summary>
		/// Source file set by OpenSplit. GetFileName and StartSplitting read it, so it must be set
		/// before any split list is built.
		/// </summary>
		private FileInfo file;
		/// <summary>
		/// Source length in bytes. Every split method returns without building parts when this is
		/// zero.
		/// </summary>
		private long size;
		/// <summary>
		/// Bytes written for the current part. It is reset before each part and feeds the per-file
		/// bar.
		/// </summary>
		private long writtenFile;
		/// <summary>
		/// Bytes written across the whole run, measured against sizeTotal for the overall bar.
		/// </summary>
		private long writtenTotal;
		/// <summary>
		/// Denominator of the overall bar. It is the source length for a full split, the preview
		/// size for a preview and one part's size for Save As.
		/// </summary>
		private long sizeTotal;
		
		/// <summary>
		/// Backing field for Splitting. Change it only through the property, so the controls and
		/// button text stay in step.
		/// </summary>
		private bool splitting = false;

		/// <summary>
		/// Command-line arguments, kept until MainForm_Shown opens them.
		/// </summary>
		private string[] args;

		/// <summary>
		/// Sets focus to specified window handle.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("USER32.DLL", SetLastError = true)]
		private static extern UInt32 SetForegroundWindow(IntPtr hwnd);


		/// <summary>
		/// Order matters here. Controls must exist before they are filled, and cbDisc must hold its
		/// items before ApplySettings sets SelectedIndex from the stored disc index.
		/// </summary>
		public MainForm(string[] args)
		{
			InitializeComponent();

			Text = Title;

			// Raises the limit so byte offsets of large sources can be entered.
			numPosition.Maximum = Int64.MaxValue;

			// Static subscription: progress from every PartFile split, including previews and Save
			// As, is routed to this form.
			PartFile.Progress += new PartFile.ProgressEventHandler(PartFile_Progress);

			// Settings.DiscType stores an index into this list, so the insertion order is part of
			// the saved format.
			cbDisc.Items.Add(DiscType.DVDR);
			cbDisc.Items.Add(DiscType.DVDRDL);
			cbDisc.Items.Add(DiscType.CDR74);
			cbDisc.Items.Add(DiscType.CDR80);
			cbDisc.Items.Add(DiscType.CDR90);

			cbGBSize.Items.Add(4.0f);
			cbGBSize.Items.Add(4.3f);
			cbGBSize.Items.Add(4.36f);
			cbGBSize.Items.Add(4.37f);
			cbGBSize.Items.Add(7.94f);
			cbGBSize.Items.Add(7.95f);
			
			Settings.LoadSettings();
			ApplySettings();


			// Previews are written to this fixed path beside the executable, and OnClosing deletes
			// it.
			PartFile.PreviewFile = Path.Combine(Application.StartupPath, "preview.ts");

			this.args = args;
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
			this.txtFile = new System.Windows.Forms.TextBox();
			this.btnFile = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.gbCalculate = new System.Windows.Forms.GroupBox();
			this.label5 = new System.Windows.Forms.Label();
			this.cbParts = new System.Windows.Forms.ComboBox();
			this.cbGBSize = new System.Windows.Forms.ComboBox();
			this.cbMBSize = new System.Windows.Forms.ComboBox();
			this.cbDisc = new System.Windows.Forms.ComboBox();
			this.btnParts = new System.Windows.Forms.Button();
			this.label4 = new System.Windows.Forms.Label();
			this.btnGBSize = new System.Windows.Forms.Button();
			this.label3 = new System.Windows.Forms.Label();
			this.btnMBSize = new System.Windows.Forms.Button();
			this.label2 = new System.Windows.Forms.Label();
			this.btnDisc = new System.Windows.Forms.Button();
			this.gbDest = new System.Windows.Forms.GroupBox();
			this.gbPart = new System.Windows.Forms.GroupBox();
			this.dateTimePicker = new System.Windows.Forms.DateTimePicker();
			this.label8 = new System.Windows.Forms.Label();
			this.numPosition = new System.Windows.Forms.NumericUpDown();
			this.label14 = new System.Windows.Forms.Label();
			this.label9 = new System.Windows.Forms.Label();
			this.txtPartName = new System.Windows.Forms.TextBox();
			this.btnPreviewEnd = new System.Windows.Forms.Button();
			this.btnPreviews = new System.Windows.Forms.Button();
			this.listView = new System.Windows.Forms.ListView();
			this.FileName = new System.Windows.Forms.ColumnHeader();
			this.FileSize = new System.Windows.Forms.ColumnHeader();
			this.TimeStart = new System.Windows.Forms.ColumnHeader();
			this.SourceStart = new System.Windows.Forms.ColumnHeader();
			this.SourceEnd = new System.Windows.Forms.ColumnHeader();
			this.progressBar = new System.Windows.Forms.ProgressBar();
			this.btnProcess = new System.Windows.Forms.Button();
			this.cbName = new System.Windows.Forms.ComboBox();
			this.label7 = new System.Windows.Forms.Label();
			this.gbFileInfo = new System.Windows.Forms.GroupBox();
			this.txtDuration = new System.Windows.Forms.TextBox();
			this.txtFileSize = new System.Windows.Forms.TextBox();
			this.label13 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.txtFolder = new System.Windows.Forms.TextBox();
			this.btnFolder = new System.Windows.Forms.Button();
			this.label10 = new System.Windows.Forms.Label();
			this.menuStrip = new System.Windows.Forms.MenuStrip();
			this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.openForSplittingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.openForJoiningToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.joinFromDiscToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
			this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.settingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.useSourceFolderAsDestinationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.overwriteWithoutPromptToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.previewSize16MBToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.previewSize32MBToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.previewSize64MBToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.visitTSSplitterWebsiteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.progressBarFile = new System.Windows.Forms.ProgressBar();
			this.label11 = new System.Windows.Forms.Label();
			this.label12 = new System.Windows.Forms.Label();
			this.gbSource = new System.Windows.Forms.GroupBox();
			this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.previewEndToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.previewStartToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
			this.saveAsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.generateSampleToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.gbCalculate.SuspendLayout();
			this.gbDest.SuspendLayout();
			this.gbPart.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numPosition)).BeginInit();
			this.gbFileInfo.SuspendLayout();
			this.menuStrip.SuspendLayout();
			this.gbSource.SuspendLayout();
			this.contextMenuStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// txtFile
			// 
			this.txtFile.Location = new System.Drawing.Point(111, 22);
			this.txtFile.Name = "txtFile";
			this.txtFile.Size = new System.Drawing.Size(425, 20);
			this.txtFile.TabIndex = 0;
			// 
			// btnFile
			// 
			this.btnFile.Location = new System.Drawing.Point(544, 20);
			this.btnFile.Name = "btnFile";
			this.btnFile.Size = new System.Drawing.Size(31, 23);
			this.btnFile.TabIndex = 1;
			this.btnFile.Text = "...";
			this.btnFile.UseVisualStyleBackColor = true;
			this.btnFile.Click += new System.EventHandler(this.btnFile_Click);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(6, 25);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(63, 13);
			this.label1.TabIndex = 2;
			this.label1.Text = "Source File:";
			// 
			// gbCalculate
			// 
			this.gbCalculate.Controls.Add(this.label5);
			this.gbCalculate.Controls.Add(this.cbParts);
			this.gbCalculate.Controls.Add(this.cbGBSize);
			this.gbCalculate.Controls.Add(this.cbMBSize);
			this.gbCalculate.Controls.Add(this.cbDisc);
			this.gbCalculate.Controls.Add(this.btnParts);
			this.gbCalculate.Controls.Add(this.label4);
			this.gbCalculate.Controls.Add(this.btnGBSize);
			this.gbCalculate.Controls.Add(this.label3);
			this.gbCalculate.Controls.Add(this.btnMBSize);
			this.gbCalculate.Controls.Add(this.label2);
			this.gbCalculate.Controls.Add(this.btnDisc);
			this.gbCalculate.Location = new System.Drawing.Point(10, 140);
			this.gbCalculate.Name = "gbCalculate";
			this.gbCalculate.Size = new System.Drawing.Size(290, 132);
			this.gbCalculate.TabIndex = 5;
			this.gbCalculate.TabStop = false;
			this.gbCalculate.Text = "Calculate Split-Points";
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(6, 103);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(85, 13);
			this.label5.TabIndex = 0;
			this.label5.Text = "Number of parts:";
			// 
			// cbParts
			// 
			this.cbParts.FormattingEnabled = true;
			this.cbParts.Items.AddRange(new object[] {
				"2",
				"3",
				"4",
				"5",
				"6",
				"7",
				"8"});
			this.cbParts.Location = new System.Drawing.Point(105, 100);
			this.cbParts.Name = "cbParts";
			this.cbParts.Size = new System.Drawing.Size(142, 21);
			this.cbParts.TabIndex = 1;
			this.cbParts.TabStop = false;
			this.cbParts.KeyDown += new System.Windows.Forms.KeyEventHandler(this.cbParts_KeyDown);
			// 
			// cbGBSize
			// 
			this.cbGBSize.FormattingEnabled = true;
			this.cbGBSize.Location = new System.Drawing.Point(105, 73);
			this.cbGBSize.Name = "cbGBSize";
			this.cbGBSize.Size = new System.Drawing.Size(142, 21);
			this.cbGBSize.TabIndex = 1;
			this.cbGBSize.TabStop = false;
			this.cbGBSize.KeyDown += new System.Windows.Forms.KeyEventHandler(this.cbGBSize_KeyDown);
			// 
			// cbMBSize
			// 
			this.cbMBSize.FormattingEnabled = true;
			this.cbMBSize.Items.AddRange(new object[] {
				"695",
				"700",
				"4000",
				"4300",
				"7900"});
			this.cbMBSize.Location = new System.Drawing.Point(105, 46);
			this.cbMBSize.Name = "cbMBSize";
			this.cbMBSize.Size = new System.Drawing.Size(142, 21);
			this.cbMBSize.TabIndex = 1;
			this.cbMBSize.TabStop = false;
			this.cbMBSize.KeyDown += new System.Windows.Forms.KeyEventHandler(this.cbMBSize_KeyDown);
			// 
			// cbDisc
			// 
			this.cbDisc.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbDisc.FormattingEnabled = true;
			this.cbDisc.Location = new System.Drawing.Point(105, 19);
			this.cbDisc.Name = "cbDisc";
			this.cbDisc.Size = new System.Drawing.Size(142, 21);
			this.cbDisc.TabIndex = 1;
			this.cbDisc.TabStop = false;
			this.cbDisc.KeyDown += new System.Windows.Forms.KeyEventHandler(this.cbDisc_KeyDown);
			// 
			// btnParts
			// 
			this.btnParts.Location = new System.Drawing.Point(253, 97);
			this.btnParts.Name = "btnParts";
			this.btnParts.Size = new System.Drawing.Size(31, 23);
			this.btnParts.TabIndex = 4;
			this.btnParts.Text = "Go";
			this.btnParts.UseVisualStyleBackColor = true;
			this.btnParts.Click += new System.EventHandler(this.btnParts_Click);
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(6, 77);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(54, 13);
			this.label4.TabIndex = 0;
			this.label4.Text = "Size (GB):";
			// 
			// btnGBSize
			// 
			this.btnGBSize.Location = new System.Drawing.Point(253, 71);
			this.btnGBSize.Name = "btnGBSize";
			this.btnGBSize.Size = new System.Drawing.Size(31, 23);
			this.btnGBSize.TabIndex = 3;
			this.btnGBSize.Text = "Go";
			this.btnGBSize.UseVisualStyleBackColor = true;
			this.btnGBSize.Click += new System.EventHandler(this.btnGBSize_Click);
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(6, 49);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(55, 13);
			this.label3.TabIndex = 0;
			this.label3.Text = "Size (MB):";
			// 
			// btnMBSize
			// 
			this.btnMBSize.Location = new System.Drawing.Point(253, 43);
			this.btnMBSize.Name = "btnMBSize";
			this.btnMBSize.Size = new System.Drawing.Size(31, 23);
			this.btnMBSize.TabIndex = 2;
			this.btnMBSize.Text = "Go";
			this.btnMBSize.UseVisualStyleBackColor = true;
			this.btnMBSize.Click += new System.EventHandler(this.btnMBSize_Click);
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(6, 22);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(58, 13);
			this.label2.TabIndex = 0;
			this.label2.Text = "Disk-Type:";
			// 
			// btnDisc
			// 
			this.btnDisc.Location = new System.Drawing.Point(253, 17);
			this.btnDisc.Name = "btnDisc";
			this.btnDisc.Size = new System.Drawing.Size(31, 23);
			this.btnDisc.TabIndex = 1;
			this.btnDisc.Text = "Go";
			this.btnDisc.UseVisualStyleBackColor = true;
			this.btnDisc.Click += new System.EventHandler(this.btnDisc_Click);
			// 
			// gbDest
			// 
			this.gbDest.Controls.Add(this.gbPart);
			this.gbDest.Controls.Add(this.listView);
			this.gbDest.Location = new System.Drawing.Point(10, 278);
			this.gbDest.Name = "gbDest";
			this.gbDest.Size = new System.Drawing.Size(591, 229);
			this.gbDest.TabIndex = 7;
			this.gbDest.TabStop = false;
			this.gbDest.Text = "Destination Files";
			// 
			// gbPart
			// 
			this.gbPart.Controls.Add(this.dateTimePicker);
			this.gbPart.Controls.Add(this.label8);
			this.gbPart.Controls.Add(this.numPosition);
			this.gbPart.Controls.Add(this.label14);
			this.gbPart.Controls.Add(this.label9);
			this.gbPart.Controls.Add(this.txtPartName);
			this.gbPart.Controls.Add(this.btnPreviewEnd);
			this.gbPart.Controls.Add(this.btnPreviews);
			this.gbPart.Enabled = false;
			this.gbPart.Location = new System.Drawing.Point(15, 139);
			this.gbPart.Name = "gbPart";
			this.gbPart.Size = new System.Drawing.Size(560, 74);
			this.gbPart.TabIndex = 6;
			this.gbPart.TabStop = false;
			this.gbPart.Text = "Part File";
			// 
			// dateTimePicker
			// 
			this.dateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Time;
			this.dateTimePicker.Location = new System.Drawing.Point(58, 40);
			this.dateTimePicker.Name = "dateTimePicker";
			this.dateTimePicker.ShowUpDown = true;
			this.dateTimePicker.Size = new System.Drawing.Size(75, 20);
			this.dateTimePicker.TabIndex = 5;
			this.dateTimePicker.Value = new System.DateTime(2006, 5, 16, 0, 0, 0, 0);
			this.dateTimePicker.ValueChanged += new System.EventHandler(this.dateTimePicker_ValueChanged);
			// 
			// label8
			// 
			this.label8.AutoSize = true;
			this.label8.Location = new System.Drawing.Point(6, 19);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(38, 13);
			this.label8.TabIndex = 0;
			this.label8.Text = "Name:";
			// 
			// numPosition
			// 
			this.numPosition.Increment = new decimal(new int[] {
				8388560,
				0,
				0,
				0});
			this.numPosition.Location = new System.Drawing.Point(251, 42);
			this.numPosition.Name = "numPosition";
			this.numPosition.Size = new System.Drawing.Size(108, 20);
			this.numPosition.TabIndex = 6;
			this.numPosition.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.numPosition.ThousandsSeparator = true;
			this.numPosition.ValueChanged += new System.EventHandler(this.numPosition_ValueChanged);
			// 
			// label14
			// 
			this.label14.AutoSize = true;
			this.label14.Location = new System.Drawing.Point(7, 45);
			this.label14.Name = "label14";
			this.label14.Size = new System.Drawing.Size(47, 13);
			this.label14.TabIndex = 0;
			this.label14.Text = "Position:";
			// 
			// label9
			// 
			this.label9.AutoSize = true;
			this.label9.Location = new System.Drawing.Point(168, 45);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(77, 13);
			this.label9.TabIndex = 0;
			this.label9.Text = "Position (Byte):";
			// 
			// txtPartName
			// 
			this.txtPartName.Location = new System.Drawing.Point(58, 16);
			this.txtPartName.Name = "txtPartName";
			this.txtPartName.Size = new System.Drawing.Size(301, 20);
			this.txtPartName.TabIndex = 4;
			this.txtPartName.TextChanged += new System.EventHandler(this.txtPartName_TextChanged);
			// 
			// btnPreviewEnd
			// 
			this.btnPreviewEnd.Location = new System.Drawing.Point(412, 42);
			this.btnPreviewEnd.Name = "btnPreviewEnd";
			this.btnPreviewEnd.Size = new System.Drawing.Size(142, 26);
			this.btnPreviewEnd.TabIndex = 8;
			this.btnPreviewEnd.Text = "Preview End";
			this.btnPreviewEnd.UseVisualStyleBackColor = true;
			this.btnPreviewEnd.Click += new System.EventHandler(this.btnPreviewEnd_Click);
			// 
			// btnPreviews
			// 
			this.btnPreviews.Location = new System.Drawing.Point(412, 12);
			this.btnPreviews.Name = "btnPreviews";
			this.btnPreviews.Size = new System.Drawing.Size(142, 26);
			this.btnPreviews.TabIndex = 7;
			this.btnPreviews.Text = "Preview Start";
			this.btnPreviews.UseVisualStyleBackColor = true;
			this.btnPreviews.Click += new System.EventHandler(this.btnPreviews_Click);
			// 
			// listView
			// 
			this.listView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
				this.FileName,
				this.FileSize,
				this.TimeStart,
				this.SourceStart,
				this.SourceEnd});
			this.listView.FullRowSelect = true;
			this.listView.HideSelection = false;
			this.listView.LabelEdit = true;
			this.listView.Location = new System.Drawing.Point(15, 19);
			this.listView.MultiSelect = false;
			this.listView.Name = "listView";
			this.listView.ShowGroups = false;
			this.listView.ShowItemToolTips = true;
			this.listView.Size = new System.Drawing.Size(560, 114);
			this.listView.TabIndex = 0;
			this.listView.UseCompatibleStateImageBehavior = false;
			this.listView.View = System.Windows.Forms.View.Details;
			this.listView.SelectedIndexChanged += new System.EventHandler(this.listView_SelectedIndexChanged);
			this.listView.MouseUp += new System.Windows.Forms.MouseEventHandler(this.listView_MouseUp);
			// 
			// FileName
			// 
			this.FileName.Text = "File Name";
			this.FileName.Width = 295;
			// 
			// FileSize
			// 
			this.FileSize.Text = "Size";
			this.FileSize.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.FileSize.Width = 87;
			// 
			// TimeStart
			// 
			this.TimeStart.Text = "Time";
			this.TimeStart.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.TimeStart.Width = 80;
			// 
			// SourceStart
			// 
			this.SourceStart.Text = "Source Start";
			this.SourceStart.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.SourceStart.Width = 86;
			// 
			// SourceEnd
			// 
			this.SourceEnd.Text = "Source End";
			this.SourceEnd.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.SourceEnd.Width = 88;
			// 
			// progressBar
			// 
			this.progressBar.Location = new System.Drawing.Point(83, 543);
			this.progressBar.Name = "progressBar";
			this.progressBar.Size = new System.Drawing.Size(370, 20);
			this.progressBar.TabIndex = 3;
			// 
			// btnProcess
			// 
			this.btnProcess.Location = new System.Drawing.Point(461, 517);
			this.btnProcess.Name = "btnProcess";
			this.btnProcess.Size = new System.Drawing.Size(142, 46);
			this.btnProcess.TabIndex = 6;
			this.btnProcess.Text = "Start Splitting";
			this.btnProcess.UseVisualStyleBackColor = true;
			this.btnProcess.Click += new System.EventHandler(this.btnProcess_Click);
			// 
			// cbName
			// 
			this.cbName.FormattingEnabled = true;
			this.cbName.Items.AddRange(new object[] {
				".Part.<item>",
				".Part.<item>-<count>",
				".Part.<item>.of.<count>",
				" Part <item>",
				" Part <item>-<count>",
				" Part <item> of <count>",
				".Disk.<item>",
				".Disk.<item>-<count>",
				".Disk.<item>.of.<count>",
				" Disk <item>",
				" Disk <item>-<count>",
				" Disk <item> of <count>",
				".TSSplit.<item>",
				".TSSplit.<item>-<count>",
				".TSSplit.<item>.of.<count>",
				" TSSplit <item>",
				" TSSplit <item>-<count>",
				" TSSplit <item> of <count>"});
			this.cbName.Location = new System.Drawing.Point(113, 73);
			this.cbName.Name = "cbName";
			this.cbName.Size = new System.Drawing.Size(462, 21);
			this.cbName.TabIndex = 4;
			this.cbName.SelectedIndexChanged += new System.EventHandler(this.cbName_SelectedIndexChanged);
			// 
			// label7
			// 
			this.label7.AutoSize = true;
			this.label7.Location = new System.Drawing.Point(6, 76);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(81, 13);
			this.label7.TabIndex = 0;
			this.label7.Text = "Partfile Naming:";
			// 
			// gbFileInfo
			// 
			this.gbFileInfo.Controls.Add(this.txtDuration);
			this.gbFileInfo.Controls.Add(this.txtFileSize);
			this.gbFileInfo.Controls.Add(this.label13);
			this.gbFileInfo.Controls.Add(this.label6);
			this.gbFileInfo.Location = new System.Drawing.Point(316, 140);
			this.gbFileInfo.Name = "gbFileInfo";
			this.gbFileInfo.Size = new System.Drawing.Size(285, 132);
			this.gbFileInfo.TabIndex = 8;
			this.gbFileInfo.TabStop = false;
			this.gbFileInfo.Text = "Source Info";
			// 
			// txtDuration
			// 
			this.txtDuration.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.txtDuration.Location = new System.Drawing.Point(169, 97);
			this.txtDuration.Name = "txtDuration";
			this.txtDuration.ReadOnly = true;
			this.txtDuration.Size = new System.Drawing.Size(100, 13);
			this.txtDuration.TabIndex = 2;
			this.txtDuration.TabStop = false;
			this.txtDuration.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// txtFileSize
			// 
			this.txtFileSize.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.txtFileSize.Location = new System.Drawing.Point(82, 16);
			this.txtFileSize.Multiline = true;
			this.txtFileSize.Name = "txtFileSize";
			this.txtFileSize.ReadOnly = true;
			this.txtFileSize.Size = new System.Drawing.Size(187, 74);
			this.txtFileSize.TabIndex = 1;
			this.txtFileSize.TabStop = false;
			this.txtFileSize.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// label13
			// 
			this.label13.AutoSize = true;
			this.label13.Location = new System.Drawing.Point(6, 97);
			this.label13.Name = "label13";
			this.label13.Size = new System.Drawing.Size(50, 13);
			this.label13.TabIndex = 0;
			this.label13.Text = "Duration:";
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Location = new System.Drawing.Point(10, 16);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(49, 13);
			this.label6.TabIndex = 0;
			this.label6.Text = "File Size:";
			// 
			// txtFolder
			// 
			this.txtFolder.Location = new System.Drawing.Point(111, 47);
			this.txtFolder.Name = "txtFolder";
			this.txtFolder.Size = new System.Drawing.Size(425, 20);
			this.txtFolder.TabIndex = 2;
			// 
			// btnFolder
			// 
			this.btnFolder.Location = new System.Drawing.Point(544, 45);
			this.btnFolder.Name = "btnFolder";
			this.btnFolder.Size = new System.Drawing.Size(31, 23);
			this.btnFolder.TabIndex = 3;
			this.btnFolder.Text = "...";
			this.btnFolder.UseVisualStyleBackColor = true;
			this.btnFolder.Click += new System.EventHandler(this.btnFolder_Click);
			// 
			// label10
			// 
			this.label10.AutoSize = true;
			this.label10.Location = new System.Drawing.Point(6, 50);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(95, 13);
			this.label10.TabIndex = 2;
			this.label10.Text = "Destination Folder:";
			// 
			// menuStrip
			// 
			this.menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.fileToolStripMenuItem,
				this.settingsToolStripMenuItem,
				this.aboutToolStripMenuItem});
			this.menuStrip.Location = new System.Drawing.Point(0, 0);
			this.menuStrip.Name = "menuStrip";
			this.menuStrip.Size = new System.Drawing.Size(616, 24);
			this.menuStrip.TabIndex = 6;
			this.menuStrip.Text = "menuStrip1";
			// 
			// fileToolStripMenuItem
			// 
			this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.openForSplittingToolStripMenuItem,
				this.openForJoiningToolStripMenuItem,
				this.joinFromDiscToolStripMenuItem,
				this.toolStripMenuItem1,
				this.exitToolStripMenuItem});
			this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
			this.fileToolStripMenuItem.Size = new System.Drawing.Size(35, 20);
			this.fileToolStripMenuItem.Text = "File";
			// 
			// openForSplittingToolStripMenuItem
			// 
			this.openForSplittingToolStripMenuItem.Name = "openForSplittingToolStripMenuItem";
			this.openForSplittingToolStripMenuItem.Size = new System.Drawing.Size(166, 22);
			this.openForSplittingToolStripMenuItem.Text = "Open for Splitting...";
			this.openForSplittingToolStripMenuItem.Click += new System.EventHandler(this.openForSplittingToolStripMenuItem_Click);
			// 
			// openForJoiningToolStripMenuItem
			// 
			this.openForJoiningToolStripMenuItem.Name = "openForJoiningToolStripMenuItem";
			this.openForJoiningToolStripMenuItem.Size = new System.Drawing.Size(166, 22);
			this.openForJoiningToolStripMenuItem.Text = "Open for Joining...";
			this.openForJoiningToolStripMenuItem.Click += new System.EventHandler(this.openForJoiningToolStripMenuItem_Click);
			// 
			// joinFromDiscToolStripMenuItem
			// 
			this.joinFromDiscToolStripMenuItem.Name = "joinFromDiscToolStripMenuItem";
			this.joinFromDiscToolStripMenuItem.Size = new System.Drawing.Size(166, 22);
			this.joinFromDiscToolStripMenuItem.Text = "Join from disk...";
			this.joinFromDiscToolStripMenuItem.Click += new System.EventHandler(this.joinFromDiscToolStripMenuItem_Click);
			// 
			// toolStripMenuItem1
			// 
			this.toolStripMenuItem1.Name = "toolStripMenuItem1";
			this.toolStripMenuItem1.Size = new System.Drawing.Size(163, 6);
			// 
			// exitToolStripMenuItem
			// 
			this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
			this.exitToolStripMenuItem.Size = new System.Drawing.Size(166, 22);
			this.exitToolStripMenuItem.Text = "Exit";
			this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
			// 
			// settingsToolStripMenuItem
			// 
			this.settingsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.useSourceFolderAsDestinationToolStripMenuItem,
				this.overwriteWithoutPromptToolStripMenuItem,
				this.toolStripSeparator1,
				this.previewSize16MBToolStripMenuItem,
				this.previewSize32MBToolStripMenuItem,
				this.previewSize64MBToolStripMenuItem});
			this.settingsToolStripMenuItem.Name = "settingsToolStripMenuItem";
			this.settingsToolStripMenuItem.Size = new System.Drawing.Size(58, 20);
			this.settingsToolStripMenuItem.Text = "Settings";
			// 
			// useSourceFolderAsDestinationToolStripMenuItem
			// 
			this.useSourceFolderAsDestinationToolStripMenuItem.CheckOnClick = true;
			this.useSourceFolderAsDestinationToolStripMenuItem.Name = "useSourceFolderAsDestinationToolStripMenuItem";
			this.useSourceFolderAsDestinationToolStripMenuItem.Size = new System.Drawing.Size(235, 22);
			this.useSourceFolderAsDestinationToolStripMenuItem.Text = "Use Source Folder as Destination";
			this.useSourceFolderAsDestinationToolStripMenuItem.Click += new System.EventHandler(this.useSourceFolderAsDestinationToolStripMenuItem_Click);
			// 
			// overwriteWithoutPromptToolStripMenuItem
			// 
			this.overwriteWithoutPromptToolStripMenuItem.CheckOnClick = true;
			this.overwriteWithoutPromptToolStripMenuItem.Name = "overwriteWithoutPromptToolStripMenuItem";
			this.overwriteWithoutPromptToolStripMenuItem.Size = new System.Drawing.Size(235, 22);
			this.overwriteWithoutPromptToolStripMenuItem.Text = "Overwrite without prompt";
			this.overwriteWithoutPromptToolStripMenuItem.Click += new System.EventHandler(this.overwriteWithoutPromptToolStripMenuItem_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size(232, 6);
			// 
			// previewSize16MBToolStripMenuItem
			// 
			this.previewSize16MBToolStripMenuItem.Name = "previewSize16MBToolStripMenuItem";
			this.previewSize16MBToolStripMenuItem.Size = new System.Drawing.Size(235, 22);
			this.previewSize16MBToolStripMenuItem.Text = "Preview Size: 16MB";
			this.previewSize16MBToolStripMenuItem.Click += new System.EventHandler(this.previewSize16MBToolStripMenuItem_Click);
			// 
			// previewSize32MBToolStripMenuItem
			// 
			this.previewSize32MBToolStripMenuItem.Name = "previewSize32MBToolStripMenuItem";
			this.previewSize32MBToolStripMenuItem.Size = new System.Drawing.Size(235, 22);
			this.previewSize32MBToolStripMenuItem.Text = "Preview Size: 32MB";
			this.previewSize32MBToolStripMenuItem.Click += new System.EventHandler(this.previewSize32MBToolStripMenuItem_Click);
			// 
			// previewSize64MBToolStripMenuItem
			// 
			this.previewSize64MBToolStripMenuItem.Name = "previewSize64MBToolStripMenuItem";
			this.previewSize64MBToolStripMenuItem.Size = new System.Drawing.Size(235, 22);
			this.previewSize64MBToolStripMenuItem.Text = "Preview Size: 64MB";
			this.previewSize64MBToolStripMenuItem.Click += new System.EventHandler(this.previewSize64MBToolStripMenuItem_Click);
			// 
			// aboutToolStripMenuItem
			// 
			this.aboutToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.visitTSSplitterWebsiteToolStripMenuItem});
			this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
			this.aboutToolStripMenuItem.Size = new System.Drawing.Size(48, 20);
			this.aboutToolStripMenuItem.Text = "About";
			// 
			// visitTSSplitterWebsiteToolStripMenuItem
			// 
			this.visitTSSplitterWebsiteToolStripMenuItem.Name = "visitTSSplitterWebsiteToolStripMenuItem";
			this.visitTSSplitterWebsiteToolStripMenuItem.Size = new System.Drawing.Size(162, 22);
			this.visitTSSplitterWebsiteToolStripMenuItem.Text = "TSSplitter Website";
			this.visitTSSplitterWebsiteToolStripMenuItem.Click += new System.EventHandler(this.visitTSSplitterWebsiteToolStripMenuItem_Click);
			// 
			// progressBarFile
			// 
			this.progressBarFile.Location = new System.Drawing.Point(83, 517);
			this.progressBarFile.Name = "progressBarFile";
			this.progressBarFile.Size = new System.Drawing.Size(370, 20);
			this.progressBarFile.TabIndex = 3;
			// 
			// label11
			// 
			this.label11.AutoSize = true;
			this.label11.Location = new System.Drawing.Point(7, 520);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size(70, 13);
			this.label11.TabIndex = 0;
			this.label11.Text = "File Progress:";
			// 
			// label12
			// 
			this.label12.AutoSize = true;
			this.label12.Location = new System.Drawing.Point(7, 546);
			this.label12.Name = "label12";
			this.label12.Size = new System.Drawing.Size(43, 13);
			this.label12.TabIndex = 0;
			this.label12.Text = "Overall:";
			// 
			// gbSource
			// 
			this.gbSource.Controls.Add(this.label1);
			this.gbSource.Controls.Add(this.txtFile);
			this.gbSource.Controls.Add(this.btnFile);
			this.gbSource.Controls.Add(this.txtFolder);
			this.gbSource.Controls.Add(this.label7);
			this.gbSource.Controls.Add(this.btnFolder);
			this.gbSource.Controls.Add(this.label10);
			this.gbSource.Controls.Add(this.cbName);
			this.gbSource.Location = new System.Drawing.Point(10, 27);
			this.gbSource.Name = "gbSource";
			this.gbSource.Size = new System.Drawing.Size(591, 107);
			this.gbSource.TabIndex = 9;
			this.gbSource.TabStop = false;
			this.gbSource.Text = "Source File";
			// 
			// contextMenuStrip
			// 
			this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.previewEndToolStripMenuItem,
				this.previewStartToolStripMenuItem,
				this.toolStripMenuItem2,
				this.saveAsToolStripMenuItem,
				this.generateSampleToolStripMenuItem});
			this.contextMenuStrip.Name = "contextMenuStrip";
			this.contextMenuStrip.Size = new System.Drawing.Size(167, 98);
			// 
			// previewEndToolStripMenuItem
			// 
			this.previewEndToolStripMenuItem.Name = "previewEndToolStripMenuItem";
			this.previewEndToolStripMenuItem.Size = new System.Drawing.Size(166, 22);
			this.previewEndToolStripMenuItem.Text = "Preview End";
			this.previewEndToolStripMenuItem.Click += new System.EventHandler(this.previewEndToolStripMenuItem_Click);
			// 
			// previewStartToolStripMenuItem
			// 
			this.previewStartToolStripMenuItem.Name = "previewStartToolStripMenuItem";
			this.previewStartToolStripMenuItem.Size = new System.Drawing.Size(166, 22);
			this.previewStartToolStripMenuItem.Text = "Preview Start";
			this.previewStartToolStripMenuItem.Click += new System.EventHandler(this.previewStartToolStripMenuItem_Click);
			// 
			// toolStripMenuItem2
			// 
			this.toolStripMenuItem2.Name = "toolStripMenuItem2";
			this.toolStripMenuItem2.Size = new System.Drawing.Size(163, 6);
			// 
			// saveAsToolStripMenuItem
			// 
			this.saveAsToolStripMenuItem.Name = "saveAsToolStripMenuItem";
			this.saveAsToolStripMenuItem.Size = new System.Drawing.Size(166, 22);
			this.saveAsToolStripMenuItem.Text = "Save As...";
			this.saveAsToolStripMenuItem.Click += new System.EventHandler(this.saveAsToolStripMenuItem_Click);
			// 
			// generateSampleToolStripMenuItem
			// 
			this.generateSampleToolStripMenuItem.Name = "generateSampleToolStripMenuItem";
			this.generateSampleToolStripMenuItem.Size = new System.Drawing.Size(166, 22);
			this.generateSampleToolStripMenuItem.Text = "Generate Sample...";
			this.generateSampleToolStripMenuItem.Visible = false;
			// 
			// MainForm
			// 
			this.AllowDrop = true;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(616, 577);
			this.Controls.Add(this.gbSource);
			this.Controls.Add(this.menuStrip);
			this.Controls.Add(this.gbFileInfo);
			this.Controls.Add(this.progressBarFile);
			this.Controls.Add(this.label12);
			this.Controls.Add(this.label11);
			this.Controls.Add(this.progressBar);
			this.Controls.Add(this.btnProcess);
			this.Controls.Add(this.gbDest);
			this.Controls.Add(this.gbCalculate);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MainMenuStrip = this.menuStrip;
			this.MaximizeBox = false;
			this.Name = "MainForm";
			this.Text = "TransportStream Splitter";
			this.DragDrop += new System.Windows.Forms.DragEventHandler(this.MainForm_DragDrop);
			this.Shown += new System.EventHandler(this.MainForm_Shown);
			this.DragEnter += new System.Windows.Forms.DragEventHandler(this.MainForm_DragEnter);
			this.gbCalculate.ResumeLayout(false);
			this.gbCalculate.PerformLayout();
			this.gbDest.ResumeLayout(false);
			this.gbPart.ResumeLayout(false);
			this.gbPart.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.numPosition)).EndInit();
			this.gbFileInfo.ResumeLayout(false);
			this.gbFileInfo.PerformLayout();
			this.menuStrip.ResumeLayout(false);
			this.menuStrip.PerformLayout();
			this.gbSource.ResumeLayout(false);
			this.gbSource.PerformLayout();
			this.contextMenuStrip.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		/// <summary>
		/// Runs on each progress report. Throwing here when Splitting is false ends the running
		/// Split call, and the caller's catch shows the abort message. Example: writtenFile 50 of a
		/// 200-byte part gives 25 on the file bar.
		/// </summary>
		private void PartFile_Progress(PartFile sender, int fileProgress)
		{
			if (!Splitting)	
			{
				throw new Exception("File Splitting was aborted.");
			}

			writtenFile += fileProgress;
			writtenTotal += fileProgress;

			int valueFile = (int)(100*writtenFile/sender.Size);
			int valueTotal = (int)(100*writtenTotal/sizeTotal);

			// Compares against the bar's old value, before it is updated below, so the caption
			// changes only when the overall percentage rises.
			if (this.progressBar.Value < valueTotal)
			{
				Text = "Splitting - (" + valueTotal.ToString() + "%)";
			}

			progressBarFile.Value = valueFile;
			progressBar.Value = valueTotal;

		}
		
		/// <summary>
		/// Persists the naming pattern and settings, clears Splitting so a running split stops at
		/// its next progress report, and removes the preview file. A failed delete is ignored so
		/// closing always proceeds.
		/// </summary>
		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			Settings.Naming = cbName.Text;
			Settings.SaveSettings();
			if (Splitting)
			{
				Splitting = false;
			}
			if (File.Exists(PartFile.PreviewFile))
			{
				try
				{
					File.Delete(PartFile.PreviewFile);
				}
				catch 
				{
				}
			}
			base.OnClosing (e);
		}
		
		/// <summary>
		/// Copies stored settings into the menus and combo boxes. The overwrite menu shows the
		/// inverse of PromptOverwrite.
		/// </summary>
		private void ApplySettings()
		{
			useSourceFolderAsDestinationToolStripMenuItem.Checked = Settings.UseSourceFolder;
			overwriteWithoutPromptToolStripMenuItem.Checked = !Settings.PromptOverwrite;
			cbDisc.SelectedIndex = Settings.DiscType;
			cbGBSize.Text = Settings.SizeGB;
			cbMBSize.Text = Settings.SizeMB;
			cbParts.Text = Settings.NumParts.ToString();
			cbName.Text = Settings.Naming;

			// Reopens the last source only when the option is on and the file still exists. A
			// stored folder is likewise restored only if it exists.
			if (Settings.OpenLastFile && File.Exists(Settings.File))
			{
				OpenSplit(Settings.File);
			}
			if (Directory.Exists(Settings.Folder))
			{
				txtFolder.Text = Settings.Folder;
			}

			// At most one preview size is checked. If the stored size matches none of the three,
			// none is.
			previewSize16MBToolStripMenuItem.Checked = Settings.PreviewSize == 16777216;
			previewSize32MBToolStripMenuItem.Checked = Settings.PreviewSize == 33554432;
			previewSize64MBToolStripMenuItem.Checked = Settings.PreviewSize == 67108864;
		}

		/// <summary>
		/// Shows a file picker and opens the chosen file for splitting.
		/// </summary>
		private void OpenSplit()
		{
			OpenFileDialog opener = new OpenFileDialog();
			opener.CheckFileExists = true;
			opener.Multiselect = false;
			opener.Title = "Select TransportStream File";
			opener.Filter = "TS File (*.ts)|*.ts|All Files (*.*)|*.*";
            // Starts browsing in the destination folder only while no source has been chosen yet.
            if (txtFolder.Text != String.Empty && txtFile.Text == String.Empty)
            {
                opener.InitialDirectory = txtFolder.Text;
            }

			if (DialogResult.OK == opener.ShowDialog(this))
			{
				OpenSplit(opener.FileName);
			}
		}

        /// <summary>
        /// Loads a source: shows its size in four units and clears any previous part list. It then
        /// asks DirectShow for the duration, from which PartFile.BytesPerSecond is derived to
        /// convert between byte positions and times.
        /// </summary>
        public void OpenSplit(string fileName)
        {
            file = new FileInfo(fileName);
            txtFile.Text = file.FullName;
            size = file.Length;
            txtFileSize.Text = String.Format("{0}\r\n{1}\r\n{2}\r\n{3}",
                FileTools.FormatFileSizeGB(size),
                FileTools.FormatFileSizeMB(size),
                FileTools.FormatFileSizeKB(size),
                FileTools.FormatFileSizeByte(size));
            listView.Items.Clear();
            Settings.File = file.FullName;

            if (Settings.UseSourceFolder)
            {
                Settings.Folder = file.DirectoryName;
                txtFolder.Text = file.DirectoryName;
            }

            // -1 means no duration could be read. Any failure in the media query is swallowed and
            // leaves the duration display blank and the rate unknown.
            double length = -1;
            txtDuration.Text = "";
            PartFile.BytesPerSecond = -1;
            IMediaControl control = null;
            try
            {
                length = -1;
                // Building a DirectShow filter graph for the file gives access to its duration
                // through IMediaPosition, which reports it in seconds.
                control = (IMediaControl)new FilterGraph();
                control.RenderFile(fileName);
                IMediaPosition media = (IMediaPosition)control;
                media.put_CurrentPosition(0);
                media.get_Duration(out length);
                control.Stop();
                if (length > -1)
                {
                    txtDuration.Text = FileTools.GetTimeString((int)length);
                    // Average rate, for example a 600,000,000-byte file lasting 600 seconds gives
                    // 1,000,000 bytes per second.
                    PartFile.BytesPerSecond = size / (int)length;
                }
            }
            catch
            {
            }
            finally
            {
                // Releases the COM graph whether or not the query succeeded.
                if (control != null)
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(control);
            }
        }

		/// <summary>
		/// Lets the user pick the destination, starting at the current one if it exists, and stores
		/// the choice in Settings.
		/// </summary>
		private void OpenFolder()
		{
			FolderBrowserDialog browser = new FolderBrowserDialog();
			if (Directory.Exists(txtFolder.Text))
			{
				browser.SelectedPath = txtFolder.Text;
			}
			DialogResult result = browser.ShowDialog(this);
			if ( result == DialogResult.OK )
			{
				Settings.Folder = browser.SelectedPath;
				txtFolder.Text = browser.SelectedPath;
			}
		}

		/// <summary>
		/// Builds a part name from the source name and the naming pattern. Example: "movie.ts" with
		/// ".Part.&lt;item&gt;.of.&lt;count&gt;", number 2 and max 3 gives "movie.Part.2.of.3.ts".
		/// </summary>
		private string GetFileName(int number, int max)
		{
			string format = cbName.Text;
			string name = file.Name.Substring(0, file.Name.Length-file.Extension.Length);
			string extra = format.Replace("<item>", number.ToString()).Replace("<count>", max.ToString());

			return name + extra + file.Extension;
		}

		/// <summary>
		/// Returns binary megabytes in bytes, for example "700" gives 734,003,200, or -1 if the
		/// text does not parse in the current culture.
		/// </summary>
		private long GetLengthMB(string number)
		{
			double d;
			if (Double.TryParse(number, out d))
			{
				// convert to megabyte
				return (long)(d * 1024 * 1024);
			}
			return -1;
		}

		/// <summary>
		/// Same as GetLengthMB in binary gigabytes. "4.3" gives 4,617,089,843 after truncation.
		/// </summary>
		private long GetLengthGB(string number)
		{
			double d;
			if (Double.TryParse(number, out d))
			{
				// convert to gigabyte
				return (long)(d * 1024 * 1024*1024);
			}
			return -1;
		}

		/// <summary>
		/// Uses the disc capacity only to find the number of discs, then spreads the source evenly
		/// over them. Example: a 10 GB source with 4.3 GB discs needs ceil(10/4.3) = 3 discs, so
		/// each part becomes ceil(10/3) GB, rounded up to a whole packet.
		/// </summary>
		private void SplitDiscSize(long len)
		{
			if (size == 0)
				return;

			int max = (int)Math.Ceiling((double)size/len);
			len = (long)Math.Ceiling((double)size/max);
			long numTs = (long)Math.Ceiling(len / (double)PartFile.PacketSize);
			len = numTs*PartFile.PacketSize;

			int n = 0;
			long pos = 0;

			// Only this split mode records its choice in Settings here.
			Settings.DiscType = cbDisc.SelectedIndex;
			listView.Items.Clear();
			gbPart.Enabled = false;
			PartFile item = null;
			PartFile prev = null;
			// Each full part gets len bytes and the last gets the remainder. Each part is linked
			// to its predecessor in both directions before it is listed, and the loop ends once
			// pos reaches or passes size.
			while (pos < size)
			{
				n++;
				if (pos+len < size)
				{
					item = new PartFile(GetFileName(n, max), len);
				} 
				else
				{
					item = new PartFile(GetFileName(n, max), size - pos);
				}
				item.Previous = prev;
				if (prev != null)
				{
					prev.Next = item;
				}
				prev = item;
				item.UpdateText();
				listView.Items.Add(item);
				pos += len;
			}
		}

		/// <summary>
		/// Divides the source into the requested count. Example: 1000 bytes in 3 parts gives 334,
		/// rounded up to the next packet multiple, with the remainder in the last part. Names
		/// always use the requested count.
		/// </summary>
		private void SplitNumber(int number)
		{
			if (size == 0)
				return;

			long len = (long)Math.Ceiling((double)size/number);
			long numTs = (long)Math.Ceiling(len / (double)PartFile.PacketSize);
			len = numTs*PartFile.PacketSize;
			
			int n = 0;
			long pos = 0;

			listView.Items.Clear();
			gbPart.Enabled = false;
			PartFile item = null;
			PartFile prev = null;
			while (pos < size)
			{
				n++;
				if (pos+len < size)
				{
					item = new PartFile(GetFileName(n, number), len);
				} 
				else
				{
					item = new PartFile(GetFileName(n, number), size - pos);
				}
				item.Previous = prev;
				if (prev != null)
				{
					prev.Next = item;
				}
				prev = item;
				item.UpdateText();
				listView.Items.Add(item);
				pos += len;
			}
		}


		/// <summary>
		/// Rounds the maximum up to whole packets, so a part may exceed the requested size by less
		/// than one packet. The part count used in names is derived from the rounded length.
		/// </summary>
		private void SplitMaxSize(long len)
		{
			if (size == 0)
				return;

			long numTs = (long)Math.Ceiling(len / (double)PartFile.PacketSize);
			len = numTs*PartFile.PacketSize;
			int number = (int)Math.Ceiling((double)size/len);

			int n = 0;
			long pos = 0;

			listView.Items.Clear();
			gbPart.Enabled = false;
			PartFile item = null;
			PartFile prev = null;
			while (pos < size)
			{
				n++;
				if (pos+len < size)
				{
					item =new PartFile(GetFileName(n, number), len);
				} 
				else
				{
					item = new PartFile(GetFileName(n, number), size - pos);
				}
				item.Previous = prev;
				if (prev != null)
				{
					prev.Next = item;
				}
				prev = item;
				item.UpdateText();
				listView.Items.Add(item);
				pos += len;
			}
		}

		/// <summary>
		/// Splits only for a positive parsed size, and only then stores the text as the new
		/// default.
		/// </summary>
		private void TrySplitMB()
		{
			long len = GetLengthMB(cbMBSize.Text);
			if (len > 0)
			{
				SplitMaxSize(len);
				Settings.SizeMB = cbMBSize.Text;
			}
		}

		private void TrySplitGB()
		{
			long len = GetLengthGB(cbGBSize.Text);
			if (len > 0)
			{
				SplitMaxSize(len);
				Settings.SizeGB = cbGBSize.Text;
			}
		}

		/// <summary>
		/// Fewer than two parts is ignored, and nothing is stored.
		/// </summary>
		private void TrySplitParts()
		{
			int number;
			if (Int32.TryParse(cbParts.Text, out number) && number > 1)
			{
				SplitNumber(number);
				Settings.NumParts = number;
			}
		}
		
		/// <summary>
		/// Writes every listed part in order on the UI thread. Before that it checks free space on
		/// local drives, since roots starting with a backslash (network paths) are skipped. Any
		/// exception, including the abort thrown by PartFile_Progress, is shown as an error, and
		/// the form is reset afterwards.
		/// </summary>
		private void StartSplitting()
		{
			progressBar.Value = 0;
			sizeTotal = file.Length;
			writtenFile = 0;
			writtenTotal = 0;
			Splitting = true;

			try
			{
				bool ok = true;

				DirectoryInfo dir = new DirectoryInfo(txtFolder.Text);
				if (!dir.Root.FullName.StartsWith("\\"))
				{
					DriveInfo drive = new DriveInfo(new DirectoryInfo(txtFolder.Text).Root.FullName);
					if (drive.AvailableFreeSpace < sizeTotal)
					{
						DialogResult result = MessageBox.Show(this, String.Format("The drive '{0}' does only have {1} free space available.\nYou will need {2} for all part files.",
							drive.ToString(), FileTools.FormatFileSizeMB(drive.AvailableFreeSpace), FileTools.FormatFileSizeMB(sizeTotal)), 
							"Not enough space on drive", MessageBoxButtons.AbortRetryIgnore, 
							MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
						// Retry reruns the whole method, which does its own cleanup, so this call
						// returns at once. Abort skips splitting without a message, and Ignore
						// continues despite the warning.
						if (result == DialogResult.Retry)
						{
							ok = false;
							StartSplitting();
							return;
						}
						else if (result == DialogResult.Ignore)
						{
							ok = true;
						}
						else
						{
							ok = false;
						}
					}
				}

				if (ok)
				{
					// Only the file bar and writtenFile reset per part. writtenTotal accumulates
					// across all parts.
					foreach (PartFile item in listView.Items)
					{
						progressBarFile.Value = 0;
						writtenFile = 0;

						item.Split(file, txtFolder.Text, false, false);
					}

					MessageBox.Show(this, "File '" + file.Name + "' successfully splitted.", "Operation Completed", MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
			}
			catch (Exception e)
			{
				MessageBox.Show(this, e.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}

			Splitting = false;
			progressBarFile.Value = 0;
			progressBar.Value = 0;
		}
		
		/// <summary>
		/// Writes a short preview of each selected part, at most one since multi-select is off, to
		/// PartFile.PreviewFile and opens it with the shell's associated program. The overall bar
		/// is measured against the preview size and reset per item.
		/// </summary>
		private void StartPreview(bool previewEnd)
		{
			sizeTotal = Settings.PreviewSize;
			writtenFile = 0;
			writtenTotal = 0;
			Splitting = true;
			
			try
			{
				foreach (PartFile item in listView.SelectedItems)
				{
					progressBar.Value = 0;
					progressBarFile.Value = 0;
					writtenFile = 0;

					item.Split(file, txtFolder.Text, true, previewEnd);
					System.Diagnostics.ProcessStartInfo startInfo = new System.Diagnostics.ProcessStartInfo(PartFile.PreviewFile);
					startInfo.UseShellExecute = true;
					System.Diagnostics.Process process = new System.Diagnostics.Process();
					process.StartInfo = startInfo;
					process.Start();
				}
			}
			catch (Exception e)
			{
				MessageBox.Show(this, e.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}

			Splitting = false;
			progressBarFile.Value = 0;
			progressBar.Value = 0;
		}

		/// <summary>
		/// Disables every input group while a run is active and turns the process button into
		/// Abort. Setting it false during a run makes the next progress callback throw.
		/// </summary>
		private bool Splitting
		{
			get {return splitting;}
			set
			{
				this.gbSource.Enabled = !value;
				this.gbDest.Enabled = !value;
				this.gbFileInfo.Enabled = !value;
				this.gbPart.Enabled = !value;
				this.gbCalculate.Enabled = !value;

				if (value)
				{
					btnProcess.Text = "Abort";
				}
				else
				{
					btnProcess.Text = "Start Splitting";
					Text = Title;
				}
				splitting = value;
			}
		}		

		private void btnFile_Click(object sender, System.EventArgs e)
		{
			OpenSplit();
		}

		private void btnFolder_Click(object sender, System.EventArgs e)
		{
			OpenFolder();
		}

		/// <summary>
		/// Splits by the capacity of the selected disc type.
		/// </summary>
		private void btnDisc_Click(object sender, System.EventArgs e)
		{
			DiscType type = (DiscType)cbDisc.SelectedItem;
			SplitDiscSize(type.Size);
		}

		private void btnMBSize_Click(object sender, System.EventArgs e)
		{
			TrySplitMB();
		}

		private void btnGBSize_Click(object sender, System.EventArgs e)
		{
			TrySplitGB();
		}

		private void btnParts_Click(object sender, System.EventArgs e)
		{
			TrySplitParts();
		}

		/// <summary>
		/// Enter in each combo box triggers the same action as its Go button.
		/// </summary>
		private void cbDisc_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Enter)
			{
				DiscType type = (DiscType)cbDisc.SelectedItem;
				SplitDiscSize(type.Size);
			}
		}

		private void cbMBSize_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Enter)
			{
				TrySplitMB();
			}
		}

		private void cbGBSize_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Enter)
			{
				TrySplitGB();
			}
		}

		private void cbParts_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Enter)
			{
				TrySplitParts();
			}
		}

		/// <summary>
		/// One button both starts a split and, while one runs, asks to abort it. Starting requires
		/// at least one listed part.
		/// </summary>
		private void btnProcess_Click(object sender, System.EventArgs e)
		{
			if (Splitting)
			{
				DialogResult result = MessageBox.Show(this, "Do you really want to abort the splitting process?", Text, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
				if (result == DialogResult.Yes)
				{
					Splitting = false;
				}
			}
			else if (listView.Items.Count > 0)
			{
				StartSplitting();
			}
		}

		private void btnPreviews_Click(object sender, System.EventArgs e)
		{
			StartPreview(false);
		}

		private void btnPreviewEnd_Click(object sender, System.EventArgs e)
		{
			StartPreview(true);
		}

		/// <summary>
		/// The part editor is enabled only for exactly one selection. Assigning the editor values
		/// raises their ValueChanged handlers, which write the same values back to the item.
		/// </summary>
		private void listView_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (listView.SelectedIndices.Count == 1)
			{
				if (!gbPart.Enabled)
				{
					gbPart.Enabled = true;
				}
				PartFile item = (PartFile)listView.SelectedItems[0];
				txtPartName.Text = item.Text;
				numPosition.Value = item.CurrentPosition;
				dateTimePicker.Value = item.Time;
			}
			else
			{
				gbPart.Enabled = false;
			}
		}

		private void txtPartName_TextChanged(object sender, System.EventArgs e)
		{
			if (listView.SelectedIndices.Count == 1)
			{
				PartFile item = (PartFile)listView.SelectedItems[0];
				item.Text = txtPartName.Text;
			}
		}

		/// <summary>
		/// Moves the selected part's start position and refreshes every row's text. Setting the
		/// time picker re-raises its handler, but since the Value setters raise events only on
		/// change, the exchange stops once both agree.
		/// </summary>
		private void numPosition_ValueChanged(object sender, System.EventArgs e)
		{
			if (listView.SelectedIndices.Count == 1)
			{
				PartFile item = (PartFile)listView.SelectedItems[0];
				item.CurrentPosition = (long)numPosition.Value;
				dateTimePicker.Value = item.Time;
				foreach (PartFile el in listView.Items)
				{
					el.UpdateText();
				}
			}
		}

		/// <summary>
		/// If the part does not keep the time exactly as given, the picker is reset to the part's
		/// time, which re-runs this handler. Otherwise the byte position follows the time and all
		/// rows are refreshed.
		/// </summary>
		private void dateTimePicker_ValueChanged(object sender, System.EventArgs e)
		{
			if (listView.SelectedIndices.Count == 1)
			{
				PartFile item = (PartFile)listView.SelectedItems[0];
				item.Time = dateTimePicker.Value;
				if (item.Time.TimeOfDay != dateTimePicker.Value.TimeOfDay)
				{
					dateTimePicker.Value = item.Time;
				}
				else
				{
					numPosition.Value = item.CurrentPosition;
					foreach (PartFile el in listView.Items)
					{
						el.UpdateText();
					}
				}
			}
		}

		private void openForSplittingToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			this.OpenSplit();
		}

		private void openForJoiningToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			JoinForm joinForm = new JoinForm();
			joinForm.Icon = this.Icon;
			joinForm.ShowDialog(this);
		}

		private void joinFromDiscToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			JoinDiskForm joinForm = new JoinDiskForm();
			joinForm.Icon = this.Icon;
			joinForm.ShowDialog(this);
		}

		private void exitToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// CheckOnClick has already toggled Checked when Click fires, so the new state is read
		/// directly.
		/// </summary>
		private void useSourceFolderAsDestinationToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			Settings.UseSourceFolder = useSourceFolderAsDestinationToolStripMenuItem.Checked;
		}

		private void overwriteWithoutPromptToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			// The menu shows "overwrite without prompt", so the stored flag is its inverse.
			Settings.PromptOverwrite = !overwriteWithoutPromptToolStripMenuItem.Checked;
		}

		/// <summary>
		/// Only the first dropped path is checked for existence. A single file signals Move
		/// (split), and several signal Copy (join). Otherwise the effect stays None.
		/// </summary>
		private void MainForm_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
		{
			if ( e.Data.GetDataPresent(DataFormats.FileDrop) )
			{
				string[] s = (string[]) e.Data.GetData(DataFormats.FileDrop);

				if (File.Exists(s[0]))
				{
					if (s.Length > 1)
					{
						e.Effect = DragDropEffects.Copy;
					}
					else
					{
						e.Effect = DragDropEffects.Move;
					}
				}
			}		
		}

		/// <summary>
		/// One file opens for splitting. Several go to the join dialog via BeginInvoke, so the
		/// modal dialog opens after the drop handler returns.
		/// </summary>
		private void MainForm_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			if ( e.Data.GetDataPresent(DataFormats.FileDrop) )
			{
				string[] s = (string[]) e.Data.GetData(DataFormats.FileDrop);

				if (File.Exists(s[0]))
				{
					if (s.Length == 1)
					{
						OpenSplit(s[0]);
					}
					else
					{
						this.BeginInvoke(new OpenJoinFilesDelegate(OpenJoinFiles), new object[] { s });
					}
				}
			}
		}
		private delegate void OpenJoinFilesDelegate(string[] files);

		/// <summary>
		/// Brings this window to the front and processes pending messages before showing the modal
		/// join dialog. This matters when the call follows a drop or start-up.
		/// </summary>
		private void OpenJoinFiles(string[] files)
		{
			SetForegroundWindow(this.Handle);
			JoinForm joinForm = new JoinForm(files);
			joinForm.Icon = this.Icon;
			Application.DoEvents();
			joinForm.ShowDialog(this);
		}

		/// <summary>
		/// 16 × 1024 × 1024 bytes. The three preview sizes behave as exclusive choices, so exactly
		/// one is checked after a click.
		/// </summary>
		private void previewSize16MBToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			Settings.PreviewSize = 16777216;
			previewSize16MBToolStripMenuItem.Checked = true;
			previewSize32MBToolStripMenuItem.Checked = false;
			previewSize64MBToolStripMenuItem.Checked = false;
		}

		private void previewSize32MBToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			Settings.PreviewSize = 33554432;
			previewSize16MBToolStripMenuItem.Checked = false;
			previewSize32MBToolStripMenuItem.Checked = true;
			previewSize64MBToolStripMenuItem.Checked = false;
		}

		private void previewSize64MBToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			Settings.PreviewSize = 67108864;
			previewSize16MBToolStripMenuItem.Checked = false;
			previewSize32MBToolStripMenuItem.Checked = false;
			previewSize64MBToolStripMenuItem.Checked = true;
		}

		/// <summary>
		/// Also stored on closing, which catches typed patterns that fire no selection change.
		/// </summary>
		private void cbName_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			Settings.Naming = cbName.Text;
		}

		/// <summary>
		/// Opens the project website with the shell's default handler.
		/// </summary>
		private void visitTSSplitterWebsiteToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			System.Diagnostics.ProcessStartInfo startInfo = new System.Diagnostics.ProcessStartInfo("http://www.tssplitter-home.example/");
			startInfo.UseShellExecute = true;
			System.Diagnostics.Process process = new System.Diagnostics.Process();
			process.StartInfo = startInfo;
			process.Start();
		}

		/// <summary>
		/// Writes only the selected part to a chosen path. The source is reopened from the text
		/// box, and the overall bar is measured against that one part.
		/// </summary>
		private void saveAsToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			SaveFileDialog dialog = new SaveFileDialog();
			dialog.RestoreDirectory = true;
			dialog.CheckPathExists = true;
			dialog.AddExtension = true;
			dialog.Title = "Select destination for part file";
			dialog.Filter = "TS File (*.ts)|*.ts|All Files (*.*)|*.*";
			if (Directory.Exists(txtFolder.Text))
			{
				dialog.InitialDirectory = txtFolder.Text;
			}

			DialogResult result = dialog.ShowDialog(this);
			if (result == DialogResult.OK)
			{
				PartFile partFile = listView.SelectedItems[0] as PartFile;
				string oldName = partFile.Text;
				// The part is temporarily renamed to the chosen file name so Split writes under
				// that name, in the chosen folder. The old name is restored afterwards.
				partFile.Text = new FileInfo(dialog.FileName).Name;

				progressBar.Value = 0;
				progressBarFile.Value = 0;
				sizeTotal = partFile.Size;
				writtenFile = 0;
				writtenTotal = 0;
				Splitting = true;
				try
				{
					partFile.Split(new FileInfo(txtFile.Text), Path.GetDirectoryName(dialog.FileName), false, false);
				}
				catch (Exception ex)
				{
					MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				progressBar.Value = 0;
				progressBarFile.Value = 0;
				Splitting = false;

				// Reached even after a failed split, because the catch does not rethrow, so the
				// list name is always restored.
				partFile.Text = oldName;
			}
		}

		/// <summary>
		/// The context menu appears only when the right-click lands on a part row.
		/// </summary>
		private void listView_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				PartFile item = this.listView.GetItemAt(e.X, e.Y) as PartFile;
				if (item != null)
				{
					contextMenuStrip.Show(this.listView, e.Location);
				}
			}
		}

		private void previewStartToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			StartPreview(false);
		}

		private void previewEndToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			StartPreview(true);
		}

		/// <summary>
		/// Handles start-up arguments after the window is visible. One existing file opens for
		/// splitting, several open the join dialog, and a single missing path is ignored.
		/// </summary>
		private void MainForm_Shown(object sender, System.EventArgs e)
		{
			if (args.Length == 1 && File.Exists(args[0]))
			{
				OpenSplit(args[0]);
			}
			else if (args.Length > 1)
			{
				BeginInvoke(new OpenJoinFilesDelegate(OpenJoinFiles), new object[] { args });
			}
		}
	}
}
