using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Core.Utils {
	public class BitmapSourceProvider {

		private readonly Func<int, Stream> _getBitmapStreamFunc;
		private readonly int _outputDpi;
		public BitmapSourceProvider(Func<int, Stream> getBitmapStreamFunc) : this(GetSystemDpi(), getBitmapStreamFunc) {
		}
		public BitmapSourceProvider(int outputDpi, Func<int, Stream> getBitmapStreamFunc) {
			_getBitmapStreamFunc = getBitmapStreamFunc;
			_outputDpi = outputDpi;
		}

		static public int GetSystemDpi() {
			// Reads SystemParameters' non-public static DpiX through reflection. GetProperty
			// returns null if that member is absent, and then GetValue throws.
			PropertyInfo getDPIProp = typeof(SystemParameters).GetProperty("DpiX", BindingFlags.Static | BindingFlags.NonPublic);
			return (int)getDPIProp.GetValue(null, null);
		}

		private readonly Dictionary<int, BitmapSource> _bitmapCache = new Dictionary<int, BitmapSource>();

		private BitmapSource _loadFromStream(Stream stream) {
			var img = new BitmapImage();
			img.BeginInit();
			// The image is decoded fully at EndInit, so the stream can be closed afterwards.
			img.CreateOptions = BitmapCreateOptions.PreservePixelFormat;
			img.CacheOption = BitmapCacheOption.OnLoad;
			img.UriSource = null; //Clear any previous uriSource
			img.StreamSource = stream;
			img.EndInit();
			//Freeze to avoid keeping a window dispatcher object alive
			img.Freeze();
			return img;
		}
		private BitmapSource _changeDpi(BitmapSource source, int dpi) {
			// The pixels keep the source's own format and palette; the stride is a row of that
			// format rounded up to whole bytes.
			int stride = (source.PixelWidth * source.Format.BitsPerPixel + 7) / 8;
			byte[] data = new byte[stride * source.PixelHeight];
			source.CopyPixels(data, stride, 0);
			BitmapSource result = BitmapSource.Create(source.PixelWidth, source.PixelHeight, dpi, dpi, source.Format, source.Palette, data, stride);
			result.Freeze(); //Similar to _loadFromStream
			return result;
		}


		public void Flush() {
			_bitmapCache.Clear();
		}

		public BitmapSource GetBitmapSource(int sizeIn96Dpi) {
			BitmapSource ret;
			if(_bitmapCache.TryGetValue(sizeIn96Dpi, out ret))
				return ret;

			// Requests the pixel size for the output DPI. For example, 16 at 96 DPI with an output
			// of 144 asks for a 24 pixel image.
			Stream s = _getBitmapStreamFunc((int)((sizeIn96Dpi / 96d) * _outputDpi));
			if(s == null) {
				// Null results are cached too, so a missing size is not requested again until
				// Flush is called.
				_bitmapCache.Add(sizeIn96Dpi, null);
				return null;
			}
			BitmapSource bitmap;
			using(s)
				bitmap = _loadFromStream(s);
			if((int)Math.Round(bitmap.DpiX) == _outputDpi) {
				ret = bitmap;
			} else {
				//For bitmap images (not vector images like from an ATX file), WPF can no longer change this image to a different dpi.
				//It throws "value must be positive and nonzero" when attempting to set the dpi. This code reconstitutes the bitmap
				//data and coerces the dpi to the proper value. I cannot find out why this happens; there is an alternative that
				//calls the same internal MIL routine and checks the result and it continues to succeed, but doing this in managed
				//code just doesn't "throw" for some reason. "Just modify this one parameter" and this does it for me.

				int dpi = bitmap.PixelWidth * 96 / sizeIn96Dpi;
				ret = _changeDpi(bitmap, dpi);
			}
			_bitmapCache.Add(sizeIn96Dpi, ret);
			return ret;
		}
	}
}
