/*
 * Static factory that picks a concrete command builder or connection parser from an emulation type
 * or peripheral model, and reports a description built from the assembly version. Each Create
 * method returns a new instance per call, so callers never share builder state. Some methods
 * ignore their model argument and always return one type, and the melody speaker pair treats FVP10
 * specially: it gets its own command builder but has no connect parser.
 */
using System;
using System.Reflection;

namespace ZaldaNo
{    
    [System.Runtime.CompilerServices.SpecialName]
    [Windows.Foundation.Metadata.MarshalingBehavior(Windows.Foundation.Metadata.MarshalingType.Agile)]
    [Windows.Foundation.Metadata.Threading(Windows.Foundation.Metadata.ThreadingModel.Both)]
    [Windows.Foundation.Metadata.Version(17498112)]
    [Windows.Foundation.Metadata.Activatable(17498112)]
    [Windows.Foundation.Metadata.Static(typeof(IQuaveNiaStatic), 17498112)]
    internal sealed class ExtensionFactory : PeripheralBase
    {

        public static String GetDescription()
        {
            return "ZaldaNo for .NET Standard 2.1 " + GetZaldaNoVersion();
        }

        public static String GetZaldaNoVersion()
        {
            AssemblyName assembly = typeof(ExtensionFactory).GetTypeInfo().Assembly.GetName();

            return assembly.Version.Major + "." + assembly.Version.Minor + "." + assembly.Version.Build;
        }

        public static ICommandBuilder CreateCommandBuilder(EmulationType emulation)
        {
            switch (emulation)
            {
                case EmulationType.StarLine:
                    return new StarPrinterCommandBuilder();

                case EmulationType.StarPRNTL:
                    return new StarPrntLCommandBuilder();

                case EmulationType.StarGraphic:
                    return new StarDocumentCommandBuilder();

                case EmulationType.StarDotImpact:
                    return new StarCommandBuilder();

                case EmulationType.EscPos:
                    return new ReceiptCommandBuilder();

                case EmulationType.EscPosMobile:
                    return new PrinterCommandBuilder();

                // Any emulation not listed above, including an undefined value cast into
                // EmulationType, falls through to the StarPrnt builder rather than failing.
                default:
                    return new StarPrntCommandBuilder();
            }
        }

        public static IDisplayCommandBuilder CreateDisplayCommandBuilder(DisplayModel2 model)
        {
            // The model is not consulted, so every display model receives the same builder.
            return new CommandBuilder();
        }

        public static IMelodySpeakerCommandBuilder CreateMelodySpeakerCommandBuilder(MelodySpeakerModel2 model)
        {
            switch (model)
            {
                // In C# the position of default does not matter; FVP10 still matches its own case
                // below, and every other model gets SoundCommandWriter.
                default:
                    return new SoundCommandWriter();
                case MelodySpeakerModel2.FVP10:
                    return new SoundCommandBuilder();
            }
        }

        public static IPeripheralConnectParser CreateBcrConnectParser(BcrModel2 model)
        {
            // The model is ignored here as well; every barcode reader model gets the Bluetooth
            // parser.
            return new BluetoothConnectionParser();
        }

        public static IPeripheralConnectParser CreateDisplayConnectParser(DisplayModel2 model)
        {
            return new UsbConnectionParser();
        }

        public static IPeripheralConnectParser CreateMelodySpeakerConnectParser(MelodySpeakerModel2 model)
        {
            switch (model)
            {
                default:
                    return new NetworkConnectionParser();
                case MelodySpeakerModel2.FVP10:
                    // FVP10 is rejected with an exception instead of a parser, while its command
                    // builder above is still created normally.
                    throw new InvalidOperationException("FVP10 is wrong kind of peripheral.");
            }
        }
    }
}
