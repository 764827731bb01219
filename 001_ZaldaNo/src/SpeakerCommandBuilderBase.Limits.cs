namespace ZaldaNo
{
    abstract partial class SpeakerCommandBuilderBase
    {
        /// <summary>The largest number of sounds; -1 means no limit.</summary>
        protected virtual int MaxSoundCount => -1;

        /// <summary>The longest delay; -1 means no limit.</summary>
        protected virtual int MaxDelay => -1;

        /// <summary>The longest interval; -1 means no limit.</summary>
        protected virtual int MaxInterval => -1;

        /// <summary>The code of storage area 1.</summary>
        protected virtual int AreaOneCode => 0;

        /// <summary>The code of storage area 2.</summary>
        protected virtual int AreaTwoCode => 1;

        /// <summary>The loudest volume.</summary>
        protected virtual int MaxVolume => 15;

        /// <summary>The volume of SoundSetting.VolumeOff: silent.</summary>
        protected virtual int OffVolume => 0;

        /// <summary>The volume of SoundSetting.VolumeMin: the quietest that can be heard.</summary>
        protected virtual int LowVolume => 1;

        /// <summary>The volume of SoundSetting.VolumeMax: the loudest.</summary>
        protected virtual int HighVolume => MaxVolume;

        void IMelodySpeakerCommandBuilder.AppendSound(SoundSetting setting) => AppendSound(setting);

        void IMelodySpeakerCommandBuilder.AppendSoundData(byte[] data, SoundSetting setting) => AppendSoundData(data, setting);
    }
}
