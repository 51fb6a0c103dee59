using System;
using System.Runtime.InteropServices;

namespace Core.Service {
	internal static class PInvoke {
		[DllImport("user32.dll")]
		public static extern IntPtr GetActiveWindow();
	}
}
