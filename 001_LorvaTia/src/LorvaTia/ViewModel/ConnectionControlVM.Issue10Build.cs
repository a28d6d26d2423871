namespace LorvaTia.ViewModel
{
	// BUILD AID OF ISSUE 10 ONLY: delete this file at merge. It stands for the members of issue 8's
	// ConnectionControlVM that the security options page calls, so that branch issue10 compiles alone.
	public partial class ConnectionControlVM : DialogWindowVM
	{
		public string ServerRsaPublicKeyBase64 { get; set; }
		public void GenerateServerStandaloneRsaParameters() { }
	}
}
