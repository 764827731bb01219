/*
 * Turns SoundSetting2 requests and raw wave data into sound command bytes. AppendSound checks
 * which properties the caller assigned, then picks one of six commands based on which of
 * SoundNumber, Area and Volume were set. It hands each command to the base class's AppendToneBytes
 * and AppendNoteBytes. AppendSoundData parses the data with ImageReader, validates it through
 * checkFormat and maps it to a format code with getFormat. It then emits a nine-byte header
 * followed by the sample bytes through AddCommands. Range checks run before the bytes of the
 * command they guard are appended.
 */
using System;
using System.Linq;

namespace ZaldaNo
{
    internal class SoundCommandWriter : SpeakerCommandBuilderBase
    {
        protected override int AreaOneCode => 0;

        protected override int AreaTwoCode => 1;

        protected override int MaxVolume => 15;

        /// <summary>
        /// A null setting is treated as an empty one, which falls through every branch and reaches
        /// the stop command at the end.
        /// </summary>
        public override void AppendSound(SoundSetting2 setting)
        {
            if (setting == null)
            {
                setting = new SoundSetting2();
            }

            // Only SoundNumber, Area and Volume may have been assigned; any other recorded name,
            // such as Delay or Count, makes the call throw with those names joined by the base
            // class.
            var others = setting.GetSettingNamesExcludingAll(new[] { SoundPropertyNames.SoundNumber, SoundPropertyNames.Area, SoundPropertyNames.Volume });
            if (others.Length != 0)
            {
                throw new ArgumentException(base.JoinPropertyNames(others), SoundPropertyNames.Count);
            }

            // SoundNumber and Area must be set together: these two checks reject either one alone,
            // so later branches can treat Area being set as meaning both are set.
            if (setting.HasSetting(SoundPropertyNames.SoundNumber) && !setting.HasSetting(SoundPropertyNames.Area))
            {
                throw new ArgumentException("SoundNumber must be specified", nameof(setting));
            }

            if (!setting.HasSetting(SoundPropertyNames.SoundNumber) && setting.HasSetting(SoundPropertyNames.Area))
            {
                throw new ArgumentException("SoundNumber must be specified", nameof(setting));
            }

            // Area1 without Volume plays the sound; Area1 with Volume falls through to the
            // combined command further down.
            if (setting.SoundStorageArea == StorageArea.Area1 && setting.HasSetting(SoundPropertyNames.Area))
            {
                if (!setting.HasSetting(SoundPropertyNames.Volume))
                {
                    AppendSoundPlay(setting.SoundNumber);
                    return;
                }
            }

            // Area2 without Volume uses the 0x03 play command instead of 0x01.
            if (setting.SoundStorageArea == StorageArea.Area2 && setting.HasSetting(SoundPropertyNames.Area) && !setting.HasSetting(SoundPropertyNames.Volume))
            {
                AppendSoundPlayFromSoundStorageArea1(setting.SoundNumber);
                return;
            }
            // Volume alone changes the volume without playing anything.
            if (!setting.HasSetting(SoundPropertyNames.SoundNumber) && !setting.HasSetting(SoundPropertyNames.Area) && setting.HasSetting(SoundPropertyNames.Volume))
            {
                AppendSoundSetVolume(setting.Volume);
                return;
            }

            // With number, area and volume all set, Area1 sends 0x0F and Area2 below sends 0x10,
            // each carrying the number and volume in the second pair.
            if (setting.SoundStorageArea == StorageArea.Area1 && setting.HasSetting(SoundPropertyNames.Area) && setting.HasSetting(SoundPropertyNames.Volume))
            {
                AppendSoundSetVolumeAndPlay(setting.SoundNumber, setting.Volume);
                return;
            }

            if (setting.SoundStorageArea == StorageArea.Area2 && setting.HasSetting(SoundPropertyNames.Area) && setting.HasSetting(SoundPropertyNames.Volume))
            {
                AppendSoundSetVolumeAndPlayFromSoundStorageArea1(setting.SoundNumber, setting.Volume);
                return;
            }

            // Something is still set here only when Area holds a value other than Area1 or Area2,
            // which has no matching command.
            if (setting.HasSetting(SoundPropertyNames.SoundNumber) || setting.HasSetting(SoundPropertyNames.Area) || setting.HasSetting(SoundPropertyNames.Volume))
            {
                throw new InvalidOperationException();
                return;
            }

            // Nothing set at all, including a null setting, sends the stop command.
            AppendSoundStop();
        }


        /// <summary>
        /// Each command is a 0xFD-led pair through AppendToneBytes and a data pair through
        /// AppendNoteBytes; here the data pair is the number, 0 to 7, followed by a zero.
        /// </summary>
        void AppendSoundPlay(int number)
        {
            if (number < 0 || 7 < number)
            {
                throw new ArgumentOutOfRangeException(nameof(number), $"number must be between 0 and 7. but {number}");
            }

            AppendToneBytes(new byte[] { 0xFD, 0x01 });
            AppendNoteBytes(new byte[] { (byte)number, 0x00 });
        }
        void AppendSoundPlayFromSoundStorageArea1(int number)
        {
            if (number < 0 || 7 < number)
            {
                throw new ArgumentOutOfRangeException(nameof(number), $"number must be between 0 and 7. but {number}");
            }

            AppendToneBytes(new byte[] { 0xFD, 0x03 });
            AppendNoteBytes(new byte[] { (byte)number, 0x00 });
        }

        /// <summary>
        /// Volume goes through ResolveVolume first, so the 0 to 15 check applies to the resolved
        /// value, not the caller's raw one; the number byte is zero.
        /// </summary>
        void AppendSoundSetVolume(int volume)
        {
            volume = this.ResolveVolume(volume);
            if (volume < 0 || 0x0F < volume)
            {
                throw new ArgumentOutOfRangeException(nameof(volume), $"volume must be between 0 and 15. but {volume} ");
            }

            AppendToneBytes(new byte[] { 0xFD, 0x07 });
            AppendNoteBytes(new byte[] { 0x00, (byte)volume });
        }

        /// <summary>
        /// Both the number and volume checks run before anything is appended, so a bad volume
        /// leaves no partial command.
        /// </summary>
        void AppendSoundSetVolumeAndPlay(int number, int volume)
        {
            if (number < 0 || 7 < number)
            {
                throw new ArgumentOutOfRangeException(nameof(number), $"number must be between 0 and 7. but {number} ");
            }

            volume = this.ResolveVolume(volume);
            if (volume < 0 || 0x0F < volume)
            {
                throw new ArgumentOutOfRangeException(nameof(volume), $"volume must be between 0 and 15. but {volume} ");
            }

            AppendToneBytes(new byte[] { 0xFD, 0x0F });
            AppendNoteBytes(new byte[] { (byte)number, (byte)volume });
        }

        /// <summary>
        /// Stop carries no data, so both bytes of the second pair are zero.
        /// </summary>
        void AppendSoundStop()
        {
            AppendToneBytes(new byte[] { 0xFD, 0x1F });
            AppendNoteBytes(new byte[] { 0x00, 0x00 });
        }

        void AppendSoundSetVolumeAndPlayFromSoundStorageArea1(int number, int volume)
        {
            if (number < 0 || 7 < number)
            {
                throw new ArgumentOutOfRangeException(nameof(number), $"number must be between 0 and 7. but {number} ");
            }

            volume = this.ResolveVolume(volume);
            if (volume < 0 || 0x0F < volume)
            {
                throw new ArgumentOutOfRangeException(nameof(volume), $"volume must be between 0 and 15. but {volume} ");
            }

            AppendToneBytes(new byte[] { 0xFD, 0x10 });
            AppendNoteBytes(new byte[] { (byte)number, (byte)volume });
        }

        /// <summary>
        /// Appends a sample upload: validates the setting and wave data, converts 8-bit samples,
        /// then writes the header and the samples.
        /// </summary>
        public override void AppendSoundData(byte[] data, SoundSetting2 setting)
        {
            if (setting == null)
            {
                setting = new SoundSetting2();
            }

            // Only Volume may be set here; number, area, count and every other recorded name are
            // rejected.
            var others = setting.GetSettingNamesExcludingAll(new string[] { SoundPropertyNames.Volume });
            if (others.Length != 0)
            {
                throw new ArgumentException(JoinPropertyNames(others), nameof(setting));
            }

            // Any exception thrown by ReadImage is replaced by one FormatException, so the
            // original cause is not kept.
            ImageReader wi = new ImageReader();
            try
            {
                wi.ReadImage(data);
            }
            catch (Exception)
            {
                throw new FormatException("Currently, SM-S220i only supports 8bits Monaural 12.8kHz or 16bits Monaural 12.8kHz sounds.");
            }
            var info = wi.Image;

            checkFormat(info);
            // The 128000 limit counts sample bytes, not samples, so 16-bit data allows half as
            // many samples as 8-bit data.
            if (128000 < info.Data.Length)
            {
                throw new ArgumentOutOfRangeException(nameof(setting), $"max size is 128000.but {info.Data.Length} ");
            }

            byte[] pcmData;
            if (info.Flags == 8)
            {
                // 8-bit samples have their top bit flipped: 0 becomes 128, 127 becomes 255, 128
                // becomes 0 and 200 becomes 72; 16-bit data passes through unchanged.
                pcmData = info.Data.Select(x => { if (x < 128) { return (byte)(x + 128); } else { return (byte)(x - 128); } }).ToArray();
            }
            else
            {
                pcmData = info.Data;
            }


            // checkFormat has already limited Height and Flags, so getFormat returns 1 or 2 here
            // without throwing.
            var format = this.getFormat(info);

            // The range check runs even when Volume was never assigned, using the property's
            // default through ResolveVolume.
            var volume = this.ResolveVolume(setting.Volume);
            if (volume < 0 || 0x0F < volume)
            {
                throw new ArgumentOutOfRangeException(nameof(volume), $"volume must be between 0 and 15. but {volume} ");
            }
            byte VOLUME;
            // An unassigned volume is sent as 0xFF rather than as the resolved value.
            if (!setting.HasSetting(SoundPropertyNames.Volume))
            {
                VOLUME = 0xFF;       //設定しない場合は"0xFF"
            }
            else
            {
                VOLUME = (byte)volume;
            }

            // The length is split into three bytes: 128000 gives high 1, middle 244 (62464 / 256)
            // and low 0, since 65536 + 62464 = 128000.
            var size = pcmData.Length;
            var size_H = size / (256 * 256);
            var size_MH = (size - (size_H * 256 * 256)) / 256;
            var size_ML = size % 256;

            // The header is a fixed four-byte prefix, the format code, the volume byte, then the
            // length low, middle and high; the samples follow immediately.
            AddCommands(new byte[] { 0x1B, 0x1D, 0x73, 0x52, format, VOLUME, (byte)size_ML, (byte)size_MH, (byte)size_H });
            AddCommands(pcmData);
        }

        /// <summary>
        /// Maps Height 12800 with Flags 16 to code 2 and with Flags 8 to code 1; any other
        /// combination throws.
        /// </summary>
        byte getFormat(PacketHeader format)
        {
            byte output = 1;
            if (format.Height == 12800)
            {
                if (format.Flags == 16)
                {
                    output = 2;
                }
                else if (format.Flags == 8)
                {
                    output = 1;
                }
                else
                {
                    throw new InvalidOperationException();
                }
            }
            else
            {
                throw new InvalidOperationException();
            }

            return output;
        }


        /// <summary>
        /// Rejects data unless Kind is PacketKind.Low, Height is 12800, Flags is 8 or 16 and Width
        /// is 1, checked in that order, so the first failing field decides the message.
        /// </summary>
        void checkFormat(PacketHeader format)
        {
            var tag = format.Kind;
            if (tag != PacketKind.Low)
            {
                throw new FormatException("Only LPCM wave is supported");
            }

            var samplingRate = format.Height;
            if (samplingRate != 12800)
            {
                throw new FormatException("Currently, SM-S220i only supports 12.8kHz sampling rate.");
            }

            if ((format.Flags != 16) && (format.Flags != 8))
            {
                throw new FormatException("Currently, SM-S220i only supports 8bits or 16bits format sounds.");
            }

            if (format.Width != 1)
            {
                throw new FormatException("Currently, SM-S220i only supports monaural sound.");
            }
        }

    }
}
