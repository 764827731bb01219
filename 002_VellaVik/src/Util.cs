namespace VellaVik
{
	///<summary>Provides utility methods for use with the ElviVan.</summary>
	public sealed class Util
	{
		///<summary>Gets the version number of ElviVan.</summary>
		public static string GetElviVanVersion()
		{
			return ResponseParser.GetElviVanVersion();
		}
	};
}
