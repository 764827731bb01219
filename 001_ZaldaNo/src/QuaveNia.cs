/*
 * Exposes static factory methods that convert their model or emulation argument to the type
 * ExtensionFactory expects and return the builder or parser it creates; the description and
 * version strings come from the same factory.
 */
namespace ZaldaNo
{
	/// <summary>
	/// Entry point for creating builders and parsers; every factory is static through
	/// IQuaveNiaStatic, although the parameterless constructor is also activatable.
	/// </summary>
	[Windows.Foundation.Metadata.MarshalingBehavior(Windows.Foundation.Metadata.MarshalingType.Agile)]
	[Windows.Foundation.Metadata.Threading(Windows.Foundation.Metadata.ThreadingModel.Both)]
	[Windows.Foundation.Metadata.Version(17498112u)]
	[Windows.Foundation.Metadata.Activatable(17498112u)]
	[Windows.Foundation.Metadata.Static(typeof(IQuaveNiaStatic), 17498112u)]
	public sealed class QuaveNia : PeripheralBase, Windows.Foundation.IStringable
	{
		/// <summary>
		/// Holds no state; an instance exists only for activation, since every factory method here
		/// is static.
		/// </summary>
		public QuaveNia() { }
		/// <summary>
		/// Each factory casts its argument to the matching internal type before delegating, and no
		/// range check happens in this class.
		/// </summary>
		public static ZaldaNo.IPeripheralConnectParser CreateBcrConnectParser([System.Runtime.InteropServices.InAttribute()] ZaldaNo.BcrModel model) => ExtensionFactory.CreateBcrConnectParser((BcrModel2)model);
		public static ZaldaNo.ICommandBuilder CreateCommandBuilder([System.Runtime.InteropServices.InAttribute()] ZaldaNo.Emulation emulation) => ExtensionFactory.CreateCommandBuilder((EmulationType)emulation);
		public static ZaldaNo.IDisplayCommandBuilder CreateDisplayCommandBuilder([System.Runtime.InteropServices.InAttribute()] ZaldaNo.DisplayModel model) => ExtensionFactory.CreateDisplayCommandBuilder((DisplayModel2)model);
		/// <summary>
		/// Display and melody speaker models each feed both a command builder and a connect parser,
		/// converted the same way.
		/// </summary>
		public static ZaldaNo.IPeripheralConnectParser CreateDisplayConnectParser([System.Runtime.InteropServices.InAttribute()] ZaldaNo.DisplayModel model) => ExtensionFactory.CreateDisplayConnectParser((DisplayModel2)model);
		public static ZaldaNo.IMelodySpeakerCommandBuilder CreateMelodySpeakerCommandBuilder([System.Runtime.InteropServices.InAttribute()] ZaldaNo.MelodySpeakerModel model) => ExtensionFactory.CreateMelodySpeakerCommandBuilder((MelodySpeakerModel2)model);
		public static ZaldaNo.IPeripheralConnectParser CreateMelodySpeakerConnectParser([System.Runtime.InteropServices.InAttribute()] ZaldaNo.MelodySpeakerModel model) => ExtensionFactory.CreateMelodySpeakerConnectParser((MelodySpeakerModel2)model);
		/// <summary>
		/// GetDescription and GetZaldaNoVersion are static and take no arguments.
		/// </summary>
		public static string GetDescription() => ExtensionFactory.GetDescription();
		public static string GetZaldaNoVersion() => ExtensionFactory.GetZaldaNoVersion();
		/// <summary>
		/// The explicit IStringable member forwards to the class's own ToString.
		/// </summary>
		string Windows.Foundation.IStringable.ToString() => ToString();
	}
}
