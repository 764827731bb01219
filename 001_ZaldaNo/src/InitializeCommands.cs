/*
 * Static helpers that append initialization bytes: every variant sends 27, 64, and
 * InitializeAndSelectCodePage adds 28, 67, 49 directly after it.
 */
using System.Collections.Generic;

namespace ZaldaNo
{
    class InitializeCommands
    {
        public static void Initialize(List<byte> commandsList, InitializationMode type)
        {
            commandsList.AddRange(new List<byte> { 27, 64 }); // Initialization
        }

        public static void Reserved(List<byte> commandsList, InitializationMode type)
        {
        }

        public static void InitializeAndSelectCodePage(List<byte> commandsList, InitializationMode type)
        {
            commandsList.AddRange(new List<byte> { 27, 64 }); // Initialization
            commandsList.AddRange(new List<byte> { 28, 67, 49 });
        }

        public static void ResetInitialize(List<byte> commandsList, InitializationMode type)
        {
            commandsList.AddRange(new List<byte> { 27, 64 }); // Initialization
        }
    }
}
