/*
 * String keys that SoundSetting2 records on assignment, letting writers check which properties a
 * caller set.
 */
namespace ZaldaNo
{
    static class SoundPropertyNames
    {
        public const string Area = "Area";
        public const string SoundNumber = "SoundNumber";
        public const string Volume = "Volume";
        public const string Delay = "Delay";
        public const string Interval = "Interval";
        public const string Count = "Count";
    }
}
