/*
 * Reads raw binary resources out of a COM in-process server library, whose path is looked up in
 * the registry by class id, and returns them as streams or decoded images. The library is loaded
 * once as a data file, and its handle is kept in a static field for later calls.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Microsoft.Win32;

namespace Core.Utils {
	public static class OcxResources {
		private const uint LOAD_LIBRARY_AS_DATAFILE = 0x2;

		/// <summary>
		/// Returns an empty string when the registry key is missing, and then loading fails.
		/// </summary>
		public static string PathToOcx() {
			using(RegistryKey clsId = Registry.ClassesRoot.OpenSubKey(@"CLSID\{A5F47C1E-7E6F-4A5C-9449-FD0B5119AA1C}\InProcServer32"))
				return clsId != null ? clsId.GetValue("", "").ToString() : "";
		}

		private static IntPtr _moduleHandle;
		private static void WriteResourceToStream(IntPtr module, string resName, Stream dest) {
			// Type 10 is the Win32 RT_RCDATA resource type for raw binary data.
			IntPtr rsrc = NativeMethods.FindResource(module, resName, new IntPtr(10));
			uint len = NativeMethods.SizeofResource(module, rsrc);
			IntPtr resource = NativeMethods.LoadResource(module, rsrc);
			IntPtr resourceData = NativeMethods.LockResource(resource);
			byte[] data = new byte[(int)len];
			Marshal.Copy(resourceData, data, 0, data.Length);
			dest.Write(data, 0, data.Length);
		}

		public static MemoryStream GetAnalysisStream(string resName) {
			if(_moduleHandle == IntPtr.Zero) {
				_moduleHandle = NativeMethods.LoadLibraryEx(PathToOcx(), IntPtr.Zero, LOAD_LIBRARY_AS_DATAFILE);
			}
			if(_moduleHandle == IntPtr.Zero) {
				return null;
			}
			// A "shared:" prefix (7 characters) is removed before the lookup.
			if(resName.StartsWith("shared:")) {
				resName = resName.Remove(0, 7);
			}
			MemoryStream result = new MemoryStream();
			WriteResourceToStream(_moduleHandle, resName, result);
			// Rewound so readers start at the first byte.
			result.Position = 0;
			return result;
		}

		public static ImageSource GetAnalysisImage(string resName) {
			// GetAnalysisStream returns null when the module cannot be loaded, and then there is no
			// image. OnLoad decodes before the stream is disposed.
			using(var stream = GetAnalysisStream(resName)) {
				if(stream == null)
					return null;
				var img = new BitmapImage();
				img.BeginInit();
				img.CacheOption = BitmapCacheOption.OnLoad;
				img.StreamSource = stream;
				img.EndInit();
				return img;
			}
		}
	}
}
