using System;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading.Tasks;
using Windows.Graphics.Imaging;
using Windows.UI;
using Windows.UI.Xaml.Media.Imaging;

namespace ZaldaNo
{
    /// <summary>
    /// Holds one picture converted to BGRA bytes, optionally dithered to pure black and white, plus
    /// a colour grid padded by 7 on each axis for reading it out in 8-pixel groups.
    /// </summary>
    internal class ImageDitherer
    {
        // This byte array represents the intensity of R, G, and B at each pixel location.
        private byte[] _pixels;
        // The Width stored in this array is on an as needed basis.
        private uint _width;
        // The Height stored in this array is on an as needed basis.
        private uint _height;
        private Color[,] img;

        public ImageDitherer()
        {

        }

        /// <summary>
        /// Converts a BitmapDecoder to an easier to manipulate monochrome byte array
        /// </summary>
        /// <param name="bitmapDecoder">The BitmapDecoder representing the source image being converted</param>
        /// <param name="diffusion">If true, a Floyd-Steinberg diffusion is applied to the image.</param>
        /// <param name="width">The desired width of the resulting image.</param>
        /// <param name="bothScale">The width and height scale together with the desired width.</param>
        /// <param name="rotation">The direction to rotate the image before generating the bit array</param>
        public async Task DitherWithRotationAsync(BitmapDecoder bitmapDecoder,
                                                  bool diffusion, uint width, bool bothScale,
                                                  ImageRotation rotation)


        {
            // Set only for the 90-degree cases, where the decoder's output swaps width and height;
            // the stored sizes are swapped back after the pixels are read.
            bool isRotated = false;
            switch (rotation)
            {
                case ImageRotation.Right90:
                case ImageRotation.Left90:
                    // A width of zero means no scaling; for a quarter turn the target width
                    // follows the source height, since that side becomes the printed width.
                    if (width <= 0)
                    {
                        _width = bitmapDecoder.PixelWidth;
                        _height = bitmapDecoder.PixelHeight;
                        width = bitmapDecoder.PixelHeight;
                    }
                    if (bothScale)
                    {
                        // Keeps the aspect ratio with integer maths, for example a 400x200 source
                        // at width 100 gives _width 200 and _height 100. A zero PixelHeight would
                        // throw here.
                        _width = bitmapDecoder.PixelWidth * width / bitmapDecoder.PixelHeight;
                        _height = width;
                        // From here on, width is the row length of the rotated buffer, which is
                        // the scaled source width, not the requested printed width.
                        width = _width;
                    }
                    else
                    {
                        _height = width;
                        _width = bitmapDecoder.PixelWidth;
                    }
                    break;
                case ImageRotation.Normal:
                case ImageRotation.Rotate180:
                default:
                    if (width <= 0)
                    {
                        _width = bitmapDecoder.PixelWidth;
                        _height = bitmapDecoder.PixelHeight;
                        width = bitmapDecoder.PixelWidth;
                    }
                    if (bothScale)
                    {
                        // For example a 400x200 source at width 200 gives height 100; the product
                        // is taken before the division so small ratios are not lost to truncation.
                        _height = bitmapDecoder.PixelHeight * width / bitmapDecoder.PixelWidth;
                        _width = width;
                    }
                    else
                    {
                        _height = bitmapDecoder.PixelHeight;
                        _width = width;
                    }
                    break;
            }
            BitmapTransform traitement = new BitmapTransform();
            BitmapBounds boundaries;
            boundaries.X = 0;
            boundaries.Y = 0;
            switch (rotation)
            {
                case ImageRotation.Normal:
                default:
                    boundaries.Width = _width;
                    boundaries.Height = _height;
                    traitement.Rotation = BitmapRotation.None;
                    break;
                case ImageRotation.Right90:
                    // Bounds apply after rotation, so a quarter turn uses the swapped size as the
                    // crop rectangle.
                    boundaries.Width = _height;
                    boundaries.Height = _width;
                    traitement.Rotation = BitmapRotation.Clockwise90Degrees;
                    isRotated = true;
                    break;
                case ImageRotation.Left90:
                    boundaries.Width = _height;
                    boundaries.Height = _width;
                    traitement.Rotation = BitmapRotation.Clockwise270Degrees;
                    isRotated = true;
                    break;
                case ImageRotation.Rotate180:
                    boundaries.Width = _width;
                    boundaries.Height = _height;
                    traitement.Rotation = BitmapRotation.Clockwise180Degrees;
                    break;
            }
            traitement.Bounds = boundaries;
            traitement.ScaledWidth = _width;
            traitement.ScaledHeight = _height;
            // Nearest neighbour keeps hard edges, which suits a picture that ends up as one bit
            // per pixel.
            traitement.InterpolationMode = BitmapInterpolationMode.NearestNeighbor;
            var pixelData = await bitmapDecoder.GetPixelDataAsync(
                                                BitmapPixelFormat.Bgra8,
                                                BitmapAlphaMode.Straight,
                                                traitement,
                                                ExifOrientationMode.IgnoreExifOrientation,
                                                ColorManagementMode.ColorManageToSRgb);
            byte[] received = pixelData.DetachPixelData();
            // The decoder's output is in the rotated frame, so the sizes are swapped before the
            // pixels are laid out and diffused.
            if (isRotated == true)
            {
                var temp = _height;
                _height = _width;
                _width = temp;
            }
            WriteableBitmap bitmap = new WriteableBitmap((int)_width, (int)_height);
            using (var stream = bitmap.PixelBuffer.AsStream())
            {
                await stream.WriteAsync(received, 0, received.Length);
            }
            _pixels = null;
            _pixels = bitmap.PixelBuffer.ToArray();
            if (diffusion) ApplyFloydSteinbergDiffusion(_width);
            try
            {
                // The extra 7 columns and rows are filled with white so reads past the picture's
                // edge in 8-pixel groups stay in range and print as blank.
                img = new Color[(int)_width + 7, (int)_height + 7];
                var white = Color.FromArgb(0, 255, 255, 255);
                for (int i = 0; i < _height + 7; i++)
                    for (int j = 0; j < _width + 7; j++)
                        img[j, i] = white;
                for (int i = 0; i < _height; i++)
                {
                    for (int j = 0; j < _width; j++)
                    {
                        img[j, i] = GetPixelColor(_pixels, j, i, _width);
                    }
                }
            }
            catch (Exception)
            {
                // On any failure img stays as it was, possibly null, and the caller gets no error.
                return;
            }
        }

        /// <summary>
        /// Applies a Floyd-Steinberg diffusion to the image
        /// </summary>
        /// <param name="width">The Width of the image.</param>
        /// <see cref="https://en.wikipedia.org/wiki/Floyd%E2%80%93Steinberg_dithering">The Wikipedia article</see>
        private void ApplyFloydSteinbergDiffusion(uint width)
        {


            // Scales grey up by 1.5 before clamping to 255, so mid-grey and lighter become full
            // white and fewer dots are printed.
            float normalizeCoefficient = 3f/2;
            // Holds the error carried into each pixel as an int, since the sums can go below 0 or
            // above 255.
            int[,] SourceArrayCopy = new int[_width, _height];
            for (int line = 0; line < _height; line++)
            {
                //Casting to Int necessary for values below 0 and superior to 255
                //Passes from left to right
                bool mod2 = (line & 1) == 0;
                // Even lines run left to right and odd lines right to left, which mirrors the
                // error weights and avoids diagonal streaks.
                if (mod2)
                {
                    for (int pixel = 0; pixel < _width; pixel++)
                    {
                        SourceArrayCopy[pixel, line] +=
                            ((255 - GetPixelIntensity(_width, line, _pixels, pixel, normalizeCoefficient)));
                        var i = (int)((line) * width + (pixel)) * 4;

                        // A pixel turns black once its darkness plus carried error reaches 255;
                        // the leftover is carried onward.
                        if (SourceArrayCopy[pixel, line] >= 255)
                        {
                            SourceArrayCopy[pixel, line] = SourceArrayCopy[pixel, line] - 255;
                            _pixels[i + 0] = 0;
                            _pixels[i + 1] = 0;
                            _pixels[i + 2] = 0;
                        }
                        else
                        {
                            _pixels[i + 0] = 255;
                            _pixels[i + 1] = 255;
                            _pixels[i + 2] = 255;
                        }
                        // The error is split 7/16 ahead, 5/16 below, 3/16 below-behind and 1/16
                        // below-ahead. Integer division drops up to 15 of each error.
                        var error_d16 = SourceArrayCopy[pixel, line] / 16;
                        if (pixel < width - 1)
                            SourceArrayCopy[pixel + 1, line] += error_d16 * 7;
                        if (line < _height - 1)
                        {
                            SourceArrayCopy[pixel, line + 1] += error_d16 * 5;
                            if (pixel > 0)
                                SourceArrayCopy[pixel - 1, line + 1] += error_d16 * 3;
                            if (pixel < width - 1)
                                SourceArrayCopy[pixel + 1, line + 1] += error_d16;
                        }
                    }
                }
                //Passes from right to left
                else
                {
                    for (int pixel = (int)width - 1; pixel >= 0; pixel--)
                    {
                        SourceArrayCopy[pixel, line] +=
                            ((255 - GetPixelIntensity(_width, line, _pixels, pixel, normalizeCoefficient)));
                        var i = (int)((line) * _width + (pixel)) * 4;

                        if (SourceArrayCopy[pixel, line] >= 255)
                        {
                            SourceArrayCopy[pixel, line] = SourceArrayCopy[pixel, line] - 255;
                            _pixels[i + 0] = 0;
                            _pixels[i + 1] = 0;
                            _pixels[i + 2] = 0;
                        }
                        else
                        {
                            _pixels[i + 0] = 255;
                            _pixels[i + 1] = 255;
                            _pixels[i + 2] = 255;
                        }
                        var error_d16 = SourceArrayCopy[pixel, line] / 16;
                        if (pixel > 0)
                            SourceArrayCopy[pixel - 1, line] += error_d16 * 7;
                        if (line < _height - 1)
                        {
                            SourceArrayCopy[pixel, line + 1] += error_d16 * 5;
                            if (pixel < width - 1)
                                SourceArrayCopy[pixel + 1, line + 1] += error_d16 * 3;
                            if (pixel > 0)
                                SourceArrayCopy[pixel - 1, line + 1] += error_d16;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Converts a BitmapDecoder to an easier to manipulate monochrome byte array
        /// </summary>
        /// <param name="bitmapDecoder">The BitmapDecoder representing the source image being converted</param>
        /// <param name="diffusion">If true, a Floyd-Steinberg diffusion is applied to the image.</param>
        /// <param name="width">The desired width of the resulting image.</param>
        /// <param name="height">The desired height of the resulting image.</param>
        public async Task DitherAsync(BitmapDecoder bitmapDecoder,
                                      bool diffusion, uint width, uint height)
        {
            // This variant takes the target size as given and does not keep the aspect ratio,
            // rotate or fill the colour grid.
            _width = width;
            _height = height;

            BitmapTransform transform = new BitmapTransform();
            BitmapBounds bounds;
            bounds.X = 0;
            bounds.Y = 0;
            bounds.Width = _width;
            bounds.Height = _height;
            transform.Rotation = BitmapRotation.None;
            transform.Bounds = bounds;
            transform.ScaledWidth = _width;
            transform.ScaledHeight = _height;
            transform.InterpolationMode = BitmapInterpolationMode.NearestNeighbor;

            var pixelData = await bitmapDecoder.GetPixelDataAsync(
                                                BitmapPixelFormat.Bgra8,
                                                BitmapAlphaMode.Straight,
                                                transform,
                                                ExifOrientationMode.IgnoreExifOrientation,
                                                ColorManagementMode.ColorManageToSRgb);
            byte[] received = pixelData.DetachPixelData();

            WriteableBitmap bitmap = new WriteableBitmap((int)_width, (int)_height);
            using (var stream = bitmap.PixelBuffer.AsStream())
            {
                await stream.WriteAsync(received, 0, received.Length);
            }
            _pixels = bitmap.PixelBuffer.ToArray();
            if (diffusion)
            {
                ApplyFloydSteinbergDiffusion(_width);
            }
        }

        /// <summary>
        /// This function calculates the intensity of a pixel all the while normalizing it
        /// The normalization is necessary to avoid exceeding the 255 limit
        /// </summary>
        /// <param name="width">The Width of the image</param>
        /// <param name="y">The current line</param>
        /// <param name="source">The source array containing color data of all pixels</param>
        /// <param name="count">The position of the pixel on the line</param>
        /// <param name="intensity">The coefficient for normalization</param>
        /// <returns>A byte representing the intensity of the pixel</returns>
        private int GetPixelIntensity(uint width, int y, byte[] source, int count, float intensity)
        {
            int res = 0;
            var i = (int)(((y) * width + (count)) * 4);
            byte B = source[i + 0];
            byte G = source[i + 1];
            byte R = source[i + 2];
            //The byte A (Transparency) is not used here
            byte A = source[i + 3];
            // The channels are averaged before scaling, so a pixel with R, G and B of 120 gives
            // 120 times 1.5, which is 180. Alpha is ignored.
            res = (int)((R + G + B) / 3 * intensity);
            if (res > 255)
                res = 255;
            return (byte)res;
        }

        private Color GetPixelColor(byte[] pixels, int x, int y, uint width)
        {
            var i = (int)(((y) * width + (x)) * 4);
            byte B = pixels[i + 0];
            byte G = pixels[i + 1];
            byte R = pixels[i + 2];
            byte A = pixels[i + 3];
            // Alpha is set to 0 here. IsDarkPixel looks only at R, G and B.
            return Color.FromArgb(0, R, G, B);
        }

        public uint Height
        {

            get { return _height; }
            set { _height = value; }
        }

        public uint Width
        {
            get { return _width; }
            set { _width = value; }
        }
        public byte[] PixelData
        {
            get { return _pixels; }
            set { _pixels = value; }
        }
        public Color[,] PixelColors
        {

            get { return img; }
            set { img = value; }
        }
        /// <summary>
        /// A pixel counts as dark when its R, G and B average is below 127; x and y may reach the
        /// 7-wide white padding.
        /// </summary>
        public bool IsDarkPixel(int x, int y)
        {
            var c = PixelColors[x, y];
            var a = (c.R + c.G + c.B) / 3;
            return a < 127;
        }
    }
}
