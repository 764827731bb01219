/*
 * Holds shared settings: a file count limit and an output folder name.
 */
namespace StarSoundConverter
{
    public class Constants
    {
        public static readonly int MaxFileCount = 50;
        public static readonly string OutputDirectryName = "変換済フォルダ";
    }
}
