using System.Collections.Generic;
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.Storage.Streams;

namespace ZaldaNo
{
    internal class Code39Encoder : BarcodeBase
    {
        private byte[] _BarcodeCommands;
        private byte[] _BarcodeData;
        private int _BarcodeDataPosition;
        private int _Position;

        
        public Code39Encoder(int position)
        {
            _Position = position;
            _BarcodeDataPosition = position;
            _BarcodeCommands = new byte[256];
            _BarcodeData = null;
        }

        public override void Encode(IBuffer otherData, BarcodeWidth width)
        {
            var foundHandler = this.GetStringFromBarcodeData(otherData);

            if (foundHandler != null)
            {
                Dictionary<BarcodeWidth, int> mustMoveHandler = new Dictionary<BarcodeWidth, int>();
                mustMoveHandler.Add(BarcodeWidth.Mode1, 6);
                mustMoveHandler.Add(BarcodeWidth.Mode2, 9);
                mustMoveHandler.Add(BarcodeWidth.Mode3, 12);
                mustMoveHandler.Add(BarcodeWidth.Mode4, 5);
                mustMoveHandler.Add(BarcodeWidth.Mode5, 8);
                mustMoveHandler.Add(BarcodeWidth.Mode6, 10);
                mustMoveHandler.Add(BarcodeWidth.Mode7, 4);
                mustMoveHandler.Add(BarcodeWidth.Mode8, 6);
                mustMoveHandler.Add(BarcodeWidth.Mode9, 8);

                mustMoveHandler.Add(BarcodeWidth.ExtMode1, 6);
                mustMoveHandler.Add(BarcodeWidth.ExtMode2, 9);
                mustMoveHandler.Add(BarcodeWidth.ExtMode3, 12);
                mustMoveHandler.Add(BarcodeWidth.ExtMode4, 5);
                mustMoveHandler.Add(BarcodeWidth.ExtMode5, 8);
                mustMoveHandler.Add(BarcodeWidth.ExtMode6, 10);
                mustMoveHandler.Add(BarcodeWidth.ExtMode7, 4);
                mustMoveHandler.Add(BarcodeWidth.ExtMode8, 6);
                mustMoveHandler.Add(BarcodeWidth.ExtMode9, 8);

                Dictionary<BarcodeWidth, int> baseMesh = new Dictionary<BarcodeWidth, int>();
                baseMesh.Add(BarcodeWidth.Mode1, 2);
                baseMesh.Add(BarcodeWidth.Mode2, 3);
                baseMesh.Add(BarcodeWidth.Mode3, 4);
                baseMesh.Add(BarcodeWidth.Mode4, 2);
                baseMesh.Add(BarcodeWidth.Mode5, 3);
                baseMesh.Add(BarcodeWidth.Mode6, 4);
                baseMesh.Add(BarcodeWidth.Mode7, 2);
                baseMesh.Add(BarcodeWidth.Mode8, 3);
                baseMesh.Add(BarcodeWidth.Mode9, 4);

                baseMesh.Add(BarcodeWidth.ExtMode1, 2);
                baseMesh.Add(BarcodeWidth.ExtMode2, 3);
                baseMesh.Add(BarcodeWidth.ExtMode3, 4);
                baseMesh.Add(BarcodeWidth.ExtMode4, 2);
                baseMesh.Add(BarcodeWidth.ExtMode5, 3);
                baseMesh.Add(BarcodeWidth.ExtMode6, 4);
                baseMesh.Add(BarcodeWidth.ExtMode7, 2);
                baseMesh.Add(BarcodeWidth.ExtMode8, 3);
                baseMesh.Add(BarcodeWidth.ExtMode9, 4);
                var assetId = mustMoveHandler[width];
                var sizeId = baseMesh[width];

                this.AddCode39Bars(foundHandler, assetId, sizeId);

                AddCode39Text(otherData);
            }
        }

        private string GetStringFromBarcodeData(IBuffer barcodeData)
        {
            Dictionary<byte, string> characterTable_Code128Table_Auto = new Dictionary<byte, string>();
            characterTable_Code128Table_Auto.Add(0x20, "{Len32}");
            characterTable_Code128Table_Auto.Add(0x24, "{Len36}");
            characterTable_Code128Table_Auto.Add(0x25, "{Len37}");
            characterTable_Code128Table_Auto.Add(0x2B, "{Len43}");
            characterTable_Code128Table_Auto.Add(0x2D, "{Len45}");
            characterTable_Code128Table_Auto.Add(0x2E, "{Len46}");
            characterTable_Code128Table_Auto.Add(0x2F, "{Len47}");
            characterTable_Code128Table_Auto.Add(0x30, "{Len48}");
            characterTable_Code128Table_Auto.Add(0x31, "{Len49}");
            characterTable_Code128Table_Auto.Add(0x32, "{Len50}");
            characterTable_Code128Table_Auto.Add(0x33, "{Len51}");
            characterTable_Code128Table_Auto.Add(0x34, "{Len52}");
            characterTable_Code128Table_Auto.Add(0x35, "{Len53}");
            characterTable_Code128Table_Auto.Add(0x36, "{Len54}");
            characterTable_Code128Table_Auto.Add(0x37, "{Len55}");
            characterTable_Code128Table_Auto.Add(0x38, "{Len56}");
            characterTable_Code128Table_Auto.Add(0x39, "{Len57}");
            characterTable_Code128Table_Auto.Add(0x41, "{LenA}");
            characterTable_Code128Table_Auto.Add(0x42, "{LenB}");
            characterTable_Code128Table_Auto.Add(0x43, "{LenC}");
            characterTable_Code128Table_Auto.Add(0x44, "{LenD}");
            characterTable_Code128Table_Auto.Add(0x45, "{LenE}");
            characterTable_Code128Table_Auto.Add(0x46, "{LenF}");
            characterTable_Code128Table_Auto.Add(0x47, "{LenG}");
            characterTable_Code128Table_Auto.Add(0x48, "{LenH}");
            characterTable_Code128Table_Auto.Add(0x49, "{LenI}");
            characterTable_Code128Table_Auto.Add(0x4A, "{LenJ}");
            characterTable_Code128Table_Auto.Add(0x4B, "{LenK}");
            characterTable_Code128Table_Auto.Add(0x4C, "{LenL}");
            characterTable_Code128Table_Auto.Add(0x4D, "{LenM}");
            characterTable_Code128Table_Auto.Add(0x4E, "{LenN}");
            characterTable_Code128Table_Auto.Add(0x4F, "{LenO}");
            characterTable_Code128Table_Auto.Add(0x50, "{LenP}");
            characterTable_Code128Table_Auto.Add(0x51, "{LenQ}");
            characterTable_Code128Table_Auto.Add(0x52, "{LenR}");
            characterTable_Code128Table_Auto.Add(0x53, "{LenS}");
            characterTable_Code128Table_Auto.Add(0x54, "{LenT}");
            characterTable_Code128Table_Auto.Add(0x55, "{LenU}");
            characterTable_Code128Table_Auto.Add(0x56, "{LenV}");
            characterTable_Code128Table_Auto.Add(0x57, "{LenW}");
            characterTable_Code128Table_Auto.Add(0x58, "{LenX}");
            characterTable_Code128Table_Auto.Add(0x59, "{LenY}");
            characterTable_Code128Table_Auto.Add(0x5A, "{LenZ}");

            var handler = barcodeData.ToArray();

            string ctm_CodeString = "{Len40}";

            for (var i = 0; i < barcodeData.Length; i++)
            {
                string writerBaseJs = null;
                characterTable_Code128Table_Auto.TryGetValue(handler[i], out writerBaseJs);
                if (writerBaseJs == null)
                {
                    return null;
                }
                ctm_CodeString = ctm_CodeString + writerBaseJs;
            }

            ctm_CodeString = ctm_CodeString + "{Len40}";
            
            return ctm_CodeString;
        }

        public override byte[] Pattern
        {
            get { return _BarcodeCommands; }
            set { _BarcodeCommands = value; }
        }

        public override byte[] Payload
        {
            get { return _BarcodeData; }
            set { _BarcodeData = value; }
        }

        public override int Position
        {
            get { return _BarcodeDataPosition; }
            set { _BarcodeDataPosition = value; }
        }

        public override int Offset
        {
            get { return _Position; }
            set { _Position = value; }
        }
    }
}
