/*
 * Appends code-page selection sequences for a printer to a byte list that the caller owns. Each of
 * the four working methods builds a fresh lookup table on every call and maps the CodePage
 * argument to a number. It then casts that number to a byte and appends a fixed escape prefix
 * followed by that byte. Nothing is sent or returned, so the caller decides when the collected
 * bytes are flushed. Two methods use the four-byte ESC GS t form and two use the three-byte ESC t
 * form, and each pair differs only in its table.
 */
using System.Collections.Generic;

namespace ZaldaNo
{
    internal class CodePageCommands
    {
        /// <summary>
        /// Emits ESC GS t n, with n taken from the table below; the list is only appended to, so
        /// anything already queued stays ahead of this sequence.
        /// </summary>
        public static void SetCodePageWithGroup(List<byte> commandsList, CodePage type)
        {
            // A CodePage value missing from this table makes the indexer throw
            // KeyNotFoundException before any byte is appended. CP999 and CP1252 both map to 32,
            // so two different code pages can produce the same byte.
            Dictionary<CodePage, int> typelist = new Dictionary<CodePage, int>() {
                {CodePage.CP437, 1},
                {CodePage.CP737, 15},
                {CodePage.CP772, 19},
                {CodePage.CP774, 20},
                {CodePage.CP851, 16},
                {CodePage.CP852, 5},
                {CodePage.CP855, 11},
                {CodePage.CP857, 12},
                {CodePage.CP858, 4},
                {CodePage.CP860, 6},
                {CodePage.CP861, 7},
                {CodePage.CP862, 13},
                {CodePage.CP863, 8},
                {CodePage.CP864, 14},
                {CodePage.CP865, 9},
                {CodePage.CP866, 10},
                {CodePage.CP869, 17},
                {CodePage.CP874, 21},
                {CodePage.CP928, 18},
                {CodePage.CP932, 2},  // 'CP932'
                {CodePage.CP998, 0},
                {CodePage.CP999, 32},
                {CodePage.CP1001, 72},
                {CodePage.CP1250, 33},
                {CodePage.CP1251, 34},
                {CodePage.CP1252, 32},
                {CodePage.CP2001, 73},
                {CodePage.CP3001, 74},
                {CodePage.CP3002, 75},
                {CodePage.CP3011, 76},
                {CodePage.CP3012, 77},
                {CodePage.CP3021, 78},
                {CodePage.CP3041, 79},
                {CodePage.CP3840, 64},
                {CodePage.CP3841, 65},
                {CodePage.CP3843, 66},
                {CodePage.CP3844, 67},
                {CodePage.CP3845, 68},
                {CodePage.CP3846, 69},
                {CodePage.CP3847, 70},
                {CodePage.CP3848, 71},
                {CodePage.UTF8, 128},
                {CodePage.Blank, 255}};

            // Example: CP852 looks up 5, so the list grows by 1B 1D 74 05; UTF8 gives 128 (0x80)
            // and Blank gives 255 (0xFF), both inside byte range, so the cast does not wrap for
            // this table.
            commandsList.AddRange(new byte[] { 0x1B, 0x1D, 0x74, (byte)typelist[type] });
        }

        public static void ResetCodePage(List<byte> commandsList, CodePage type)
        {
        }

        /// <summary>
        /// Uses the shorter ESC t n form (0x74 is 't') with its own numbering, which differs from
        /// the group table: CP852 is 18 here rather than 5.
        /// </summary>
        public static void SetCodePage(List<byte> commandsList, CodePage type)
        {
            // Most entries map to 0, so CP437, UTF8 and every other page without its own number
            // produce the same parameter byte; only Blank maps to 255.
            Dictionary<CodePage, int> typelist = new Dictionary<CodePage, int>() {
                {CodePage.CP437, 0},
                {CodePage.CP737, 0},
                {CodePage.CP772, 0},
                {CodePage.CP774, 0},
                {CodePage.CP851, 0},
                {CodePage.CP852, 18},
                {CodePage.CP855, 0},
                {CodePage.CP857, 0},
                {CodePage.CP858, 19},
                {CodePage.CP860, 3},
                {CodePage.CP861, 0},
                {CodePage.CP862, 0},
                {CodePage.CP863, 4},
                {CodePage.CP864, 0},
                {CodePage.CP865, 5},
                {CodePage.CP866, 17},
                {CodePage.CP869, 0},
                {CodePage.CP874, 0},
                {CodePage.CP928, 0},
                {CodePage.CP932, 1},  // 'CP932'
                {CodePage.CP998, 0},
                {CodePage.CP999, 16},
                {CodePage.CP1001, 0},
                {CodePage.CP1250, 0},
                {CodePage.CP1251, 0},
                {CodePage.CP1252, 16},
                {CodePage.CP2001, 0},
                {CodePage.CP3001, 0},
                {CodePage.CP3002, 0},
                {CodePage.CP3011, 0},
                {CodePage.CP3012, 0},
                {CodePage.CP3021, 0},
                {CodePage.CP3041, 0},
                {CodePage.CP3840, 0},
                {CodePage.CP3841, 0},
                {CodePage.CP3843, 0},
                {CodePage.CP3844, 0},
                {CodePage.CP3845, 0},
                {CodePage.CP3846, 0},
                {CodePage.CP3847, 0},
                {CodePage.CP3848, 0},
                {CodePage.UTF8, 0},
                {CodePage.Blank, 255}};

            // Example: CP866 maps to 17, so 1B 74 11 is appended after whatever the list already
            // holds.
            commandsList.AddRange(new byte[] { 0x1B, 0x74, (byte)typelist[type] });
        }

        /// <summary>
        /// Has the same three-byte ESC t n layout and the same arguments as SetCodePage but uses a
        /// third numbering, so the output depends on which of the two the caller picks.
        /// </summary>
        public static void SetCodePageLegacy(List<byte> commandsList, CodePage type)
        {
            // Unlike the SetCodePage table, Blank maps to 0 here, which matches CP437 and every
            // other unnumbered page, so Blank cannot be told apart from them in the output.
            Dictionary<CodePage, int> typelist = new Dictionary<CodePage, int>() {
                {CodePage.CP437, 0},
                {CodePage.CP737, 13},
                {CodePage.CP772, 14},
                {CodePage.CP774, 15},
                {CodePage.CP851, 0},
                {CodePage.CP852, 6},
                {CodePage.CP855, 9},
                {CodePage.CP857, 10},
                {CodePage.CP858, 2},
                {CodePage.CP860, 3},
                {CodePage.CP861, 7},
                {CodePage.CP862, 11},
                {CodePage.CP863, 4},
                {CodePage.CP864, 12},
                {CodePage.CP865, 5},
                {CodePage.CP866, 8},
                {CodePage.CP869, 0},
                {CodePage.CP874, 16},
                {CodePage.CP928, 0},
                {CodePage.CP932, 1},  // 'CP932'
                {CodePage.CP998, 0},
                {CodePage.CP999, 17},
                {CodePage.CP1001, 0},
                {CodePage.CP1250, 0},
                {CodePage.CP1251, 0},
                {CodePage.CP1252, 17},
                {CodePage.CP2001, 0},
                {CodePage.CP3001, 0},
                {CodePage.CP3002, 0},
                {CodePage.CP3011, 0},
                {CodePage.CP3012, 0},
                {CodePage.CP3021, 0},
                {CodePage.CP3041, 0},
                {CodePage.CP3840, 0},
                {CodePage.CP3841, 0},
                {CodePage.CP3843, 0},
                {CodePage.CP3844, 0},
                {CodePage.CP3845, 0},
                {CodePage.CP3846, 0},
                {CodePage.CP3847, 0},
                {CodePage.CP3848, 0},
                {CodePage.UTF8, 0},
                {CodePage.Blank, 0}};

            // Example: CP874 maps to 16, appending 1B 74 10; CP999 and CP1252 both give 17 (0x11).
            commandsList.AddRange(new byte[] { 0x1B, 0x74, (byte)typelist[type] });
        }

        /// <summary>
        /// Emits the same ESC GS t sequence with the same numbers as SetCodePageWithGroup, except
        /// that Blank yields 0 instead of 255; an edit to a shared entry has to be made in both
        /// tables to keep them aligned.
        /// </summary>
        public static void SetCodePageWithGroupBlank(List<byte> commandsList, CodePage type)
        {
            Dictionary<CodePage, int> typelist = new Dictionary<CodePage, int>() {
                {CodePage.CP437, 1},
                {CodePage.CP737, 15},
                {CodePage.CP772, 19},
                {CodePage.CP774, 20},
                {CodePage.CP851, 16},
                {CodePage.CP852, 5},
                {CodePage.CP855, 11},
                {CodePage.CP857, 12},
                {CodePage.CP858, 4},
                {CodePage.CP860, 6},
                {CodePage.CP861, 7},
                {CodePage.CP862, 13},
                {CodePage.CP863, 8},
                {CodePage.CP864, 14},
                {CodePage.CP865, 9},
                {CodePage.CP866, 10},
                {CodePage.CP869, 17},
                {CodePage.CP874, 21},
                {CodePage.CP928, 18},
                {CodePage.CP932, 2},  // 'CP932'
                {CodePage.CP998, 0},
                {CodePage.CP999, 32},
                {CodePage.CP1001, 72},
                {CodePage.CP1250, 33},
                {CodePage.CP1251, 34},
                {CodePage.CP1252, 32},
                {CodePage.CP2001, 73},
                {CodePage.CP3001, 74},
                {CodePage.CP3002, 75},
                {CodePage.CP3011, 76},
                {CodePage.CP3012, 77},
                {CodePage.CP3021, 78},
                {CodePage.CP3041, 79},
                {CodePage.CP3840, 64},
                {CodePage.CP3841, 65},
                {CodePage.CP3843, 66},
                {CodePage.CP3844, 67},
                {CodePage.CP3845, 68},
                {CodePage.CP3846, 69},
                {CodePage.CP3847, 70},
                {CodePage.CP3848, 71},
                {CodePage.UTF8, 128},
                {CodePage.Blank, 0}};

            // Example: Blank maps to 0 here, so the appended bytes are 1B 1D 74 00, the same
            // output that CP998 produces.
            commandsList.AddRange(new byte[] { 0x1B, 0x1D, 0x74, (byte)typelist[type] });
        }
    }
}
