using System.Collections.Generic;
using Windows.Storage.Streams;

namespace ZaldaNo
{
	internal abstract partial class CommandBuilderBase
	{
		/// <summary>Reading the buffer drains the builder, as GetCommands does.</summary>
		public virtual IBuffer CommandBuffer => GetCommands();

		/// <summary>The buffer of the builders that name it Buffer.</summary>
		public virtual IBuffer Buffer => GetCommands();

		/// <summary>The buffer of the builders that name it Commands2.</summary>
		public virtual IBuffer Commands2 => GetCommands();

		/// <summary>The buffer of the builders that name it Commands3.</summary>
		public virtual IBuffer Commands3 => GetCommands();

		/// <summary>Writes what follows the document's content; most emulations write nothing.</summary>
		public virtual void FinishDocument(List<byte> commandsList)
		{
		}

		/// <summary>Writes what follows the document's content; most emulations write nothing.</summary>
		public virtual void WriteEndDocument(List<byte> commandsList)
		{
		}

		/// <summary>Writes what follows the document's content; most emulations write nothing.</summary>
		public virtual void Finish(List<byte> commandsList)
		{
		}

		void ICommandBuilder.BeginPageMode(PageModePrintRegion printRegion, ImageRotation rotation)
		{
			BeginPageMode(printRegion.Region, rotation);
		}
	}
}
