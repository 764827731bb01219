/*
 * Pulls a printer's model name and firmware version out of a raw reply. ParseFirmwareInfo first
 * cuts out the bytes between a header pattern and an end pattern, then decodes them as UTF-8 and
 * splits the text, returning the pair in a new instance. A reply missing either mark raises
 * StarPortException. Parsing also overwrites the fields of the instance it is called on.
 */
using System;
using System.Linq;
using System.Text;

namespace VellaVik
{
    public sealed class PrinterFirmwareInfo : PrinterBase
    {
        internal String modelName;
        internal String firmwareVersion;

        public String ModelName { 
            get{ return modelName; }
        }

        public String FirmwareVersion { 
            get{ return firmwareVersion; }
        }

        /// <summary>
        /// Fields start as empty strings, so the properties return "" rather than null before any
        /// parse.
        /// </summary>
        internal PrinterFirmwareInfo()
        {
            modelName = "";
            firmwareVersion = "";
        }

        internal PrinterFirmwareInfo ParseFirmwareInfo(byte[] data, byte[] headerPattern, byte[] fotterPattern)
        {
            byte[] receiveData = doPatternMatch(data, headerPattern, fotterPattern);
            if (receiveData == null)
            {
                throw new StarPortException("The firmware information reply has no header or end mark.", StarResultCode2.ErrorFailed);
            }
            return ParstedModelVersion(receiveData);
        }

        /// <summary>
        /// Returns the bytes strictly between the first header match and the first end match after
        /// it, or null if either is absent. An empty header counts as found at 0. Example: data
        /// "ABxyzCD" with header "AB" and end "CD" gives a header at 0, an end at 5, and 5-0-2 = 3
        /// bytes, "xyz".
        /// </summary>
        byte[] doPatternMatch(byte[] data, byte[] headerPattern, byte[] fotterPattern)
        {
            int headerPatternPoint = -1;
            int fotterPatternPoint = -1;


            byte[] tmpHeader = new byte[headerPattern.Length];
            byte[] tmpFotter = new byte[fotterPattern.Length];

            if (headerPattern.Length == 0)
                headerPatternPoint = 0;
            if (headerPattern.Length != 0) {
                for (int dataPoint = 0; dataPoint < data.Length - headerPattern.Length + 1; dataPoint++) {
                    Array.Copy(data, dataPoint, tmpHeader, 0, headerPattern.Length);
                    if (tmpHeader.SequenceEqual(headerPattern)) {
                        headerPatternPoint = dataPoint;
                        break;
                    }
                }
            }

            // The search starts after the header, so an end mark inside the header is not matched.
            // If no header was found, this still runs from an offset of Length-1, but the null
            // return below discards the result.
            for (int dataPoint = headerPatternPoint + headerPattern.Length; dataPoint < data.Length - fotterPattern.Length + 1; dataPoint++) {
                Array.Copy(data, dataPoint, tmpFotter, 0, fotterPattern.Length);
                if (tmpFotter.SequenceEqual(fotterPattern)) {
                    fotterPatternPoint = dataPoint;
                    break;
                }
            }

            if (headerPatternPoint < 0)
                return null;
            if (fotterPatternPoint < 0)
                return null;

            byte[] returnData = new byte[fotterPatternPoint - headerPatternPoint - headerPattern.Length];
            Array.Copy(data, headerPatternPoint + headerPattern.Length, 
                       returnData, 0, fotterPatternPoint - headerPatternPoint - headerPattern.Length);
            return returnData;
        }

        PrinterFirmwareInfo ParstedModelVersion(byte[] receiveData)
        {
            PrinterFirmwareInfo returnData = new PrinterFirmwareInfo();
            String recvString = Encoding.UTF8.GetString(receiveData, 0, receiveData.Length);
            String detectedModelName = recvString;
            // The calling instance gets the whole text as model and an empty version. Only the
            // "Firmware: " branch replaces these with split values.
            this.modelName = recvString;
            this.firmwareVersion = "";

            String detectStringA = "Firmware: ";
            String detectStringB = "Star WebPRNT TSP100III";
            int detectIndex;

            // Splits around the marker: "X1 Firmware: 2.0" gives model "X1 " with its trailing
            // space kept, and version "2.0".
            if ((detectIndex = detectedModelName.IndexOf(detectStringA)) != -1){
                this.modelName = detectedModelName.Substring(0, detectIndex);
                this.firmwareVersion = detectedModelName.Substring(detectIndex+detectStringA.Length);
                returnData.modelName = detectedModelName.Substring(0, detectIndex);
                returnData.firmwareVersion = detectedModelName.Substring(detectIndex+detectStringA.Length);
            } else if (detectedModelName.StartsWith(detectStringB)) {
                returnData.modelName = "TSP100III";
                
                // For these tags the version starts at the first space after the prefix. A suffix
                // "FU FirmwareVersionUP 1.2" yields " FirmwareVersionUP 1.2".
                if (detectedModelName.Substring(detectStringB.Length).StartsWith("FU FirmwareVersionUP") ||
                    detectedModelName.Substring(detectStringB.Length).StartsWith("BK FirmwareVersionUP") ||
                    detectedModelName.Substring(detectStringB.Length).StartsWith("LAN FirmwareVersionUP")){
                    returnData.firmwareVersion = detectedModelName.Substring(detectStringB.Length + detectedModelName.Substring(detectStringB.Length).IndexOf(" "));
                } else {
                    returnData.firmwareVersion = detectedModelName.Substring(detectStringB.Length);
                }
            } else {
                // Text in an unrecognised format is kept whole as the model name.
                returnData.modelName = detectedModelName;
                returnData.firmwareVersion = "";
            }

            return returnData;
        }
    }
}
