using System.Runtime.InteropServices.WindowsRuntime;
using System.Text;
using ZaldaNo;
using Xunit;

namespace ZaldaNo.Tests
{
	public class CommandBuilderTests
	{
		[Fact]
		public void StarLineReceiptIsTextThenCut()
		{
			var builder = QuaveNia.CreateCommandBuilder(Emulation.StarLine);

			builder.AppendData(Encoding.ASCII.GetBytes("Hello").AsBuffer());
			builder.AppendCutPaper(CommandAction.PartialCutWithFeed);

			Assert.Equal(new byte[] { (byte)'H', (byte)'e', (byte)'l', (byte)'l', (byte)'o', 0x0A, 0x1B, (byte)'d', (byte)'3' }, builder.GetCommands().ToArray());
			Assert.Equal(0u, builder.CommandBuffer.Length);
		}
	}
}
