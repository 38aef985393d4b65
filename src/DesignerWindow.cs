/*
 * Window wrappers handed to the designer and viewer events, and the helper that makes a Graphics
 * over a device context that the engine hands to a callback.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace evrilix.ListLabel12
{
	/// <summary>
	/// The designer's window: the handle given, else the active window.
	/// </summary>
	public class DesignerWindow : IWin32Window
	{
		private IntPtr m_Handle;

		[DllImport("user32", EntryPoint = "GetActiveWindow", ExactSpelling = true)]
		internal static extern IntPtr GetActiveWindow();

		public DesignerWindow() : this(IntPtr.Zero)
		{
		}

		public DesignerWindow(IntPtr handle)
		{
			m_Handle = handle != IntPtr.Zero ? handle : GetActiveWindow();
		}

		public IntPtr Handle
		{
			get { return m_Handle; }
		}
	}

	/// <summary>
	/// The preview viewer's window: the handle given, else the active window.
	/// </summary>
	public class ViewerWindow : IWin32Window
	{
		private IntPtr m_Handle;

		public ViewerWindow() : this(IntPtr.Zero)
		{
		}

		public ViewerWindow(IntPtr handle)
		{
			m_Handle = handle != IntPtr.Zero ? handle : DesignerWindow.GetActiveWindow();
		}

		public IntPtr Handle
		{
			get { return m_Handle; }
		}
	}

	internal static class GDIPlusHelper
	{
		/// <summary>
		/// A Graphics over a device context (Graphics.FromHdc); null for a null handle.
		/// </summary>
		public static Graphics GetGraphicsFromhDC(IntPtr hDC)
		{
			return hDC == IntPtr.Zero ? null : Graphics.FromHdc(hDC);
		}
	}
}
