using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TSSplitter.Tests
{
	/// <summary>
	/// Test helpers: a temporary folder, sources made up for a test, controls found by name, and
	/// the modal windows that a job opens answered in turn from a timer.
	/// </summary>
	public abstract class Gui : IDisposable
	{
		protected readonly string Dir = Path.Combine(Path.GetTempPath(), "tssplitter-" + Guid.NewGuid().ToString("N"));

		/// <summary>Texts of the modal windows answered so far in the test.</summary>
		protected readonly List<string> Dialogs = new List<string>();

		protected Gui()
		{
			Directory.CreateDirectory(Dir);
			// Mono's file dialogs open on the desktop folder and warn where it is missing.
			Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Desktop));
		}

		public virtual void Dispose()
		{
			// MainForm never detaches its handler from the static event, so each test starts clean.
			typeof(PartFile).GetField("Progress", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			PartFile.BytesPerSecond = -1;
			Directory.Delete(Dir, true);
		}

		/// <summary>Writes a source of numbered bytes and returns its path.</summary>
		protected string MakeSource(string name, int length)
		{
			byte[] data = new byte[length];
			for (int i = 0; i < length; i++)
			{
				data[i] = (byte)(i * 7 + i / 251);
			}
			string path = Path.Combine(Dir, name);
			File.WriteAllBytes(path, data);
			return path;
		}

		/// <summary>The source that MakeParts cut.</summary>
		protected string Source;

		/// <summary>Cuts a source into parts of 1000 bytes named movie.Part.N.ts, in two folders.</summary>
		protected string[] MakeParts(int count, string folder)
		{
			Source = MakeSource("movie.ts", count * 1000);
			byte[] data = File.ReadAllBytes(Source);
			string[] parts = new string[count];
			for (int i = 0; i < count; i++)
			{
				parts[i] = Path.Combine(Directory.CreateDirectory(Path.Combine(Dir, folder + (i % 2))).FullName, "movie.Part." + (i + 1) + ".ts");
				File.WriteAllBytes(parts[i], data.Skip(i * 1000).Take(1000).ToArray());
			}
			return parts;
		}

		protected static void Click(Form form, string name)
		{
			Get<Button>(form, name).PerformClick();
		}

		/// <summary>A control or menu item of a form, by its field name.</summary>
		protected static T Get<T>(Form form, string name)
		{
			return (T)form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
		}

		/// <summary>Lets pending window events run until the condition holds.</summary>
		protected static void Pump(Func<bool> done)
		{
			for (int i = 0; i < 500 && !done(); i++)
			{
				Application.DoEvents();
				Thread.Sleep(10);
			}
		}

		/// <summary>
		/// Runs the action; each modal window it opens is answered by the next of answers, and
		/// closed where none is left. Its caption and message go to Dialogs.
		/// </summary>
		protected void Run(Action action, params Action<Form>[] answers)
		{
			List<Form> known = new List<Form>();
			foreach (Form form in Application.OpenForms)
			{
				known.Add(form);
			}
			int next = 0;
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
			timer.Interval = 50;
			timer.Tick += delegate
			{
				Form top = Application.OpenForms.Count > 0 ? Application.OpenForms[Application.OpenForms.Count - 1] : null;
				if (top == null || known.Contains(top) || !top.Visible || !top.Modal)
					return;
				known.Add(top);
				FieldInfo message = top.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
				Dialogs.Add(top.Text + ": " + (message != null ? message.GetValue(top) : ""));
				if (next < answers.Length)
					answers[next++](top);
				else
					top.Close();
			};
			timer.Start();
			try
			{
				action();
			}
			finally
			{
				timer.Dispose();
			}
		}

		/// <summary>Answers a message box.</summary>
		protected static Action<Form> Answer(DialogResult result)
		{
			return delegate(Form box) { box.DialogResult = result; };
		}

		/// <summary>Answers a file dialog with a file name.</summary>
		protected static Action<Form> ChooseFile(string path)
		{
			return delegate(Form dialog)
			{
				foreach (Control control in dialog.Controls)
				{
					ComboBox box = control as ComboBox;
					if (box != null && box.DropDownStyle == ComboBoxStyle.DropDown)
						box.Text = path;
				}
				foreach (Control control in dialog.Controls)
				{
					if (control is Button && (control.Text == "Open" || control.Text == "Save"))
						((Button)control).PerformClick();
				}
			};
		}
	}
}
