namespace VellaVik
{
	/// <summary>Provides product identifiers.</summary>
	public enum ProductId
	{
		/// <summary>Represent Bluetooth POS printer.</summary>
		BluetoothPOSPrinter = 0,
		/// <summary>Represent Bluetooth mobile printer.</summary>
		BluetoothMobilePrinter = 1,
		/// <summary>Represent LAN POS printer.</summary>
		LANPOSPrinter = 2,
	}
}
