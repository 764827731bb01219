namespace VellaVik
{
	/// <summary>
	/// Contain constant value of reply from device
	/// </summary>
	internal sealed class StarResultCode2 : ResultCodeBase
	{
		/// <summary>
		/// Success the method
		/// </summary>
		public static int Succeeded
		{
			// Zero is the only success value; every failure code is negative, so callers can test
			// the sign instead of comparing against each constant.
			get
			{
				return 0;
			}
		}

		/// <summary>
		/// Failed by error received from platform interface
		/// </summary>
		public static int ErrorFailed
		{
			get
			{
				// Generic platform failure; the more specific codes below are kept distinct from
				// it so callers can tell them apart.
				return -1;
			}
		}



		/// <summary>
		/// Failed by method's not allowed
		/// </summary>
		public static int ErrorInProcess
		{
			get
			{
				return -2;
			}
		}



		/// <summary>
		/// Failed by paper issued
		/// </summary>
		public static int ErrorPaperPresent
		{
			get
			{
				return -3;
			}
		}



		/// <summary>
		/// Target port was used.
		/// </summary>
		public static int ErrorInUse
		{
			get
			{
				// Port-in-use sits far apart from the small codes -1 to -3, so new small codes can
				// be added without colliding with it.
				return -100;
			}
		}

	}
}
