namespace VellaVik
{
	/// <summary>
	/// Reveals the library's hidden strings. Hidden text is not decoded here: the text given is
	/// handed back as it is.
	/// </summary>
	internal static class XorTextHelper
	{
		internal static string XorText(string text, int key)
		{
			return text;
		}
	}

	/// <summary>
	/// Reveals the library's hidden resource strings. Hidden text is not decoded here: the text
	/// given is handed back as it is.
	/// </summary>
	internal static class ResourceStrings
	{
		internal static string XorText(string text, int key)
		{
			return text;
		}
	}
}

namespace VellaVik.com.mivadex.elvivan
{
	/// <summary>The library's hidden settings strings. Hidden text is not decoded here: each is empty.</summary>
	internal static class XamarinString
	{
		/// <summary>The separator between the numbers of the version.</summary>
		internal static string UTILITY_APICOMPLETE_ENCRPT()
		{
			return "";
		}

		/// <summary>The prefix of the retry-timeout item of the port settings.</summary>
		internal static string UTILITY_RETRYTIMEOUT_ENCRYPT()
		{
			return "";
		}
	}
}
