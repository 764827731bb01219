/*
 * Wraps one PrinterDevice found by a search, and runs a device search for an interface type whose
 * results it wraps in a ProductInformationCollection.
 */
using System;
using System.Threading.Tasks;

namespace VellaVik
{
	public sealed partial class ProductInformation
	{
		internal readonly PrinterDevice device;

		internal ProductInformation(PrinterDevice device)
		{
			this.device = device;
		}

		///<summary>Gets the port name of the printer, e.g., "BT:DeviceName" or "TCP:192.168.111.222".</summary>
		public string Name => device.Name;

		static Task<ProductInformationCollection> findAllSyncParameterPrinterInterfaceType(PrinterInterfaceType prinerInterfaceType)
		{
			// The cast maps PrinterInterfaceType to ConnectionType by numeric value, so both enums
			// must use the same values.
			return findAll(PrinterDevice.FindAllAsync((ConnectionType)prinerInterfaceType));
		}

		static async Task<ProductInformationCollection> findAll(Windows.Foundation.IAsyncOperation<ItemList> search)
		{
			return new ProductInformationCollection(await search);
		}
	}
}
