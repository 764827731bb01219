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
		string Windows.Foundation.IStringable.ToString() => ToString();
	}
}
