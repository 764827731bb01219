namespace VellaVik
{
	/// <summary>Provides printer interface types.</summary>
	public enum PrinterInterfaceType
	{
		/// <summary>Represent Bluetooth interface.</summary>
		Bluetooth = 0,
		/// <summary>Represent LAN interface.</summary>
		LAN = 1,
	}
}
