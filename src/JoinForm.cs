/*
 * Joins part files into one destination in a single pass. Parts come from the constructor or the
 * Add dialog and are kept sorted in the list view. StartJoining writes them in that list order
 * into a newly created destination. The Joining property ties the running state to the controls:
 * setting it locks the inputs and turns btnProcess into an Abort button, and btnProcess_Click
 * clears it to stop a join in progress. ChooseDestination is shared with JoinDiskForm.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;

namespace TSSplitter
{
	/// <summary>
	/// Dialog that joins part files back into one file
	/// </summary>
	public class JoinForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ListView listView;
		private System.Windows.Forms.ColumnHeader FileName;
		private System.Windows.Forms.ColumnHeader FileSize;
		private System.Windows.Forms.Button btnAdd;
		private System.Windows.Forms.Button btnRemove;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox txtFile;
		private System.Windows.Forms.Button btnFile;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.ProgressBar progressBarFile;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.ProgressBar progressBar;
		private System.Windows.Forms.Button btnProcess;

		/// <summary>
		/// Backing field for Joining, which the copy callback reads to notice an abort.
		/// </summary>
		private bool joining = false;

		public JoinForm()
		{
			InitializeComponent();

			// Keeps the parts in logical order, so "Part.2" stands before "Part.10".
			listView.ListViewItemSorter = new ListNumericComparer();
		}

		public JoinForm(string[] files) : this()
		{
			AddFiles(files);
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.listView = new System.Windows.Forms.ListView();
			this.FileName = new System.Windows.Forms.ColumnHeader();
			this.FileSize = new System.Windows.Forms.ColumnHeader();
			this.btnAdd = new System.Windows.Forms.Button();
			this.btnRemove = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.txtFile = new System.Windows.Forms.TextBox();
			this.btnFile = new System.Windows.Forms.Button();
			this.label2 = new System.Windows.Forms.Label();
			this.progressBarFile = new System.Windows.Forms.ProgressBar();
			this.label3 = new System.Windows.Forms.Label();
			this.progressBar = new System.Windows.Forms.ProgressBar();
			this.btnProcess = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// listView
			// 
			this.listView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
				this.FileName,
				this.FileSize});
			this.listView.FullRowSelect = true;
			this.listView.HideSelection = false;
			this.listView.Location = new System.Drawing.Point(12, 12);
			this.listView.Name = "listView";
			this.listView.Size = new System.Drawing.Size(460, 180);
			this.listView.TabIndex = 0;
			this.listView.UseCompatibleStateImageBehavior = false;
			this.listView.View = System.Windows.Forms.View.Details;
			// 
			// FileName
			// 
			this.FileName.Text = "File Name";
			this.FileName.Width = 340;
			// 
			// FileSize
			// 
			this.FileSize.Text = "Size";
			this.FileSize.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.FileSize.Width = 100;
			// 
			// btnAdd
			// 
			this.btnAdd.Location = new System.Drawing.Point(316, 198);
			this.btnAdd.Name = "btnAdd";
			this.btnAdd.Size = new System.Drawing.Size(75, 23);
			this.btnAdd.TabIndex = 1;
			this.btnAdd.Text = "Add...";
			this.btnAdd.UseVisualStyleBackColor = true;
			this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
			// 
			// btnRemove
			// 
			this.btnRemove.Location = new System.Drawing.Point(397, 198);
			this.btnRemove.Name = "btnRemove";
			this.btnRemove.Size = new System.Drawing.Size(75, 23);
			this.btnRemove.TabIndex = 2;
			this.btnRemove.Text = "Remove";
			this.btnRemove.UseVisualStyleBackColor = true;
			this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(9, 235);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(86, 13);
			this.label1.TabIndex = 3;
			this.label1.Text = "Destination File:";
			// 
			// txtFile
			// 
			this.txtFile.Location = new System.Drawing.Point(110, 232);
			this.txtFile.Name = "txtFile";
			this.txtFile.Size = new System.Drawing.Size(325, 20);
			this.txtFile.TabIndex = 4;
			// 
			// btnFile
			// 
			this.btnFile.Location = new System.Drawing.Point(441, 230);
			this.btnFile.Name = "btnFile";
			this.btnFile.Size = new System.Drawing.Size(31, 23);
			this.btnFile.TabIndex = 5;
			this.btnFile.Text = "...";
			this.btnFile.UseVisualStyleBackColor = true;
			this.btnFile.Click += new System.EventHandler(this.btnFile_Click);
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(9, 268);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(70, 13);
			this.label2.TabIndex = 0;
			this.label2.Text = "File Progress:";
			// 
			// progressBarFile
			// 
			this.progressBarFile.Location = new System.Drawing.Point(85, 265);
			this.progressBarFile.Name = "progressBarFile";
			this.progressBarFile.Size = new System.Drawing.Size(235, 20);
			this.progressBarFile.TabIndex = 0;
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(9, 294);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(43, 13);
			this.label3.TabIndex = 0;
			this.label3.Text = "Overall:";
			// 
			// progressBar
			// 
			this.progressBar.Location = new System.Drawing.Point(85, 291);
			this.progressBar.Name = "progressBar";
			this.progressBar.Size = new System.Drawing.Size(235, 20);
			this.progressBar.TabIndex = 0;
			// 
			// btnProcess
			// 
			this.btnProcess.Location = new System.Drawing.Point(330, 265);
			this.btnProcess.Name = "btnProcess";
			this.btnProcess.Size = new System.Drawing.Size(142, 46);
			this.btnProcess.TabIndex = 6;
			this.btnProcess.Text = "Start Joining";
			this.btnProcess.UseVisualStyleBackColor = true;
			this.btnProcess.Click += new System.EventHandler(this.btnProcess_Click);
			// 
			// JoinForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(484, 323);
			this.Controls.Add(this.listView);
			this.Controls.Add(this.btnAdd);
			this.Controls.Add(this.btnRemove);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.txtFile);
			this.Controls.Add(this.btnFile);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.progressBarFile);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.progressBar);
			this.Controls.Add(this.btnProcess);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "JoinForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Join Files";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		/// <summary>
		/// Lists the given files that exist, in logical order
		/// </summary>
		private void AddFiles(string[] files)
		{
			foreach (string file in files)
			{
				// Names that do not exist are skipped without a message.
				if (File.Exists(file))
				{
					listView.Items.Add(new SourceItem(file));
				}
			}
			// Sorting after the loop places the new files among those already listed.
			listView.Sort();
		}

		/// <summary>
		/// Lets the user choose the destination file and puts it into the text box
		/// </summary>
		internal static void ChooseDestination(IWin32Window owner, TextBox txtFile)
		{
			SaveFileDialog dialog = new SaveFileDialog();
			dialog.Title = "Select destination file";
			dialog.Filter = "TS File (*.ts)|*.ts|All Files (*.*)|*.*";
			if (DialogResult.OK == dialog.ShowDialog(owner))
			{
				txtFile.Text = dialog.FileName;
			}
		}

		private void StartJoining()
		{
			if (listView.Items.Count == 0)
			{
				MessageBox.Show(this, "There are no files to join.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			if (txtFile.Text == String.Empty)
			{
				MessageBox.Show(this, "Please choose a destination file.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			if (!FileTools.ConfirmOverwrite(txtFile.Text))
			{
				return;
			}

			// The total is summed before writing starts so the overall bar has its denominator.
			// For example, parts of 3000 and 1000 bytes with 1500 bytes written show 100*1500/4000
			// = 37 percent.
			long sizeTotal = 0;
			long writtenTotal = 0;
			foreach (SourceItem item in listView.Items)
			{
				sizeTotal += item.Size;
			}
			Joining = true;

			try
			{
				// FileMode.Create truncates an existing destination, which ConfirmOverwrite has
				// already cleared with the user.
				using (FileStream output = new FileStream(txtFile.Text, FileMode.Create, FileAccess.Write))
				{
					foreach (SourceItem item in listView.Items)
					{
						long writtenFile = 0;
						using (FileStream input = item.File.OpenRead())
						{
							FileTools.CopyBytes(input, output, item.Size, Settings.BufferSize, delegate(int written)
							{
								// Clearing Joining (the Abort button) stops the join here.
								if (!Joining)
								{
									throw new Exception("File Joining was aborted.");
								}
								writtenFile += written;
								writtenTotal += written;
								progressBarFile.Value = (int)(100 * writtenFile / item.Size);
								progressBar.Value = (int)(100 * writtenTotal / sizeTotal);
								// DoEvents lets an Abort click run btnProcess_Click, which clears
								// Joining before the next callback checks it.
								Application.DoEvents();
							});
						}
					}
				}
				MessageBox.Show(this, "File '" + Path.GetFileName(txtFile.Text) + "' successfully joined.", "Operation Completed", MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
			catch (Exception e)
			{
				// Both I/O errors and the abort exception land here, and the loop stops at the
				// first of them.
				MessageBox.Show(this, e.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}

			// Runs on every path, so the controls come back after success, failure or abort.
			Joining = false;
			progressBarFile.Value = 0;
			progressBar.Value = 0;
		}

		private bool Joining
		{
			get {return joining;}
			set
			{
				// The inputs are disabled while writing; btnProcess serves as the Abort button.
				listView.Enabled = !value;
				btnAdd.Enabled = !value;
				btnRemove.Enabled = !value;
				txtFile.Enabled = !value;
				btnFile.Enabled = !value;
				btnProcess.Text = value ? "Abort" : "Start Joining";
				joining = value;
			}
		}

		private void btnAdd_Click(object sender, System.EventArgs e)
		{
			OpenFileDialog opener = new OpenFileDialog();
			opener.CheckFileExists = true;
			opener.Multiselect = true;
			opener.Title = "Select Part Files";
			opener.Filter = "TS File (*.ts)|*.ts|All Files (*.*)|*.*";
			if (DialogResult.OK == opener.ShowDialog(this))
			{
				AddFiles(opener.FileNames);
			}
		}

		private void btnRemove_Click(object sender, System.EventArgs e)
		{
			foreach (ListViewItem item in listView.SelectedItems)
			{
				listView.Items.Remove(item);
			}
		}

		private void btnFile_Click(object sender, System.EventArgs e)
		{
			ChooseDestination(this, txtFile);
		}

		private void btnProcess_Click(object sender, System.EventArgs e)
		{
			// While a join runs, this handler is reached only through DoEvents in the copy
			// callback, and the cleared flag is seen on the next chunk.
			if (Joining)
			{
				Joining = false;
			}
			else
			{
				StartJoining();
			}
		}
	}
}
