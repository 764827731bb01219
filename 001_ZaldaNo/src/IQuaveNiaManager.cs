/*
 * Holds internal types: the WinRT interface behind QuaveNiaManager, whose connect and disconnect
 * each complete asynchronously with a bool, plus a data-block contract, a ranked packet-kind enum
 * and a packet-header struct of plain fields.
 */
namespace ZaldaNo
{
	/// <summary>
	/// ExclusiveTo means only QuaveNiaManager may implement this interface.
	/// </summary>
	[Windows.Foundation.Metadata.Guid(4051232936u, (ushort)60165, (ushort)23214, (byte)86, (byte)37, (byte)205, (byte)136, (byte)99, (byte)147, (byte)92, (byte)70)]
	[Windows.Foundation.Metadata.Version(17498112u)]
	[Windows.Foundation.Metadata.ExclusiveTo(typeof(QuaveNiaManager))]
	internal interface IQuaveNiaManager
	{
		Windows.Foundation.IAsyncOperation<bool> ConnectAsync();
		Windows.Foundation.IAsyncOperation<bool> DisconnectAsync();
	}

	internal interface IDataBlock
	{
		int Length { get; set; }
		byte[] Header { get; set; }
		byte[] Payload { get; set; }
		void Append(Windows.Storage.Streams.IBuffer otherData, BarcodeWidth width);
	}

	internal enum PacketKind
	{
		None,
		Low,
		Medium,
		High,
		Critical,
		Maximum,
	}

	internal struct PacketHeader
	{
		public int Version;
		public PacketKind Kind;
		public int Width;
		public int Height;
		public int X;
		public int Y;
		public int Flags;
		public int Count;
		public byte[] Data;
		public int Checksum;
	}
}
