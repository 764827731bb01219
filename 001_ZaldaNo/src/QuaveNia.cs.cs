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
		public extern QuaveNia();
		/// <summary>
		/// Each peripheral kind has its own model enum, so a parser or builder is tied to the model
		/// it was created for.
		/// </summary>
		public static extern ZaldaNo.IPeripheralConnectParser CreateBcrConnectParser([System.Runtime.InteropServices.InAttribute()] ZaldaNo.BcrModel model);
		/// <summary>
		/// Printer command builders are keyed by emulation, not by model, unlike the display and
		/// melody speaker builders.
		/// </summary>
		public static extern ZaldaNo.ICommandBuilder CreateCommandBuilder([System.Runtime.InteropServices.InAttribute()] ZaldaNo.Emulation emulation);
		public static extern ZaldaNo.IDisplayCommandBuilder CreateDisplayCommandBuilder([System.Runtime.InteropServices.InAttribute()] ZaldaNo.DisplayModel model);
		public static extern ZaldaNo.IPeripheralConnectParser CreateDisplayConnectParser([System.Runtime.InteropServices.InAttribute()] ZaldaNo.DisplayModel model);
		public static extern ZaldaNo.IMelodySpeakerCommandBuilder CreateMelodySpeakerCommandBuilder([System.Runtime.InteropServices.InAttribute()] ZaldaNo.MelodySpeakerModel model);
		public static extern ZaldaNo.IPeripheralConnectParser CreateMelodySpeakerConnectParser([System.Runtime.InteropServices.InAttribute()] ZaldaNo.MelodySpeakerModel model);
		/// <summary>
		/// GetDescription and GetZaldaNoVersion are static and take no arguments.
		/// </summary>
		public static extern string GetDescription();
		public static extern string GetZaldaNoVersion();
		extern string Windows.Foundation.IStringable.ToString();
	}
}
