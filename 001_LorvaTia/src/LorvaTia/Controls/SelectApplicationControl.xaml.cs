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
				.Select(p => p.MainWindowTitle)
				.Where(title => !string.IsNullOrEmpty(title))
				.OrderBy(title => title)
				.ToList();
		}

		/// <summary>The chosen window title, or null for the whole screen.</summary>
		public string SelectedApplication { get { return lstApplications.SelectedItem as string; } }
	}
}
