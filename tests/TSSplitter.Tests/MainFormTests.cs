using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace TSSplitter.Tests
{
	public class MainFormTests : Gui
	{
		private MainForm form;

		private MainForm Open(params string[] args)
		{
			form = new MainForm(args);
			Settings.UseSourceFolder = true;
			form.Show();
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
			Pump(() => Get<TextBox>(form, "txtPartName").Text == Parts[index].Text);
		}

		private static byte[] Range(string file, long start, long length)
		{
			return File.ReadAllBytes(file).Skip((int)start).Take((int)length).ToArray();
		}

		private static void AssertOnPackets(PartFile[] parts, long size)
		{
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

			Run(delegate { form = new MainForm(files); form.Show(); Pump(() => listed != null); }, delegate(Form join)
			{
				listed = Get<ListView>(join, "listView").Items.Cast<ListViewItem>().Select(item => item.Text).ToArray();
				join.Close();
			});

			Assert.Equal(new[] { "movie.Part.1.ts", "movie.Part.2.ts" }, listed);
		}

		[Fact]
		public void DiscTypeSplitFitsTheDiscAndIsSelectedAfterARestart()
		{
			string source = Path.Combine(Dir, "movie.ts");
			using (FileStream stream = new FileStream(source, FileMode.Create))
			{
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

			form.Close();
			Open(source);
			Assert.Same(DiscType.CDR74, Get<ComboBox>(form, "cbDisc").SelectedItem);
		}
	}
}
