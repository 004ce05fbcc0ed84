/*
 * GUI tests for JoinForm. Parts handed over in reverse order must still be joined in part order
 * into a copy of the source. Starting without a destination must produce exactly one warning.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace TSSplitter.Tests
{
	public class JoinFormTests : Gui
	{
		[Fact]
		public void JoinFormJoinsShuffledPartsInPartOrder()
		{
			string[] parts = MakeParts(11, "parts");
			string target = Path.Combine(Dir, "joined.ts");
			JoinForm form = new JoinForm(parts.Reverse().ToArray());
			form.Show();
			Get<TextBox>(form, "txtFile").Text = target;

			Run(() => Click(form, "btnProcess"));

			Assert.Contains("successfully joined", Dialogs.Single());
			Assert.Equal(File.ReadAllBytes(Source), File.ReadAllBytes(target));
			form.Dispose();
		}

		[Fact]
		public void JoinFormWithoutDestinationSaysSo()
		{
			JoinForm form = new JoinForm(MakeParts(2, "parts"));
			form.Show();

			Run(() => Click(form, "btnProcess"));

			Assert.Contains("destination", Dialogs.Single());
			form.Dispose();
		}
	}
}
