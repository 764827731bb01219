/*
 * Turns the pixel buffer of an ImageDitherer into image-transfer command bytes in several formats
 * and appends them to the caller's byte list. Each public method clamps the horizontal position
 * and walks the image in horizontal stripes of 24 rows, 8 rows or single rows. It packs dark
 * pixels into set bits, with the leftmost or topmost pixel in the high bit; dark means an RGB
 * average below 127, or what IsDarkPixel reports in AppendXRaster. In every method except
 * AppendPageImage, rows or stripes without a set bit are not sent as image data; they are counted
 * and emitted as feed commands just before the next printed stripe, and once more after the last
 * one. Several formats can trim a stripe after its last non-empty byte or column, and
 * AppendGraphicsRle and AppendPageImage also build a run-length encoded form. Each method collects
 * its command pieces as separate arrays, joins them into one array and appends that with a single
 * AddRange, so the list only grows when a method completes.
 */
using System.Collections.Generic;
using System.Linq;

namespace ZaldaNo
{
    /// <summary>
    /// Builds the printer commands that transmit image data.
    /// </summary>
    internal class RasterCommands
    {
        /// <summary>
        /// Longest run or literal group that AppendPageImage puts under one header byte. Because 58
        /// is below 64, the count fits in the six low bits, under the 0xC0 run flag and the 0x80
        /// literal flag, and bit 6 separates the two kinds.
        /// </summary>
        private const int MaxRunLength = 58;

        /// <summary>
        /// Create command to transmission graphic data - A.1.
        /// </summary>
        /// <param name="commandsList">The command list to be added.</param>
        /// <param name="converter">ImageDitherer object.</param>
        /// <param name="position">The horizontal print position.</param>
        /// <param name="absolutePosition">If true, add absolute position command, otherwise add relative position command.</param>
        /// <param name="compress">Whether to use the mode graphics compression.</param>
        public static void AppendXRaster(List<byte> commandsList, ImageDitherer converter, int position, bool absolutePosition, bool compress)
        {
            // Builds 24-row stripes in column order: each column takes three bytes, and the top
            // row of the stripe lands in the high bit of the first byte. A stripe is only started
            // at a row that has a dark dot, so blank rows are consumed one at a time.
            int width = (int)converter.Width;
            int height = (int)converter.Height;

            //SafeArea check
            if (position < 0) { position = 0; }
            // The clamped position is written later as a low byte and a high byte; for example,
            // 300 gives 44 and 1, and 1024 gives 0 and 4.
            if (position > 1024) { position = 1024; }

            // The pieces are gathered in order here, and commandLength keeps their running total,
            // so the final array can be allocated once at the end.
            List<byte[]> commandList = new List<byte[]>();
            int commandLength = 0;
            // Counts rows with no dark dot that have not yet been fed. The count is flushed before
            // the next printed stripe and again after the loop.
            int wait_mode_line_num = 0;

            for (int stripe_yaxis = 0; stripe_yaxis < height; stripe_yaxis++)
            {
                // A fresh buffer for each stripe, sized for the full width: a 4-byte header plus 3
                // bytes per column. Its width field is rewritten if the stripe is trimmed.
                byte[] image_data = new byte[(4 + (width * 3))];
                image_data[0] = 0x1B;
                image_data[1] = 0x58;
                // The column count is stored as a low byte then a high byte; a width of 600 gives
                // 88 and 2.
                image_data[2] = (byte)(width % 256);
                image_data[3] = (byte)(width / 256);
                int image_data_pointer = 4;

                int last_column = -1;

                // A stripe normally covers the 24 rows from stripe_yaxis down. When only 10 rows
                // remain, it covers those 10.
                int number_of_lines = 24;
                //The last stripe may hold fewer lines
                if ((height - stripe_yaxis) < 24) { number_of_lines = (height - stripe_yaxis); }

                //Check whether there are any dots in the first line of the stripe
                for (int i_width = width - 1; i_width >= 0; i_width--)
                {
                    // Scans from the right, so last_column ends as the rightmost dark column of
                    // the stripe's first row. If that row has none, the whole stripe is skipped,
                    // and only that one row is counted as blank.
                    if (converter.IsDarkPixel(i_width, stripe_yaxis) == true)
                    {
                        last_column = i_width;
                        break;
                    }
                }

                // Packing happens only when the first row has a dot; otherwise the buffer is
                // dropped and the row joins the feed count.
                if (last_column != -1)
                {
                    for (int i_width = 0; i_width <= width - 1; i_width++)
                    {
                        // Number of bytes needed per column for this stripe's rows: 24 rows give
                        // 3, 20 rows also give 3, and 9 rows give 2.
                        int lines_num = (number_of_lines + 7) / 8;
                        for (int i_lines_num = 0; i_lines_num < lines_num; i_lines_num++)
                        {
                            //Convert dots into byte data
                            byte one_byte_data = 0;
                            int number_of_dots = 8;

                            // Only the final byte of a column can be partly filled: with 20 rows
                            // it takes 20 - 16 = 4 dots, and with 24 rows it takes all 8.
                            if (i_lines_num == lines_num - 1)
                            {
                                number_of_dots = ((number_of_lines / 8) == 0) ? 8 : number_of_lines - (lines_num - 1) * 8;
                            }

                            for (int j = 0; j < number_of_dots; j++)
                            {
                                // Each new row shifts the earlier ones up, so the first row of the
                                // group moves toward the high bit as the byte fills.
                                one_byte_data = (byte)(one_byte_data << 1);
                                if (converter.IsDarkPixel(i_width, stripe_yaxis + i_lines_num * 8 + j) == true)
                                {
                                    one_byte_data = (byte)(one_byte_data | 0x01);
                                }
                            }

                            // Left-aligns a partial byte; for example, the four dots 1011 become
                            // 10110000, which keeps the group's first row in the high bit as for a
                            // full byte.
                            one_byte_data = (byte)(one_byte_data << (8 - number_of_dots));

                            // Widens last_column to the rightmost column that has a dot in any row
                            // of the stripe, not only in the first row that started it.
                            if ((one_byte_data != 0x00) && (last_column < i_width))
                            {
                                last_column = i_width;
                            }

                            image_data[image_data_pointer++] = one_byte_data;
                        }
                        // Keeps a fixed stride of three bytes per column. When fewer bytes are
                        // filled, the skipped bytes keep their zero value from allocation; for
                        // example, 9 rows fill 2 bytes and skip 1.
                        image_data_pointer += 3 - lines_num;
                    }
                }

                if (last_column != -1)
                {
                    // Trimming drops the columns right of the last one with a dot. last_column
                    // becomes a count, so with 40 of 300 columns used, the header is rewritten to
                    // 40 and data ends at 4 + 120 bytes.
                    if (compress == true)
                    {
                        last_column = last_column + 1;
                        if (last_column < width)
                        {
                            image_data[2] = (byte)(last_column % 256);
                            image_data[3] = (byte)(last_column / 256);
                            System.Array.Copy(image_data, 4, image_data, 4, (last_column * 3));
                            image_data_pointer = 4 + (last_column * 3);
                        }
                    }

                    // Pending blank rows are fed before this stripe with 0x1B 0x49, at most 255
                    // per command; 600 rows become feeds of 255, 255 and 90.
                    while (wait_mode_line_num != 0)
                    {
                        if (wait_mode_line_num > 255)
                        {
                            wait_mode_line_num = wait_mode_line_num - 255;
                            commandList.Add(new byte[] { 0x1B, 0x49, (byte)(255) });
                        }
                        else
                        {
                            commandList.Add(new byte[] { 0x1B, 0x49, (byte)(wait_mode_line_num) });
                            wait_mode_line_num = 0;
                        }
                        commandLength += 3;
                    }

                    //Add an absolute position command
                    if ((position != 0) || (absolutePosition == true))
                    {
                        // This command is added before every printed stripe when position is
                        // non-zero or absolutePosition is set. A zero position without
                        // absolutePosition adds nothing.
                        byte[] position_command = new byte[] { 0x1B, 0x1D, 0x41, (byte)(position % 256), (byte)(position / 256) };
                        commandList.Add(position_command);
                        commandLength += position_command.Length;
                    }

                    // Only the filled part of the buffer is copied, so a trimmed stripe goes out
                    // shorter than the full width.
                    byte[] image_command = new byte[image_data_pointer];
                    System.Array.Copy(image_data, 0, image_command, 0, image_data_pointer);
                    commandList.Add(image_command);
                    commandLength += image_command.Length;

                    //Add a delimiter command
                    byte[] feed_command = new byte[] { 0x1B, 0x49, (byte)(number_of_lines) };
                    // The feed carries the stripe's own row count, so a final stripe of 10 rows
                    // feeds 10 rather than 24.
                    commandList.Add(feed_command);
                    commandLength += feed_command.Length;

                    //Skip the lines already sent in this stripe
                    stripe_yaxis += number_of_lines - 1;
                }
                else
                {
                    // A row with no dot counts as one blank row, and the for loop then moves on by
                    // exactly one row.
                    wait_mode_line_num += 1;
                }
            }

            // Blank rows at the bottom of the image are fed after the last printed stripe in the
            // same 255-row chunks, so the fed height covers the whole image.
            while (wait_mode_line_num != 0)
            {
                byte[] feed_data = new byte[] { 0x1B, 0x49, (byte)(255) };

                if (wait_mode_line_num > 255)
                {
                    wait_mode_line_num = wait_mode_line_num - 255;
                }
                else
                {
                    feed_data[2] = (byte)(wait_mode_line_num);
                    wait_mode_line_num = 0;
                }
                commandList.Add(feed_data);
                commandLength += 3;
            }

            // Joins the pieces in order. commandLength equals the sum of their lengths, so the
            // array is filled exactly, with no gap and no overflow.
            int pointer = 0;
            byte[] data_bytes = new byte[commandLength];

            foreach (byte[] target in commandList)
            {
                System.Array.Copy(target, 0, data_bytes, pointer, target.Length);
                pointer += target.Length;
            }

            commandsList.AddRange(data_bytes);
        }

        /// <summary>
        /// Create command to transmission graphic data - A.2.
        /// </summary>
        /// <param name="commandsList">The command list to be added.</param>
        /// <param name="converter">ImageDitherer object.</param>
        /// <param name="position">The horizontal print position.</param>
        /// <param name="absolutePosition">If true, add absolute position command, otherwise add relative position command.</param>
        /// <param name="compress">Whether to use the mode graphics compression.</param>
        public static void AppendRasterK(List<byte> commandsList, ImageDitherer converter, int position, bool absolutePosition, bool compress)
        {
            //SafeArea check
            if (position < 0) { position = 0; }
            // The position is clamped to 0..1024 before it goes into any two-byte position
            // command.
            if (position > 1024) { position = 1024; }

            // Bytes per row are ceil(Width / 8) up to 1024 pixels, and 128 beyond that. A
            // 300-pixel image gives 37 + 1 = 38 bytes; a 2000-pixel image gives 128, so only its
            // first 1024 pixels are packed.
            int width1 = 0;

            if (converter.Width > 1024)
                width1 = 128;
            else
                width1 = (int)converter.Width / 8;
            if (converter.Width <= 1024 && converter.Width % 8 != 0)
                width1++;

            List<byte[]> commandList = new List<byte[]>();
            int commandLength = 0;

            //Initialize header array
            byte[] one_bit_image_data = new byte[(4 + (width1 * 24))];
            // This one buffer is reused for every stripe. The header is written once, and each
            // stripe overwrites the row bytes from offset 4, with room for 24 rows of width1
            // bytes; in compress mode the width field is rewritten per stripe.
            one_bit_image_data[0] = 0x1B;
            one_bit_image_data[1] = 0x6B;
            one_bit_image_data[2] = (byte)(width1 % 256);
            one_bit_image_data[3] = (byte)(width1 / 256);

            // Blank rows waiting to be fed with 0x1B 0x49 before the next printed stripe or at the
            // end.
            int wait_mode_line_num = 0;

            // stripe_yaxis is also advanced inside the row loop, once per packed row, so the outer
            // increment on its own only steps over a blank starting row.
            for (int stripe_yaxis = 0; stripe_yaxis < converter.Height; stripe_yaxis++)
            {
                int one_bit_image_data_pointer = 4;
                int last_line = -1;

                int number_of_lines = 24;
                //The last stripe may hold fewer lines
                if ((converter.Height - stripe_yaxis) < 24) { number_of_lines = (int)(converter.Height - stripe_yaxis); }

                // Packs row by row: row i of the stripe fills width1 bytes starting at offset 4 +
                // i * width1.
                for (int i = 0; i < number_of_lines; i++)
                {
                    int pixel_pointer = 0;
                    for (int stripe_xaxis = 0; stripe_xaxis < width1; stripe_xaxis++)
                    {
                        //Convert dots into byte data
                        byte one_byte_data = 0;
                        for (int j = 0; j < 8; j++)
                        {
                            one_byte_data = (byte)(one_byte_data << 1);
                            // Bits beyond the image width stay 0; with Width 300 and 38 bytes per
                            // row, the last 4 bits of byte 37 are padding.
                            if (pixel_pointer < converter.Width && GetPixelBrightness(converter.Width, (uint)stripe_yaxis, converter.PixelData, pixel_pointer) < 127)
                            {
                                one_byte_data |= 0x01;
                            }
                            pixel_pointer++;
                        }
                        one_bit_image_data[one_bit_image_data_pointer++] = one_byte_data;

                        // last_line keeps the index of the rightmost non-zero byte over all rows
                        // packed so far in this stripe.
                        if ((one_byte_data != 0x00) && (last_line < stripe_xaxis))
                        {
                            last_line = stripe_xaxis;
                        }
                    }
                    // A blank first row ends the stripe before it starts: stripe_yaxis is not
                    // advanced, last_line stays -1, and that single row is counted as blank. Blank
                    // rows later in the stripe are packed like any other row.
                    if (i == 0 && last_line == -1)
                    {
                        break;
                    }
                    // Each packed row moves stripe_yaxis on, so after a full stripe it points one
                    // row past the stripe's last row.
                    stripe_yaxis++;
                }

                if (last_line != -1)
                {
                    // Room for 24 rows of the trimmed width, last_line + 1 bytes each, after the
                    // 4-byte header.
                    byte[] compressed = new byte[4 + ((last_line + 1) * 24)];
                    // One row of zero bytes, copied into the unused rows below a short final
                    // stripe.
                    byte[] padding = new byte[width1];


                    // Compress graphic data
                    if (compress == true)
                    {
                        // Turns the byte index into a byte count. Rows are then copied with a
                        // source stride of width1 and a destination stride of last_line; with
                        // width1 38 and a last byte index of 9, the command carries 10 bytes per
                        // row.
                        last_line = last_line + 1;
                        if (last_line <= width1)
                        {
                            one_bit_image_data[2] = (byte)(last_line % 256);
                            one_bit_image_data[3] = (byte)(last_line / 256);

                            // The first copy takes the 4 header bytes together with row 0's used
                            // bytes. Each later copy takes last_line bytes of the next row.
                            int source = 0;
                            int destination = 0;
                            int length = 4 + last_line;

                            int i;
                            for (i = 1; i <= number_of_lines; ++i)
                            {
                                System.Array.Copy(one_bit_image_data, source, compressed, destination, length);
                                source = 4 + (width1 * i);
                                destination = 4 + (last_line * i);
                                length = last_line;
                            }

                            // Rows after the packed ones, up to 23, are filled with zeros, so the
                            // trimmed command always holds 24 rows.
                            for (; i < 24; i++)
                            {
                                System.Array.Copy(padding, 0, compressed, destination, length);
                                destination = 4 + (last_line * i);
                                length = last_line;
                            }
                        }
                    }
                    else
                    {
                        // padding
                        for (int i = number_of_lines; i < 24; i++)
                        {
                            // Because the buffer is reused, rows from an earlier stripe would
                            // still hold their bytes. Zeroing rows number_of_lines to 23 clears
                            // them, starting where the packing pointer stopped.
                            for (int j = 0; j < width1; ++j)
                            {
                                one_bit_image_data[one_bit_image_data_pointer++] = 0x00;
                            }
                        }
                    }

                    // Pending blank rows are flushed before this stripe's position and image, at
                    // most 255 per 0x1B 0x49 command.
                    if (wait_mode_line_num != 0)
                    {
                        do
                        {
                            if (wait_mode_line_num > 255)
                            {
                                commandList.Add(new byte[] { 0x1B, 0x49, 255 });
                                commandLength += 3;
                                wait_mode_line_num -= 255;
                            }
                            else
                            {
                                commandList.Add(new byte[] { 0x1B, 0x49, (byte)(wait_mode_line_num) });
                                commandLength += 3;
                                wait_mode_line_num = 0;
                            }
                        } while (wait_mode_line_num != 0);
                    }

                    //Add an absolute position command
                    if ((position != 0) || (absolutePosition == true))
                    {
                        // Both position bytes come from the clamped value, so 1024 is sent as 0
                        // and 4.
                        commandList.Add(new byte[] { 0x1B, 0x1D, 0x41, (byte)(position % 256), (byte)(position / 256) });
                        commandLength += 5;
                    }

                    //Add an image data command
                    if (compress == true)
                    {
                        // The trimmed size is the header plus 24 rows of last_line bytes, which
                        // equals the length of the compressed array that is cloned next.
                        commandLength += 4 + (last_line * 24);
                        commandList.Add((byte[])compressed.Clone());
                        // The feed after the image uses the stripe's real row count, not the 24
                        // rows carried in the data.
                        commandList.Add(new byte[] { 0x1B, 0x49, (byte)(number_of_lines) });
                        commandLength += 3;
                        System.Array.Resize(ref compressed, 4 + (last_line * 24));
                    }
                    else
                    {
                        // Untrimmed output sends the whole buffer of 24 rows of width1 bytes. The
                        // clone keeps this stripe's bytes intact while later stripes overwrite the
                        // shared buffer.
                        commandLength += 4 + (width1 * 24);
                        System.Array.Resize(ref one_bit_image_data, (4 + (width1 * 24)));
                        commandList.Add((byte[])one_bit_image_data.Clone());
                        commandList.Add(new byte[] { 0x1B, 0x49, (byte)(number_of_lines) });
                        commandLength += 3;
                        System.Array.Resize(ref one_bit_image_data, (4 + (width1 * 24)));
                    }

                    // Undoes the outer loop's increment, because stripe_yaxis already points one
                    // past the stripe.
                    stripe_yaxis = stripe_yaxis - 1;
                }
                else
                {
                    // Only the blank first row is counted here; the next pass starts a stripe at
                    // the following row.
                    wait_mode_line_num++;
                }
            }

            // Blank rows after the last printed stripe are fed the same way, in chunks of at most
            // 255.
            while (wait_mode_line_num != 0)
            {
                if (wait_mode_line_num > 255)
                {
                    commandList.Add(new byte[] { 0x1B, 0x49, 255 });
                    commandLength += 3;
                    wait_mode_line_num -= 255;
                }
                else
                {
                    commandList.Add(new byte[] { 0x1B, 0x49, (byte)(wait_mode_line_num) });
                    commandLength += 3;
                    wait_mode_line_num = 0;
                }
            }

            // Copies the pieces into one array in order. commandLength was kept in step with every
            // piece added, so the array is exactly full.
            int pointer = 0;
            byte[] data_bytes = new byte[commandLength];

            foreach (byte[] target in commandList)
            {
                System.Array.Copy(target, 0, data_bytes, pointer, target.Length);
                pointer += target.Length;
            }
            commandsList.AddRange(data_bytes);
        }

        /// <summary>
        /// Create command to transmission graphic data - A.3.
        /// </summary>
        /// <param name="commandsList">The command list to be added.</param>
        /// <param name="converter">ImageDitherer object.</param>
        /// <param name="position">The horizontal print position.</param>
        /// <param name="absolutePosition">If true, add absolute position command, otherwise add relative position command.</param>
        /// <param name="compress">Whether to use the mode graphics compression.</param>
        public static void AppendGraphicsS(List<byte> commandsList, ImageDitherer converter, int position, bool absolutePosition, bool compress)
        {
            //SafeArea check
            if (position < 0) { position = 0; }
            // The position is clamped to 0..1024; it is written as two bytes in the position
            // command.
            if (position > 1024) { position = 1024; }

            // Row width in bytes, rounded up: a 100-pixel image needs 13 bytes, 12 full ones and
            // one holding 4 pixels and 4 padding bits. Images wider than 1024 pixels are cut to
            // 128 bytes.
            int width1 = 0;

            if (converter.Width > 1024)
                width1 = 128;
            else
                width1 = (int)converter.Width / 8;
            if (converter.Width <= 1024 && converter.Width % 8 != 0)
                width1++;

            List<byte[]> commandList = new List<byte[]>();
            int commandLength = 0;

            //Initialize header array
            byte[] one_bit_image_data = new byte[(9 + (width1 * 8))];
            // Reused 9-byte header: 0x1B 0x1D 0x53 0x01, the width in bytes as two bytes, the row
            // count as two bytes (8 at setup, overwritten per stripe) and a zero byte. Room for up
            // to 8 rows of width1 bytes follows.
            one_bit_image_data[0] = 0x1B;
            one_bit_image_data[1] = 0x1D;
            one_bit_image_data[2] = 0x53;
            one_bit_image_data[3] = 0x01;
            one_bit_image_data[4] = (byte)(width1 % 256);
            one_bit_image_data[5] = (byte)(width1 / 256);
            one_bit_image_data[6] = (byte)8;
            one_bit_image_data[7] = 0x00;
            one_bit_image_data[8] = 0x00;

            // Blank rows not yet fed; flushed with 0x1B 0x49 before the next printed stripe and at
            // the end.
            int wait_mode_line_num = 0;

            for (int stripe_yaxis = 0; stripe_yaxis < converter.Height; stripe_yaxis++)
            {
                int last_line = -1;
                int upper_line = -1;

                // Stripes are at most 8 rows, and they end earlier at the first fully blank row.
                int number_of_lines = 8;
                //The last stripe may hold fewer lines
                if ((converter.Height - stripe_yaxis) < 8) { number_of_lines = (int)(converter.Height - stripe_yaxis); }

                int one_bit_image_data_pointer = 9;

                // Rows are packed in turn at offset 9 + i * width1, and stripe_yaxis advances once
                // for each non-blank row.
                for (int i = 0; i < number_of_lines; i++)
                {
                    int pixel_pointer = 0;
                    // upper_line is reset for each row and records that row's first non-zero byte,
                    // so -1 after the row means the row was entirely blank.
                    upper_line = -1;

                    for (int stripe_xaxis = 0; stripe_xaxis < width1; stripe_xaxis++)
                    {
                        //Convert dots into byte data
                        byte one_byte_data = 0;

                        for (int j = 0; j < 8; j++)
                        {
                            one_byte_data = (byte)(one_byte_data << 1);
                            if (pixel_pointer < converter.Width && GetPixelBrightness(converter.Width, (uint)stripe_yaxis, converter.PixelData, pixel_pointer) < 127)
                            {
                                one_byte_data |= 0x01;
                            }
                            pixel_pointer++;
                        }
                        one_bit_image_data[one_bit_image_data_pointer++] = one_byte_data;

                        // last_line collects the rightmost non-zero byte over the stripe's
                        // non-blank rows.
                        if (one_byte_data != 0x00)
                        {
                            if (last_line < stripe_xaxis)
                            {
                                last_line = stripe_xaxis;
                            }
                            if (upper_line == -1)
                            {
                                upper_line = stripe_xaxis;
                            }
                        }
                    }
                    // A blank row closes the stripe, and number_of_lines becomes the count of rows
                    // before it: a blank row at i = 3 leaves 3 rows, and a blank first row leaves
                    // none and sends nothing.
                    if (upper_line == -1)
                    {
                        number_of_lines = i;
                        break;
                    }
                    stripe_yaxis++;
                }

                if (last_line != -1)
                {
                    // Sized for the trimmed width times the stripe's actual row count, plus the
                    // 9-byte header.
                    byte[] compressed = new byte[9 + ((last_line + 1) * number_of_lines)];

                    // Compress graphic data
                    if (compress == true)
                    {
                        // last_line becomes a byte count, and each of the number_of_lines rows is
                        // copied with destination stride last_line. The trimmed copy's header then
                        // gets the actual row count in bytes 6 and 7.
                        last_line = last_line + 1;
                        if (last_line <= width1)
                        {
                            one_bit_image_data[4] = (byte)(last_line % 256);
                            one_bit_image_data[5] = (byte)(last_line / 256);

                            int source = 0;
                            int destination = 0;
                            int length = 9 + last_line;

                            for (int i = 1; i <= number_of_lines; ++i)
                            {
                                System.Array.Copy(one_bit_image_data, source, compressed, destination, length);
                                source = 9 + (width1 * i);
                                destination = 9 + (last_line * i);
                                length = last_line;
                            }

                            // Set the number of lines
                            compressed[6] = (byte)(number_of_lines % 256);
                            compressed[7] = (byte)(number_of_lines / 256);
                        }
                    }
                    // The shared header also gets the actual row count, because the buffer still
                    // holds either 8 from its setup or the previous stripe's value.
                    one_bit_image_data[6] = (byte)(number_of_lines % 256);
                    one_bit_image_data[7] = (byte)(number_of_lines / 256);

                    // Pending blank rows are fed before this stripe, 255 at most per command.
                    if (wait_mode_line_num != 0)
                    {
                        do
                        {
                            if (wait_mode_line_num > 255)
                            {
                                commandList.Add(new byte[] { 0x1B, 0x49, 255 });
                                commandLength += 3;
                                wait_mode_line_num -= 255;
                            }
                            else
                            {
                                commandList.Add(new byte[] { 0x1B, 0x49, (byte)(wait_mode_line_num) });
                                commandLength += 3;
                                wait_mode_line_num = 0;
                            }
                        } while (wait_mode_line_num != 0);
                    }

                    //Add an absolute position command
                    if ((position != 0) || (absolutePosition == true))
                    {
                        commandList.Add(new byte[] { 0x1B, 0x1D, 0x41, (byte)(position % 256), (byte)(position / 256) });
                        commandLength += 5;
                    }

                    //Add an image data command
                    if (compress == true)
                    {
                        // The length is the header plus last_line bytes for each row, which equals
                        // the compressed array's length.
                        commandLength += 9 + (last_line * number_of_lines);
                        commandList.Add((byte[])compressed.Clone());
                        System.Array.Resize(ref compressed, 9 + (last_line * number_of_lines));
                    }
                    else
                    {
                        // The buffer is shrunk to the rows actually packed before it is cloned,
                        // then grown back to 8 rows so the next stripe has room. Array.Resize
                        // keeps the leading bytes, header included.
                        commandLength +=9 + (width1 * number_of_lines);
                        System.Array.Resize(ref one_bit_image_data, (9 + (width1 * number_of_lines)));
                        commandList.Add((byte[])one_bit_image_data.Clone());
                        System.Array.Resize(ref one_bit_image_data, (9 + (width1 * 8)));
                    }

                    // Cancels the outer increment. If the stripe ended at a blank row,
                    // stripe_yaxis points at that row, and the next pass starts there and counts
                    // it as blank; after 8 full rows it points one past them. No feed command
                    // follows the image in this format.
                    stripe_yaxis -= 1;
                }
                else
                {
                    // Reached only when the stripe's first row is blank; that one row is added to
                    // the feed count.
                    wait_mode_line_num++;
                }
            }

            // Trailing blank rows are fed after the loop, 255 at most per command.
            while (wait_mode_line_num != 0)
            {
                if (wait_mode_line_num > 255)
                {
                    commandList.Add(new byte[] { 0x1B, 0x49, 255 });
                    commandLength += 3;
                    wait_mode_line_num -= 255;
                }
                else
                {
                    commandList.Add(new byte[] { 0x1B, 0x49, (byte)(wait_mode_line_num) });
                    commandLength += 3;
                    wait_mode_line_num = 0;
                }
            }

            int pointer = 0;
            byte[] data_bytes = new byte[commandLength];

            foreach (byte[] target in commandList)
            {
                System.Array.Copy(target, 0, data_bytes, pointer, target.Length);
                pointer += target.Length;
            }
            commandsList.AddRange(data_bytes);
        }

        /// <summary>
        /// Create command to transmission graphic data - A.4.
        /// </summary>
        /// <param name="commandsList">The command list to be added.</param>
        /// <param name="converter">ImageDitherer object.</param>
        /// <param name="position">The horizontal print position.</param>
        /// <param name="absolutePosition">If true, add absolute position command, otherwise add relative position command.</param>
        /// <param name="compress">Whether to use the mode graphics compression.</param>
        public static void AppendGraphicsRle(List<byte> commandsList, ImageDitherer converter, int position, bool absolutePosition, bool compress)
        {
            //SafeArea check
            if (position < 0) { position = 0; }
            // The position is clamped to 0..1024 before any two-byte position command is built.
            if (position > 1024) { position = 1024; }

            // Row width in bytes: ceil(Width / 8), or 128 for images wider than 1024 pixels.
            int width1 = 0;

            if (converter.Width > 1024)
                width1 = 128;
            else
                width1 = (int)converter.Width / 8;
            if (converter.Width <= 1024 && converter.Width % 8 != 0)
                width1++;

            List<byte[]> commandList = new List<byte[]>();
            int commandLength = 0;

            //Initialize header array
            byte[] one_bit_image_data = new byte[(9 + (width1 * 8))];
            // The same 9-byte header layout as the plain 8-row format. It is reused across stripes
            // and, when the encoded form is chosen, supplies the width and row-count bytes copied
            // into it.
            one_bit_image_data[0] = 0x1B;
            one_bit_image_data[1] = 0x1D;
            one_bit_image_data[2] = 0x53;
            one_bit_image_data[3] = 0x01;
            one_bit_image_data[4] = (byte)(width1 % 256);
            one_bit_image_data[5] = (byte)(width1 / 256);
            one_bit_image_data[6] = (byte)8;
            one_bit_image_data[7] = 0x00;
            one_bit_image_data[8] = 0x00;

            int wait_mode_line_num = 0;

            // Each pass builds one stripe of up to 8 non-blank rows, then picks the shorter of the
            // plain and run-length forms for it.
            for (int stripe_yaxis = 0; stripe_yaxis < converter.Height; stripe_yaxis++)
            {
                int last_line = -1;
                int upper_line = -1;

                int number_of_lines = 8;
                //The last stripe may hold fewer lines
                if ((converter.Height - stripe_yaxis) < 8) { number_of_lines = (int)(converter.Height - stripe_yaxis); }

                int one_bit_image_data_pointer = 9;

                for (int i = 0; i < number_of_lines; i++)
                {
                    int pixel_pointer = 0;
                    upper_line = -1;

                    for (int stripe_xaxis = 0; stripe_xaxis < width1; stripe_xaxis++)
                    {
                        //Convert dots into byte data
                        byte one_byte_data = 0;

                        for (int j = 0; j < 8; j++)
                        {
                            one_byte_data = (byte)(one_byte_data << 1);
                            if (pixel_pointer < converter.Width && GetPixelBrightness(converter.Width, (uint)stripe_yaxis, converter.PixelData, pixel_pointer) < 127)
                            {
                                one_byte_data |= 0x01;
                            }
                            pixel_pointer++;
                        }
                        one_bit_image_data[one_bit_image_data_pointer++] = one_byte_data;

                        if (one_byte_data != 0x00)
                        {
                            if (last_line < stripe_xaxis)
                            {
                                last_line = stripe_xaxis;
                            }
                            if (upper_line == -1)
                            {
                                upper_line = stripe_xaxis;
                            }
                        }
                    }
                    if (upper_line == -1)
                    {
                        // The stripe ends here just as in the plain 8-row format. Afterwards
                        // one_bit_image_data_pointer equals 9 + width1 * number_of_lines, which
                        // the plain path below relies on for its length.
                        number_of_lines = i;
                        // The blank row is not sent, so its bytes are taken back.
                        one_bit_image_data_pointer -= width1;
                        break;
                    }
                    stripe_yaxis++;
                }

                if (last_line != -1)
                {
                    // Trimmed stripe: the 9-byte header plus last_line + 1 bytes for each packed
                    // row.
                    byte[] compressed = new byte[9 + ((last_line + 1) * number_of_lines)];

                    // compress graphic data
                    if (compress == true)
                    {
                        // Turns the byte index into a count and copies each row's first last_line
                        // bytes behind the header, then stores the real row count in the trimmed
                        // header.
                        last_line = last_line + 1;
                        if (last_line <= width1)
                        {
                            one_bit_image_data[4] = (byte)(last_line % 256);
                            one_bit_image_data[5] = (byte)(last_line / 256);

                            int source = 0;
                            int destination = 0;
                            int length = 9 + last_line;

                            for (int i = 1; i <= number_of_lines; ++i)
                            {
                                System.Array.Copy(one_bit_image_data, source, compressed, destination, length);
                                source = 9 + (width1 * i);
                                destination = 9 + (last_line * i);
                                length = last_line;
                            }

                            // Set the number of lines
                            compressed[6] = (byte)(number_of_lines % 256);
                            compressed[7] = (byte)(number_of_lines / 256);
                        }
                    }
                    // The shared header gets the actual row count too; both encoders read their
                    // row count from here or from the trimmed copy.
                    one_bit_image_data[6] = (byte)(number_of_lines % 256);
                    one_bit_image_data[7] = (byte)(number_of_lines / 256);

                    //advanced compression
                    int data_length = 9;
                    // data_length is the read index into buf, starting after the 9-byte header,
                    // and data_point counts the bytes still to encode. The loop ends when
                    // data_point reaches 0.
                    int data_point = 0;
                    byte[] buf;

                    // The encoder reads a copy of whichever payload would otherwise be sent: the
                    // trimmed rows in compress mode, or the full-width rows.
                    if (compress == true)
                    {
                        data_point = compressed.Length - 9;
                        buf = new byte[(compressed.Length)];
                        System.Array.Copy(compressed, 0, buf, 0, (compressed.Length));
                    }
                    else
                    {
                        data_point = one_bit_image_data_pointer - 9;
                        buf = new byte[one_bit_image_data_pointer];
                        System.Array.Copy(one_bit_image_data, 0, buf, 0, one_bit_image_data_pointer);
                    }

                    // Encoded pieces in order; argument_index sums their lengths and ends as the
                    // size of the encoded data.
                    List<byte[]> argument = new List<byte[]>();
                    int argument_index = 0;

                    // Longest run or literal group per piece. With 128, run headers go down to
                    // 0x81 and literal headers up to 0x7F, so the two kinds never share a header
                    // value.
                    int buffer_max_size = 128;

                    while (data_point != 0)
                    {
                        // A lone final byte becomes the pair 0x00 and that byte, a one-byte
                        // literal.
                        if (data_point == 1)
                        {
                            byte l = 0x00;
                            byte r = buf[data_length];
                            argument.Add(new byte[] { (byte)(l), (byte)(r) });
                            argument_index = argument_index + 2;
                            data_length = data_length + 1;
                            data_point = data_point - 1;
                        }
                        else if (buf[data_length] == buf[data_length + 1])
                        {
                            // A run starts when two bytes match and grows while the next byte is
                            // equal and fewer than 128 are counted. Its header is 1 - count as a
                            // byte, so three 0xAA bytes give 0xFE then 0xAA, and 128 equal bytes
                            // give 0x81.
                            int copy_count = 2;
                            byte copy_target = buf[data_length];
                            data_length = data_length + 2;
                            data_point = data_point - 2;

                            while ((data_point != 0) && (copy_count < buffer_max_size))
                            {
                                if (copy_target != buf[data_length])
                                {
                                    break;
                                }
                                else
                                {
                                    copy_count = copy_count + 1;
                                    data_length = data_length + 1;
                                }
                                data_point = data_point - 1;
                            }

                            byte l = (byte)(1 - copy_count);
                            byte r = copy_target;
                            argument.Add(new byte[] { (byte)(l), (byte)(r) });
                            argument_index = argument_index + 2;
                        }
                        else
                        {
                            // A literal group runs until two equal bytes lie ahead or 128 bytes
                            // are taken. Its header is count - 1, followed by the bytes
                            // themselves; for AA AA AA 01 02, the output is FE AA 01 01 02, five
                            // bytes.
                            int ready = data_length;
                            int copy_count = 1;
                            data_length = data_length + 1;
                            data_point = data_point - 1;

                            while ((data_point != 0) && (copy_count < buffer_max_size))
                            {
                                // The 1 < data_point test makes sure a following byte exists
                                // before the pair is compared, so a final single byte joins the
                                // literal group.
                                if ((1 < data_point) && (buf[data_length] == buf[data_length + 1]))
                                {
                                    break;
                                }
                                else
                                {
                                    copy_count = copy_count + 1;
                                    data_length = data_length + 1;
                                }
                                data_point = data_point - 1;
                            }
                            byte l = (byte)(copy_count - 1);
                            argument.Add(new byte[] { (byte)(l) });
                            byte[] sub_arg = new byte[copy_count];
                            System.Array.Copy(buf, ready, sub_arg, 0, copy_count);
                            argument.Add(sub_arg);
                            argument_index = argument_index + 1 + copy_count;
                        }
                    }

                    // Pending blank rows are fed before this stripe, at most 255 per 0x1B 0x49
                    // command.
                    if (wait_mode_line_num != 0)
                    {
                        do
                        {
                            if (wait_mode_line_num > 255)
                            {
                                commandList.Add(new byte[] { 0x1B, 0x49, 255 });
                                commandLength += 3;
                                wait_mode_line_num -= 255;
                            }
                            else
                            {
                                commandList.Add(new byte[] { 0x1B, 0x49, (byte)(wait_mode_line_num) });
                                commandLength += 3;
                                wait_mode_line_num = 0;
                            }
                        } while (wait_mode_line_num != 0);
                    }

                    //Add an absolute position command
                    if ((position != 0) || (absolutePosition == true))
                    {
                        commandList.Add(new byte[] { 0x1B, 0x1D, 0x41, (byte)(position % 256), (byte)(position / 256) });
                        commandLength += 5;
                    }

                    //Add an image data command
                    if (compress == true)
                    {
                        // The plain command is kept when its full length, header included, is
                        // below the encoded length plus 13, which is the count of fixed bytes the
                        // encoded command adds (4 + 4 + 5).
                        if (compressed.Length < (argument_index + 13))
                        {
                            commandList.Add((byte[])compressed.Clone());
                            commandLength += compressed.Length;
                        }
                        else
                        {
                            // Encoded form: 0x1B 0x1D 0x58 0x01, then bytes 4 to 7 of the plain
                            // header (width and row count), then the encoded length as two bytes
                            // followed by three zero bytes, then the pieces.
                            commandList.Add(new byte[] { 0x1B, 0x1D, 0x58, 0x01 });
                            commandLength += 4;

                            // Copy field size
                            byte[] fieldSize = new byte[4];
                            System.Array.Copy(compressed, 4, fieldSize, 0, 4);
                            commandList.Add(fieldSize);
                            commandLength += fieldSize.Length;

                            // The encoded length goes low byte first; 300 encoded bytes give 44,
                            // 1, 0, 0, 0.
                            commandList.Add(new byte[] { (byte)(argument_index % 256), (byte)(argument_index / 256), 0x00, 0x00, 0x00 });
                            commandLength += 5;

                            commandList.AddRange(argument);
                            commandLength += argument_index;
                        }
                        System.Array.Resize(ref compressed, 9 + (last_line * number_of_lines));
                    }
                    else
                    {
                        // Shrinks the buffer to the packed rows, so its length equals
                        // one_bit_image_data_pointer for the comparison and the clone below.
                        System.Array.Resize(ref one_bit_image_data, (9 + (width1 * number_of_lines)));
                        if (one_bit_image_data_pointer < (argument_index + 13))
                        {
                            commandList.Add((byte[])one_bit_image_data.Clone());
                            commandLength += one_bit_image_data.Length;
                        }
                        else
                        {
                            commandList.Add(new byte[] { 0x1B, 0x1D, 0x58, 0x01 });
                            commandLength += 4;

                            // Copy field size
                            byte[] fieldSize = new byte[4];
                            System.Array.Copy(one_bit_image_data, 4, fieldSize, 0, 4);
                            commandList.Add(fieldSize);
                            commandLength += fieldSize.Length;

                            commandList.Add(new byte[] { (byte)(argument_index % 256), (byte)(argument_index / 256), 0x00, 0x00, 0x00 });
                            commandLength += 5;

                            commandList.AddRange(argument);
                            commandLength += argument_index;
                        }
                        // Grows the buffer back to room for 8 rows, so the next stripe can pack
                        // into it; the header bytes are kept.
                        System.Array.Resize(ref one_bit_image_data, (9 + (width1 * 8)));
                    }

                    // Cancels the outer increment, so the next stripe starts at the blank row that
                    // ended this one, or just after a full stripe.
                    stripe_yaxis -= 1;
                }
                else
                {
                    // Only a blank first row reaches here, and it adds one row to the feed count.
                    wait_mode_line_num++;
                }
            }

            while (wait_mode_line_num != 0)
            {
                if (wait_mode_line_num > 255)
                {
                    commandList.Add(new byte[] { 0x1B, 0x49, 255 });
                    commandLength += 3;
                    wait_mode_line_num -= 255;
                }
                else
                {
                    commandList.Add(new byte[] { 0x1B, 0x49, (byte)(wait_mode_line_num) });
                    commandLength += 3;
                    wait_mode_line_num = 0;
                }
            }

            int pointer = 0;
            byte[] data_bytes = new byte[commandLength];

            foreach (byte[] target in commandList)
            {
                System.Array.Copy(target, 0, data_bytes, pointer, target.Length);
                pointer += target.Length;
            }
            commandsList.AddRange(data_bytes);
        }

        /// <summary>
        /// Create command to transmission graphic data - B.1.
        /// </summary>
        /// <param name="commandsList">The command list to be added.</param>
        /// <param name="converter">ImageDitherer object.</param>
        /// <param name="position">The horizontal print position.</param>
        /// <param name="compress">Whether to use the mode graphics compression.</param>
        public static void AppendRowRaster(List<byte> commandsList, ImageDitherer converter, int position, bool compress)
        {
            //SafeArea check
            if (position < 0) { position = 0; }
            // The position is clamped to 0..1024 dots before it is turned into a number of blank
            // offset bytes below.
            if (position > 1024) { position = 1024; }
            // From here on the position counts offset bytes: one for every 8 dots, rounded up.
            position = (position + 7) / 8;

            // Calculate the graphics data width in bytes
            int width1 = 0;
            // Row width in bytes: 1024 pixels give exactly 128 bytes with no padding bits, and
            // 1020 pixels give 127 + 1 = 128.
            if (converter.Width > 1024)
                width1 = 128;
            else
                width1 = (int)converter.Width / 8;
            if (converter.Width <= 1024 && converter.Width % 8 != 0)
                width1++;

            // Register command segment.
            List<byte[]> command_list = new List<byte[]>();
            int command_length = 0;

            // Headers
            byte[] data = new byte[(3 + position + width1)];
            // Each row command is 0x62, a two-byte length counting the offset bytes plus the row
            // bytes, and then that data. Position 13 with width1 38 gives a length of 51, written
            // as 51 and 0.
            data[0] = 0x62;
            data[1] = (byte)((position + width1) % 256);
            data[2] = (byte)((position + width1) / 256);

            // Rows without a dot are counted and later sent together as one blank-line command per
            // 100 rows or fewer.
            int blank_lines = 0;
            for (int ay = 0; ay < converter.Height; ay++)
            {
                int last_size = -1;
                // data is reused from row to row, so the offset bytes are written again and the
                // packing starts after them every time.
                int data_pointer = 3;
                // One zero byte is written for each offset byte.
                for (long clear_count = 0; clear_count < position; clear_count++)
                {
                    data[data_pointer++] = 0x00;
                }
                int distance = 0;

                // distance is the pixel index within the row; bits past the image width stay 0.
                for (int stripe_xaxis = 0; stripe_xaxis < width1; stripe_xaxis++)
                {
                    //Byte data create
                    byte one_byte_data = 0;
                    for (int j = 0; j < 8; j++)
                    {
                        one_byte_data = (byte)(one_byte_data << 1);

                        if (distance < converter.Width && GetPixelBrightness(converter.Width, (uint)ay, converter.PixelData, distance) < 127)
                        {
                            one_byte_data |= 0x01;
                        }
                        distance++;
                    }

                    data[data_pointer++] = one_byte_data;
                    // last_size ends as the index of the rightmost non-zero byte in this row.
                    if (one_byte_data != 0)
                    {
                        last_size = stripe_xaxis;
                    }
                }

                if (last_size != -1)
                {
                    // Trimmed command length: header, offset bytes and the bytes up to the last
                    // non-zero one. With position 13 and last_size 9, it is 3 + 10 + 13 = 26
                    // bytes, and the length field is 23.
                    byte[] compress_value = new byte[(3 + last_size + 1 + position)];
                    if ((compress == true) && (last_size <= width1))
                    {
                        data[1] = (byte)((last_size + 1 + position) % 256);
                        data[2] = (byte)((last_size + 1 + position) / 256);
                        System.Array.Copy(data, 0, compress_value, 0, compress_value.Length);
                    }

                    // Blank rows are flushed as 0x1B 0x2A 0x72 0x59, then a three-digit ASCII
                    // count and 0x00. Above 100, the template's digits 1, 0, 0 are sent unchanged
                    // and 100 is subtracted.
                    while (blank_lines != 0)
                    {
                        byte[] blank = new byte[] { 0x1B, 0x2A, 0x72, 0x59, 0x31, 0x30, 0x30, 0x00 };
                        if (blank_lines > 100)
                        {
                            command_list.Add(blank);
                            command_length += 8;
                            blank_lines -= 100;
                        }
                        else
                        {
                            // Writes the remaining count as ASCII digits, so 47 becomes '0', '4',
                            // '7'. The modulo steps consume blank_lines, which then ends at 0.
                            blank[4] = (byte)(0x30 + blank_lines / 100);
                            blank_lines %= 100;
                            blank[5] = (byte)(0x30 + blank_lines / 10);
                            blank_lines %= 10;
                            blank[6] = (byte)(0x30 + blank_lines);
                            command_list.Add(blank);
                            command_length += 8;
                            blank_lines = 0;
                        }
                    }

                    // In compress mode, the row goes out with its trimmed length; the clone keeps
                    // its bytes apart from the reused buffer.
                    if (compress == true)
                    {
                        command_length += 3 + last_size + 1 + position;
                        command_list.Add((byte[])compress_value.Clone());
                        System.Array.Resize(ref compress_value, (3 + last_size + 1 + position));
                    }
                    else
                    {
                        // A full row is the header, the offset bytes and width1 bytes; the clone
                        // keeps this row's bytes when data is overwritten for the next row.
                        command_length += 3 + position + width1;
                        System.Array.Resize(ref data, (3 + position + width1));
                        command_list.Add((byte[])data.Clone());
                        System.Array.Resize(ref data, (3 + position + width1));
                    }
                }
                else
                {
                    // A row with no dot is only counted; nothing is sent for it until a printed
                    // row or the end is reached.
                    blank_lines++;
                }
            }

            // Trailing blank rows use the same ASCII-count command, 100 rows at most per command.
            while (blank_lines != 0)
            {
                byte[] blank = new byte[] { 0x1B, 0x2A, 0x72, 0x59, 0x31, 0x30, 0x30, 0x00 };
                if (blank_lines > 100)
                {
                    command_list.Add(blank);
                    command_length += 8;
                    blank_lines -= 100;
                }
                else
                {
                    blank[4] = (byte)(0x30 + blank_lines / 100);
                    blank_lines %= 100;
                    blank[5] = (byte)(0x30 + blank_lines / 10);
                    blank_lines %= 10;
                    blank[6] = (byte)(0x30 + blank_lines);
                    command_list.Add(blank);
                    command_length += 8;
                    blank_lines = 0;
                }
            }

            // Bind byte array
            byte[] command_size_holder = new byte[command_length];
            // Write offset into the joined array; command_length was kept equal to the total size
            // of all pieces.
            int command_size = 0;

            foreach (byte[] command_target in command_list)
            {
                System.Array.Copy(command_target, 0, command_size_holder, command_size, command_target.Length);
                command_size += command_target.Length;
            }

            commandsList.AddRange(command_size_holder);
        }

        /// <summary>
        /// Create command to transmission graphic data - B.2 and B.6.
        /// </summary>
        /// <param name="commandsList">The command list to be added.</param>
        /// <param name="converter">ImageDitherer object.</param>
        /// <param name="position">The horizontal print position.</param>
        /// <param name="absolutePosition">If true, add absolute position command, otherwise add relative position command.</param>
        /// <param name="compress">Whether to use the mode graphics compression.</param>
        public static void AppendRasterV0(List<byte> commandsList, ImageDitherer converter, int position, bool absolutePosition, bool compress)
        {
            //SafeArea check
            if (position < 0) { position = 0; }
            // The position is clamped to 0..1024 and later sent as two bytes.
            if (position > 1024) { position = 1024; }

            int width1 = 0;

            // Row width in bytes: ceil(Width / 8), or 128 when the image is wider than 1024
            // pixels.
            if (converter.Width > 1024)
                width1 = 128;
            else
                width1 = (int)converter.Width / 8;
            if (converter.Width <= 1024 && converter.Width % 8 != 0)
                width1++;

            List<byte[]> commandList = new List<byte[]>();
            int commandLength = 0;

            //Initialize header array
            byte[] one_bit_image_data = new byte[(8 + (width1 * 8))];
            // Reused 8-byte header: 0x1D 0x76 0x30 0x00, the width in bytes as two bytes, then the
            // row count as two bytes, set for each stripe.
            one_bit_image_data[0] = 0x1D;
            one_bit_image_data[1] = 0x76;
            one_bit_image_data[2] = 0x30;
            one_bit_image_data[3] = 0x00;
            one_bit_image_data[4] = (byte)(width1 % 256);
            one_bit_image_data[5] = (byte)(width1 / 256);
            one_bit_image_data[6] = (byte)8;
            one_bit_image_data[7] = 0x00;

            int wait_mode_line_num = 0;

            for (int stripe_yaxis = 0; stripe_yaxis < converter.Height; stripe_yaxis++)
            {
                int last_line = -1;
                int upper_line = -1;

                // Stripes are at most 8 rows, and they stop early at the first fully blank row.
                int number_of_lines = 8;
                //The last stripe may hold fewer lines
                if ((converter.Height - stripe_yaxis) < 8) { number_of_lines = (int)(converter.Height - stripe_yaxis); }

                int one_bit_image_data_pointer = 8;

                // Rows pack at offset 8 + i * width1, and stripe_yaxis advances once for each
                // non-blank row.
                for (int i = 0; i < number_of_lines; i++)
                {
                    int pixel_pointer = 0;
                    upper_line = -1;

                    for (int stripe_xaxis = 0; stripe_xaxis < width1; stripe_xaxis++)
                    {
                        //Convert dots into byte data
                        byte one_byte_data = 0;

                        for (int j = 0; j < 8; j++)
                        {
                            one_byte_data = (byte)(one_byte_data << 1);
                            if (pixel_pointer < converter.Width && GetPixelBrightness(converter.Width, (uint)stripe_yaxis, converter.PixelData, pixel_pointer) < 127)
                            {
                                one_byte_data |= 0x01;
                            }
                            pixel_pointer++;
                        }
                        one_bit_image_data[one_bit_image_data_pointer++] = one_byte_data;

                        if (one_byte_data != 0x00)
                        {
                            if (last_line < stripe_xaxis)
                            {
                                last_line = stripe_xaxis;
                            }
                            if (upper_line == -1)
                            {
                                upper_line = stripe_xaxis;
                            }
                        }
                    }
                    // A blank row ends the stripe, and number_of_lines becomes the count of rows
                    // before it; upper_line stays -1, which the step after the image checks.
                    if (upper_line == -1)
                    {
                        number_of_lines = i;
                        break;
                    }
                    stripe_yaxis++;
                }

                if (last_line != -1)
                {
                    // The trimmed buffer holds the 8-byte header plus last_line + 1 bytes for each
                    // packed row.
                    byte[] compressed = new byte[8 + ((last_line + 1) * number_of_lines)];

                    // Compress graphic data
                    if (compress == true)
                    {
                        // last_line becomes a byte count. Each row's first last_line bytes are
                        // copied behind the header, and the trimmed header gets the real row
                        // count.
                        last_line = last_line + 1;
                        if (last_line <= width1)
                        {
                            one_bit_image_data[4] = (byte)(last_line % 256);
                            one_bit_image_data[5] = (byte)(last_line / 256);

                            int source = 0;
                            int destination = 0;
                            int length = 8 + last_line;

                            for (int i = 1; i <= number_of_lines; ++i)
                            {
                                System.Array.Copy(one_bit_image_data, source, compressed, destination, length);
                                source = 8 + (width1 * i);
                                destination = 8 + (last_line * i);
                                length = last_line;
                            }

                            compressed[6] = (byte)(number_of_lines % 256);
                            compressed[7] = (byte)(number_of_lines / 256);
                        }
                    }
                    one_bit_image_data[6] = (byte)(number_of_lines % 256);
                    one_bit_image_data[7] = (byte)(number_of_lines / 256);

                    // In this format blank rows are fed with 0x1B 0x4A, in steps of at most 255.
                    while (wait_mode_line_num != 0)
                    {
                        if (wait_mode_line_num > 255)
                        {
                            commandList.Add(new byte[] { 0x1B, 0x4A, 255 });
                            commandLength += 3;
                            wait_mode_line_num -= 255;
                        }
                        else
                        {
                            commandList.Add(new byte[] { 0x1B, 0x4A, (byte)(wait_mode_line_num) });
                            commandLength += 3;
                            wait_mode_line_num = 0;
                        }
                    }

                    //Add an absolute position command
                    if ((position != 0) || (absolutePosition == true))
                    {
                        // The position command here is 0x1B 0x24 with two position bytes, four
                        // bytes in all.
                        commandList.Add(new byte[] { 0x1B, 0x24, (byte)(position % 256), (byte)(position / 256) });
                        commandLength += 4;
                    }

                    //Add an image data command
                    if (compress == true)
                    {
                        commandLength += 8 + (last_line * number_of_lines);
                        commandList.Add((byte[])compressed.Clone());
                        System.Array.Resize(ref compressed, 8 + (last_line * number_of_lines));
                    }
                    else
                    {
                        // Shrinks the buffer to the packed rows for the clone, then restores room
                        // for 8 rows for the next stripe.
                        commandLength += 8 + (width1 * number_of_lines);
                        System.Array.Resize(ref one_bit_image_data, (8 + (width1 * number_of_lines)));
                        commandList.Add((byte[])one_bit_image_data.Clone());
                        System.Array.Resize(ref one_bit_image_data, (8 + (width1 * 8)));
                    }

                    // Cancels the outer increment. When the stripe stopped at a blank row,
                    // upper_line is still -1 from that row, so the row is counted as blank at once
                    // and stepped over, and the next stripe starts after it.
                    stripe_yaxis -= 1;

                    if (upper_line == -1)
                    {
                        wait_mode_line_num += 1;
                        stripe_yaxis += 1;
                    }
                }
                else
                {
                    // A blank first row adds one to the feed count and is skipped.
                    wait_mode_line_num++;
                }
            }

            // Trailing blank rows are fed with 0x1B 0x4A after the last printed stripe, 255 at
            // most each.
            while (wait_mode_line_num != 0)
            {
                if (wait_mode_line_num > 255)
                {
                    commandList.Add(new byte[] { 0x1B, 0x4A, 255 });
                    commandLength += 3;
                    wait_mode_line_num -= 255;
                }
                else
                {
                    commandList.Add(new byte[] { 0x1B, 0x4A, (byte)(wait_mode_line_num) });
                    commandLength += 3;
                    wait_mode_line_num = 0;
                }
            }

            int pointer = 0;
            byte[] data_bytes = new byte[commandLength];

            foreach (byte[] target in commandList)
            {
                System.Array.Copy(target, 0, data_bytes, pointer, target.Length);
                pointer += target.Length;
            }
            commandsList.AddRange(data_bytes);
        }

        /// <summary>
        /// Create command to transmission graphic data - B.3 and B.7.
        /// </summary>
        /// <param name="commandsList">The command list to be added.</param>
        /// <param name="converter">ImageDitherer object.</param>
        /// <param name="position">The horizontal print position.</param>
        /// <param name="absolutePosition">If true, add absolute position command, otherwise add relative position command.</param>
        /// <param name="compress">Whether to use the mode graphics compression.</param>
        public static void AppendBitImage24(List<byte> commandsList, ImageDitherer converter, int position, bool absolutePosition, bool compress)
        {
            // Stripes step a fixed 24 rows. Each column becomes 3 bytes with the stripe's top row
            // in the high bit of the first byte.
            int width1 = (int)converter.Width;
            int height = (int)converter.Height;

            // Width is capped at 1024 columns; the pixel offset below still steps by the full
            // image width, the row length of the pixel data.
            if (width1 > 1024) { width1 = 1024; }

            //SafeArea check
            if (position < 0) { position = 0; }
            if (position > 1024) { position = 1024; }

            int wait_mode_line_num = 0;

            // Register command segment.
            List<byte[]> command_list = new List<byte[]>();
            int command_length = 0;

            // Unlike the row-by-row formats, afY moves a whole stripe per pass, so blank stripes
            // are skipped 24 rows at a time.
            for (int afY = 0; afY < height; afY += 24)
            {
                // A fresh buffer for each stripe: 0x1B 0x2A 0x21 and the column count as two
                // bytes, then 3 bytes per column.
                byte[] data = new byte[(5 + (width1 * 3))];
                data[0] = 0x1B;
                data[1] = 0x2A;
                data[2] = 0x21;
                data[3] = (byte)(width1 % 256);
                data[4] = (byte)(width1 / 256);
                int data_pointer = 5;

                // Index of the rightmost column with any dot in the stripe; -1 leaves the stripe
                // unsent.
                int is_not_line = -1;

                int number_of_lines = 24;
                //The last stripe may hold fewer lines
                if ((height - afY) < 24) { number_of_lines = (height - afY); }

                // pixel_pointer is the column index into each row of the pixel data, stepped once
                // per column.
                int pixel_pointer = 0;

                // Convert dots into byte data (3 bytes per column)
                for (int stripe_xaxis = 0; stripe_xaxis < width1; stripe_xaxis++)
                {
                    int image_data = 0;

                    // Rows are read bottom up. Each step shifts right and puts the new row at bit
                    // 23, so the top row ends at bit 23 and row k at bit 23 - k; with 10 rows,
                    // bits 13 down to 0 stay zero.
                    for (int loop_count = number_of_lines; loop_count > 0; loop_count--)
                    {
                        image_data = (image_data >> 1);

                        if (GetPixelBrightness(converter.Width, (uint)((loop_count - 1) + afY), converter.PixelData, pixel_pointer) < 127)
                        {
                            image_data = (image_data | 0x800000);
                        }
                    }

                    pixel_pointer = pixel_pointer + 1;

                    if (image_data != 0x00)
                    {
                        is_not_line = stripe_xaxis;
                    }

                    // The 24-bit value is sent high byte first, so the first byte holds rows 0 to
                    // 7 of the stripe.
                    data[data_pointer++] = (byte)(image_data >> 16);
                    data[data_pointer++] = (byte)(image_data >> 8);
                    data[data_pointer++] = (byte)image_data;
                }

                if (is_not_line != -1)
                {
                    // Trimming cuts after the last column with a dot: with 200 of 1024 columns
                    // used, the header becomes 200 and 0, and data_pointer stops at 5 + 600.
                    if (compress == true)
                    {
                        is_not_line = is_not_line + 1;
                        if (is_not_line < width1)
                        {
                            data[3] = (byte)(is_not_line % 256);
                            data[4] = (byte)(is_not_line / 256);
                            data_pointer = 5 + (is_not_line * 3);
                        }
                    }

                    // Pending blank rows are fed before this stripe with 0x1B 0x4A, 255 at most
                    // per command.
                    while (wait_mode_line_num != 0)
                    {
                        if (wait_mode_line_num > 255)
                        {
                            command_list.Add(new byte[] { 0x1B, 0x4A, 255 });
                            command_length += 3;
                            wait_mode_line_num -= 255;
                        }
                        else
                        {
                            command_list.Add(new byte[] { 0x1B, 0x4A, (byte)(wait_mode_line_num) });
                            command_length += 3;
                            wait_mode_line_num = 0;
                        }
                    }

                    // Insert the absolute position command byte sequence
                    if ((position != 0) || (absolutePosition == true))
                    {
                        // Position command of four bytes, 0x1B 0x24 and the clamped position as
                        // low and high byte.
                        command_list.Add(new byte[] { 0x1B, 0x24, (byte)(position % 256), (byte)(position / 256) });
                        command_length += 4;
                    }

                    // Created the command for the transfer of image data
                    byte[] data_type = new byte[data_pointer];
                    // Only data_pointer bytes are copied, so a trimmed stripe is sent without its
                    // empty right-hand columns.
                    System.Array.Copy(data, 0, data_type, 0, data_pointer);
                    command_list.Add(data_type);
                    command_length += data_type.Length;

                    // The feed after the image advances by the stripe's actual row count, 24
                    // except possibly for the last stripe.
                    byte[] return_home = new byte[] { 0x1B, 0x4A, (byte)(number_of_lines) };
                    command_list.Add(return_home);
                    command_length += 3;
                }
                else
                {
                    // A blank stripe adds 24 rows to the feed count.
                    wait_mode_line_num += 24;
                }
            }
            while (wait_mode_line_num != 0)
            {
                if (wait_mode_line_num > 255)
                {
                    // Trailing blank rows are fed as between stripes, in chunks of at most 255.
                    command_list.Add(new byte[] { 0x1B, 0x4A, 255 });
                    command_length += 3;
                    wait_mode_line_num -= 255;
                }
                else
                {
                    command_list.Add(new byte[] { 0x1B, 0x4A, (byte)(wait_mode_line_num) });
                    command_length += 3;
                    wait_mode_line_num = 0;
                }
            }

            // Bind byte array
            byte[] command_size_holder = new byte[command_length];
            int command_size = 0;

            foreach (byte[] command_target in command_list)
            {
                System.Array.Copy(command_target, 0, command_size_holder, command_size, command_target.Length);
                command_size += command_target.Length;
            }

            commandsList.AddRange(command_size_holder);
        }

        /// <summary>
        /// Create command to transmission graphic data - B.4.
        /// </summary>
        /// <param name="commandsList">The command list to be added.</param>
        /// <param name="converter">ImageDitherer object.</param>
        /// <param name="position">The horizontal print position.</param>
        /// <param name="absolutePosition">If true, add absolute position command, otherwise add relative position command.</param>
        /// <param name="compress">Whether to use the mode graphics compression.</param>
        /// <param name="pageMode">Whether to use the mode page with Raster Bit Image.</param>
        public static void AppendPageImage(List<byte> commandsList, ImageDitherer converter, int position, bool absolutePosition, bool compress, bool pageMode)
        {
            // Unlike the other methods, this one sends every 24-row stripe, blank or not, and
            // chooses for each stripe between run-length encoded and plain data.
            int width = (int)converter.Width;
            int height = (int)converter.Height;

            if ((int)converter.Width % 8 != 0)
            {
                // Rounds the width up to a multiple of 8; for example, 300 becomes 304.
                width = (int)converter.Width + (8 - (int)converter.Width % 8);
            }

            if (width > 1024) width = 1024;

            // The copy is padded to a width that is a multiple of 8 and prefilled with 0xFF, so
            // the extra columns on the right read as white and never print; a wider image is cut
            // at 1024 columns.
            byte[] bitmap = Enumerable.ToArray(Enumerable.Repeat((byte)0xFF, height * (width * 4)));

            int source_index = 0;
            int dest_index = 0;

            // Copies each source row into its padded row. The source stride is Width * 4 and the
            // destination stride is width * 4, and at most min(Width, width) pixels are copied per
            // row.
            for (int i = 0; i < height; ++i)
            {
                System.Array.Copy(converter.PixelData, source_index, bitmap, dest_index, System.Math.Min((int)converter.Width, width) * 4);
                source_index += (int)converter.Width * 4;
                dest_index += width * 4;
            }

            width = (width + 7) / 8 * 8;

            // Safe area check
            if (position < 0) { position = 0; }
            if (position > 1024) { position = 1024; }

            // Commands cache
            List<byte[]> command_resource_cache = new List<byte[]>();

            // Outside page mode, the stripes are wrapped: first 0x1B 0x4C, then 0x1B 0x57 with x =
            // position, y = 0, width and height as two-byte values, and after the loop a closing
            // 0x0C. position is then zeroed, so per-stripe position commands follow only when
            // absolutePosition is set.
            if (pageMode == false)
            {
                byte[] commandSetDataArea = new byte[] { 0x1B, 0x4C, 0x1B, 0x57, (byte)(position % 256), (byte)(position / 256), 0x00, 0x00, (byte)(width % 256), (byte)(width / 256), (byte)(height % 256), (byte)(height / 256) };
                command_resource_cache.Add(commandSetDataArea);
                position = 0;
            }

            for (int imageIndex = 0; imageIndex < height; imageIndex += 24)
            {
                // Room for 24 rows of width / 8 bytes; the buffer is cut to the bytes actually
                // packed afterwards.
                byte[] bit_data = new byte[(width / 8) * 24];
                int bit_data_pointer = 0;

                int vertical_offset = 24;
                if (height - imageIndex < 24)
                    vertical_offset = height - imageIndex;

                // pixel_apex runs on through the whole stripe. GetPixelBrightness gets the
                // stripe's first row and an index that grows by width for each row, so it walks
                // the stripe's rows in order through the padded bitmap.
                int pixel_apex = 0;
                List<byte> compressed_data;

                for (long i = 0; i < vertical_offset; i++)
                {
                    if ((imageIndex + i) < height)
                    {
                        for (int width2 = 0; width2 < width; width2 += 8)
                        {
                            byte one_byte_data = 0;
                            for (long j = 0; j < 8; j++)
                            {
                                one_byte_data <<= 1;
                                if (GetPixelBrightness((uint)width, (uint)(imageIndex), bitmap, pixel_apex) < 127)
                                {
                                    one_byte_data |= 0x01;
                                }
                                pixel_apex++;
                            }
                            bit_data[bit_data_pointer++] = one_byte_data;
                        }
                    }
                }

                // Shrinks the buffer to the bytes packed, which is shorter for a final stripe; 10
                // rows of a 304-pixel image give 380 bytes.
                System.Array.Resize(ref bit_data, bit_data_pointer);

                compressed_data = new List<byte>();

                byte[] dataarry = bit_data;
                int n_size = 0;
                // Encodes the stripe's bytes as pieces of two kinds: 0xC0 | n followed by one byte
                // for n equal bytes, and 0x80 | n followed by n literal bytes, where n is at most
                // MaxRunLength.
                for (int data_size = bit_data_pointer; data_size > 0;)
                {
                    if (data_size < 2)
                    {
                        // A lone last byte becomes a one-byte literal, 0x81 then the byte.
                        byte l = 0x81;
                        byte r = dataarry[n_size];
                        compressed_data.Add(l);
                        compressed_data.Add(r);
                        ++n_size;
                        --data_size;
                        continue;
                    }

                    // Two or more equal bytes form a run, capped at MaxRunLength; five zero bytes
                    // give 0xC5 0x00.
                    if (dataarry[n_size] == dataarry[n_size + 1])
                    {
                        int copy_count = 2;
                        byte copy_target = dataarry[n_size];
                        n_size += 2;
                        data_size -= 2;

                        while ((data_size > 0) && (copy_count < MaxRunLength))
                        {
                            if (copy_target != dataarry[n_size])
                                break;

                            ++copy_count;
                            ++n_size;
                            --data_size;
                        }

                        byte l = (byte)(0xC0 | copy_count);
                        byte r = copy_target;
                        compressed_data.Add(l);
                        compressed_data.Add(r);
                        continue;
                    }

                    // A literal group stops before a pair of equal bytes, so that pair can start a
                    // run; the bytes 01 02 03 give 0x83 01 02 03.
                    int prev_size = n_size;
                    int no_copy_count = 1;
                    ++n_size;
                    --data_size;

                    while ((data_size > 0) && (no_copy_count < MaxRunLength))
                    {
                        if ((data_size > 1) && (dataarry[n_size] == dataarry[n_size + 1])) break;

                        ++no_copy_count;
                        ++n_size;
                        --data_size;
                    }

                    byte l2 = (byte)(0x80 | no_copy_count);
                    compressed_data.Add(l2);

                    for (int i = 0; i < no_copy_count; ++i)
                        compressed_data.Add(dataarry[prev_size + i]);
                }

                // An encoding longer than the raw bytes is dropped and the plain form is used
                // instead; an encoding of equal length keeps the encoded form.
                if (compressed_data.Count > bit_data_pointer)
                    compressed_data = null;

                if ((position != 0) || (absolutePosition == true))
                {
                    command_resource_cache.Add(new byte[] { 0x1B, 0x24, (byte)(position % 256), (byte)(position / 256) });
                }

                if (compressed_data != null)
                {
                    // Encoded stripe: 0x1B 0x58 0x33, bytes per row (a 304-pixel width gives 38)
                    // and the row count, followed by the pieces.
                    byte[] lCommandData = new byte[] { 0x1B, 0x58, 0x33, (byte)(width / 8), (byte)vertical_offset };
                    command_resource_cache.Add(lCommandData);
                    command_resource_cache.Add(compressed_data.ToArray());
                }
                else
                {
                    // Plain stripe: 0x1B 0x58 0x34 with the same row width and row count, followed
                    // by the packed bytes as they are.
                    byte[] lDecompressCommandData = new byte[] { 0x1B, 0x58, 0x34, (byte)(width / 8), (byte)vertical_offset };
                    command_resource_cache.Add(lDecompressCommandData);
                    command_resource_cache.Add(bit_data);
                }

                // After each stripe, 0x1B 0x58 0x32 with the stripe's row count.
                byte[] lCommandFormFeed = new byte[] { 0x1B, 0x58, 0x32, (byte)(vertical_offset) };
                command_resource_cache.Add(lCommandFormFeed);
            }

            if (pageMode == false)
            {
                byte[] endOfCommand = new byte[] { 0x0C };
                command_resource_cache.Add(endOfCommand);
            }

            // The lengths are summed first so the joined array can be allocated once, and then the
            // pieces are copied in order.
            int reSize = 0;

            foreach (byte[] item in command_resource_cache)
                reSize += item.Length;

            byte[] command = new byte[reSize];
            int offset = 0;

            foreach (byte[] item in command_resource_cache)
            {
                System.Array.Copy(item, 0, command, offset, item.Length);
                offset = offset + item.Length;
            }
            commandsList.AddRange(command);
        }

        /// <summary>
        /// Create command to transmission graphic data - B.5.
        /// </summary>
        /// <param name="commandsList">The command list to be added.</param>
        /// <param name="converter">ImageDitherer object.</param>
        /// <param name="position">The horizontal print position.</param>
        /// <param name="absolutePosition">If true, add absolute position command, otherwise add relative position command.</param>
        /// <param name="compress">Whether to use the mode graphics compression.</param>
        public static void AppendBitImageSingle(List<byte> commandsList, ImageDitherer converter, int position, bool absolutePosition, bool compress)
        {
            // Columns and position are capped at 255: the header holds the column count in one
            // byte followed by a zero byte, and the position command's high byte is then always 0.
            int width1 = (int)converter.Width;
            int height = (int)converter.Height;

            if (width1 > 255) { width1 = 255; }

            //SafeArea check
            if (position < 0) { position = 0; }
            if (position > 255) { position = 255; }

            int wait_mode_line_num = 0;

            // Register command segment.
            List<byte[]> command_list = new List<byte[]>();

            // Initializes a command for transmission.
            for (int afY = 0; afY < height; afY += 8)
            {
                // A fresh buffer for each 8-row stripe: 0x1B 0x4B, the column count, 0, then one
                // byte per column.
                byte[] data = new byte[(4 + width1)];
                data[0] = 0x1B;
                data[1] = 0x4B;
                data[2] = (byte)(width1 % 256);
                data[3] = (byte)(0);
                int data_pointer = 4;

                int is_not_line = -1;

                int number_of_lines = 8;
                //The last stripe may hold fewer lines
                if ((height - afY) < 8) { number_of_lines = (height - afY); }

                int pixel_pointer = 0;

                // Convert dots into byte data (1 byte per column)
                for (int stripe_xaxis = 0; stripe_xaxis < width1; stripe_xaxis++)
                {
                    byte image_data = 0;

                    // Rows are read top down, each entering at bit 0 and moving up, so the top row
                    // ends at bit number_of_lines - 1.
                    for (int loop_count = 0; loop_count < number_of_lines; loop_count++)
                    {
                        image_data = (byte)(image_data << 1);

                        int line = loop_count + afY;
                        // A pixel is read only while line * width1 * 4 is below the pixel buffer's
                        // length; otherwise its bit stays 0.
                        if ((line * width1 * 4 < converter.PixelData.Length) && (GetPixelBrightness(converter.Width, (uint)line, converter.PixelData, pixel_pointer) < 127))
                        {
                            image_data = (byte)(image_data | 0x01);
                        }
                    }
                    pixel_pointer++;

                    // Left-aligns short stripes: with 5 rows, bits 4 to 0 move to bits 7 to 3,
                    // which keeps the top row in the high bit.
                    if (number_of_lines < 8)
                    {
                        int bit_shift_num = ((8 - number_of_lines));
                        image_data = (byte)(image_data << bit_shift_num);
                    }

                    // Records the rightmost column with a dot; -1 after the loop means the stripe
                    // is blank.
                    if (image_data != 0x00)
                    {
                        is_not_line = stripe_xaxis;
                    }
                    data[data_pointer++] = (byte)image_data;
                }

                if (is_not_line != -1)
                {
                    if (compress == true)
                    {
                        is_not_line = is_not_line + 1;
                        if (is_not_line < width1)
                        {
                            data[2] = (byte)(is_not_line);
                            data_pointer = 4 + is_not_line;
                        }
                    }

                    // Pending blank rows are fed before this stripe with 0x1B 0x4A, at most 255
                    // per command.
                    while (wait_mode_line_num != 0)
                    {
                        if (wait_mode_line_num > 255)
                        {
                            command_list.Add(new byte[] { 0x1B, 0x4A, 255 });
                            wait_mode_line_num -= 255;
                        }
                        else
                        {
                            command_list.Add(new byte[] { 0x1B, 0x4A, (byte)(wait_mode_line_num) });
                            wait_mode_line_num = 0;
                        }
                    }

                    // Insert the absolute position command byte sequence
                    if ((position != 0) || (absolutePosition == true))
                    {
                        // Five-byte position command with the clamped position; since it is at
                        // most 255, the high byte is 0.
                        command_list.Add(new byte[] { 0x1B, 0x1D, 0x41, (byte)(position % 256), (byte)(position / 256) });
                    }

                    // Created the command for the transfer of image data
                    command_list.Add(data.ToArray());
                    // The feed after the image uses the stripe's actual row count, 8 except
                    // possibly for the last stripe.
                    command_list.Add(new byte[] { 0x1B, 0x4A, (byte)(number_of_lines) });
                }
                else
                {
                    // A blank stripe adds 8 rows to the feed count.
                    wait_mode_line_num += 8;
                }
            }

            while (wait_mode_line_num != 0)
            {
                if (wait_mode_line_num > 255)
                {
                    command_list.Add(new byte[] { 0x1B, 0x4A, 255 });
                    wait_mode_line_num -= 255;
                }
                else
                {
                    command_list.Add(new byte[] { 0x1B, 0x4A, (byte)(wait_mode_line_num) });
                    wait_mode_line_num = 0;
                }
            }

            // Bind byte array
            int total_length = 0;

            // No running total is kept in this method, so the piece lengths are summed here before
            // the joined array is built.
            foreach (byte[] command_target in command_list)
            {
                total_length += command_target.Length;
            }

            byte[] command_size_holder = new byte[total_length];
            int command_size = 0;

            foreach (byte[] command_target in command_list)
            {
                System.Array.Copy(command_target, 0, command_size_holder, command_size, command_target.Length);
                command_size += command_target.Length;
            }

            commandsList.AddRange(Enumerable.ToArray(command_size_holder));
        }

        /// <summary>
        /// Converts to binary the height you want from the XY position of the converted raw image buffer.
        /// </summary>
        /// <param name="width">Converted image information (Width).</param>
        /// <param name="height">Converted image information (Line).</param>
        /// <param name="pixels">Converted image information.</param>
        /// <param name="count">Position within the line.</param>
        /// <returns>The average brightness of the pixel.</returns>
        private static int GetPixelBrightness(uint width, uint height, byte[] pixels, int count)
        {
            // Pixels are 4 bytes each in row-major order, where height is the row and width the
            // row length in pixels; row 2, width 300, count 5 reads bytes 2420 to 2423.
            int buffer_one_image_offset = (int)((height * width) + count);
            buffer_one_image_offset = (buffer_one_image_offset * 4);
            byte R = pixels[buffer_one_image_offset];
            byte G = pixels[buffer_one_image_offset + 1];
            byte B = pixels[buffer_one_image_offset + 2];
            byte A = pixels[buffer_one_image_offset + 3];
            // The mean of the first three bytes uses integer division; (200 + 100 + 30) / 3 = 110,
            // which the callers treat as dark because it is below 127.
            int temp = ((R + G + B) / 3);

            return temp;
        }

    }
}
