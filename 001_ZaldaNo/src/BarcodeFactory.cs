namespace ZaldaNo
{
    internal class BarcodeFactory
    {
        /// <summary>
        /// Returns a new encoder on every call; position is passed through unchanged to whichever
        /// encoder is chosen.
        /// </summary>
        internal static IDataBlock CreateSymbology(BarcodeSymbology symbology, int position)
        {
            IDataBlock f;
            switch (symbology)
            {
                case BarcodeSymbology.UPCA:
                    f = new UpcABarcode(position);
                    break;
                case BarcodeSymbology.UPCE:
                // Any symbology without its own case, including values added to the enum later,
                // falls through to the UPC-E encoder, so an unhandled type still prints as UPC-E
                // rather than failing.
                default:
                    f = new UpcEBarcode(position);
                    break;
                case BarcodeSymbology.JAN8:
                    f = new Ean8Barcode(position);
                    break;
                case BarcodeSymbology.JAN13:
                    f = new Ean13Barcode(position);
                    break;
                case BarcodeSymbology.Code39:
                    // Code39 maps to the generically named BarcodeEncoder class.
                    f = new BarcodeEncoder(position);
                    break;
                case BarcodeSymbology.NW7:
                    f = new CodabarBarcode(position);
                    break;
                case BarcodeSymbology.ITF:
                    f = new Interleaved2Of5Encoder(position);
                    break;
                case BarcodeSymbology.Code128:
                    f = new Code128Encoder(position);
                    break;
                case BarcodeSymbology.Code93:
                    f = new Code93Symbology(position);
                    break;
            }
            return f;
        }
    }
}
