// Stand-in for the Windows Runtime (Windows.Graphics.Imaging, Windows.UI.Color and
// Windows.UI.Xaml.Media.Imaging.WriteableBitmap): BitmapDecoder hands on to SkiaSharp to decode,
// scale, rotate and crop an image into BGRA8 pixels.
using System;
using System.IO;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading.Tasks;
using SkiaSharp;
using Windows.Foundation;
using Windows.Storage.Streams;

namespace Windows.Graphics.Imaging
{
	public enum BitmapPixelFormat { Unknown = 0, Rgba8 = 30, Bgra8 = 87 }
	public enum BitmapAlphaMode { Premultiplied = 0, Straight = 1, Ignore = 2 }
	public enum ExifOrientationMode { IgnoreExifOrientation = 0, RespectExifOrientation = 1 }
	public enum ColorManagementMode { DoNotColorManage = 0, ColorManageToSRgb = 1 }
	public enum BitmapRotation { None = 0, Clockwise90Degrees = 1, Clockwise180Degrees = 2, Clockwise270Degrees = 3 }
	public enum BitmapInterpolationMode { NearestNeighbor = 0, Linear = 1, Cubic = 2, Fant = 3 }

	public struct BitmapBounds
	{
		public uint X;
		public uint Y;
		public uint Width;
		public uint Height;
	}

	public sealed class BitmapTransform
	{
		public uint ScaledWidth { get; set; }
		public uint ScaledHeight { get; set; }
		public BitmapRotation Rotation { get; set; }
		public BitmapInterpolationMode InterpolationMode { get; set; }
		public BitmapBounds Bounds { get; set; }
	}

	public sealed class PixelDataProvider
	{
		readonly byte[] pixels;

		internal PixelDataProvider(byte[] pixels) { this.pixels = pixels; }

		public byte[] DetachPixelData() => pixels;
	}

	public sealed class BitmapDecoder
	{
		readonly SKBitmap image;

		BitmapDecoder(SKBitmap image) { this.image = image; }

		public uint PixelWidth => (uint)image.Width;
		public uint PixelHeight => (uint)image.Height;

		/// <summary>Decodes an image file (PNG, JPEG, BMP, GIF, ...) from a stream.</summary>
		public static IAsyncOperation<BitmapDecoder> CreateAsync(Stream stream)
		{
			var bytes = new MemoryStream();
			stream.CopyTo(bytes);
			var image = SKBitmap.Decode(bytes.ToArray()) ?? throw new ArgumentException("The stream holds no image that can be decoded.");
			return Task.FromResult(new BitmapDecoder(image)).AsAsyncOperation();
		}

		/// <summary>Scales, then rotates, then crops to the bounds given in the rotated frame; BGRA8 pixels, row by row.</summary>
		public IAsyncOperation<PixelDataProvider> GetPixelDataAsync(BitmapPixelFormat pixelFormat, BitmapAlphaMode alphaMode, BitmapTransform transform, ExifOrientationMode exifOrientationMode, ColorManagementMode colorManagementMode)
		{
			int width = transform.ScaledWidth > 0 ? (int)transform.ScaledWidth : image.Width;
			int height = transform.ScaledHeight > 0 ? (int)transform.ScaledHeight : image.Height;
			// Cubic and Fant fall back to linear filtering here, unlike Windows, which applies
			// those interpolation modes.
			var sampling = new SKSamplingOptions(transform.InterpolationMode == BitmapInterpolationMode.NearestNeighbor ? SKFilterMode.Nearest : SKFilterMode.Linear);
			// The pixelFormat, alphaMode, exifOrientationMode and colorManagementMode arguments
			// are ignored, and the output is always BGRA8 with straight alpha and no EXIF
			// rotation. Windows instead returns RGBA order for Rgba8, premultiplies for
			// Premultiplied and turns the image upright for RespectExifOrientation.
			var info = new SKImageInfo(width, height, SKColorType.Bgra8888, SKAlphaType.Unpremul);
			using (var scaled = new SKBitmap(info))
			{
				image.ScalePixels(scaled, sampling);
				bool quarter = transform.Rotation == BitmapRotation.Clockwise90Degrees || transform.Rotation == BitmapRotation.Clockwise270Degrees;
				int rotatedWidth = quarter ? height : width;
				int rotatedHeight = quarter ? width : height;
				var bounds = transform.Bounds;
				int cropWidth = bounds.Width > 0 ? (int)Math.Min(bounds.Width, rotatedWidth - bounds.X) : rotatedWidth;
				int cropHeight = bounds.Height > 0 ? (int)Math.Min(bounds.Height, rotatedHeight - bounds.Y) : rotatedHeight;
				var result = new byte[cropWidth * cropHeight * 4];
				var source = scaled.Bytes;
				for (int y = 0; y < cropHeight; y++)
				{
					for (int x = 0; x < cropWidth; x++)
					{
						int rx = x + (int)bounds.X, ry = y + (int)bounds.Y;
						int sx, sy;
						switch (transform.Rotation)
						{
							case BitmapRotation.Clockwise90Degrees: sx = ry; sy = height - 1 - rx; break;
							case BitmapRotation.Clockwise180Degrees: sx = width - 1 - rx; sy = height - 1 - ry; break;
							case BitmapRotation.Clockwise270Degrees: sx = width - 1 - ry; sy = rx; break;
							default: sx = rx; sy = ry; break;
						}
						Array.Copy(source, (sy * width + sx) * 4, result, (y * cropWidth + x) * 4, 4);
					}
				}
				return Task.FromResult(new PixelDataProvider(result)).AsAsyncOperation();
			}
		}
	}
}

namespace Windows.UI
{
	public struct Color
	{
		public byte A;
		public byte R;
		public byte G;
		public byte B;

		public static Color FromArgb(byte a, byte r, byte g, byte b) => new Color { A = a, R = r, G = g, B = b };
	}
}

namespace Windows.UI.Xaml.Media.Imaging
{
	public sealed class WriteableBitmap
	{
		public WriteableBitmap(int pixelWidth, int pixelHeight)
		{
			PixelWidth = pixelWidth;
			PixelHeight = pixelHeight;
			PixelBuffer = new byte[pixelWidth * pixelHeight * 4].AsBuffer();
		}

		public int PixelWidth { get; }
		public int PixelHeight { get; }
		public IBuffer PixelBuffer { get; }
	}
}
