/*
 * Event-argument classes of the databound mode and of the designer's save. The engine's or the
 * data source's part is read-only; the setters are the handler's answer (rename, change, suppress).
 */
using System;

namespace evrilix.ListLabel12
{
	/// <summary>
	/// A field or variable about to be defined from a data source; the handler may rename it,
	/// change its value or suppress it.
	/// </summary>
	public class AutoDefineElementEventArgs : System.EventArgs
	{
		private bool _IsDesignMode;
		private string _Name;
		private object _Value;
		private int _ProgressPercent;
		private bool _Suppress;

		public AutoDefineElementEventArgs(bool isDesignMode, string name, object value, int progressPercent)
		{
			_IsDesignMode = isDesignMode;
			_Name = name;
			_Value = value;
			_ProgressPercent = progressPercent;
		}

		public bool IsDesignMode
		{
			get{return _IsDesignMode;}
		}

		public string Name
		{
			get{return _Name;}
			set{_Name = value;}
		}

		public object Value
		{
			get{return _Value;}
			set{_Value = value;}
		}

		public int ProgressPercent
		{
			get{return _ProgressPercent;}
			set{_ProgressPercent = value;}
		}

		public bool Suppress
		{
			get{return _Suppress;}
			set{_Suppress = value;}
		}
	}

	/// <summary>
	/// A table, relation or sort order about to be passed to the engine; the handler may rename or
	/// suppress it.
	/// </summary>
	public class AutoDefineDataItemEventArgs : System.EventArgs
	{
		private string _TableName;
		private string _Name;
		private bool _Suppress;

		public AutoDefineDataItemEventArgs(string tableName, string name)
		{
			_TableName = tableName;
			_Name = name;
		}

		public string TableName
		{
			get{return _TableName;}
		}

		public string Name
		{
			get{return _Name;}
			set{_Name = value;}
		}

		public bool Suppress
		{
			get{return _Suppress;}
			set{_Suppress = value;}
		}
	}

	/// <summary>
	/// A new table line is about to begin in the databound mode.
	/// </summary>
	public class AutoDefineNewLineEventArgs : System.EventArgs
	{
		private bool _IsDesignMode;

		public AutoDefineNewLineEventArgs(bool isDesignMode)
		{
			_IsDesignMode = isDesignMode;
		}

		public bool IsDesignMode
		{
			get{return _IsDesignMode;}
		}
	}

	/// <summary>
	/// A new page is about to begin in the databound mode.
	/// </summary>
	public class AutoDefineNewPageEventArgs : System.EventArgs
	{
		private bool _IsDesignMode;

		public AutoDefineNewPageEventArgs(bool isDesignMode)
		{
			_IsDesignMode = isDesignMode;
		}

		public bool IsDesignMode
		{
			get{return _IsDesignMode;}
		}
	}

	/// <summary>
	/// The designer has saved a project file.
	/// </summary>
	public class SaveFilenameEventArgs : System.EventArgs
	{
		private string _FileName;

		public SaveFilenameEventArgs(string fileName)
		{
			_FileName = fileName;
		}

		public string FileName
		{
			get{return _FileName;}
		}
	}
}
