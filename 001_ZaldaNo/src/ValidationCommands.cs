/*
 * Static helpers that append a four-byte command: 27, 30, 120, then a mode byte chosen from a
 * LabelType.
 */
using System.Collections.Generic;

namespace ZaldaNo
{
    class ValidationCommands
    {
        public static void Reserved(List<byte> commandsList, LabelType type)
        {
        }

        public static void SetValidation(List<byte> commandsList, LabelType type)
        {
            // Valid sends 1 and ValidWithDetection sends 2. Invalid and any other value fall to
            // the default and send 0, so unlike the dictionary-based commands this method never
            // throws on an unexpected enum value.
            switch (type)
            {
                case LabelType.Valid:
                    commandsList.AddRange(new List<byte> { 27, 30, 120, 1 });
                    break;
                case LabelType.ValidWithDetection:
                    commandsList.AddRange(new List<byte> { 27, 30, 120, 2 });
                    break;
                case LabelType.Invalid:
                default:
                    commandsList.AddRange(new List<byte> { 27, 30, 120, 0 });
                    break;
            }
        }

        public static void Reserved2(List<byte> commandsList, LabelType type)
        {
        }

        public static void Reserved3(List<byte> sendBuffer, LabelType type)
        {
        }

        public static void Reserved4(List<byte> commandsList, LabelType type)
        {
        }
    }
}
