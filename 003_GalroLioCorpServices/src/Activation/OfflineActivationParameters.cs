namespace GalroLio.CorpServices.Activation
{
	/// <summary>
	/// Provides data required for offline activation
	/// </summary>
	public class OfflineActivationParameters
	{
		public string Email { get; set; }
		public string ActivationKey { get; set; }
		/// <summary>
		/// Product id as a Guid string. ActivateLicense sends the empty Guid.
		/// </summary>
		public string ProductId { get; set; }
		public string TrialActivationCode { get; set; }
		public bool IsFreeware { get; set; }
		public string SourceAlias { get; set; }
	}
}
