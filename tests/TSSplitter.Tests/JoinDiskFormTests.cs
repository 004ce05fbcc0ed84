/*
 * GUI tests for JoinDiskForm. Two parts added one click at a time must rebuild the source byte for
 * byte. Adding without a destination must raise a single warning that mentions it.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace TSSplitter.Tests
{
	public class JoinDiskFormTests : Gui
	{
		[Fact]
		public void JoinDiskFormAppendsOneDiscAfterTheOther()
		{
			string[] parts = MakeParts(2, "disc");
			string target = Path.Combine(Dir, "joined.ts");
			JoinDiskForm form = new JoinDiskForm();
			form.Show();
			Get<TextBox>(form, "txtFile").Text = target;

			// Each click's file dialog is answered with one part, in order.
			Run(() => Click(form, "btnAdd"), ChooseFile(parts[0]));
			Run(() => Click(form, "btnAdd"), ChooseFile(parts[1]));

			Assert.Equal(File.ReadAllBytes(Source), File.ReadAllBytes(target));
			Assert.Equal(2, Get<ListView>(form, "listView").Items.Count);
			form.Dispose();
		}

		[Fact]
		public void JoinDiskFormWithoutDestinationSaysSo()
		{
			JoinDiskForm form = new JoinDiskForm();
			form.Show();

			Run(() => Click(form, "btnAdd"));

			Assert.Contains("destination", Dialogs.Single());
			form.Dispose();
		}
	}
}
