using System;

namespace VellaVik
{
	///<summary>Provides product information for a printer.</summary>
	public sealed partial class ProductInformation
	{
		///<summary>Asynchronous operation that returns product information for all printer.</summary>
		///<returns>
		///<para>If this async operation is successful, returns product information collection for all printers.</para>
		///<para>Otherwise, returns null.</para> 
		///</returns>
		public static Windows.Foundation.IAsyncOperation<ProductInformationCollection> FindAllAsync()
		{
			return findAll(PrinterDevice.FindAllAsync()).AsAsyncOperation();
		}

		///<summary>Asynchronous operation that returns product information for connected printer.</summary>
		///<param name="prinerInterfaceType">The printer interface type.</param>
		///<returns>
		///<para>If this async operation is successful, returns product information for connected printer.</para>
		///<para>Otherwise, returns null.</para> 
		///</returns>
		public static Windows.Foundation.IAsyncOperation<ProductInformationCollection> FindAllAsync(PrinterInterfaceType prinerInterfaceType)
		{
			return findAllSyncParameterPrinterInterfaceType(prinerInterfaceType).AsAsyncOperation();
		}
	};
}
