using System.Collections.Generic;

namespace ZaldaNo
{
    /// <summary>
    ///static portion of SoundSetting is available ,too.
    ///Example:SoundSetting.VolumeOff
    /// </summary>
    public class SoundSetting2 : SoundSettingBase
    {
        private List<string> editedProperty { get; set; } = new List<string>();

        /// <summary>
        /// Sound storage area : Area1 or Area2
        /// </summary>
        public StorageArea SoundStorageArea
        {
            get => _SoundStorageArea;
            set
            {
                _SoundStorageArea = value;
                addPropertyName(SoundPropertyNames.Area);
            }
        }
        StorageArea _SoundStorageArea;

        /// <summary>
        /// Sound number(0-15)
        /// " 4" means Sound No.5. Because "0" means Sound No.1.(This parameter is different from Sound number represented in the failure clear procedure.)
        /// </summary>
        public int SoundNumber
        {
            get => _SoundNumber;
            set
            {
                _SoundNumber = value;
                addPropertyName(SoundPropertyNames.SoundNumber);
            }
        }
        int _SoundNumber;

        /// <summary>
        /// Volume.
        ///Buzzer Off -2,BuzzerVolume minimum -3,Buzzer Volume maximum -4.
        /// </summary>
        public int Volume
        {
            get => _Volume;
            set
            {
                _Volume = value;
                addPropertyName(SoundPropertyNames.Volume);
            }
        }
        int _Volume;

        /// <summary>
        /// Repeat count.
        /// "0" means Infinite.
        /// Default: "1"
        /// </summary>
        public int Count
        {
            get => _Count;
            set
            {
                _Count = value; addPropertyName(SoundPropertyNames.Count);
            }
        }
        int _Count = 1;

        /// <summary>
        /// Delay time between start and next repeat. (unit:ms)
        /// "200" means 200 milliseconds.
        /// Default: "0"       
        /// </summary>
        public int Delay
        {
            get => _Delay;
            set
            {
                _Delay = value;
                addPropertyName(SoundPropertyNames.Delay);
            }
        }


        int _Delay;

        /// <summary>
        /// Interval between end and next repeat. (unit:ms)
        /// "200" means 200 milliseconds.
        /// Default: "0"      
        /// </summary>
        public int Interval
        {
            get => _Interval;
            set
            {
                _Interval = value;
                addPropertyName(SoundPropertyNames.Interval);
            }
        }
        int _Interval;


        static public int VolumeOff => -2;

        static public int VolumeMin => -3;

        static public int VolumeMax => -4;

        void addPropertyName(string name)
        {
            if (!this.editedProperty.Contains(name))
            {
                this.editedProperty.Add(name);
            }
        }

        internal bool HasSetting(string name)
        {
            return this.editedProperty.Contains(name);
        }

        internal string[] GetSettingNames()
        {
            return this.editedProperty.ToArray();
        }
        internal string[] GetSettingNamesExcept(string exceptName)
        {
            return this.GetSettingNamesExcludingAll(new string[] { exceptName });
        }

        internal string[] GetSettingNamesExcludingAll(string[] exceptNames)
        {
            List<string> except = new List<string>(exceptNames);
            List<string> list = new List<string>();

            foreach (var item in this.editedProperty)
            {
                if (except.Contains(item))
                {
                    continue;
                }
                list.Add(item);
            }
            return list.ToArray();
        }

    }
}
