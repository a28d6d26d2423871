using System;
using System.Diagnostics;
using System.Linq;
using System.Windows.Controls;

namespace LorvaTia.Controls
{
	/// <summary>Picks the application a meeting shares: the titles of the windows open on this desktop.</summary>
	public partial class SelectApplicationControl : UserControl
	{
		public SelectApplicationControl()
		{
			InitializeComponent();
			lstApplications.ItemsSource = Process.GetProcesses()
				.Select(WindowTitle)
				.Where(title => !string.IsNullOrEmpty(title))
				.OrderBy(title => title)
				.ToList();
		}

		/// <summary>A process that ended meanwhile has no title.</summary>
		private static string WindowTitle(Process process)
		{
			try { return process.MainWindowTitle; }
			catch (InvalidOperationException) { return null; }
		}

		/// <summary>The chosen window title, or null for the whole screen.</summary>
		public string SelectedApplication { get { return lstApplications.SelectedItem as string; } }
	}
}
