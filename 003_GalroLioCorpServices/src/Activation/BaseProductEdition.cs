namespace GalroLio.CorpServices.Activation
{
	/// <summary>
	/// Provides list of supported editions
	/// </summary>
	public class BaseProductEdition
	{
		/// <summary>
		/// Gets license edition identifier (name)
		/// </summary>
		public string Id { get; set; }

		/// <summary>
		/// Gets license display name
		/// </summary>
		public string DisplayName { get; set; }

		/// <summary>
		/// Gets product name (backup or drive)
		/// </summary>
		public string ProductName { get; set; }

		/// <summary>
		/// Gets license short name
		/// </summary>
		public string ShortName { get; set; }

		/// <summary>
		/// Gets license description
		/// </summary>
		public string Description { get; set; }
	}
}
