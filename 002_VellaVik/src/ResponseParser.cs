/*
 * Inspects raw printer response buffers and port setting strings. GetAllContentsSizeIfDevided
 * tests a buffer's header against three fixed byte patterns in turn and, for the first match, asks
 * the matching length helper how many bytes the whole response spans; -1 means unrecognized or too
 * short to tell. Other helpers build a version string from the assembly, extract a retry timeout
 * from semicolon-separated settings, and decode a status length from one header byte.
 */
using System;
using System.Linq;
using System.Diagnostics;
using Windows.Storage.Streams;
using System.Runtime.InteropServices.WindowsRuntime;

using System.Reflection;


namespace VellaVik
{
	///<summary>Provides utility methods for use with the ElviVan.</summary>
	internal sealed class ResponseParser
	{

		///<summary>Gets the version number of ElviVan.</summary>
		public static string GetElviVanVersion()
		{
			// Version parts come from the assembly holding this class; Major, Minor and Build are
			// joined by the same separator string.
			AssemblyName assemblyName = typeof(global::VellaVik.ResponseParser).GetTypeInfo().Assembly.GetName();
			return assemblyName.Version.Major.ToString() + VellaVik.com.mivadex.elvivan.XamarinString.UTILITY_APICOMPLETE_ENCRPT()
				+ assemblyName.Version.Minor.ToString() + VellaVik.com.mivadex.elvivan.XamarinString.UTILITY_APICOMPLETE_ENCRPT()
				+ assemblyName.Version.Build.ToString();
		}




		internal static int GetAllContentsSizeIfDevided(IBuffer buffer)
		{
			// -1 remains the result for empty input and for a buffer matching none of the three
			// headers.
			int allContentsSize = -1;

			if (buffer.Length == 0) // Parameter Error.
			{
				return allContentsSize;
			}

			// Keycode and logo headers differ only in byte 6 (50 versus 51), so at most one of the
			// first two checks can succeed.
			if (IsResisteredAllLogoKeycodeResponse(buffer)) // Get Response Size is Changed if "IsResisteredAllLogoKeycodeResponse".
			{
				allContentsSize = GetResisteredAllLogoKeycodeResponseDataLength(buffer);
			}
			else if (IsLogoDataResponse(buffer)) // Get Response Size is Changed if "IsLogoDataResponse".
			{
				allContentsSize = GetLogoDataResponseDataLength(buffer);
			}
			else if (IsBarcodeReaderDataResponse(buffer)) // Get Response Size is Changed if "IsBarcodeReaderDataResponse".
			{
				allContentsSize = GetBarcodeReaderDataResponseDataLength(buffer);
			}

			return allContentsSize;
		}

		internal static int GetResisteredAllLogoKeycodeResponseDataLength(IBuffer buffer)
		{
			// A 7- or 8-byte buffer passes the header check yet yields -1 here, as the count bytes
			// have not arrived.
			if (buffer.Length < 9)
			{
				return -1;
			}

			// Bytes 7 and 8 form a little-endian count added to the 9-byte header; bytes 4 and 1
			// give 9+260=269.
			int length = 9 + (int)(buffer.ToArray()[7] + buffer.ToArray()[8] * 256);

			return length;
		}

		internal static bool IsResisteredAllLogoKeycodeResponse(IBuffer buffer)
		{
			if (buffer.Length < 7)
			{
				return false;
			}

			if (buffer.ToArray()[0] == 27 && buffer.ToArray()[1] == 29 && buffer.ToArray()[2] == 41 && buffer.ToArray()[3] == 76
				&& buffer.ToArray()[4] == 3 && buffer.ToArray()[5] == 0 && buffer.ToArray()[6] == 50)
			{
				return true;
			}

			return false;
		}

		internal static int GetLogoDataResponseDataLength(IBuffer buffer)
		{
			if (buffer.Length < 9)
			{
				return -1;
			}

			// An 11-byte buffer counts as complete as it stands, before the 14-byte header is
			// required.
			if (buffer.Length == 11)
			{
				return 11;
			}

			if (buffer.Length < 14)
			{
				return -1;
			}

			byte function = buffer.ToArray()[9];

			// Dot height is rounded up to whole bytes: 24 gives 3, 25 gives 4.
			int heightBytes = (int)((buffer.ToArray()[10] + buffer.ToArray()[11] * 256 + 7) / 8);

			int width = (int)(buffer.ToArray()[12] + buffer.ToArray()[13] * 256);

			int PointsDataBytes = (int)(function * (1 + heightBytes * width));

			// Example: function 1, height 24, width 100 gives 1*(1+3*100)=301, so 14+301+2=317.
			int dataSize = 14 + PointsDataBytes + 2;

			return dataSize;
		}

		internal static bool IsLogoDataResponse(IBuffer buffer)
		{
			// ESC GS ( L 03 00 33
			if (buffer.Length < 7)
			{
				return false;
			}

			if (buffer.ToArray()[0] == 27 && buffer.ToArray()[1] == 29 && buffer.ToArray()[2] == 41 && buffer.ToArray()[3] == 76
				&& buffer.ToArray()[4] == 3 && buffer.ToArray()[5] == 0 && buffer.ToArray()[6] == 51)
			{
				return true;
			}

			return false;
		}

		internal static bool IsBarcodeReaderDataResponse(IBuffer buffer)
		{
			if (buffer.Length < 4)
			{
				return false;
			}

			if (buffer.ToArray()[0] == 0x1b && buffer.ToArray()[1] == 0x1d && buffer.ToArray()[2] == 0x42 && buffer.ToArray()[3] == 0x32)
			{
				return true;
			}

			return false;
		}

		internal static int GetBarcodeReaderDataResponseDataLength(IBuffer buffer)
		{
			if (buffer.Length < 6)
			{
				return -1;
			}

			int low = (int)buffer.ToArray()[4] & 0xff;
			int high = (((int)buffer.ToArray()[5] & 0xff) << 8);

			// Total is the 6-byte header plus the little-endian count in bytes 4 and 5; 0x10 and
			// 0x00 give 22.
			return 6 + (int)(high + low);
		}

		internal static int GetRetryTimeoutMilliSeconds(string portSettings, int portOpenTimeout)
		{
			int retryTimeout = -1;
			// Every setting is checked, so a later match overwrites an earlier one; no match
			// returns -1.
			string[] settings = portSettings.Split(';');

			foreach (var setting in settings)
			{
				if (setting.StartsWith(VellaVik.com.mivadex.elvivan.XamarinString.UTILITY_RETRYTIMEOUT_ENCRYPT(), StringComparison.CurrentCultureIgnoreCase))
				{
					// Only the first character is dropped before the remainder is parsed.
					string retryTimeoutString = setting.ToString().Remove(0, 1);

					if (retryTimeoutString.Length != 0)
					{
						try
						{
							int value = int.Parse(retryTimeoutString);

							// Negative gives -1, 0 to 300000 is kept, anything larger falls back
							// to portOpenTimeout; an unparsable remainder gives -1 and an empty
							// one portOpenTimeout.
							if (value < 0)
							{
								retryTimeout = -1;
							}
							else if (value <= 300000)
							{
								retryTimeout = value;
							}
							else
							{
								retryTimeout = portOpenTimeout;
							}
						}
						catch (Exception e)
						{
							Debug.WriteLine(e.ToString());
							retryTimeout = -1;
						}
					}
					else
					{
						retryTimeout = portOpenTimeout;
					}
				}
			}
			return retryTimeout;
		}

		internal static int CalculatedStatusLength(byte headerByte)
		{
			// A header with bit 7 set, bit 4 set or bit 0 clear yields 0.
			if ((headerByte & 0x80) == 0)
			{
				if ((headerByte & 0x10) != 0 || (headerByte & 0x01) != 1)
				{
					return 0;
				}

				// Bits 5–6 move to bits 3–4 and bits 1–3 to bits 0–2, so results span 0–31; 0x23
				// gives 8|1=9.
				return ((headerByte & 0x60) >> 2) | ((headerByte & 0x0E) >> 1);
			}

			return 0;
		}
	};
}
