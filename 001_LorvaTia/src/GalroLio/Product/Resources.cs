using System.Drawing;

namespace GalroLio.Product
{
	/// <summary>
	/// The product's branding: window icon, the banner on top of dialogs and the copyright line.
	/// </summary>
	public static class Resources
	{
		public static string CopyrightText
		{
			get { return "Copyright © LorvaTia"; }
		}

		public static Icon MainIcon
		{
			get { return SystemIcons.Application; }
		}

		/// <summary>The product name on a plain band.</summary>
		public static Bitmap DialogTopBanner
		{
			get
			{
				var bitmap = new Bitmap(480, 60);
				using (var graphics = Graphics.FromImage(bitmap))
				using (var font = new Font(FontFamily.GenericSansSerif, 20, FontStyle.Bold))
				{
					graphics.Clear(Color.SteelBlue);
					graphics.DrawString("LorvaTia", font, Brushes.White, 12, 12);
				}
				return bitmap;
			}
		}
	}
}
