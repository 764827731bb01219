/*
 * Parses a byte array into a PacketHeader. The bytes are viewed as ASCII text to check two
 * required markers and to find a header tag and a data tag, and fixed-width fields are then read
 * at byte offsets after each tag. ReadImage resets Image first and assigns the filled header only
 * at the end, so a thrown InvalidDataException leaves Image at its default. The tags are searched
 * for in the upper-cased text, so a tag that contains lower-case letters can never match.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace ZaldaNo
{
    class ImageReader
    {
        private static readonly string requiredMarker1 = StringLookup.a("", 63353);
        private static readonly string requiredMarker2 = StringLookup.a("", 61649);
        private static readonly string headerTag = StringLookup.a("", 61719);
        private static readonly string dataTag = StringLookup.a("", 57899);

        private PacketHeader image;

        public PacketHeader Image
        {
            get { return image; }
            set { image = value; }
        }

        public ImageReader()
        {
            Image = default(PacketHeader);
        }

        public void ReadImage(byte[] data)
        {
            Image = default(PacketHeader);
            PacketHeader header = default(PacketHeader);

            // ASCII decoding gives one char per byte, so an index found in the text is also a byte
            // offset into data.
            string text = Encoding.ASCII.GetString(data);
            if (!text.Contains(requiredMarker1))
            {
                throw new InvalidDataException(StringLookup.a("", 59988));
            }
            if (!text.Contains(requiredMarker2))
            {
                throw new InvalidDataException(StringLookup.a("", 59247));
            }

            int headerIndex = text.ToUpper().IndexOf(headerTag);
            if (headerIndex < 0)
            {
                throw new InvalidDataException(StringLookup.a("", 62917));
            }

            // After the header tag come 20 bytes: Version (4), Kind (2), Width (2), Height (4), X
            // (4), Y (2) and Flags (2).
            int offset = headerIndex + headerTag.Length;
            header.Version = ReadInt32(data, offset);
            offset += 4;
            header.Kind = ToPacketKind(ReadInt16(data, offset));
            offset += 2;
            header.Width = ReadInt16(data, offset);
            offset += 2;
            header.Height = ReadInt32(data, offset);
            offset += 4;
            header.X = ReadInt32(data, offset);
            offset += 4;
            header.Y = ReadInt16(data, offset);
            offset += 2;
            header.Flags = ReadInt16(data, offset);

            int dataIndex = text.ToUpper().IndexOf(dataTag);
            if (dataIndex < 0)
            {
                throw new InvalidDataException(StringLookup.a("", 57528));
            }

            offset = dataIndex + dataTag.Length;
            // Count is a 4-byte length. The payload is the next Count bytes, or fewer if data ends
            // first, because Take stops at the end of the array.
            int count = ReadInt32(data, offset);
            header.Count = count;
            offset += 4;
            header.Data = data.Skip(offset).Take(count).ToArray();
            // Checksum is Count divided by X, multiplied by 1000 and truncated. For example, Count
            // 50 and X 200 give 250.
            header.Checksum = (int)((double)header.Count / (double)header.X * 1000d);

            Image = header;
        }

        /// <summary>
        /// BitConverter reads in machine byte order. If fewer than four bytes remain, the short
        /// array makes ToInt32 throw.
        /// </summary>
        private static int ReadInt32(byte[] data, int offset)
        {
            return BitConverter.ToInt32(data.Skip(offset).Take(4).ToArray(), 0);
        }

        private static short ReadInt16(byte[] data, int offset)
        {
            return BitConverter.ToInt16(data.Skip(offset).Take(2).ToArray(), 0);
        }

        /// <summary>
        /// Raw values 3 and 4, and any other value not listed, map to default(PacketKind).
        /// </summary>
        private PacketKind ToPacketKind(int raw)
        {
            switch (raw)
            {
                case 1:
                    return PacketKind.Low;
                case 2:
                    return PacketKind.Medium;
                case 5:
                    return PacketKind.High;
                case 6:
                    return PacketKind.Critical;
                case 7:
                    return PacketKind.Maximum;
                default:
                    return default(PacketKind);
            }
        }
    }
}
