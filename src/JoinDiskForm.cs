/*
 * Joins parts that lie on separate discs by appending each chosen part to the destination as soon
 * as it is picked, so only one disc has to be in the drive at a time. The list view is also the
 * record of what has been written. AddPart uses an empty list to decide between creating and
 * appending. The destination box is filled through JoinForm.ChooseDestination, and the copy
 * callback drives the progress bar.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;

namespace TSSplitter
{
	/// <summary>
	/// Dialog that joins parts lying on several discs, one disc at a time: each part added is
	/// appended to the destination at once
	/// </summary>
	public class JoinDiskForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox txtFile;
		private System.Windows.Forms.Button btnFile;
		private System.Windows.Forms.ListView listView;
		private System.Windows.Forms.ColumnHeader FileName;
		private System.Windows.Forms.ColumnHeader FileSize;
		private System.Windows.Forms.ProgressBar progressBar;
		private System.Windows.Forms.Button btnAdd;
		private System.Windows.Forms.Button btnClose;

		public JoinDiskForm()
		{
			InitializeComponent();
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.txtFile = new System.Windows.Forms.TextBox();
			this.btnFile = new System.Windows.Forms.Button();
			this.listView = new System.Windows.Forms.ListView();
			this.FileName = new System.Windows.Forms.ColumnHeader();
			this.FileSize = new System.Windows.Forms.ColumnHeader();
			this.progressBar = new System.Windows.Forms.ProgressBar();
			this.btnAdd = new System.Windows.Forms.Button();
			this.btnClose = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(9, 15);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(86, 13);
			this.label1.TabIndex = 0;
			this.label1.Text = "Destination File:";
			// 
			// txtFile
			// 
			this.txtFile.Location = new System.Drawing.Point(110, 12);
			this.txtFile.Name = "txtFile";
			this.txtFile.Size = new System.Drawing.Size(325, 20);
			this.txtFile.TabIndex = 1;
			// 
			// btnFile
			// 
			this.btnFile.Location = new System.Drawing.Point(441, 10);
			this.btnFile.Name = "btnFile";
			this.btnFile.Size = new System.Drawing.Size(31, 23);
			this.btnFile.TabIndex = 2;
			this.btnFile.Text = "...";
			this.btnFile.UseVisualStyleBackColor = true;
			this.btnFile.Click += new System.EventHandler(this.btnFile_Click);
			// 
			// listView
			// 
			this.listView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
				this.FileName,
				this.FileSize});
			this.listView.FullRowSelect = true;
			this.listView.Location = new System.Drawing.Point(12, 42);
			this.listView.Name = "listView";
			this.listView.Size = new System.Drawing.Size(460, 150);
			this.listView.TabIndex = 3;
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
			// progressBar
			// 
			this.progressBar.Location = new System.Drawing.Point(12, 202);
			this.progressBar.Name = "progressBar";
			this.progressBar.Size = new System.Drawing.Size(460, 20);
			this.progressBar.TabIndex = 0;
			// 
			// btnAdd
			// 
			this.btnAdd.Location = new System.Drawing.Point(250, 232);
			this.btnAdd.Name = "btnAdd";
			this.btnAdd.Size = new System.Drawing.Size(142, 26);
			this.btnAdd.TabIndex = 4;
			this.btnAdd.Text = "Add Part...";
			this.btnAdd.UseVisualStyleBackColor = true;
			this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
			// 
			// btnClose
			// 
			this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnClose.Location = new System.Drawing.Point(397, 232);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(75, 26);
			this.btnClose.TabIndex = 5;
			this.btnClose.Text = "Close";
			this.btnClose.UseVisualStyleBackColor = true;
			// 
			// JoinDiskForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnClose;
			this.ClientSize = new System.Drawing.Size(484, 270);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.txtFile);
			this.Controls.Add(this.btnFile);
			this.Controls.Add(this.listView);
			this.Controls.Add(this.progressBar);
			this.Controls.Add(this.btnAdd);
			this.Controls.Add(this.btnClose);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "JoinDiskForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Join from Disk";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		/// <summary>
		/// Asks for the part on the disc in the drive and appends it to the destination; the first
		/// part creates the destination
		/// </summary>
		private void AddPart()
		{
			if (txtFile.Text == String.Empty)
			{
				MessageBox.Show(this, "Please choose a destination file.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}

			OpenFileDialog opener = new OpenFileDialog();
			opener.CheckFileExists = true;
			opener.Multiselect = false;
			opener.Title = "Select Part File on the Disk";
			opener.Filter = "TS File (*.ts)|*.ts|All Files (*.*)|*.*";
			if (DialogResult.OK != opener.ShowDialog(this))
			{
				return;
			}

			// An empty list means nothing has been written yet. A failed first copy adds no item,
			// so the next attempt creates the file again instead of appending to it.
			bool first = listView.Items.Count == 0;
			if (first && !FileTools.ConfirmOverwrite(txtFile.Text))
			{
				return;
			}

			SourceItem item = new SourceItem(opener.FileName);
			long writtenFile = 0;
			// Disabled during the copy because Application.DoEvents in the callback lets clicks
			// through, and a second AddPart would open the destination a second time.
			btnAdd.Enabled = false;
			try
			{
				using (FileStream input = item.File.OpenRead())
				using (FileStream output = new FileStream(txtFile.Text, first ? FileMode.Create : FileMode.Append, FileAccess.Write))
				{
					FileTools.CopyBytes(input, output, item.Size, Settings.BufferOneDisc, delegate(int written)
					{
						writtenFile += written;
						// Multiplying before dividing keeps the percentage in long arithmetic: 500
						// of 2000 bytes gives 100*500/2000 = 25, whereas 500/2000 alone would
						// already be 0.
						progressBar.Value = (int)(100 * writtenFile / item.Size);
						Application.DoEvents();
					});
				}
				// Listed only after both streams have closed without an exception.
				listView.Items.Add(item);
			}
			catch (Exception e)
			{
				MessageBox.Show(this, e.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			btnAdd.Enabled = true;
			progressBar.Value = 0;
		}

		private void btnFile_Click(object sender, System.EventArgs e)
		{
			JoinForm.ChooseDestination(this, txtFile);
		}

		private void btnAdd_Click(object sender, System.EventArgs e)
		{
			AddPart();
		}
	}
}
