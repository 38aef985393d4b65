/*
 * Event-argument classes for the report component's callbacks. They cover defining data for each
 * record, drawing and editing user objects, designer menus and help, viewer buttons, variable help
 * texts and expression errors. Read-only properties carry what the engine reports, and properties
 * with setters are the handler's answer, such as progress, last-record state, processed flags,
 * button state, help text or edited user-object parameters.
 */
using System;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;
using evrilix.ListLabel12.Design;

namespace evrilix.ListLabel12
{
	#region Define Elements

	/// <summary>
	/// UserData and IsDesignMode are fixed by the caller; the settable progress, last-record and
	/// reset flags let the handler report its state back.
	/// </summary>
	public class DefineElementsEventArgs : System.EventArgs
	{
		private object _UserData;
		private bool _IsDesignMode;
		private int _ProgressPercent;
		private bool _IsLastRecord;
		private bool _ResetProjectState;

		public DefineElementsEventArgs(object userData, bool isDesignMode, int progressPercent, bool isLastRecord,bool resetProjectState)
		{
			_UserData = userData;
			_IsDesignMode = isDesignMode;
			_ProgressPercent = progressPercent;
			_IsLastRecord = isLastRecord;
			_ResetProjectState = resetProjectState;
		}

		public object UserData
		{
			get{return _UserData;}
		}

		public bool IsDesignMode
		{
			get{return _IsDesignMode;}
		}

		public int ProgressPercent
		{
			get{return _ProgressPercent;}
			set{_ProgressPercent = value;}
		}

		public bool IsLastRecord
		{
			get{return _IsLastRecord;}
			set{_IsLastRecord = value;}
		}

		public bool ResetProjectState
		{
			get{return _ResetProjectState;}
			set{_ResetProjectState = value;}
		}
	}

	#endregion

	#region Drawing and Dialog events

	/// <summary>
	/// Creates a Graphics over the callback's paint device context, and Dispose releases that
	/// Graphics.
	/// </summary>
	public class DrawUserObjectEventArgs : System.EventArgs, System.IDisposable
	{
		private LlDrawUserObj _CallbackData;
		private Graphics _Graphics;

		public DrawUserObjectEventArgs(LlDrawUserObj callbackData)
		{
			_CallbackData = callbackData; 
			// The Graphics is created as soon as the args exist, so each instance should be
			// disposed once the drawing handler returns.
			_Graphics = GDIPlusHelper.GetGraphicsFromhDC(new IntPtr(callbackData.hPaintDC));
		}

		public void Dispose()
		{
			// After this, the Graphics property refers to a disposed object.
			_Graphics.Dispose();
		}

		public string Name
		{
			get{ return _CallbackData.pszName;}
		}
		public string Parameters
		{
			get{return _CallbackData.pszParameters;}
		}
		public string Contents
		{
			get{return _CallbackData.pszContents;}
		}
		public Graphics Graphics
		{
			get{return _Graphics;}
		}
		public Rectangle ClipRectangle
		{
			// The callback's paint rectangle converted to a Rectangle; it is the area the handler
			// is expected to draw into.
			get{return (Rectangle)_CallbackData.rcPaint;}
		}
		public LlDrawUserObj CallbackData
		{
			get{return _CallbackData;}
		}
	}

	public class EditUserObjectEventArgs : System.EventArgs
	{
		private LlEditUserObj _CallbackData;

		public EditUserObjectEventArgs(LlEditUserObj callbackData)
		{
			_CallbackData = callbackData;
		}

		public string Name
		{
			get{return _CallbackData.pszName;}
		}
		public string Parameters
		{
			get{return _CallbackData.pszParameters;}
			// The edited parameter string is written into the held callback data, and CallbackData
			// returns that data with the change included.
			set{_CallbackData.pszParameters = value;}
		}
		public IWin32Window DesignerWindow
		{
			// A new window wrapper around the callback's window handle is built on each read.
			get{return new DesignerWindow(new IntPtr(_CallbackData.hWnd));}
		}
		public LlEditUserObj CallbackData
		{
			get{return _CallbackData;}
		}
	}

	#endregion

	#region Viewer Events

	public class ShowHelpEventArgs : System.EventArgs
	{
		LlHelpType _HelpType;
		int _ContextId;
		IWin32Window _DesignerWindow;
		/// <summary>
		/// Stays false unless a handler sets it.
		/// </summary>
		bool _IsProcessed;
		
		public ShowHelpEventArgs(LlHelpType helpType, int contextId, IWin32Window designerWindow)
		{
			_HelpType = helpType; 
			_ContextId = contextId; 
			_DesignerWindow = designerWindow; 
		}
		public LlHelpType HelpType
		{
			get{return _HelpType;}
		}
		public int ContextId
		{
			get{return _ContextId;}
		}

		public bool IsProcessed
		{
			get{return _IsProcessed;}
			set{_IsProcessed = value;}
		}

		public IWin32Window DesignerWindow
		{
			get{return _DesignerWindow;}
		}

	}

	public class EnableMenuEventArgs : System.EventArgs
	{
		private IntPtr _Handle;
		private IWin32Window _DesignerWindow;

		public EnableMenuEventArgs(IntPtr handle, IWin32Window designerWindow)
		{
			_Handle = handle; 
			_DesignerWindow = designerWindow; 
		}

		public IntPtr Handle
		{
			get{return _Handle;}
		}
		public IWin32Window DesignerWindow
		{
			get{return _DesignerWindow;}
		}

	}

	public class ModifyMenuEventArgs : System.EventArgs
	{
		private IntPtr _Handle;
		private IWin32Window _DesignerWindow;

		public ModifyMenuEventArgs(IntPtr handle, IWin32Window designerWindow)
		{
			_Handle = handle; 
			_DesignerWindow = designerWindow; 
		}

		public IntPtr Handle
		{
			get{return _Handle;}
		}

		public IWin32Window DesignerWindow
		{
			get{return _DesignerWindow;}
		}
	}


	public class SelectMenuEventArgs : System.EventArgs
	{
		int _menuID;
		/// <summary>
		/// Stays false unless a handler sets it.
		/// </summary>
		bool _IsProcessed;
		IWin32Window _DesignerWindow;

		public SelectMenuEventArgs(int menuID, IWin32Window designerWindow)
		{
			_menuID = menuID; 
			_DesignerWindow = designerWindow; 
		}
		public int MenuID
		{
			get{return _menuID;}
		}

		public bool IsProcessed
		{
			get{return _IsProcessed;}
			set{_IsProcessed = value;}
		}
		public IWin32Window DesignerWindow
		{
			get{return _DesignerWindow;}
		}
	}



	public class ViewerButtonStateEventArgs : System.EventArgs
	{
		int _Id;
		LlViewerButtonState _State;
		IWin32Window _ViewerWindow;

		public ViewerButtonStateEventArgs(int id, LlViewerButtonState state, IWin32Window viewerWindow)
		{
			_Id = id; 
			_State = state; 
			_ViewerWindow = viewerWindow; 
		}
		public int Id
		{
			get{return _Id;}
		}
		public LlViewerButtonState State
		{
			get{return _State;}
			// Starts with the state passed in; a handler may replace it.
			set{_State = value;}
		}
		public IWin32Window ViewerWindow
		{
			get{return _ViewerWindow;}
		}
	}



	public class ViewerButtonClickedEventArgs : System.EventArgs
	{
		int _Id;
		/// <summary>
		/// Stays false unless a handler sets it.
		/// </summary>
		bool _IsProcessed;
		IWin32Window _ViewerWindow;

		public ViewerButtonClickedEventArgs(int id, IWin32Window viewerWindow)
		{
			_Id = id; 
			_ViewerWindow = viewerWindow; 
		}

		public int Id
		{
			get{return _Id;}
		}

		public bool IsProcessed
		{
			get{return _IsProcessed;}
			set{_IsProcessed = value;}
		}

		public IWin32Window ViewerWindow
		{
			get{return _ViewerWindow;}
		}
	}

	#endregion

	#region callback events

	public class VariableHelpTextEventArgs : System.EventArgs
	{
		string _Name;
		string _HelpText;

		public VariableHelpTextEventArgs(string name)
		{ 
			_Name = name;
			// Starts empty; a handler supplies the text for the named variable.
			_HelpText = "";
		}
		public string Name
		{
			get{return _Name;}
		}

		public string HelpText
		{
			get{return _HelpText;}
			set{_HelpText = value;}
		}
	}

	public class ExpressionErrorEventArgs : System.EventArgs
	{
		string _ErrorText;

		public ExpressionErrorEventArgs(string errorText)
		{ 
			_ErrorText = errorText;
		}
		public string ErrorText
		{
			get{return _ErrorText;}
		}
	}

	#endregion

}
