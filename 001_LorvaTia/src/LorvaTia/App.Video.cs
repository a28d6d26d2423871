using System;
using System.IO;
using System.Linq;

namespace LorvaTia
{
	/// <summary>Recorded-session files named on the command line open in video players.</summary>
	public partial class App
	{
		private static void OpenVideoPlayers()
		{
			foreach (var file in Environment.GetCommandLineArgs().Skip(1).Where(File.Exists))
				new VideoPlayerWindow(file).Show();
		}
	}
}
