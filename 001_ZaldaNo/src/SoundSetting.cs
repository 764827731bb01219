/*
 * Makes a settings class activatable through WinRT and republishes the volume limits of
 * SoundSetting2 as statics.
 */
namespace ZaldaNo
{
	[Windows.Foundation.Metadata.MarshalingBehavior(Windows.Foundation.Metadata.MarshalingType.Agile)]
	[Windows.Foundation.Metadata.Threading(Windows.Foundation.Metadata.ThreadingModel.Both)]
	[Windows.Foundation.Metadata.Version(17498112u)]
	[Windows.Foundation.Metadata.Activatable(17498112u)]
	[Windows.Foundation.Metadata.Static(typeof(ISoundSettingStatic), 17498112u)]
	public sealed class SoundSetting : SoundSetting2, Windows.Foundation.IStringable
	{
		public SoundSetting() { }
		/// <summary>
		/// The new modifier hides the inherited statics while returning exactly the base values, so
		/// both names read alike.
		/// </summary>
		public static new int VolumeMax => SoundSetting2.VolumeMax;
		public static new int VolumeMin => SoundSetting2.VolumeMin;
		public static new int VolumeOff => SoundSetting2.VolumeOff;
		string Windows.Foundation.IStringable.ToString() => ToString();
	}
}
