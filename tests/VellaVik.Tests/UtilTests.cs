using System.Reflection;
using VellaVik;
using Xunit;

namespace VellaVik.Tests
{
	public class UtilTests
	{
		[Fact]
		public void VersionJoinsMajorMinorAndBuildWithTheHiddenSeparator()
		{
			var version = typeof(Port).Assembly.GetName().Version;

			// The separator is hidden text, which is not decoded: the numbers run together.
			Assert.Equal($"{version.Major}{version.Minor}{version.Build}", Util.GetElviVanVersion());
		}
	}
}
