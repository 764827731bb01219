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
	public sealed partial class QuaveNiaManager : ZaldaNo.IQuaveNiaManager, Windows.Foundation.IStringable
	{
		/// <summary>
		/// The type decides whether the printer, a barcode reader, or both are handled on this
		/// connection.
		/// </summary>
		/// <summary>
		/// ConnectAsync and DisconnectAsync report the outcome as an asynchronous boolean rather
		/// than only by throwing.
		/// </summary>
		string Windows.Foundation.IStringable.ToString() => ToString();
	}
}
