namespace VellaVik
{
	/// <summary>Provides device types.</summary>
	public enum StarDeviceType
	{
		/// <summary>Represent desktop model. General printer model.</summary>
		StarDeviceTypeDesktopPrinter = 0,
		/// <summary>Represent mobile model. E.g. mPOP, mPOP</summary>
		StarDeviceTypePortablePrinter = 1,
		/// <summary>Represent thermal desktop model, as StarDeviceTypeDesktopPrinter.</summary>
		ThermalPrinter = 0,
		/// <summary>Represent the other models, as StarDeviceTypePortablePrinter.</summary>
		Advance = 1,
	}
}
