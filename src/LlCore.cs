/*
 * The engine wrapper: one method for each engine call, in the form the component calls it. Every
 * native result goes through LLException.CheckReturn. Calls made without a job (Handle -1) pass -1,
 * which the engine keeps as the defaults of jobs opened later. Strings that come back are asked for
 * twice: with size 0 for their length, then with a buffer of that length plus the terminator.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace evrilix.ListLabel12
{
	/// <summary>
	/// Access to the engine's calls for one job.
	/// </summary>
	public class LlCore : IDisposable
	{
		#region Native

		/// <summary>
		/// Each entry point returns an int that the wrapper methods below pass through Check. With
		/// CharSet.Unicode, string arguments go out as UTF-16, and the StringBuilder arguments are
		/// buffers the engine fills.
		/// </summary>
		private static class Native
		{
			/// <summary>
			/// The runtime's loader resolves this name to the platform's library file, adding the
			/// extension itself.
			/// </summary>
			private const string Engine = "ll12engine";

			[DllImport(Engine, CharSet = CharSet.Unicode)] public static extern int LlJobOpen(int nLanguage);
			[DllImport(Engine, CharSet = CharSet.Unicode)] public static extern int LlJobOpenLCID(int nLCID);
			[DllImport(Engine, CharSet = CharSet.Unicode)] public static extern int LlJobClose(int hJob);
			[DllImport(Engine, CharSet = CharSet.Unicode)] public static extern int LlSetDebug(int hJob, int nMode);
			/// <summary>
			/// The option value travels as IntPtr so that a pointer-sized value, such as the
			/// LLXInterface pointer, fits on 64-bit as well as 32-bit.
			/// </summary>
			[DllImport(Engine, CharSet = CharSet.Unicode)] public static extern int LlSetOption(int hJob, int nOption, IntPtr nValue);
			[DllImport(Engine, CharSet = CharSet.Unicode)] public static extern int LlGetOption(int hJob, int nOption, out IntPtr pnValue);
			[DllImport(Engine, CharSet = CharSet.Unicode)] public static extern int LlSetOptionString(int hJob, int nOption, string pszValue);
			[DllImport(Engine, CharSet = CharSet.Unicode)] public static extern int LlGetOptionString(int hJob, int nOption, StringBuilder buf, int size);
			/// <summary>
			/// The delegate is marshalled to a function pointer. The runtime does not keep the
			/// delegate alive for the engine, which is why the wrapper holds it in m_Callback.
			/// </summary>
			[DllImport(Engine, CharSet = CharSet.Unicode)] public static extern int LlSetNotificationCallback(int hJob, LlCallbackHandler cb);
			[DllImport(Engine, CharSet = CharSet.Unicode)] public static extern int LlSetDlgboxMode(int hJob, int nMode);

			[DllImport(Engine, CharSet = CharSet.Unicode)] public static extern int LlDefineVariableStart(int hJob);
			[DllImport(Engine, CharSet = CharSet.Unicode)] public static extern int LlDefineVariableExt(int hJob, string pszName, string pszContents, int nType);
			/// <summary>
			/// The Handle variants pass the contents as a pointer-sized handle instead of a string.
			/// </summary>
			[DllImport(Engine, CharSet = CharSet.Unicode)] public static extern int LlDefineVariableExtHandle(int hJob, string pszName, IntPtr hContents, int nType);
			[DllImport(Engine, CharSet = CharSet.Unicode)] public static extern int LlPrintIsVariableUsed(int hJob, string pszName);
			[DllImport(Engine, CharSet = CharSet.Unicode)] public static extern int LlDefineFieldStart(int hJob);
			[DllImport(Engine, CharSet = CharSet.Unicode)] public static extern int LlDefineFieldExt(int hJob, string pszName, string pszContents, int nType);
			[DllImport(Engine, CharSet = CharSet.Unicode)] public static extern int LlDefineFieldExtHandle(int hJob, string pszName, IntPtr hContents, int nType);
			[DllImport(Engine, CharSet = CharSet.Unicode)] public static extern int LlPrintIsFieldUsed(int hJob, string pszName);
			[DllImport(Engine, CharSet = CharSet.Unicode)] public static extern int LlDefineChartFieldStart(int hJob);
			[DllImport(Engine, CharSet = CharSet.Unicode)] public static extern int LlDefineChartFieldExt(int hJob, string pszName, string pszContents, int nType);
			[DllImport(Engine, CharSet = CharSet.Unicode)] public static extern int LlDefineChartFieldExtHandle(int hJob, string pszName, IntPtr hContents, int nType);
			[DllImport(Engine, CharSet = CharSet.Unicode)] public static extern int LlPrintIsChartFieldUsed(int hJob, string pszName);
			[DllImport(Engine, CharSet = CharSet.Unicode)] public static extern int LlSetDictionaryEntry(int hJob, string pszName, string pszDisplayName);

			[DllImport(Engine, CharSet = CharSet.Unicode)] public static extern int LlDbAddTable(int hJob, string pszTable);
			[DllImport(Engine, CharSet = CharSet.Unicode)] public static extern int LlDbAddTableRelation(int hJob, string pszChild, string pszParent, string pszRelation);
			[DllImport(Engine, CharSet = CharSet.Unicode)] public static extern int LlDbAddTableSortOrder(int hJob, string pszTable, string pszId, string pszDisplayName);
			[DllImport(Engine, CharSet = CharSet.Unicode)] public static extern int LlDbSetMasterTable(int hJob, string pszTable);

			/// <summary>
			/// The buffer is both input and output: it carries the proposed file in and the chosen
			/// file back.
			/// </summary>
			[DllImport(Engine, CharSet = CharSet.Unicode)] public static extern int LlSelectFileDlgTitleEx(int hJob, IntPtr hWnd, string pszTitle, int nType, StringBuilder buf, int size);
			[DllImport(Engine, CharSet = CharSet.Unicode)] public static extern int LlDefineLayout(int hJob, IntPtr hWnd, string pszTitle, int nType, string pszFile);

			[DllImport(Engine, CharSet = CharSet.Unicode)] public static extern int LlPrintWithBoxStart(int hJob, int nType, string pszFile, int nPrintMode, int nBoxType, IntPtr hWnd, string pszTitle);
			[DllImport(Engine, CharSet = CharSet.Unicode)] public static extern int LlPrint(int hJob);
			[DllImport(Engine, CharSet = CharSet.Unicode)] public static extern int LlPrintFields(int hJob);
			[DllImport(Engine, CharSet = CharSet.Unicode)] public static extern int LlPrintFieldsEnd(int hJob);
			[DllImport(Engine, CharSet = CharSet.Unicode)] public static extern int LlPrintResetProjectState(int hJob);
			[DllImport(Engine, CharSet = CharSet.Unicode)] public static extern int LlPrintEnd(int hJob, int nPages);
			[DllImport(Engine, CharSet = CharSet.Unicode)] public static extern int LlPrintSetOption(int hJob, int nOption, IntPtr nValue);
			[DllImport(Engine, CharSet = CharSet.Unicode)] public static extern int LlPrintGetOption(int hJob, int nOption, out IntPtr pnValue);
			[DllImport(Engine, CharSet = CharSet.Unicode)] public static extern int LlPrintSetOptionString(int hJob, int nOption, string pszValue);
			[DllImport(Engine, CharSet = CharSet.Unicode)] public static extern int LlPrintOptionsDialog(int hJob, IntPtr hWnd, string pszTitle);
			[DllImport(Engine, CharSet = CharSet.Unicode)] public static extern int LlPrintGetPrinterInfo(int hJob, StringBuilder printer, int printerSize, StringBuilder port, int portSize);
			[DllImport(Engine, CharSet = CharSet.Unicode)] public static extern int LlPrintSetBoxText(int hJob, string pszText, int nPercent);
			[DllImport(Engine, CharSet = CharSet.Unicode)] public static extern int LlXSetParameter(int hJob, int nExtensionType, string pszExtensionName, string pszKey, string pszValue);
			[DllImport(Engine, CharSet = CharSet.Unicode)] public static extern int LlPrintDbGetRootTableCount(int hJob);
			[DllImport(Engine, CharSet = CharSet.Unicode)] public static extern int LlPrintDbGetCurrentTable(int hJob, StringBuilder buf, int size);
			[DllImport(Engine, CharSet = CharSet.Unicode)] public static extern int LlPrintDbGetCurrentTableRelation(int hJob, StringBuilder buf, int size);
			[DllImport(Engine, CharSet = CharSet.Unicode)] public static extern int LlPrintDbGetCurrentTableSortOrder(int hJob, StringBuilder buf, int size);
			[DllImport(Engine, CharSet = CharSet.Unicode)] public static extern int LlPrintDeclareChartRow(int hJob, int nFlags);
			[DllImport(Engine, CharSet = CharSet.Unicode)] public static extern int LlPreviewSetTempPath(int hJob, string pszPath);
			[DllImport(Engine, CharSet = CharSet.Unicode)] public static extern int LlPreviewDisplay(int hJob, string pszFile, string pszTempPath, IntPtr hWnd);
			[DllImport(Engine, CharSet = CharSet.Unicode)] public static extern int LlPreviewDeleteFiles(int hJob, string pszFile, string pszTempPath);

			[DllImport(Engine, CharSet = CharSet.Unicode)] public static extern int LlExprParse(int hJob, string pszExpr, int bIncludeFields);
			/// <summary>
			/// pVariant points to memory the caller allocates; LlExprEvaluateVar below reserves and
			/// zeroes it.
			/// </summary>
			[DllImport(Engine, CharSet = CharSet.Unicode)] public static extern int LlExprEvaluateVar(int hJob, int hExpr, IntPtr pVariant);
			[DllImport(Engine, CharSet = CharSet.Unicode)] public static extern int LlExprFree(int hJob, int hExpr);
			[DllImport(Engine, CharSet = CharSet.Unicode)] public static extern int LlExprError(int hJob, StringBuilder buf, int size);
		}

		/// <summary>
		/// The shape of every engine call that writes a string into a caller-given buffer. Matching
		/// it lets GetString take the method groups Native.LlPrintDbGetCurrentTable and
		/// Native.LlExprError directly, or an anonymous method that binds further arguments.
		/// </summary>
		private delegate int StringCall(int hJob, StringBuilder buf, int size);

		#endregion

		#region Member Variables

		/// <summary>
		/// The owning component; its UpdateLLXBase is called before a design, a print start and a
		/// formula parse.
		/// </summary>
		private ListLabel m_LL;
		/// <summary>
		/// Stays -1 until LlJobOpen or LlJobOpenLCID stores a handle, and is set back to -1 by
		/// LlJobClose.
		/// </summary>
		private int m_Handle = -1;
		/// <summary>
		/// Keeps the registered delegate reachable, so the garbage collector cannot collect it
		/// while the engine still calls through its function pointer. It is dropped on close.
		/// </summary>
		private LlCallbackHandler m_Callback;
		private bool m_IsPrinting;
		/// <summary>
		/// Only stored and returned here; nothing in this class reads it.
		/// </summary>
		private string m_FileNamePendingPrint = string.Empty;

		#endregion

		/// <summary>
		/// Opens no job; the handle stays -1 until one of the open methods runs.
		/// </summary>
		internal LlCore(ListLabel ll)
		{
			m_LL = ll;
		}

		#region Properties

		/// <summary>
		/// The job handle, -1 without a job.
		/// </summary>
		public int Handle
		{
			get { return m_Handle; }
		}

		/// <summary>
		/// The system's temp folder.
		/// </summary>
		public string TempPath
		{
			// Read anew on each access from Path.GetTempPath, so it includes the trailing
			// directory separator.
			get { return Path.GetTempPath(); }
		}

		/// <summary>
		/// The project file of the print being started.
		/// </summary>
		public string FileNamePendingPrint
		{
			get { return m_FileNamePendingPrint; }
			set { m_FileNamePendingPrint = value; }
		}

		/// <summary>
		/// True between a successful print start and its end or the next definition start (the
		/// application defines anew, as for a design after a print broken off); definitions made
		/// outside belong to the designer.
		/// </summary>
		internal bool IsPrinting
		{
			get { return m_IsPrinting; }
		}

		#endregion

		#region Helpers

		/// <summary>
		/// Gives back the value CheckReturn returns, so callers can use the result as a handle, a
		/// count or a length.
		/// </summary>
		private static int Check(int returnValue)
		{
			return LLException.CheckReturn(returnValue);
		}

		/// <summary>
		/// The first call passes a null StringBuilder, which marshals as a null buffer, with size
		/// 0. If the engine answers 5, a builder of capacity 6 is made and the second call gets
		/// size 6. Both calls use the current job handle.
		/// </summary>
		private string GetString(StringCall call)
		{
			int length = Check(call(m_Handle, null, 0));
			StringBuilder buf = new StringBuilder(length + 1);
			Check(call(m_Handle, buf, length + 1));
			return buf.ToString();
		}

		#endregion

		#region Job, options, callback

		public int LlJobOpen(int language)
		{
			// The new handle replaces m_Handle; a later Dispose then closes this job.
			m_Handle = Check(Native.LlJobOpen(language));
			return m_Handle;
		}

		public int LlJobOpenLCID(int lcid)
		{
			m_Handle = Check(Native.LlJobOpenLCID(lcid));
			return m_Handle;
		}

		/// <summary>
		/// State is reset before the native close, so the object already reads as having no job if
		/// the close result fails the check, and Dispose will not try to close it again.
		/// </summary>
		public void LlJobClose()
		{
			int handle = m_Handle;
			m_Handle = -1;
			m_IsPrinting = false;
			m_Callback = null;
			// The saved handle is used, because m_Handle has already been set to -1.
			Check(Native.LlJobClose(handle));
		}

		public void LlSetDebug(LlDebug mode)
		{
			Check(Native.LlSetDebug(m_Handle, (int)mode));
		}

		public void LlSetOption(LlOption option, int value)
		{
			// new IntPtr(int) sign-extends on 64-bit, so a negative option value stays negative.
			Check(Native.LlSetOption(m_Handle, (int)option, new IntPtr(value)));
		}

		/// <summary>
		/// Sets a pointer-sized option value (the LLXInterface pointer).
		/// </summary>
		public void LlSetOption(LlOption option, IntPtr value)
		{
			Check(Native.LlSetOption(m_Handle, (int)option, value));
		}

		public int LlGetOption(LlOption option)
		{
			IntPtr value;
			Check(Native.LlGetOption(m_Handle, (int)option, out value));
			// ToInt64 followed by the int cast keeps only the low 32 bits, which is enough for int
			// options; a pointer-sized value would be cut down.
			return (int)value.ToInt64();
		}

		public void LlSetOptionString(LlOptionString option, string value)
		{
			Check(Native.LlSetOptionString(m_Handle, (int)option, value));
		}

		public string LlGetOptionString(LlOptionString option)
		{
			// The anonymous method captures option, so that this four-argument call fits the
			// three-argument StringCall used by GetString.
			return GetString(delegate(int h, StringBuilder buf, int size) { return Native.LlGetOptionString(h, (int)option, buf, size); });
		}

		/// <summary>
		/// Registers the callback; the delegate is kept here while the engine holds it.
		/// </summary>
		public void LlSetNotificationCallback(LlCallbackHandler callback)
		{
			Check(Native.LlSetNotificationCallback(m_Handle, callback));
			// Stored only after the registration has returned and passed Check.
			m_Callback = callback;
		}

		public void LlSetDlgboxMode(int mode)
		{
			Check(Native.LlSetDlgboxMode(m_Handle, mode));
		}

		#endregion

		#region Variables, fields, chart fields, dictionary

		/// <summary>
		/// Like the field and chart field start methods, this clears m_IsPrinting before the native
		/// call, so definitions that follow count as belonging to the designer.
		/// </summary>
		public void LlDefineVariableStart()
		{
			m_IsPrinting = false;
			Check(Native.LlDefineVariableStart(m_Handle));
		}

		public void LlDefineVariableExt(string name, string contents, LlFieldType fieldType)
		{
			Check(Native.LlDefineVariableExt(m_Handle, name, contents, (int)fieldType));
		}

		public void LlDefineVariableExtHandle(string name, IntPtr contents, LlFieldType fieldType)
		{
			Check(Native.LlDefineVariableExtHandle(m_Handle, name, contents, (int)fieldType));
		}

		public bool LlPrintIsVariableUsed(string name)
		{
			// True only for exactly 1; every other value that passes Check reads as not used. The
			// field and chart field checks below work the same way.
			return Check(Native.LlPrintIsVariableUsed(m_Handle, name)) == 1;
		}

		public void LlDefineFieldStart()
		{
			m_IsPrinting = false;
			Check(Native.LlDefineFieldStart(m_Handle));
		}

		public void LlDefineFieldExt(string name, string contents, LlFieldType fieldType)
		{
			Check(Native.LlDefineFieldExt(m_Handle, name, contents, (int)fieldType));
		}

		public void LlDefineFieldExtHandle(string name, IntPtr contents, LlFieldType fieldType)
		{
			Check(Native.LlDefineFieldExtHandle(m_Handle, name, contents, (int)fieldType));
		}

		public bool LlPrintIsFieldUsed(string name)
		{
			return Check(Native.LlPrintIsFieldUsed(m_Handle, name)) == 1;
		}

		public void LlDefineChartFieldStart()
		{
			m_IsPrinting = false;
			Check(Native.LlDefineChartFieldStart(m_Handle));
		}

		public void LlDefineChartFieldExt(string name, string contents, LlFieldType fieldType)
		{
			Check(Native.LlDefineChartFieldExt(m_Handle, name, contents, (int)fieldType));
		}

		public void LlDefineChartFieldExtHandle(string name, IntPtr contents, LlFieldType fieldType)
		{
			Check(Native.LlDefineChartFieldExtHandle(m_Handle, name, contents, (int)fieldType));
		}

		public bool LlPrintIsChartFieldUsed(string name)
		{
			return Check(Native.LlPrintIsChartFieldUsed(m_Handle, name)) == 1;
		}

		public void LlSetDictionaryEntry(string name, string displayName)
		{
			Check(Native.LlSetDictionaryEntry(m_Handle, name, displayName));
		}

		#endregion

		#region Database structure

		public void LlDbAddTable(string table)
		{
			Check(Native.LlDbAddTable(m_Handle, table));
		}

		public void LlDbAddTableRelation(string child, string parent, string relation)
		{
			Check(Native.LlDbAddTableRelation(m_Handle, child, parent, relation));
		}

		public void LlDbAddTableSortOrder(string table, string id, string displayName)
		{
			Check(Native.LlDbAddTableSortOrder(m_Handle, table, id, displayName));
		}

		public void LlDbSetMasterTable(string table)
		{
			Check(Native.LlDbSetMasterTable(m_Handle, table));
		}

		#endregion

		#region Designer

		/// <summary>
		/// The file dialog: proposes projectFile and gives back the file chosen.
		/// </summary>
		public void LlSelectFileDlgTitleEx(IntPtr hWnd, string title, LlProject projectType, ref string projectFile)
		{
			// A null proposal becomes empty. The buffer is filled with the proposal and has a
			// capacity of at least 1024 characters; a 1500-character path gives 1501, room for the
			// terminator. That capacity is what is passed as the size the engine may write.
			string proposed = projectFile == null ? string.Empty : projectFile;
			StringBuilder buf = new StringBuilder(proposed, Math.Max(1024, proposed.Length + 1));
			Check(Native.LlSelectFileDlgTitleEx(m_Handle, hWnd, title, (int)projectType, buf, buf.Capacity));
			// Whatever the engine left in the buffer comes back through the ref parameter, which
			// may be the unchanged proposal.
			projectFile = buf.ToString();
		}

		public void LlDefineLayout(IntPtr hWnd, string title, LlProject projectType, string projectFile)
		{
			// The extension base is refreshed before the engine opens the designer for this job.
			m_LL.UpdateLLXBase();
			Check(Native.LlDefineLayout(m_Handle, hWnd, title, (int)projectType, projectFile));
		}

		#endregion

		#region Print

		public void LlPrintWithBoxStart(LlProject projectType, string projectFile, LlPrintMode printMode, LlBoxType boxType, IntPtr hWnd, string title)
		{
			m_LL.UpdateLLXBase();
			Check(Native.LlPrintWithBoxStart(m_Handle, (int)projectType, projectFile, (int)printMode, (int)boxType, hWnd, title));
			// Set only after the start has passed Check, so a failed start leaves the job marked
			// as not printing.
			m_IsPrinting = true;
		}

		/// <summary>
		/// False when the engine asks to repeat the data on a new page (-998).
		/// </summary>
		public bool LlPrint()
		{
			// Check passes -998 through, so it can be compared here; every other value it returns
			// gives true.
			return Check(Native.LlPrint(m_Handle)) != -998;
		}

		public int LlPrintFields()
		{
			return Check(Native.LlPrintFields(m_Handle));
		}

		public int LlPrintFieldsEnd()
		{
			return Check(Native.LlPrintFieldsEnd(m_Handle));
		}

		public void LlPrintResetProjectState()
		{
			Check(Native.LlPrintResetProjectState(m_Handle));
		}

		public void LlPrintEnd()
		{
			// Ends the print with 0 as the page count.
			LlPrintEnd(0);
		}

		public void LlPrintEnd(int pages)
		{
			// Cleared before the native call, so the job reads as not printing even when the end
			// call's result fails the check.
			m_IsPrinting = false;
			Check(Native.LlPrintEnd(m_Handle, pages));
		}

		public void LlPrintSetOption(LlPrintOption option, int value)
		{
			Check(Native.LlPrintSetOption(m_Handle, (int)option, new IntPtr(value)));
		}

		public int LlPrintGetOption(LlPrintOption option)
		{
			IntPtr value;
			Check(Native.LlPrintGetOption(m_Handle, (int)option, out value));
			// The same 32-bit truncation as in LlGetOption.
			return (int)value.ToInt64();
		}

		public void LlPrintSetOptionString(LlPrintOptionString option, string value)
		{
			Check(Native.LlPrintSetOptionString(m_Handle, (int)option, value));
		}

		public void LlPrintOptionsDialog(IntPtr hWnd, string title)
		{
			Check(Native.LlPrintOptionsDialog(m_Handle, hWnd, title));
		}

		public void LlPrintGetPrinterInfo(ref string printerName, ref string printerPort)
		{
			// Both buffers have a fixed capacity of 1024 characters, and that capacity is the size
			// passed to the engine.
			StringBuilder printer = new StringBuilder(1024), port = new StringBuilder(1024);
			Check(Native.LlPrintGetPrinterInfo(m_Handle, printer, printer.Capacity, port, port.Capacity));
			printerName = printer.ToString();
			printerPort = port.ToString();
		}

		public void LlPrintSetBoxText(string text, int percent)
		{
			Check(Native.LlPrintSetBoxText(m_Handle, text, percent));
		}

		public void LlXSetParameter(LlExtensionType extensionType, string extensionName, string key, string value)
		{
			Check(Native.LlXSetParameter(m_Handle, (int)extensionType, extensionName, key, value));
		}

		public int LlPrintDbGetRootTableCount()
		{
			return Check(Native.LlPrintDbGetRootTableCount(m_Handle));
		}

		public string LlPrintDbGetCurrentTable()
		{
			// The method group converts straight to StringCall, because its signature matches.
			return GetString(Native.LlPrintDbGetCurrentTable);
		}

		public string LlPrintDbGetCurrentTableRelation()
		{
			return GetString(Native.LlPrintDbGetCurrentTableRelation);
		}

		public string LlPrintDbGetCurrentTableSortOrder()
		{
			return GetString(Native.LlPrintDbGetCurrentTableSortOrder);
		}

		public void LlPrintDeclareChartRow(LlDeclareChartRow flags)
		{
			Check(Native.LlPrintDeclareChartRow(m_Handle, (int)flags));
		}

		public void LlPreviewSetTempPath(string path)
		{
			Check(Native.LlPreviewSetTempPath(m_Handle, path));
		}

		public void LlPreviewDisplay(string projectFile, string tempPath, IntPtr hWnd)
		{
			Check(Native.LlPreviewDisplay(m_Handle, projectFile, tempPath, hWnd));
		}

		public void LlPreviewDeleteFiles(string projectFile, string tempPath)
		{
			Check(Native.LlPreviewDeleteFiles(m_Handle, projectFile, tempPath));
		}

		#endregion

		#region Expressions

		/// <summary>
		/// Parses a formula: its handle, or 0 with the error kept for LlExprError.
		/// </summary>
		public int LlExprParse(string expression, bool includeFields)
		{
			// The extension base is refreshed before parsing, as it is before a design or a print
			// start.
			m_LL.UpdateLLXBase();
			return Check(Native.LlExprParse(m_Handle, expression, includeFields ? 1 : 0));
		}

		/// <summary>
		/// Evaluates a parsed formula. The VARIANT is read by hand (vt at offset 0, the value at 8),
		/// because Mono's Marshal.GetObjectForNativeVariant gives null for VT_DATE.
		/// </summary>
		public object LlExprEvaluateVar(int expression)
		{
			// 24 bytes is the size of a VARIANT in a 64-bit process and more than its 16 bytes in
			// a 32-bit one, so the block fits both.
			IntPtr variant = Marshal.AllocHGlobal(24);
			try
			{
				// Zeroing all three 8-byte words makes the type read as VT_EMPTY, 0, if the engine
				// writes nothing, and that ends in the default branch.
				for (int i = 0; i < 24; i += 8)
					Marshal.WriteInt64(variant, i, 0);
				Check(Native.LlExprEvaluateVar(m_Handle, expression, variant));
				switch ((VarEnum)Marshal.ReadInt16(variant, 0))
				{
					case VarEnum.VT_BSTR:
						// The string pointer sits at offset 8. The text is copied out first and
						// the BSTR is then freed, because the VARIANT owns it and nothing else
						// releases it.
						IntPtr bstr = Marshal.ReadIntPtr(variant, 8);
						string text = Marshal.PtrToStringBSTR(bstr);
						Marshal.FreeBSTR(bstr);
						return text;
					case VarEnum.VT_R8:
						// The 8 bytes are reinterpreted as a double, not converted from an
						// integer.
						return BitConverter.Int64BitsToDouble(Marshal.ReadInt64(variant, 8));
					case VarEnum.VT_BOOL:
						// VT_BOOL holds a 16-bit VARIANT_BOOL, -1 for true and 0 for false, so any
						// nonzero value is read as true.
						return Marshal.ReadInt16(variant, 8) != 0;
					case VarEnum.VT_DATE:
						// An OLE automation date is a double whose whole part counts days and
						// whose fraction is the time of day, so a fraction of .5 gives noon.
						return DateTime.FromOADate(BitConverter.Int64BitsToDouble(Marshal.ReadInt64(variant, 8)));
					case VarEnum.VT_I4:
						// A VT_I4 value takes only the first 4 of the 8 value bytes.
						return Marshal.ReadInt32(variant, 8);
					default:
						// Any type not listed, including VT_EMPTY, gives null.
						return null;
				}
			}
			finally
			{
				// Runs even when the evaluation result fails the check, so the block is never left
				// allocated.
				Marshal.FreeHGlobal(variant);
			}
		}

		public void LlExprFree(int expression)
		{
			// Releases a handle that LlExprParse returned; a formula that failed to parse returned
			// 0 instead.
			Check(Native.LlExprFree(m_Handle, expression));
		}

		public string LlExprError()
		{
			return GetString(Native.LlExprError);
		}

		#endregion

		/// <summary>
		/// Closes the job.
		/// </summary>
		public void Dispose()
		{
			// After LlJobClose has set the handle to -1, a second Dispose does nothing.
			if (m_Handle != -1)
				LlJobClose();
		}
	}
}
