namespace VellaVik
{
	/// <summary>Base of the port classes.</summary>
	internal interface IPort { }

	/// <summary>Factory of the port classes.</summary>
	internal interface IPortFactory { }

	/// <summary>Statics of the product information classes.</summary>
	internal interface IProductInformationStatic { }

	/// <summary>Base of the Bluetooth settings managers.</summary>
	internal interface IStarBluetoothManager { }

	/// <summary>Base of the printer device classes.</summary>
	internal class PrinterDeviceBase { }

	/// <summary>Base of the printer status classes.</summary>
	public class PrinterStatusBase { }

	/// <summary>Base of the printer information classes.</summary>
	public class PrinterBase { }

	/// <summary>Base of the result code classes.</summary>
	internal class ResultCodeBase { }
}
