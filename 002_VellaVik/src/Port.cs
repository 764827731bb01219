namespace VellaVik
{
	public sealed partial class Port
	{
		/// <summary>Initializes a new instance of the <see href="VellaVik.Port">Port</see> class.</summary>
		public Port() : this(10000)
		{
		}

		/// <summary>Initializes a new instance of the <see href="VellaVik.Port">Port</see> class.</summary>
		/// <param name="timeout">The length of time(millisecond).If a process does not start within the time haven't set, a timeout happens. Default value is 10,000msec, Set 0 means Infinite wait.</param>
		public Port(int timeout)
		{
			defaultPortTimeOut = timeout == 0 ? -1 : timeout;
			connection = new PortConnection(defaultPortTimeOut);
		}
	}
}
