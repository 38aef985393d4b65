/*
 * Event-argument classes of the print-time callbacks. Each gives the data of its callback
 * structure read-only; where the structure holds a device context, Graphics draws on it (made on
 * first use, released in Dispose) and ClipRectangle is the area to draw into. Answers that the
 * engine reads back (HideObject, ResultValue, the Evaluate result) are settable, and CallbackData
 * gives the structure that ListLabel marshals back to the engine.
 */
using System;
using System.Drawing;

namespace evrilix.ListLabel12
{
	/// <summary>
	/// The part common to the callbacks with a device context: a Graphics over it, released in Dispose.
	/// </summary>
	public abstract class LlGraphicsEventArgs : System.EventArgs, System.IDisposable
	{
		private long _hDC;
		private Graphics _Graphics;

		protected LlGraphicsEventArgs(long hDC)
		{
			_hDC = hDC;
		}

		/// <summary>
		/// A Graphics over the callback's device context; null when it has none.
		/// </summary>
		public Graphics Graphics
		{
			get
			{
				if (_Graphics == null)
					_Graphics = GDIPlusHelper.GetGraphicsFromhDC(new IntPtr(_hDC));
				return _Graphics;
			}
		}

		public void Dispose()
		{
			if (_Graphics != null)
				_Graphics.Dispose();
			_Graphics = null;
		}
	}

	public class DrawObjectEventArgs : LlGraphicsEventArgs
	{
		private LlObject _CallbackData;
		private bool _HideObject;

		public DrawObjectEventArgs(LlObject callbackData) : base(callbackData.hPaintDC)
		{
			_CallbackData = callbackData;
		}

		public string Name { get{return _CallbackData.pszName;} }
		public int ObjectType { get{return _CallbackData.nType;} }
		public bool IsPreDraw { get{return _CallbackData.bPreDraw != 0;} }
		public Rectangle ClipRectangle { get{return (Rectangle)_CallbackData.rcPaint;} }
		public LlObject CallbackData { get{return _CallbackData;} }

		/// <summary>
		/// Set before drawing to hide the object.
		/// </summary>
		public bool HideObject
		{
			get{return _HideObject;}
			set{_HideObject = value;}
		}
	}

	public class DrawPageEventArgs : LlGraphicsEventArgs
	{
		private LlPage _CallbackData;

		public DrawPageEventArgs(LlPage callbackData) : base(callbackData.hPaintDC)
		{
			_CallbackData = callbackData;
		}

		public int Page { get{return _CallbackData.nPage;} }
		public bool IsPreDraw { get{return _CallbackData.bPreDraw != 0;} }
		public Rectangle ClipRectangle { get{return (Rectangle)_CallbackData.rcPaint;} }
	}

	public class DrawProjectEventArgs : LlGraphicsEventArgs
	{
		private LlProjectStruct _CallbackData;

		public DrawProjectEventArgs(LlProjectStruct callbackData) : base(callbackData.hPaintDC)
		{
			_CallbackData = callbackData;
		}

		public bool IsPreDraw { get{return _CallbackData.bPreDraw != 0;} }
		public Rectangle ClipRectangle { get{return (Rectangle)_CallbackData.rcPaint;} }
	}

	public class DrawTableLineEventArgs : LlGraphicsEventArgs
	{
		private LlTableLine _CallbackData;

		public DrawTableLineEventArgs(LlTableLine callbackData) : base(callbackData.hPaintDC)
		{
			_CallbackData = callbackData;
		}

		public int LineType { get{return _CallbackData.nType;} }
		public int LineNumber { get{return _CallbackData.nLine;} }
		public Rectangle ClipRectangle { get{return (Rectangle)_CallbackData.rcPaint;} }
	}

	public class DrawTableFieldEventArgs : LlGraphicsEventArgs
	{
		private LlTableField _CallbackData;

		public DrawTableFieldEventArgs(LlTableField callbackData) : base(callbackData.hPaintDC)
		{
			_CallbackData = callbackData;
		}

		public int LineType { get{return _CallbackData.nType;} }
		public int LineNumber { get{return _CallbackData.nLine;} }
		public int FieldIndex { get{return _CallbackData.nField;} }
		public string Contents { get{return _CallbackData.pszContents;} }
		public Rectangle ClipRectangle { get{return (Rectangle)_CallbackData.rcPaint;} }
	}

	/// <summary>
	/// Progress of a time-consuming operation: what is measured, the total and the current value.
	/// </summary>
	public class InfoMeterEventArgs : System.EventArgs
	{
		private LlMeterInfo _CallbackData;

		public InfoMeterEventArgs(LlMeterInfo callbackData)
		{
			_CallbackData = callbackData;
		}

		public int MeterType { get{return _CallbackData.nType;} }
		public int Total { get{return _CallbackData.nTotal;} }
		public int Current { get{return _CallbackData.nCurrent;} }
	}

	public class HostPrinterEventArgs : System.EventArgs
	{
		private LlPrinter _CallbackData;
		private int _ResultValue;

		public HostPrinterEventArgs(LlPrinter callbackData)
		{
			_CallbackData = callbackData;
		}

		public string PrinterName { get{return _CallbackData.pszPrinter;} }
		public LlPrinter CallbackData { get{return _CallbackData;} }

		/// <summary>
		/// The answer returned to the engine.
		/// </summary>
		public int ResultValue
		{
			get{return _ResultValue;}
			set{_ResultValue = value;}
		}
	}

	/// <summary>
	/// The printer and its device context: the base of the ChangeDCProperties events.
	/// </summary>
	public abstract class LlPrinterEventArgs : System.EventArgs
	{
		private LlPrinter _CallbackData;

		protected LlPrinterEventArgs(LlPrinter callbackData)
		{
			_CallbackData = callbackData;
		}

		public string PrinterName { get{return _CallbackData.pszPrinter;} }
		public LlPrinter CallbackData { get{return _CallbackData;} }
	}

	/// <summary>
	/// The printer's device context when it is created.
	/// </summary>
	public class ChangeDCPropertiesCreateEventArgs : LlPrinterEventArgs
	{
		public ChangeDCPropertiesCreateEventArgs(LlPrinter callbackData) : base(callbackData) { }
	}

	/// <summary>
	/// The printer's device context at the document's start.
	/// </summary>
	public class ChangeDCPropertiesDocEventArgs : LlPrinterEventArgs
	{
		public ChangeDCPropertiesDocEventArgs(LlPrinter callbackData) : base(callbackData) { }
	}

	/// <summary>
	/// The printer's device context at each page.
	/// </summary>
	public class ChangeDCPropertiesPageEventArgs : LlPrinterEventArgs
	{
		public ChangeDCPropertiesPageEventArgs(LlPrinter callbackData) : base(callbackData) { }
	}

	public class PrintJobInfoEventArgs : System.EventArgs
	{
		private LlPrintJobInfo _CallbackData;

		public PrintJobInfoEventArgs(LlPrintJobInfo callbackData)
		{
			_CallbackData = callbackData;
		}

		public int JobId { get{return _CallbackData.nJobID;} }
		public int State { get{return _CallbackData.nState;} }
	}

	/// <summary>
	/// The contents of External$(...); the handler sets the result, or an error text.
	/// </summary>
	public class EvaluateEventArgs : System.EventArgs
	{
		private LlExtFct _CallbackData;

		public EvaluateEventArgs(LlExtFct callbackData)
		{
			_CallbackData = callbackData;
		}

		public string Contents { get{return _CallbackData.pszContents;} }

		public string ResultValue
		{
			get{return _CallbackData.pszResult;}
			set{_CallbackData.pszResult = value;}
		}

		public string ErrorText
		{
			get{return _CallbackData.pszError;}
			set{_CallbackData.pszError = value;}
		}

		public LlExtFct CallbackData { get{return _CallbackData;} }
	}
}
