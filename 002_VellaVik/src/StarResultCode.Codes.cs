namespace VellaVik
{
	public sealed partial class StarResultCode
	{
		/// <summary>The method succeeded.</summary>
		public static int Succeeded => StarResultCode2.Succeeded;

		/// <summary>The method failed.</summary>
		public static int ErrorFailed => StarResultCode2.ErrorFailed;

		/// <summary>Another process is running.</summary>
		public static int ErrorInProcess => StarResultCode2.ErrorInProcess;

		/// <summary>Paper is present.</summary>
		public static int ErrorPaperPresent => StarResultCode2.ErrorPaperPresent;

		/// <summary>The port is in use.</summary>
		public static int ErrorInUse => StarResultCode2.ErrorInUse;
	}
}
