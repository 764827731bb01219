namespace VellaVik
{
	/// <summary>Represents the result code for PrinterInfomation's process and PortIOInterface's process.</summary>
	public sealed partial class StarResultCode
	{
	};
}
