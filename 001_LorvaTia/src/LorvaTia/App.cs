using System.Windows;

namespace LorvaTia
{
	/// <summary>
	/// The WPF application: licence gate, home window, session services and the clean-up at exit.
	/// </summary>
	public class App : Application
	{
	}
}
