namespace ZaldaNo
{
	/// <summary>
	/// Chooses which devices a QuaveNiaManager drives on its port.
	/// </summary>
	[Windows.Foundation.Metadata.Version(17498112u)]
	public enum QuaveNiaManagerType
	{
		Standard,
		WithBarcodeReader,
		OnlyBarcodeReader,
	}
}
