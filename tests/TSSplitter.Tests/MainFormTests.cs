/*
 * GUI tests for MainForm, covering start-up with one or two files, the size, disc and part-count
 * calculators, editing a selected part, and the split, preview and save-as commands. Open builds
 * the form, forces the persisted settings to known values and waits until the source file is
 * shown. Dispose closes whatever form the test left in the field. Helpers read the listed PartFile
 * items and compare byte ranges of the source with the files written.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace TSSplitter.Tests
{
	public class MainFormTests : Gui
	{
		/// <summary>
		/// The form under test, shared by the helpers and disposed in Dispose.
		/// </summary>
		private MainForm form;

		private MainForm Open(params string[] args)
		{
			form = new MainForm(args);
			// Settings that an earlier run left in the registry must not change what is tested.
			Settings.UseSourceFolder = true;
			Settings.PromptOverwrite = true;
			Settings.DiscType = 0;
			Get<ToolStripMenuItem>(form, "overwriteWithoutPromptToolStripMenuItem").Checked = false;
			form.Show();
			// Waits for the form to show the file name before the test reads or changes anything.
			Pump(() => Get<TextBox>(form, "txtFile").Text != "");
			return form;
		}

		public override void Dispose()
		{
			form.Dispose();
			base.Dispose();
		}

		private PartFile[] Parts
		{
			get { return Get<ListView>(form, "listView").Items.Cast<PartFile>().ToArray(); }
		}

		private void Click(string name)
		{
			Get<Button>(form, name).PerformClick();
		}

		private void SplitInParts(int count)
		{
			Get<ComboBox>(form, "cbParts").Text = count.ToString();
			Click("btnParts");
		}

		private void Select(int index)
		{
			Get<ListView>(form, "listView").Items[index].Selected = true;
			// Waiting until the name box shows the part's name ensures the selection has been
			// handled before the test edits the part.
			Pump(() => Get<TextBox>(form, "txtPartName").Text == Parts[index].Text);
		}

		private static byte[] Range(string file, long start, long length)
		{
			// The int casts are enough for the few-megabyte sources compared here.
			return File.ReadAllBytes(file).Skip((int)start).Take((int)length).ToArray();
		}

		private static void AssertOnPackets(PartFile[] parts, long size)
		{
			// Every cut must fall on a 188-byte transport stream packet boundary, and together the
			// parts must cover the whole file.
			foreach (PartFile part in parts)
			{
				Assert.Equal(0, part.CurrentPosition % 188);
			}
			Assert.Equal(size, parts.Sum(part => part.Size));
		}

		[Fact]
		public void StartWithOneFileShowsItsSizesAndFolder()
		{
			string source = MakeSource("movie.ts", 3000000);
			Open(source);

			Assert.Equal(source, Get<TextBox>(form, "txtFile").Text);
			Assert.Equal(String.Join("\r\n", FileTools.FormatFileSizeGB(3000000), FileTools.FormatFileSizeMB(3000000),
				FileTools.FormatFileSizeKB(3000000), FileTools.FormatFileSizeByte(3000000)), Get<TextBox>(form, "txtFileSize").Text);
			Assert.Equal(Dir, Get<TextBox>(form, "txtFolder").Text);
		}

		[Fact]
		public void StartWithTwoFilesOpensTheJoinDialog()
		{
			string[] files = { MakeSource("movie.Part.2.ts", 10), MakeSource("movie.Part.1.ts", 10) };
			string[] listed = null;

			// The second delegate receives the join dialog opened by the two-file start. It
			// records the listed names and closes the dialog, and Pump waits for that record.
			Run(delegate { form = new MainForm(files); form.Show(); Pump(() => listed != null); }, delegate(Form join)
			{
				listed = Get<ListView>(join, "listView").Items.Cast<ListViewItem>().Select(item => item.Text).ToArray();
				join.Close();
			});

			// Passed as Part.2 then Part.1, yet listed in part order.
			Assert.Equal(new[] { "movie.Part.1.ts", "movie.Part.2.ts" }, listed);
		}

		[Fact]
		public void DiscTypeSplitFitsTheDiscAndIsSelectedAfterARestart()
		{
			string source = Path.Combine(Dir, "movie.ts");
			using (FileStream stream = new FileStream(source, FileMode.Create))
			{
				// SetLength gives a 1.5 GiB file without writing any data.
				stream.SetLength(1610612736);
			}
			Open(source);
			ComboBox cbDisc = Get<ComboBox>(form, "cbDisc");
			Assert.Equal(new[] { "DVD-R", "DVD-R DL", "CD-R 74 min", "CD-R 80 min", "CD-R 90 min" },
				cbDisc.Items.Cast<object>().Select(item => item.ToString()).ToArray());

			cbDisc.SelectedItem = DiscType.CDR74;
			Click("btnDisc");

			Assert.Equal(3, Parts.Length);
			Assert.All(Parts, part => Assert.True(part.Size <= DiscType.CDR74.Size));
			AssertOnPackets(Parts, 1610612736);

			// Closing and opening again checks that the chosen disc type survives a new form.
			form.Close();
			Open(source);
			Assert.Same(DiscType.CDR74, Get<ComboBox>(form, "cbDisc").SelectedItem);
		}

		[Fact]
		public void CalculatorsCutOnPacketsAndNameTheParts()
		{
			Open(MakeSource("movie.ts", 6000000));
			Get<ComboBox>(form, "cbName").Text = ".Part.<item>.of.<count>";

			// 2 MB is 2097152 bytes, or 11155.04 packets. The cut rounds up to 11156 * 188 =
			// 2097328 bytes, which gives three parts of the 6000000-byte file.
			Get<ComboBox>(form, "cbMBSize").Text = "2";
			Click("btnMBSize");
			Assert.Equal(new[] { "movie.Part.1.of.3.ts", "movie.Part.2.of.3.ts", "movie.Part.3.of.3.ts" }, Parts.Select(part => part.Text).ToArray());
			Assert.Equal(2097328, Parts[0].Size);
			AssertOnPackets(Parts, 6000000);

			// A size of 0 is ignored and leaves the three parts as they were.
			Get<ComboBox>(form, "cbMBSize").Text = "0";
			Click("btnMBSize");
			Assert.Equal(3, Parts.Length);

			// Formatted with the current culture's decimal separator.
			Get<ComboBox>(form, "cbGBSize").Text = (0.001).ToString();
			Click("btnGBSize");
			Assert.Equal(6, Parts.Length);
			AssertOnPackets(Parts, 6000000);

			SplitInParts(4);
			Assert.Equal("movie.Part.4.of.4.ts", Parts[3].Text);
			AssertOnPackets(Parts, 6000000);
		}

		[Fact]
		public void SelectedPartTakesANewNameAndPosition()
		{
			Open(MakeSource("movie.ts", 6000000));
			SplitInParts(3);
			long cut = Parts[1].CurrentPosition;

			Select(1);
			NumericUpDown numPosition = Get<NumericUpDown>(form, "numPosition");
			Assert.Equal(cut, (long)numPosition.Value);

			Get<TextBox>(form, "txtPartName").Text = "renamed.ts";
			// 1880 bytes is ten packets, so the new position stays on a packet boundary.
			numPosition.Value = cut - 1880;

			Assert.Equal("renamed.ts", Parts[1].Text);
			Assert.Equal(cut - 1880, Parts[1].CurrentPosition);
			// The previous part's fifth column follows the moved cut, and parts 1 and 2 still end
			// at the file's end.
			Assert.Equal((cut - 1880).ToString("#,##0"), Parts[0].SubItems[4].Text);
			Assert.Equal(6000000, Parts[1].CurrentPosition + Parts[1].Size + Parts[2].Size);
		}

		[Fact]
		public void StartSplittingWritesThePartsAndAsksBeforeOverwriting()
		{
			string source = MakeSource("movie.ts", 6000000);
			Open(source);
			SplitInParts(3);
			string[] files = Parts.Select(part => Path.Combine(Dir, part.Text)).ToArray();

			Run(() => Click("btnProcess"));
			Assert.Equal(File.ReadAllBytes(source), files.SelectMany(File.ReadAllBytes).ToArray());

			// Changing the first file lets its survival prove that answering No skips the write.
			// All three files exist from the first run, so three prompts appear, plus one more
			// dialog.
			File.WriteAllText(files[0], "kept");
			Dialogs.Clear();
			Run(() => Click("btnProcess"), Answer(DialogResult.No), Answer(DialogResult.No), Answer(DialogResult.No));
			Assert.Equal(4, Dialogs.Count);
			Assert.Equal("kept", File.ReadAllText(files[0]));

			// With prompting off, only one dialog appears and the first file is overwritten again.
			Get<ToolStripMenuItem>(form, "overwriteWithoutPromptToolStripMenuItem").PerformClick();
			Dialogs.Clear();
			Run(() => Click("btnProcess"));
			Assert.Single(Dialogs);
			Assert.Equal(File.ReadAllBytes(source), files.SelectMany(File.ReadAllBytes).ToArray());
		}

		[Fact]
		public void AbortStopsTheSplit()
		{
			Open(MakeSource("movie.ts", 6000000));
			SplitInParts(3);
			// Clicks btnProcess, now labelled Abort, on a progress report, so the second part is
			// never written.
			PartFile.Progress += delegate { if (Get<Button>(form, "btnProcess").Text == "Abort") Click("btnProcess"); };

			Run(() => Click("btnProcess"), Answer(DialogResult.Yes));

			Assert.Contains("File Splitting was aborted.", Dialogs.Last());
			Assert.False(File.Exists(Path.Combine(Dir, Parts[1].Text)));
		}

		[Fact]
		public void PreviewsWriteThePartsStartAndEnd()
		{
			string source = MakeSource("movie.ts", 3000000);
			Open(source);
			SplitInParts(3);
			Select(1);
			// Each of the three parts is about a million bytes, so a 100000-byte preview is a
			// strict slice of the part.
			Settings.PreviewSize = 100000;
			long start = Parts[1].CurrentPosition;
			long end = start + Parts[1].Size;

			Run(() => Click("btnPreviews"));
			Assert.Equal(Range(source, start, 100000), File.ReadAllBytes(PartFile.PreviewFile));

			Run(() => Get<ToolStripMenuItem>(form, "previewEndToolStripMenuItem").PerformClick());
			Assert.Equal(Range(source, end - 100000, 100000), File.ReadAllBytes(PartFile.PreviewFile));

			// A preview size larger than the part makes the preview the whole part.
			Settings.PreviewSize = 16777216;
			Run(() => Click("btnPreviewEnd"));
			Assert.Equal(Range(source, start, end - start), File.ReadAllBytes(PartFile.PreviewFile));
		}

		[Fact]
		public void SaveAsWritesTheSelectedPartUnderTheChosenName()
		{
			string source = MakeSource("movie.ts", 3000000);
			Open(source);
			SplitInParts(3);
			Select(1);
			string name = Parts[1].Text;
			string target = Path.Combine(Directory.CreateDirectory(Path.Combine(Dir, "other")).FullName, "middle.ts");

			// Save As writes the part's byte range to the chosen file without renaming the listed
			// part.
			Run(() => Get<ToolStripMenuItem>(form, "saveAsToolStripMenuItem").PerformClick(), ChooseFile(target));

			Assert.Equal(Range(source, Parts[1].CurrentPosition, Parts[1].Size), File.ReadAllBytes(target));
			Assert.Equal(name, Parts[1].Text);
		}
	}
}
