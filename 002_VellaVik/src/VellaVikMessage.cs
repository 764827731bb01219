/*
 * Holds fixed port-error message texts; HresultContents is a composite format string with one
 * placeholder.
 */
namespace VellaVik
{
	/// <summary>Messages of the port errors.</summary>
	internal static class VellaVikMessage
	{
		internal const string NotFoundPort = "The Bluetooth port of the printer was not found.";
		internal const string HresultContents = "HRESULT: {0}";
		internal const string CheckConnection = "Check that the printer is on, paired and in range.";
	}
}
