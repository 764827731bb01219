using System.Collections.Generic;
using Windows.Storage.Streams;

namespace ZaldaNo
{
	internal abstract partial class CommandBuilderBase
	{
		/// <summary>Reading the buffer drains the builder, as GetCommands does.</summary>
		public abstract IBuffer CommandBuffer { get; }

		/// <summary>Writes what follows the document's content; most emulations write nothing.</summary>
		public abstract void FinishDocument(List<byte> commandsList);

		void ICommandBuilder.BeginPageMode(PageModePrintRegion printRegion, ImageRotation rotation)
		{
			BeginPageMode(printRegion.Region, rotation);
		}
	}
}
