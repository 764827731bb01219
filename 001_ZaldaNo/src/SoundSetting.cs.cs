namespace ZaldaNo
{
	/// <summary>
	/// Activatable without a factory means only the parameterless constructor is projected; the
	/// volume constants come from ISoundSettingStatic.
	/// </summary>
	[Windows.Foundation.Metadata.MarshalingBehavior(Windows.Foundation.Metadata.MarshalingType.Agile)]
	[Windows.Foundation.Metadata.Threading(Windows.Foundation.Metadata.ThreadingModel.Both)]
	[Windows.Foundation.Metadata.Version(17498112u)]
	[Windows.Foundation.Metadata.Activatable(17498112u)]
	[Windows.Foundation.Metadata.Static(typeof(ISoundSettingStatic), 17498112u)]
	public sealed class SoundSetting : SoundSettingBase, Windows.Foundation.IStringable
	{
		public extern SoundSetting();
		/// <summary>
		/// VolumeMax, VolumeMin and VolumeOff are static read-only values for callers to use when
		/// choosing a volume.
		/// </summary>
		public static extern int VolumeMax { get; }
		public static extern int VolumeMin { get; }
		public static extern int VolumeOff { get; }
		extern string Windows.Foundation.IStringable.ToString();
	}
}
