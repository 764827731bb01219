/*
 * Validates a sound setting and appends a 13-byte speaker command that plays a stored sound.
 * AppendSound checks which settings are set, pairs the storage area with the sound number,
 * defaults and range-checks the values, then writes each 16-bit value as two bytes. The three Max
 * properties all return -1, and AppendSoundData always throws.
 */
using System;
using System.Collections.Generic;

namespace ZaldaNo
{
	internal class SoundCommandBuilder : SpeakerCommandBuilderBase
	{
		protected override int MaxSoundCount
		{
			get { return -1; }
		}
		protected override int MaxDelay
		{
			get { return -1; }
		}
		protected override int MaxInterval
		{
			get { return -1; }
		}
		public override void AppendSound(SoundSetting2 setting)
		{
			if(setting == null)
			{
				setting = new SoundSetting2();
			}

			// Only Area, SoundNumber, Count, Delay and Interval may be set; the names of any other
			// set items go into the exception message.
			string[] errItemNames = setting.GetSettingNamesExcludingAll(
				new string[] { SoundPropertyNames.Area, "SoundNumber", "Count", "Delay", "Interval" }
			);
			if (errItemNames.Length != 0)
			{
				throw new ArgumentException(JoinPropertyNames(errItemNames), "setting");
			}

			// Area and SoundNumber must be set together or not at all.
			if (setting.HasSetting(SoundPropertyNames.Area) && !setting.HasSetting("SoundNumber"))
			{
				throw new ArgumentException("Set to Code item is necessary.", SoundPropertyNames.Area);
			}
			else if(!setting.HasSetting(SoundPropertyNames.Area) && setting.HasSetting("SoundNumber"))
			{
				throw new ArgumentException("Set to Code item is necessary.", "SoundNumber");
			}

			int soundNumber = setting.SoundNumber;
			// Reached with neither item set, so sound number 1 is used.
			if (!setting.HasSetting("SoundNumber"))
			{
				soundNumber = 1;
			}

			if (soundNumber < 1 || 255 < soundNumber)
			{
				throw new ArgumentOutOfRangeException("SoundNumber", String.Format("Over the range of value. Sound Number: {0}", soundNumber));
			}
			if (setting.Count < 1 || 65535 < setting.Count)
			{
				throw new ArgumentOutOfRangeException("Count", String.Format("Over the range of value. Count: {0}", setting.Count));
			}
			if (setting.Delay < 0 || 65535 < setting.Delay)
			{
				throw new ArgumentOutOfRangeException("Delay", String.Format("Over the range of value. Delay: {0}", setting.Delay));
			}
			if (setting.Interval < 0 || 65535 < setting.Interval)
			{
				throw new ArgumentOutOfRangeException("Interval", String.Format("Over the range of value. Interval: {0}", setting.Interval));
			}

			var areaMap = new Dictionary<StorageArea, byte>()
			{
				{StorageArea.Area1, 0},
				{StorageArea.Area2, 1},
			};
			// Any storage area other than Area1 or Area2 is not in the map, so the indexer throws
			// KeyNotFoundException.
			var area = areaMap[setting.SoundStorageArea];

			// Each 16-bit value is written low byte first; for example, Count 300 becomes 44 and
			// then 1.
			AddCommands(
				new byte[] {
					0x1B, 0x1D, 0x73, 0x4F, 0x00, area, (byte)soundNumber,
					(byte)(setting.Count % 256),   (byte)(setting.Count / 256),
					(byte)(setting.Delay % 256),   (byte)(setting.Delay / 256),
					(byte)(setting.Interval % 256),(byte)(setting.Interval / 256)
				}
			);
		}
		public override void AppendSoundData(byte[] data, SoundSetting2 setting)
		{
			throw new InvalidOperationException("This method is not supported.");
		}
	}
}
