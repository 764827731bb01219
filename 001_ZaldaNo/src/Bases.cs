namespace ZaldaNo
{
	/// <summary>Base of the peripheral factories.</summary>
	public class PeripheralBase { }

	/// <summary>Base of the page-mode print regions.</summary>
	public class PageModeRegionBase { }

	/// <summary>Base of the Bluetooth manager factories.</summary>
	public class BluetoothManagerFactoryBase { }

	/// <summary>Base of the sound settings.</summary>
	public class SoundSettingBase { }
}
