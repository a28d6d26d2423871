namespace StringTable
{
	/// <summary>Hidden strings of the client: one member per name the code calls, returning its own name.</summary>
	public static class StringPool
	{
	}
}
