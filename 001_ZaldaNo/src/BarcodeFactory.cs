/*
 * Maps a symbology value to a new data block object, passing the same position to whichever
 * encoder it builds.
 */
namespace ZaldaNo
{
    internal class BarcodeFactory
    {
        /// <summary>
        /// Each call constructs a fresh object, and nothing is cached between calls.
        /// </summary>
        internal static IDataBlock CreateSymbology(BarcodeSymbology symbology, int position)
        {
            IDataBlock barcode;
            switch (symbology)
            {
                case BarcodeSymbology.UPCA:
                    barcode = new UpcABarcode(position);
                    break;
                case BarcodeSymbology.UPCE:
                // The default label shares the UPC-E branch, so any unmatched value, including an
                // undefined enum number, yields a UPC-E block instead of an exception.
                default:
                    barcode = new UpcEBarcode(position);
                    break;
                case BarcodeSymbology.JAN8:
                    barcode = new Ean8Barcode(position);
                    break;
                case BarcodeSymbology.JAN13:
                    barcode = new Ean13Barcode(position);
                    break;
                case BarcodeSymbology.Code39:
                    barcode = new Code39Encoder(position);
                    break;
                case BarcodeSymbology.NW7:
                    barcode = new CodabarBarcode(position);
                    break;
                case BarcodeSymbology.ITF:
                    barcode = new Interleaved2Of5Encoder(position);
                    break;
                case BarcodeSymbology.Code128:
                    barcode = new Code128Encoder(position);
                    break;
                case BarcodeSymbology.Code93:
                    barcode = new Code93Symbology(position);
                    break;
            }
            // Thanks to that default, every path assigns barcode, so the returned object is never
            // null.
            return barcode;
        }
    }
}
