namespace TorbeRo.Shared.Controls.Activation
{
	/// <summary>A product as the activation pages list it: its name and version.</summary>
	public class ProductInfo
	{
		private readonly string m_name;
		private readonly string m_version;

		public ProductInfo(string name, string version)
		{
			m_name = name;
			m_version = version;
		}

		public string GetProductName() { return m_name; }
		public string GetVersion() { return m_version; }
	}

	/// <summary>The free-version registration record of the free page; Result holds the text to show.</summary>
	public class Current_Product
	{
		public string Email { get; set; }
		public string OSType { get; set; }
		public string TrialActivationCode { get; set; }
		public bool UsageEnvironment { get; set; }
		public bool ProductManagementServerAccessed { get; set; }
		public string Result { get; set; }
	}
}
