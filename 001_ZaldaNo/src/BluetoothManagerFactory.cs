/*
 * Picks the device type for a Bluetooth manager from the printer emulation. The class has only a
 * private constructor and one static method, so callers use GetManager and never create an
 * instance.
 */
using System.Runtime.InteropServices;
namespace ZaldaNo
{
    [System.Runtime.CompilerServices.SpecialName]
    [Windows.Foundation.Metadata.MarshalingBehaviorAttribute(Windows.Foundation.Metadata.MarshalingType.Agile)]
    [Windows.Foundation.Metadata.ThreadingAttribute(Windows.Foundation.Metadata.ThreadingModel.Both)]
    [Windows.Foundation.Metadata.VersionAttribute(17498112)]
    [Windows.Foundation.Metadata.StaticAttribute(typeof(ZaldaNo.IStarBluetoothManagerFactoryStatic),
        17498112)]
    internal  sealed class
        BluetoothManagerFactory
        : BluetoothManagerFactoryBase
    {
        /// <summary>
        /// Private, so no instance is ever created; the class is used only through GetManager.
        /// </summary>
        private  BluetoothManagerFactory()
        {
        }

        public static VellaVik.StarBluetoothManager GetManager([In] string portName, [In] string portSettings,
            [In] int timeout, [In] ZaldaNo.EmulationType emulation)
        {
            // The StarLine, EscPos and StarDotImpact emulations get a ThermalPrinter manager. Any
            // other emulation value falls to the default branch and gets Advance. The port name,
            // settings and timeout are passed through unchanged in both cases.
            switch (emulation)
            {
                case ZaldaNo.EmulationType.StarLine:
                case ZaldaNo.EmulationType.EscPos:
                case ZaldaNo.EmulationType.StarDotImpact:
                    return new VellaVik.StarBluetoothManager(portName, portSettings, timeout,
                        VellaVik.StarDeviceType.ThermalPrinter);
                default:
                    return new VellaVik.StarBluetoothManager(portName, portSettings, timeout,
                        VellaVik.StarDeviceType.Advance);
            }
        }
    }
}
