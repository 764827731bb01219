/*
 * Wraps a rectangle given by position and size in a WinRT-activatable page-mode region object
 * created through IPageModePrintRegionFactory.
 */
namespace ZaldaNo
{
	[Windows.Foundation.Metadata.MarshalingBehavior(Windows.Foundation.Metadata.MarshalingType.Agile)]
	[Windows.Foundation.Metadata.Threading(Windows.Foundation.Metadata.ThreadingModel.Both)]
	[Windows.Foundation.Metadata.Version(17498112u)]
	[Windows.Foundation.Metadata.Activatable(typeof(IPageModePrintRegionFactory), 17498112u)]
	public sealed class PageModePrintRegion : PageModeRegionBase, Windows.Foundation.IStringable
	{
		internal readonly PrintRegion Region;
		/// <summary>
		/// The four values go straight into a readonly PrintRegion, so a region cannot be moved or
		/// resized after construction.
		/// </summary>
		public PageModePrintRegion([System.Runtime.InteropServices.InAttribute()] int x, [System.Runtime.InteropServices.InAttribute()] int y, [System.Runtime.InteropServices.InAttribute()] int width, [System.Runtime.InteropServices.InAttribute()] int height) { Region = new PrintRegion(x, y, width, height); }
		string Windows.Foundation.IStringable.ToString() => ToString();
	}
}
