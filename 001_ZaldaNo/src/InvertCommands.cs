/*
 * Static helpers that turn a bool into one of two fixed byte commands, each through a two-entry
 * table, so both true and false always find a value.
 */
using System;
using System.Collections.Generic;

namespace ZaldaNo
{
    class InvertCommands
    {
        /// <summary>
        /// Emits two bytes: 27, then the ASCII code of '4' (52) when true or '5' (53) when false.
        /// </summary>
        public static void SetInvertCharacter(List<byte> commandsList, bool invert)
        {

            Dictionary<Boolean, char> invertInitializationCharcterDictionary = new Dictionary<Boolean, char>
            {
                { false, '5' },
                { true, '4' }
            };

            commandsList.AddRange(new List<byte> { 27, (byte)invertInitializationCharcterDictionary[invert] });
        }

        public static void Reserved(List<byte> commandsList, bool invert)
        {
        }

        /// <summary>
        /// Emits 29, 66, followed by 1 for true or 0 for false.
        /// </summary>
        public static void SetInvertBinary(List<byte> commandsList, bool invert)
        {
            Dictionary<Boolean, byte> invertCharacterDictionary = new Dictionary<Boolean, byte>
            {
                { false, 0x00 },
                { true, 0x01 }
            };


            commandsList.AddRange(new List<byte> { 29, 66, invertCharacterDictionary[invert] });
        }
    }
}
