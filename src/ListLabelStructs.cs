/*
 * The structures that the engine hands to the notification callback, laid out as in the engine
 * stand-in's header (stubs/engine/ll12engine.h). Handles are declared long, so a 64-bit handle fits.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace evrilix.ListLabel12
{
	/// <summary>
	/// Four 32-bit edges in the order left, top, right, bottom. Casting to Rectangle goes through
	/// Rectangle.FromLTRB, which turns the right and bottom edges into a width and height, so left
	/// 10 and right 110 give X 10 and Width 100.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct RECT
	{
		public int left;
		public int top;
		public int right;
		public int bottom;

		public static explicit operator Rectangle(RECT rect)
		{
			return Rectangle.FromLTRB(rect.left, rect.top, rect.right, rect.bottom);
		}
	}

	/// <summary>
	/// With CharSet.Unicode and LPWStr, each string field is a pointer to a zero-terminated UTF-16
	/// string, not characters stored inline.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	public struct LlDrawUserObj
	{
		[MarshalAs(UnmanagedType.LPWStr)] public string pszName;
		[MarshalAs(UnmanagedType.LPWStr)] public string pszContents;
		[MarshalAs(UnmanagedType.LPWStr)] public string pszParameters;
		public long hPaintDC;
		/// <summary>
		/// The RECT is embedded by value, so its four ints follow the handle directly in the
		/// layout.
		/// </summary>
		public RECT rcPaint;
	}

	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	public struct LlEditUserObj
	{
		[MarshalAs(UnmanagedType.LPWStr)] public string pszName;
		[MarshalAs(UnmanagedType.LPWStr)] public string pszParameters;
		public long hWnd;
	}

	/// <summary>
	/// The device context handle and the paint rectangle sit after the object's name, type and
	/// pre-draw value, in the same order as LlPage and LlProjectStruct, which only drop the leading
	/// fields.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	public struct LlObject
	{
		[MarshalAs(UnmanagedType.LPWStr)] public string pszName;
		public int nType;
		public int bPreDraw;
		public long hPaintDC;
		public RECT rcPaint;
	}

	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	public struct LlPage
	{
		public int bPreDraw;
		public int nPage;
		public long hPaintDC;
		public RECT rcPaint;
	}

	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	public struct LlProjectStruct
	{
		public int bPreDraw;
		public long hPaintDC;
		public RECT rcPaint;
	}

	/// <summary>
	/// Three plain ints with no handles or strings, so this structure has the same size on 32-bit
	/// and 64-bit processes.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	public struct LlMeterInfo
	{
		public int nType;
		public int nTotal;
		public int nCurrent;
	}

	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	public struct LlPrinter
	{
		[MarshalAs(UnmanagedType.LPWStr)] public string pszPrinter;
		public long hDC;
	}

	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	public struct LlPrintJobInfo
	{
		public int nJobID;
		public int nState;
	}

	/// <summary>
	/// LlTableField repeats these first two ints and adds the field index and its contents before
	/// the device context handle and rectangle.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	public struct LlTableLine
	{
		public int nType;
		public int nLine;
		public long hPaintDC;
		public RECT rcPaint;
	}

	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	public struct LlTableField
	{
		public int nType;
		public int nLine;
		public int nField;
		[MarshalAs(UnmanagedType.LPWStr)] public string pszContents;
		public long hPaintDC;
		public RECT rcPaint;
	}

	/// <summary>
	/// All three members are string pointers, so this structure holds no numeric fields.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	public struct LlExtFct
	{
		[MarshalAs(UnmanagedType.LPWStr)] public string pszContents;
		[MarshalAs(UnmanagedType.LPWStr)] public string pszResult;
		[MarshalAs(UnmanagedType.LPWStr)] public string pszError;
	}
}
