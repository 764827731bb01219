using System.Collections.Generic;
using System.Text;

namespace ZaldaNo
{
    /// <summary>
    /// It is the base class for other command builder of the melody speakers.
    /// </summary>
    abstract partial class SpeakerCommandBuilderBase : IMelodySpeakerCommandBuilder
    {
        #region "Private fields"

        /// <summary>
        /// A object storing commands.
        /// </summary>
        private List<byte> commands;

        /// <summary>
        /// A correspondence table which indicates bell types.
        /// </summary>
        private static Dictionary<byte, byte[]> BellCodes
        {
            get
            {
                return new Dictionary<byte, byte[]>()
                {
                   { 0, new byte[] { 0x1B, 0x1D, 0x19, 0x11, 0x02, 0x09, 0x01, 0x1B, 0x1D, 0x19, 0x12, 0x02, 0x01, 0x00 }},
                   { 1, new byte[] { 0x1B, 0x1D, 0x19, 0x11, 0x02, 0x08, 0x02, 0x1B, 0x1D, 0x19, 0x12, 0x02, 0x01, 0x00 }},
                   { 3, new byte[] { 0x1B, 0x1D, 0x19, 0x11, 0x02, 0x07, 0x03, 0x1B, 0x1D, 0x19, 0x12, 0x02, 0x01, 0x00 }},
                   { 7, new byte[] { 0x1B, 0x1D, 0x19, 0x11, 0x02, 0x06, 0x04, 0x1B, 0x1D, 0x19, 0x12, 0x02, 0x01, 0x00 }},
                   { 15, new byte[] { 0x1B, 0x1D, 0x19, 0x11, 0x02, 0x05, 0x05, 0x1B, 0x1D, 0x19, 0x12, 0x02, 0x01, 0x00 }},
                   { 16, new byte[] { 0x1B, 0x1D, 0x19, 0x11, 0x02, 0x04, 0x01, 0x1B, 0x1D, 0x19, 0x12, 0x02, 0x02, 0x00 }},
                   { 31, new byte[] { 0x1B, 0x1D, 0x19, 0x11, 0x02, 0x04, 0x06, 0x1B, 0x1D, 0x19, 0x12, 0x02, 0x01, 0x00 }},
                   { 49, new byte[] { 0x1B, 0x1D, 0x19, 0x11, 0x02, 0x03, 0x02, 0x1B, 0x1D, 0x19, 0x12, 0x02, 0x02, 0x00 }},
                   { 56, new byte[] { 0x1B, 0x1D, 0x19, 0x11, 0x02, 0x03, 0x03, 0x1B, 0x1D, 0x19, 0x12, 0x02, 0x02, 0x00 }},
                   { 63, new byte[] { 0x1B, 0x1D, 0x19, 0x11, 0x02, 0x03, 0x07, 0x1B, 0x1D, 0x19, 0x12, 0x02, 0x01, 0x00 }},
                   { 121, new byte[] { 0x1B, 0x1D, 0x19, 0x11, 0x02, 0x02, 0x04, 0x1B, 0x1D, 0x19, 0x12, 0x02, 0x02, 0x00 }},
                   { 127, new byte[] { 0x1B, 0x1D, 0x19, 0x11, 0x02, 0x02, 0x08, 0x1B, 0x1D, 0x19, 0x12, 0x02, 0x01, 0x00 }},
                   { 170, new byte[] { 0x1B, 0x1D, 0x19, 0x11, 0x02, 0x01, 0x01, 0x1B, 0x1D, 0x19, 0x12, 0x02, 0x05, 0x00 }},
                   { 238, new byte[] { 0x1B, 0x1D, 0x19, 0x11, 0x02, 0x01, 0x03, 0x1B, 0x1D, 0x19, 0x12, 0x02, 0x03, 0x00 }},
                   { 247, new byte[] { 0x1B, 0x1D, 0x19, 0x11, 0x02, 0x01, 0x04, 0x1B, 0x1D, 0x19, 0x12, 0x02, 0x02, 0x00 }},
                   { 251, new byte[] { 0x1B, 0x1D, 0x19, 0x11, 0x02, 0x01, 0x05, 0x1B, 0x1D, 0x19, 0x12, 0x02, 0x02, 0x00 }},
                   { 253, new byte[] { 0x1B, 0x1D, 0x19, 0x11, 0x02, 0x01, 0x06, 0x1B, 0x1D, 0x19, 0x12, 0x02, 0x02, 0x00 }},
                   { 254, new byte[] { 0x1B, 0x1D, 0x19, 0x11, 0x02, 0x01, 0x07, 0x1B, 0x1D, 0x19, 0x12, 0x02, 0x02, 0x00 }},
                   { 255, new byte[] { 0x1B, 0x1D, 0x19, 0x11, 0x02, 0x01, 0x09, 0x1B, 0x1D, 0x19, 0x12, 0x02, 0x01, 0x00 }},
                };
            }
        }

        /// <summary>
        /// A correspondence table which indicates bell tones.
        /// </summary>
        private static Dictionary<byte, byte> BellTones
        {
            get
            {
                return new Dictionary<byte, byte>()
                {
                   { 0, 0 },
                   { 1, 1 },
                   { 2, 3 },
                   { 3, 7 },
                   { 4, 15 },
                   { 5, 16 },
                   { 6, 31 },
                   { 7, 49 },
                   { 8, 56 },
                   { 9, 63 },
                   { 10, 121 },
                   { 11, 127 },
                   { 12, 170 },
                   { 13, 238 },
                   { 14, 247 },
                   { 15, 251 }
                };
            }
        }
        #endregion

        #region "Public methods"

        /// <summary>
        /// A constructor.
        /// </summary>
        public SpeakerCommandBuilderBase()
        {
            commands = new List<byte>();
        }

        /// <summary>
        /// Gets the command which has already been built.
        /// </summary>
        public byte[] Commands
        {
            get
            {
                return commands.ToArray();
            }
        }

        /// <summary>
        /// Attach setting for play sound.
        /// </summary>
        /// <param name="setting">Setting for sound.</param>
        abstract public void AppendSound(SoundSetting2 setting);

        /// <summary>
        /// Attach data of music to command.
        /// </summary>
        /// <param name="data">Sound data.</param>
        /// <param name="setting">Setting for sound.</param>
        abstract public void AppendSoundData(byte[] data, SoundSetting2 setting);

        #endregion

        #region "Protected methods"

        /// <summary>
        /// Gets or sets the list storing commands.
        /// </summary>
        protected List<byte> CommandBuffer
        {
            get { return commands; }
            set { commands = value; }
        }

        /// <summary>
        /// Add a byte to command.
        /// </summary>
        /// <param name="command">Command byte.</param>
        protected void AddCommand(byte command)
        {
            this.commands.Add(command);
        }

        /// <summary>
        /// Add bytes to command.
        /// </summary>
        /// <param name="command">Command bytes.</param>
        protected void AddCommands(byte[] command)
        {
            this.commands.AddRange(command);
        }

        /// <summary>
        /// Add the bell code for a tone into command.
        /// </summary>
        /// <param name="command">Tone value.</param>
        protected void AppendToneByte(byte command)
        {
            this.AppendToneBytes(new byte[] { command });
        }

        /// <summary>
        /// Add the bell codes for tones into command.
        /// </summary>
        /// <param name="command">Tone values.</param>
        protected void AppendToneBytes(byte[] command)
        {
            foreach (byte b in command)
            {
                if (BellCodes.ContainsKey(b))
                {
                    this.AddCommands(BellCodes[b]);
                }
            }
        }

        /// <summary>
        /// Add parameter to command.
        /// </summary>
        /// <param name="parameter">Parameter.</param>
        protected void AppendNoteByte(byte parameter)
        {
            AppendNoteBytes(new byte[] { parameter });
        }

        /// <summary>
        /// Add parameter to command.
        /// </summary>
        /// <param name="parameter">Parameter.</param>
        protected void AppendNoteBytes(byte[] parameter)
        {
            foreach (byte b in parameter)
            {
                if (BellTones.ContainsKey(b))
                {
                    this.AppendToneByte(BellTones[b]);
                }
            }
        }

        /// <summary>
        /// Validate the volume value.
        /// </summary>
        /// <param name="volume">Volume to play melody sound with speaker.</param>
        protected int ResolveVolume(int volume)
        {
            if (volume == SoundSetting2.VolumeOff)
                return this.OffVolume;
            else if (volume == SoundSetting2.VolumeMin)
                return this.LowVolume;
            else if (volume == SoundSetting2.VolumeMax)
                return this.HighVolume;
            else
                return volume;
        }

        /// <summary>
        /// Joins the property names into a braced, comma-separated list.
        /// </summary>
        /// <return>Joined property names.</return>
        protected string JoinPropertyNames(string[] changedProperties)
        {
            StringBuilder ret = new StringBuilder();
            ret.Append("{");
            for (int i = 0; i < changedProperties.Length; i++)
            {
                string d = changedProperties[i];
                ret.Append(d);
                if (i != changedProperties.Length - 1)
                    ret.Append(",");
            }
            ret.Append("}");
            return ret.ToString();
        }
        #endregion

    }
}
