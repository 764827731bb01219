namespace VellaVik
{
	/// <summary>
	/// The status strategy of a printer on the LAN reached through a StarSocketPort: it asks the
	/// printer for its status, firmware and ETB counter over the open port, as PrinterConnection2 does.
	/// </summary>
	internal sealed class UsbPrinter : PrinterConnection2
	{
		public UsbPrinter(IPortAsync communication, string portName) : base(communication, portName)
		{
		}
	}
}
