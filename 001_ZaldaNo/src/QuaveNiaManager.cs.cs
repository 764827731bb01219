namespace ZaldaNo
{
	/// <summary>
	/// Activated through IQuaveNiaManagerFactory, so the manager type, port and timeout are fixed
	/// at construction.
	/// </summary>
	[Windows.Foundation.Metadata.MarshalingBehavior(Windows.Foundation.Metadata.MarshalingType.Agile)]
	[Windows.Foundation.Metadata.Threading(Windows.Foundation.Metadata.ThreadingModel.Both)]
	[Windows.Foundation.Metadata.Version(17498112u)]
	[Windows.Foundation.Metadata.Activatable(typeof(IQuaveNiaManagerFactory), 17498112u)]
	public sealed class QuaveNiaManager : ZaldaNo.IQuaveNiaManager, Windows.Foundation.IStringable
	{
		/// <summary>
		/// The type decides whether the printer, a barcode reader, or both are handled on this
		/// connection.
		/// </summary>
		public extern QuaveNiaManager([System.Runtime.InteropServices.InAttribute()] ZaldaNo.QuaveNiaManagerType type, [System.Runtime.InteropServices.InAttribute()] string portName, [System.Runtime.InteropServices.InAttribute()] string portSettings, [System.Runtime.InteropServices.InAttribute()] int timeout);
		/// <summary>
		/// ConnectAsync and DisconnectAsync report the outcome as an asynchronous boolean rather
		/// than only by throwing.
		/// </summary>
		public extern Windows.Foundation.IAsyncOperation<bool> ConnectAsync();
		public extern Windows.Foundation.IAsyncOperation<bool> DisconnectAsync();
		extern string Windows.Foundation.IStringable.ToString();
	}
}
