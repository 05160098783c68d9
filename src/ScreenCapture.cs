/*
 * Captures a window, or the whole desktop, into a managed Image through user32 and gdi32 calls.
 * CaptureWindow copies the window's device context into a compatible bitmap held by a memory DC.
 * It then frees the GDI objects and hands the pixels back as an Image. The Save methods write that
 * image to a file in the given format and dispose it.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

public sealed class ScreenCapture {
	/// <summary>
	/// Raster operation code for BitBlt that copies source pixels directly to the destination.
	/// </summary>
	private const int SRCCOPY = 0x00CC0020;

	public static Image CaptureDesktop() {
		return CaptureWindow(UserNative.GetDesktopWindow());
	}

	public static Image CaptureWindow(IntPtr handle) {
		IntPtr windowDc = UserNative.GetWindowDC(handle);
		UserNative.NativeRect rect = default(UserNative.NativeRect);
		UserNative.GetWindowRect(handle, ref rect);
		// Size comes from the window rectangle in screen coordinates, e.g. Left 100 and Right 900
		// give a width of 800.
		int width = rect.Right - rect.Left;
		int height = rect.Bottom - rect.Top;
		IntPtr memoryDc = GdiNative.CreateCompatibleDC(windowDc);
		IntPtr bitmap = GdiNative.CreateCompatibleBitmap(windowDc, width, height);
		// The bitmap must be selected into the memory DC for BitBlt to draw into it; the previous
		// object is kept so it can be restored.
		IntPtr previousObject = GdiNative.SelectObject(memoryDc, bitmap);
		GdiNative.BitBlt(memoryDc, 0, 0, width, height, windowDc, 0, 0, SRCCOPY);
		// Restoring the original object detaches the bitmap before the memory DC is deleted, so
		// the bitmap stays usable for the copy below.
		GdiNative.SelectObject(memoryDc, previousObject);
		GdiNative.DeleteDC(memoryDc);
		UserNative.ReleaseDC(handle, windowDc);
		// FromHbitmap creates a GDI+ bitmap separate from the GDI handle, so the handle can be
		// deleted straight after.
		Image image = Image.FromHbitmap(bitmap);
		GdiNative.DeleteObject(bitmap);
		return image;
	}

	public static void SaveWindow(IntPtr handle, string fileName, ImageFormat format) {
		Image image = CaptureWindow(handle);
		image.Save(fileName, format);
		// The image is disposed once saved, since the caller never receives it.
		image.Dispose();
	}

	public static void SaveDesktop(string fileName, ImageFormat format) {
		Image image = CaptureDesktop();
		image.Save(fileName, format);
		image.Dispose();
	}

	private static class GdiNative {
		[DllImport("gdi32.dll", EntryPoint = "BitBlt")]
		public static extern bool BitBlt(IntPtr destinationDc, int x, int y, int width, int height, IntPtr sourceDc, int sourceX, int sourceY, int rasterOperation);

		[DllImport("gdi32.dll", EntryPoint = "CreateCompatibleBitmap")]
		public static extern IntPtr CreateCompatibleBitmap(IntPtr dc, int width, int height);

		[DllImport("gdi32.dll", EntryPoint = "CreateCompatibleDC")]
		public static extern IntPtr CreateCompatibleDC(IntPtr dc);

		[DllImport("gdi32.dll", EntryPoint = "DeleteDC")]
		public static extern bool DeleteDC(IntPtr dc);

		[DllImport("gdi32.dll", EntryPoint = "DeleteObject")]
		public static extern bool DeleteObject(IntPtr handle);

		[DllImport("gdi32.dll", EntryPoint = "SelectObject")]
		public static extern IntPtr SelectObject(IntPtr dc, IntPtr handle);
	}

	private static class UserNative {
		[DllImport("user32.dll", EntryPoint = "GetDesktopWindow")]
		public static extern IntPtr GetDesktopWindow();

		[DllImport("user32.dll", EntryPoint = "GetWindowDC")]
		public static extern IntPtr GetWindowDC(IntPtr handle);

		[DllImport("user32.dll", EntryPoint = "ReleaseDC")]
		public static extern IntPtr ReleaseDC(IntPtr handle, IntPtr dc);

		[DllImport("user32.dll", EntryPoint = "GetWindowRect")]
		public static extern IntPtr GetWindowRect(IntPtr handle, ref NativeRect rect);

		public struct NativeRect {
			public readonly int Left;
			public readonly int Top;
			public readonly int Right;
			public readonly int Bottom;
		}
	}
}
