namespace ZaldaNo
{
	/// <summary>The library's hidden strings, revealed through LiteralTable.</summary>
	internal static class StringLookup
	{
		internal static string a(string value, int key)
		{
			return LiteralTable.Decrypt(value, key);
		}

		internal static string Get(string value, int key)
		{
			return LiteralTable.Decrypt(value, key);
		}
	}
}
