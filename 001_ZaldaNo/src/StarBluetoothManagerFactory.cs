namespace ZaldaNo
{
	/// <summary>
	/// Static-only surface through IStarBluetoothManagerFactoryStatic; no Activatable attribute, so
	/// callers cannot construct it and use GetManager instead.
	/// </summary>
	[Windows.Foundation.Metadata.MarshalingBehavior(Windows.Foundation.Metadata.MarshalingType.Agile)]
	[Windows.Foundation.Metadata.Threading(Windows.Foundation.Metadata.ThreadingModel.Both)]
	[Windows.Foundation.Metadata.Version(17498112u)]
	[Windows.Foundation.Metadata.Static(typeof(IStarBluetoothManagerFactoryStatic), 17498112u)]
	public sealed class StarBluetoothManagerFactory : BluetoothManagerFactoryBase, Windows.Foundation.IStringable
	{
		/// <summary>
		/// Returns a VellaVik.StarBluetoothManager for the given port name, settings, timeout and
		/// emulation; the emulation picks the command set the manager works with.
		/// </summary>
		public static VellaVik.StarBluetoothManager GetManager([System.Runtime.InteropServices.InAttribute()] string portName, [System.Runtime.InteropServices.InAttribute()] string portSettings, [System.Runtime.InteropServices.InAttribute()] int timeout, [System.Runtime.InteropServices.InAttribute()] ZaldaNo.Emulation emulation) => BluetoothManagerFactory.GetManager(portName, portSettings, timeout, (EmulationType)emulation);
		string Windows.Foundation.IStringable.ToString() => ToString();
	}
}
