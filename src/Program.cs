using System;
using System.Windows.Forms;

namespace TSSplitter
{
	/// <summary>
	/// Application entry point
	/// </summary>
	public static class Program
	{
		/// <summary>
		/// Opens the main window; one file given opens it for splitting, several for joining
		/// </summary>
		[STAThread]
		static void Main(string[] args)
		{
			Application.EnableVisualStyles();
			Application.Run(new MainForm(args));
		}
	}
}
