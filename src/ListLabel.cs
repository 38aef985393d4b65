/*
 * Wraps a native reporting engine, reached through LlCore, as a Windows Forms component that opens
 * a print job, pushes configuration options into it and drives design and print runs. Every Design
 * and Print overload ends in either a simple path, where DefineVariables/DefineFields handlers or
 * record-based auto-definition supply the data, or a data-bound path that walks a DataSet's tables
 * and relations. Native notifications arrive through one callback, which copies their structures
 * into event arguments and writes changes back. Options live in the open job, so Init opens it
 * before setting them, and the Language setter reopens it while saving and restoring them.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Web;
using System.Data;
using System.Configuration;
using System.Runtime.InteropServices;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using Microsoft.Win32;
using evrilix.ListLabel12.Design;

namespace evrilix.ListLabel12
{
	/// <summary>
	/// The common part of the List & Label .NET Wrapper. Contains the main components and properties as well as
	/// extensive designtime support.
	/// </summary>
	[ToolboxBitmap(typeof(resfinder), "listlabel12unicode.ListLabel.bmp")]
	[ComplexBindingProperties("DataSource", "DataMember")]
	[DefaultProperty("DataSource")]
	[DefaultEvent("DefineFields")]
	[DefaultBindingProperty("")]
	[ToolboxItem(true)]
	[CLSCompliant(true)]
	[DesignerCategory("Component")]
	[DesignTimeVisible(true)]
	[Designer(typeof(ListLabelDesigner))]
	public class ListLabel : Component, IDesignerFunctionEnumeration, IDesignerObjectEnumeration
	{
		#region Category Definitions

		/// <summary>
		/// These strings are both the raw category names shown in the property grid and the switch
		/// keys for their German labels. CategoryDesigner is also the default designer title in
		/// SimpleDesign.
		/// </summary>
		private const string CategoryPrintDesign = "Print & Design methods";
		private const string CategoryDesigner = "Designer";
		private const string CategoryPreview = "Preview";
		private const string CategoryPrint = "Print";
		private const string CategoryRepres = "Representation Codes";
		private const string CategoryConfigurations = "Configurations";
		private const string CategoryData = "Data";

		/// <summary>
		/// Category attribute whose label is translated when the UI culture is German. The raw
		/// constant is the lookup key.
		/// </summary>
		protected class LlCategoryAttribute : CategoryAttribute
		{
			public LlCategoryAttribute(string category)
				: base(category)
			{
			}

			/// <summary>
			/// CategoryAttribute calls this with the raw name and falls back to that raw name when
			/// null is returned. This happens for non-German cultures and for any name not in the
			/// switch. CategoryDesigner maps to itself, so its label is the same in both languages.
			/// </summary>
			protected override string GetLocalizedString(string value)
			{
				// Only the exact three-letter code "DEU" selects the German labels.
				string sUICulture = System.Threading.Thread.CurrentThread.CurrentUICulture.ThreeLetterWindowsLanguageName;
				if (sUICulture == "DEU")
				{
					switch (value)
					{
						case CategoryPrintDesign:
							return "Print & Design Methoden";
						case CategoryDesigner:
							return CategoryDesigner;
						case CategoryPreview:
							return "Vorschau";
						case CategoryPrint:
							return "Druck";
						case CategoryRepres:
							return "Ersetzungscodes";
						case CategoryConfigurations:
							return "Konfigurationen";
						case CategoryData:
							return "Daten";
					}
				}
				return null;
			}
		}

		#endregion

		#region Constants

		/// <summary>
		/// These match the GDI object-type codes of the same names.
		/// </summary>
		protected const int OBJ_ENHMETAFILE = 13;
		protected const int OBJ_BITMAP = 7;

		#endregion

		/// <summary>
		/// Holds the callback delegate handed to the core. Keeping it in a field keeps the delegate
		/// reachable by the garbage collector while native code may still call through it. It is
		/// replaced whenever callbacks are registered again after the job is reopened.
		/// </summary>
		protected LlCallbackHandler m_cb;

		#region Member Variables

		/// <summary>
		/// The native job wrapper. It is created once in Init and kept when the Language setter
		/// closes and reopens the job, so the same object outlives language changes.
		/// </summary>
		protected LlCore m_Core;

		/// <summary>
		/// Records whether GeneralLlCallback was registered. Dispose and the Language setter use it
		/// to decide whether to detach the callback and register it again.
		/// </summary>
		private bool m_EnableCallbacks;
		/// <summary>
		/// Resolved from DataSource at the start of the data-bound paths. m_oDataViewManager is set
		/// only for a DataViewManager source, and then supplies the views and row filters for each
		/// table.
		/// </summary>
		private DataSet m_oDataSet;
		private DataViewManager m_oDataViewManager;

		/// <summary>
		/// UpdateDlgboxMode combines these with m_DialogButtons and m_DialogMode into one dialog
		/// mode value, and each of their setters applies it again.
		/// </summary>
		private LlDialog3DText m_Dialog3DText;
		private LlDialogFrame m_DialogFrame;

		/// <summary>
		/// Draw handlers keyed by lower-cased user object name. GeneralLlCallback tries these first
		/// and raises the DrawUserObject event only for names without an entry.
		/// </summary>
		internal Hashtable UserObjects = new Hashtable();
		/// <summary>
		/// Edit-dialog handlers keyed the same way. They are consulted before the EditUserObject
		/// event.
		/// </summary>
		internal Hashtable UserObjectsDialogs = new Hashtable();

		/// <summary>
		/// Cached copies of values written to the core. The getters return these caches, and the
		/// Language setter uses them to write the values back after reopening the job.
		/// </summary>
		private string m_sLicensingInfo = string.Empty;
		private string m_sProjectPassword = string.Empty;

		/// <summary>
		/// The language the job was opened with. It stays Default when a culture was given; in that
		/// case m_LCID holds the culture's id.
		/// </summary>
		private LlLanguage m_Language = LlLanguage.Default;
		/// <summary>
		/// Nonzero only when the component was constructed with a culture. While Language is
		/// Default, the Language setter reopens the job with this LCID.
		/// </summary>
		private int m_LCID;

		/// <summary>
		/// Accepts a PrintPreviewControl, PrintPreviewDialog, ListLabelDocument or
		/// ListLabelPreviewControl. Any other type is left untouched when a PreviewControl print
		/// finishes.
		/// </summary>
		private object m_PreviewControl;

		/// <summary>
		/// Never read back from the core. It reaches the core only when the Language setter reopens
		/// the job, which is why the MaxRTFVersion setter triggers that reopen.
		/// </summary>
		private int m_MaxRTFVersion = 768;

		/// <summary>
		/// Selects the DataSet-walking print and design paths and the DataRow-based master
		/// definition. When false, auto mode defines data record by record through LlDataSource.
		/// </summary>
		private bool m_bAdvancedDataBinding = true;

		/// <summary>
		/// When either collection has entries, UpdateLLXBase hands this component to the core. The
		/// IDesigner*Enumeration members at the end of the class then walk these collections.
		/// </summary>
		private DesignerFunctionCollection m_DesignerFunctions;
		private DesignerObjectCollection m_DesignerObjects;

		private LlDialogBitmapButton m_DialogButtons = LlDialogBitmapButton.Without_Bitmaps;
		private LlDialogMode m_DialogMode = LlDialogMode.Office2003;

		/// <summary>
		/// Mirrored into the core by the Debug setter. It is applied again after the Language
		/// setter reopens the job.
		/// </summary>
		private LlDebug m_Debug = LlDebug.Disabled;

		/// <summary>
		/// Keys are option names. "Export.Target" selects the export target, and SetExportOptions
		/// passes every other string value as a parameter for that target.
		/// </summary>
		private System.Collections.Hashtable m_ExportOptions = new System.Collections.Hashtable();
		/// <summary>
		/// Relation keys already followed during one top-level DefineData walk. It is cleared at
		/// recursion level 0, so each relation is followed at most once per row definition and
		/// cyclic relations end.
		/// </summary>
		private StringCollection m_VisitedRelations = new StringCollection();

		/// <summary>
		/// Created in Init and disposed in Dispose. They are cleared and refilled by every
		/// definition pass.
		/// </summary>
		private FieldCollection m_Fields;
		private VariableCollection m_Variables;
		private ChartFieldCollection m_ChartFields;

		/// <summary>
		/// AutoDesign and AutoPrint set this for the length of a run. While it is set, SimpleDesign
		/// and SimplePrint call the OnAutoDefine* methods, which read from LlDataSource, instead of
		/// raising DefineVariables and DefineFields.
		/// </summary>
		private bool IsAutoDefineMode;

		/// <summary>
		/// Replaced in Init. PassDataStructure uses its Fields to turn column names into the
		/// display names of sort orders.
		/// </summary>
		[Description("Allows localization of database elements in the Designer.")]
		[LlCategory(CategoryData)]
		[Browsable(false)]
		public ListLabelDictionary Dictionary;

		/// <summary>
		/// Any non-null value switches every Design and Print overload to the data-bound paths.
		/// </summary>
		private object m_DataSource;
		/// <summary>
		/// Built by InitDataBinding. The enumerator's position is the current master record shared
		/// by OnAutoDefineVariables, OnAutoDefineFields, DefineMasterRow and DefineDetailRows, so
		/// each MoveNext moves all of them to the next record.
		/// </summary>
		private LlDataSource m_MasterSource;
		private LlDataSourceEnumerator m_MasterSourceEnumerator;

		/// <summary>
		/// Returns the active window of the calling thread, used as owner for dialogs when no
		/// window is passed. The result is an int and is cast to IntPtr at each call site.
		/// </summary>
		[DllImport("user32", EntryPoint = "GetActiveWindow", ExactSpelling = true)]
		[System.Security.SuppressUnmanagedCodeSecurity]
		private static extern int GetActiveWindow();

		#endregion

		#region Member Variables: Auto-Mode

		/// <summary>
		/// When empty, PassDataStructure declares every table of the DataSet. Otherwise it names
		/// the master table and its child tables.
		/// </summary>
		private string m_DataMember = string.Empty;
		private string m_AutoDesignerFile = string.Empty;
		/// <summary>
		/// Default destination for the data-bound Print overloads. The simple path defaults to
		/// Export instead.
		/// </summary>
		private LlPrintMode m_AutoDestination = LlPrintMode.Preview;
		private string m_AutoDialogTitle = string.Empty;
		private LlBoxType m_AutoBoxType = LlBoxType.StandardAbort;
		/// <summary>
		/// AsVariables turns the master table's row into variables and is the only mode in which
		/// AdvancedAutoPrint loops over master rows. None keeps data-bound Design and Print away
		/// from the DataSet-walking path.
		/// </summary>
		private LlAutoMasterMode m_AutoMasterMode = LlAutoMasterMode.AsFields;
		/// <summary>
		/// Each Design and Print call overwrites this temporarily. The setter reduces it to its
		/// base project type.
		/// </summary>
		private LlProject m_AutoProjectType = LlProject.List;
		private bool m_AutoFileAlsoNew = true;
		private bool m_AutoShowPrintOptions = true;
		private bool m_AutoShowSelectFile = true;
		
		#endregion

		#region Events

		/// <summary>
		/// Raised once with design-mode arguments by every definition pass, and again for each
		/// record while printing. The handler's IsLastRecord ends the print loops in SimplePrint.
		/// </summary>
		[LlCategory(CategoryPrintDesign)]
		[Description("This event is called by the methods Print or Design. All variables should be defined here.")]
		public event DefineVariablesHandler DefineVariables;

		/// <summary>
		/// Raised only for list projects. While printing, IsLastRecord ends the field loop, and
		/// ResetProjectState asks for a new project run while more records follow.
		/// </summary>
		[LlCategory(CategoryPrintDesign)]
		[Description("This event is called by the methods Print or Design for list typed projects. All fields should be defined here.")]
		public event DefineFieldsHandler DefineFields;

		/// <summary>
		/// Raised once per print, after any export options are set and before the print options
		/// dialog. It is raised for every destination, so a handler can override the export
		/// options.
		/// </summary>
		[LlCategory(CategoryPrintDesign)]
		[Description("This event is called by the methods Print or Design for allowing any Options to be set after LlPrint[WithBox]Start.")]
		public event DefinePrintOptionsHandler DefinePrintOptions;

		[LlCategory(CategoryDesigner)]
		[Description("This event can be used to provide an external help system.")]
		public event ShowHelpHandler ShowHelp;

		[LlCategory(CategoryDesigner)]
		[Description("This event can be used by the application to control which menu items and buttons are available in the designer. The event is called when List & Label changes a menu, i.e. more often than CmndModifyMenu.")]
		public event EnableMenuHandler EnableMenu;

		[LlCategory(CategoryDesigner)]
		[Description("This event can be used by the application to disable menu items and toolbar buttons. It is called whenever List & Label creates a menu.")]
		public event ModifyMenuHandler ModifyMenu;

		[LlCategory(CategoryDesigner)]
		[Description("This event is triggered, if a menu item or toolbar button was clicked in the designer.")]
		public event SelectMenuHandler SelectMenu;

		[LlCategory(CategoryPreview)]
		[Description("This event is used to query the status of the toolbar buttons in the real data preview.")]
		public event ViewerButtonStateHandler ViewerButtonState;

		[LlCategory(CategoryPreview)]
		[Description("This event is called by List & Label if a button was clicked in the real-data-preview.")]
		public event ViewerButtonClickedHandler ViewerButtonClicked;

		[LlCategory(CategoryDesigner)]
		[Description("This event can be used by the application to provide description texts for a variable or field.")]
		public event VariableHelpTextHandler VariableHelpText;

		[LlCategory(CategoryPrint)]
		[Description("This event is called if an expression error was detected within a project.")]
		public event ExpressionErrorHandler ExpressionError;

		/// <summary>
		/// Raised for a callback message that is matched by its literal number in
		/// GeneralLlCallback.
		/// </summary>
		[LlCategory(CategoryPrint)]
		[Description("This event is called if the last record passed to List & Label was not printed because it did not match the filter condition.")]
		public event FailsFilterHandler FailsFilter;

		[LlCategory(CategoryPrint)]
		[Description("This event allows the host application to modify the printer DC.")]
		public event ChangeDCPropertiesCreateHandler ChangeDCPropertiesCreate;

		[LlCategory(CategoryPrint)]
		[Description("This event allows the host application to modify the printer DC.")]
		public event ChangeDCPropertiesPageHandler ChangeDCPropertiesPage;

		[LlCategory(CategoryPrint)]
		[Description("This event allows the host application to modify the printer DC.")]
		public event ChangeDCPropertiesDocHandler ChangeDCPropertiesDoc;

		[LlCategory(CategoryDesigner)]
		[Description("A message from List & Label that a possibly time consuming operation with the objects will be performed.")]
		public event InfoMeterHandler InfoMeter;

		[LlCategory(CategoryPrint)]
		[Description("This event can be used to modify the colouring of table lines, e.g. colour every second line. It is triggered if the property TableColoring is set to COLORING_PROGRAM or COLORING_DONTCARE.")]
		public event DrawTableLineHandler DrawTableLine;

		[LlCategory(CategoryPrint)]
		[Description("This event can be used to modify the colouring of table fields. It is triggered if TableColoring is set to COLORING_PROGRAM or COLORING_DONTCARE.")]
		public event DrawTableFieldHandler DrawTableField;

		[LlCategory(CategoryPrint)]
		[Description("This event can be used by the application to provide additional drawings on label- or card-projects. Important: No List & Label method resulting in output (e.g. LlPrint) may be called within the event.")]
		public event DrawProjectHandler DrawProject;

		[LlCategory(CategoryPrint)]
		[Description("This event can be used by the application to provide additional drawings on a page.")]
		public event DrawPageHandler DrawPage;

		[LlCategory(CategoryPrint)]
		[Description("This event can be used by the application to influence the output of a certain object. The application itself can draw into the object rectangle or hide the object. Important: No List & Label method resulting in output (e.g. LlPrint) may be called within the event. ")]
		public event DrawObjectHandler DrawObject;

		/// <summary>
		/// The handler's ResultValue becomes the callback's return value, after the printer
		/// structure is copied back.
		/// </summary>
		[LlCategory(CategoryPrint)]
		[Description("This event allows the application to provide one or two device contexts to use with the designer and for printing.")]
		public event HostPrinterHandler HostPrinter;

		/// <summary>
		/// Changes the handler makes to the arguments are copied back into the native structure.
		/// </summary>
		[LlCategory(CategoryPrint)]
		[Description("Asks the application for the interpretation of the contents of the function External$ in an expression.")]
		public event EvaluateHandler Evaluate;

		[Category(CategoryDesigner)]
		[Description("This event asks the program to provide an object specific dialog for an user object. This dialog should provide settings for the object parameters. It is only called for variables/fields declared as LL_DRAWING_USEROBJ_DLG. Important: No List & Label method resulting in output (e.g. LlPrint) may be called within the event.")]
		public event EditUserObjectHandler EditUserObject;

		/// <summary>
		/// Per-name handlers in UserObjects take precedence; this event only sees names without
		/// one.
		/// </summary>
		[LlCategory(CategoryPrint)]
		[Description("This event is called to provide drawing routines for an user object. Important: No List & Label method resulting in output (e.g. LlPrint) may be called within the event.")]
		public event DrawUserObjectHandler DrawUserObject;

		[LlCategory(CategoryPrint)]
		[Description("This event informs the application about the progress of the print job. For status codes, see JOB_STATUS_XXX constants in the Windows API documentation.")]
		public event PrintJobInfoHandler PrintJobInfo;

		[LlCategory(CategoryDesigner)]
		[Description("This event is called by List & Label if a projetfile were stored in the designer.")]
		public event SaveFilenameHandler SaveFilename;

		#endregion

		#region Constructors

		/// <summary>
		/// Default constructor. To use this constructor, the language has to be set before any call to
		/// List & Label methods/properties are made.
		/// </summary>
		public ListLabel()
		{
			// Uses the field's initial Default, so Init looks for a configured language.
			Init(m_Language, null, true, null);
		}

		/// <summary>
		/// Constructor, language has to be provided. The language cannot be set later.
		/// </summary>
		/// <param name="language">The language to use for dialogs and multilingual projects.</param>
		public ListLabel(LlLanguage language)
		{
			Init(language, null, true, null);
		}

		/// <summary>
		/// Constructor, language has to be provided. The language cannot be set later.
		/// </summary>
		/// <param name="language">The language to use for dialogs and multilingual projects.</param>
		/// <param name="enableCallbacks">Specifies whether callbacks should be enabled or disabled.</param>
		public ListLabel(LlLanguage language, bool enableCallbacks)
		{
			Init(language, null, enableCallbacks, null);
		}

		/// <summary>
		/// A non-null debugLogFilePath overrides the configured log path and always turns on
		/// logging to file.
		/// </summary>
		public ListLabel(LlLanguage language, bool enableCallbacks, string debugLogFilePath)
		{
			Init(language, null, enableCallbacks, debugLogFilePath);
		}

		/// <summary>
		/// Constructor. To use this constructor, the language has to be set before any call to
		/// List & Label methods/properties are made.
		/// </summary>
		/// <param name="culture">The language to use for dialogs and multilingual projects.</param>
		public ListLabel(System.Globalization.CultureInfo culture)
		{
			// The culture's LCID opens the job. The language stays Default, so later reopens by
			// the Language setter also use the LCID.
			Init(LlLanguage.Default, culture, true, null);
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="culture">The language to use for dialogs and multilingual projects.</param>
		/// <param name="enableCallbacks">Specifies whether callbacks should be enabled or disabled.</param>
		public ListLabel(System.Globalization.CultureInfo culture, bool enableCallbacks)
		{
			Init(LlLanguage.Default, culture, enableCallbacks, null);
		}

		public ListLabel(System.Globalization.CultureInfo culture, bool enableCallbacks, string debugLogFilePath)
		{
			Init(LlLanguage.Default, culture, enableCallbacks, debugLogFilePath);
		}

		/// <summary>
		/// Runs only if Dispose was never called, because Dispose suppresses finalization.
		/// </summary>
		~ListLabel()
		{
			Dispose(false);
		}
		#endregion

		#region Init

		/// <summary>
		/// Opens the native job and brings it into a known state. The core must exist before any
		/// option is written, and the job must be open before the property setters at the end run.
		/// Callbacks are registered before those setters. Precedence: a debugLogFilePath argument
		/// beats the configured path, a culture beats a language, and an explicit language beats
		/// the configured one.
		/// </summary>
		protected void Init(LlLanguage language, System.Globalization.CultureInfo culture, bool enableCallbacks, 
			string debugLogFilePath)
		{
			// Keeps an existing core if Init runs again.
			if (m_Core == null)
			{
				m_Core = new LlCore(this);
			}

			this.Dictionary = new ListLabelDictionary(this);

			// Reset first, so the settings read next start from disabled logging.
			this.Debug = LlDebug.Disabled;

			// A configured log path is written even when debugging stays off. It only makes
			// logging go to a file when the enable setting below is also present.
			string sConfigLogFilePath = ConfigurationManager.AppSettings["ListLabel DebugLogFilePath"];
			if (sConfigLogFilePath != null)
			{
				Core.LlSetOptionString(LlOptionString.LogFilePath, sConfigLogFilePath);
			}

			// Only the exact string "1" enables debugging; any other value, such as "true", leaves
			// it disabled.
			string sDebug = ConfigurationManager.AppSettings["ListLabel EnableDebug"];

			// If "1", enable debug output.
			if (sDebug != null && sDebug == "1")
			{
				// Enable log to file, if log file path is set.
				if (sConfigLogFilePath != null)
				{
					this.Debug = LlDebug.Enabled | LlDebug.LogToFile;
				}
				else
				{
					this.Debug = LlDebug.Enabled;
				}
			}

			// If LlLanguage.Default is passed, check the default value in the config file.
			if (language == LlLanguage.Default)
			{
				// Parsed case-insensitively against the LlLanguage member names. A missing
				// setting, or one that matches no member, leaves Default.
				string sLanguage = ConfigurationManager.AppSettings["ListLabel Language"];

				if (sLanguage != null)
				{
					try
					{
						// This will throw an exception if the config string is not found in LlLanguage.
						language = (LlLanguage)Enum.Parse(typeof(LlLanguage), sLanguage, true);
					}
					catch
					{
						language = LlLanguage.Default;
					}
				}
			}

			// Check if parameters overwrite the config file.

			if (debugLogFilePath != null)
			{
				// Overrides whatever the configuration chose.
				Core.LlSetOptionString(LlOptionString.LogFilePath, debugLogFilePath);
				this.Debug = LlDebug.Enabled | LlDebug.LogToFile;
			}

			// Opening by LCID leaves m_Language unchanged, so Language still reports Default here.
			if (culture != null)
			{
				m_LCID = culture.LCID;
				Core.LlJobOpenLCID(culture.LCID);
			}
			else
			{
				m_Language = language;
				Core.LlJobOpen((int)language);
			}
				
			// Applies the dialog look from the current field values before the option setters
			// below run. The dialog setters at the end apply it again.
			this.UpdateDlgboxMode();

			m_EnableCallbacks = enableCallbacks;

			if (m_EnableCallbacks)
			{
				m_cb = new LlCallbackHandler(this.GeneralLlCallback);
				Core.LlSetNotificationCallback(m_cb);
				// A mask of Int32.MaxValue sets every bit, so all callback messages arrive.
				// GeneralLlCallback ignores those with no handler attached.
				Core.LlSetOption(LlOption.CallbackMask, Int32.MaxValue);
			}

			m_Fields = new FieldCollection(this);
			m_Variables = new VariableCollection(this);
			m_ChartFields = new ChartFieldCollection(this);
			m_DesignerFunctions = new DesignerFunctionCollection();
			m_DesignerObjects = new DesignerObjectCollection();

			// Each assignment goes through its property setter and writes to the open job. The
			// MaxRTFVersion assignment reopens the job through the Language setter, which saves
			// and restores the options set before it.
			LicensingInfo = string.Empty;
			ProjectPassword = string.Empty;
			HelpAvailable = true;
			AutoMultipage = true;
			SpaceOptimization = true;
			VarsCaseSensitive = false;
			MaxRTFVersion = 768;
			XlatVarNames = true;
			CreateInfo = true;
			AddVarsToFields = false;
			ConvertCRLF = false;
			DelayTableHeader = true;
			EMFResolution = 0;
			MultipleTableLines = true;
			NewExpressions = LlNewExpressions.Formula;
			NoNoTableCheck = false;
			NoParameterCheck = false;
			OfnDialogExplorer = true;
			SortVariables = true;
			StorageSystem = LlStorageSystem.SingleFile;
			SupportPageBreak = true;
			TableColoring = LlTableColoring.ListLabel;
			UseBarcodeSizes = false;
			UseHostprinter = false;
			InterCharSpacing = false;
			IncludeFontDescent = false;
			UseChartFields = false;
			EnableCallbacks = enableCallbacks;
			Dialog3DText = LlDialog3DText.Texts_2D;
			CompressStorage = true;
			PreviewZoom = 100;	// 100%
			TabStops = LlTabStop.Delete;
			DialogButtons = LlDialogBitmapButton.Without_Bitmaps;
			DialogFrame = LlDialogFrame.Standard;
			DialogMode = LlDialogMode.Office2003;
			NoPrintJobSupervision = false;
		}

		#endregion

		#region Dispose

		/// <summary>
		/// Disposes the collections, then detaches the callback and disposes the core when a job is
		/// open; a handle of -1 means no job, as the Language setter also tests. SuppressFinalize
		/// keeps the finalizer from running this a second time after an explicit Dispose.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (m_Fields != null)
				m_Fields.Dispose();
			if (m_Variables != null)
				m_Variables.Dispose();
			if (m_ChartFields != null)
				m_ChartFields.Dispose();
			if (m_Core != null && m_Core.Handle != -1)
			{
				// unroot LL internal object to prevent access violations if already disposed
				if (m_EnableCallbacks)
					m_Core.LlSetNotificationCallback(null);
				m_Core.Dispose();
			}

			base.Dispose(disposing);
			GC.SuppressFinalize(this);
		}

		#endregion

		#region LLX Interface

		/// <summary>
		/// Resets the interface option first. Then, when any designer function or object is
		/// registered, it passes this component's IUnknown, so the core can reach the
		/// IDesigner*Enumeration members. Release balances the reference added by
		/// GetIUnknownForObject.
		/// </summary>
		protected internal void UpdateLLXBase()
		{
			m_Core.LlSetOption(LlOption.LLXInterface, 0);

			if (m_DesignerFunctions.Count > 0 || m_DesignerObjects.Count > 0)
			{
				IntPtr dwLLXPtr = Marshal.GetIUnknownForObject(this);
				m_Core.LlSetOption(LlOption.LLXInterface, dwLLXPtr);
				Marshal.Release(dwLLXPtr);
			}
		}

		/// <summary>
		/// Clears the interface option, so the core no longer enumerates this component.
		/// </summary>
		protected internal void RemoveLLXBase()
		{
			m_Core.LlSetOption(LlOption.LLXInterface, 0);
		}

		#endregion

		#region Helpers

		/// <summary>
		/// Converts to an OLE Automation style day count from the base shown below: whole days
		/// since the base, plus the time of day as a fraction of 86400 seconds. Example: 18:00 two
		/// days after the base gives 2 + 64800/86400 = 2.75.
		/// </summary>
		protected double DateToJulian(DateTime myDate)
		{
			DateTime baseDate = new DateTime(1899, 12, 30, 0, 0, 0);
			DateTime dayStart = new DateTime(myDate.Year, myDate.Month, myDate.Day, 0, 0, 0);
			TimeSpan days = dayStart - baseDate;
			TimeSpan time = myDate - dayStart;
			return days.TotalDays + time.TotalSeconds / 86400d;
		}

		/// <summary>
		/// Inverse of DateToJulian: adds the value as days to the same base. Example: 2.75 returns
		/// to 18:00 two days after the base.
		/// </summary>
		protected DateTime JulianToDate(double myDate)
		{
			return new DateTime(1899, 12, 30, 0, 0, 0).AddDays(myDate);
		}

		/// <summary>
		/// Builds the value for LlSetDlgboxMode by OR-ing the frame, 3D-text and bitmap-button
		/// flags onto a base value, and sets the UI style option. Office2007 and Office2003 keep
		/// the base 10 and select UI style 2 and 1. Any other mode uses its own enum value as the
		/// base, with UI style 0. Example: Office2003 gives base 10, style 1, and then the three
		/// flag fields are OR-ed in.
		/// </summary>
		protected void UpdateDlgboxMode()
		{
			int uiStyle;
			int dlgboxMode = 10;

			switch (m_DialogMode)
			{
				case LlDialogMode.Office2007:
					uiStyle = 2;
					break;
				case LlDialogMode.Office2003:
					uiStyle = 1;
					break;
				default:
					uiStyle = 0;
					dlgboxMode = (int)m_DialogMode;
					break;
			}

			dlgboxMode = dlgboxMode | (int)m_DialogFrame | (int)m_Dialog3DText | (int)m_DialogButtons;
			Core.LlSetDlgboxMode(dlgboxMode);
			Core.LlSetOption(LlOption.UIStyle, uiStyle);
		}

		#endregion

		#region Call Back

		/// <summary>
		/// Upper 16 bits of the value; for example, 0x00050003 gives 5.
		/// </summary>
		private int GetHIWORD(int Value)
		{
			return (Value >> 16) & 0xffff;
		}

		/// <summary>
		/// Lower 16 bits of the value; for example, 0x00050003 gives 3.
		/// </summary>
		private int GetLOWORD(int Value)
		{
			return Value & 0xffff;
		}

		/// <summary>
		/// True inside an ASP.NET request. The callers use it to forbid the designer, skip dialogs
		/// and the progress box, and make exports quiet.
		/// </summary>
		protected bool IsRunningInWebApp()
		{
			if (HttpContext.Current != null)
				return true;
			else
				return false;
		}

		/// <summary>
		/// Compares only the low four bits, which hold the base project type, so flags are ignored.
		/// Example: List | FileAlsoNew still verifies as List.
		/// </summary>
		private bool VerifyProjectType(LlProject projectFlag, LlProject projectFlagToCheck)
		{
			return (projectFlag & (LlProject)0xf) == projectFlagToCheck;
		}

		/// <summary>
		/// Single entry point for all native notifications. nMsg selects the message; lParam is
		/// either a pointer to a message-specific structure or a packed value; the return value
		/// goes back to the core. Each case does nothing unless a handler is attached. Structures
		/// are copied into event arguments and, where the handler may change them, copied back into
		/// the same memory. Unhandled messages return 0.
		/// </summary>
		private int GeneralLlCallback(short nMsg, IntPtr lParam, int lUserParam)
		{
			switch (nMsg)
			{
				case (short)LlCallback.DrawUserObject:
					// Runs when either a per-name handler or the event exists.
					if (UserObjects.Count > 0 || this.DrawUserObject != null)
					{
						// Marshal data from the unmanaged memory block to a managed object.
						LlDrawUserObj drawParams = (LlDrawUserObj)Marshal.PtrToStructure(
							lParam, typeof(LlDrawUserObj));

						DrawUserObjectEventArgs e = new DrawUserObjectEventArgs(drawParams);
						// The lookup lower-cases the name, so entries only match if they were
						// stored under lower-case keys.
						if (UserObjects.Contains(e.Name.ToLower()))
						{
							DrawUserObjectHandler method = (DrawUserObjectHandler)UserObjects[e.Name.ToLower()];
							method(this, e);
						}
						else
						{
							OnDrawUserObject(e);
						}
						// Pending GDI+ drawing is flushed before the structure is written back and
						// the arguments are disposed.
						e.Graphics.Flush();

						// Marshal data from a managed object to an unmanaged block of memory.
						Marshal.StructureToPtr(e.CallbackData, lParam, true);
						e.Dispose();
					}
					break;

				case (short)LlCallback.DrawObject:
					if (this.DrawObject != null)
					{
						// Marshal data from the unmanaged memory block to a managed object.
						DrawObjectEventArgs e = new DrawObjectEventArgs((LlObject)Marshal.PtrToStructure(
							lParam, typeof(LlObject)));

						OnDrawObject(e);

						// Marshal data from a managed object to an unmanaged block of memory.
						Marshal.StructureToPtr(e.CallbackData, lParam, true);

						// A true HideObject is reported as 1; otherwise 0 lets the object be drawn
						// normally.
						int iReturn = e.HideObject ? 1 : 0;

						e.Dispose();

						// Returns here instead of falling through to the final return 0, so the
						// hide flag reaches the core.
						return iReturn;
					}
					break;

				case (short)LlCallback.DrawPage:
					if (this.DrawPage != null)
					{
						// Marshal data from the unmanaged memory block to a managed object.
						DrawPageEventArgs e = new DrawPageEventArgs((LlPage)Marshal.PtrToStructure(
							lParam, typeof(LlPage)));
						OnDrawPage(e);

						e.Dispose();
					}
					break;

				case (short)LlCallback.DrawProject:
					if (this.DrawProject != null)
					{
						// Marshal data from the unmanaged memory block to a managed object.
						DrawProjectEventArgs e = new DrawProjectEventArgs((LlProjectStruct)Marshal.PtrToStructure(
							lParam, typeof(LlProjectStruct)));
						OnDrawProject(e);

						e.Dispose();
					}
					break;

				case (short)LlCallback.EditUserObject:
					if (UserObjectsDialogs.Count > 0 || this.EditUserObject != null)
					{
						// Marshal data from the unmanaged memory block to a managed object.
						LlEditUserObj editParams = (LlEditUserObj)Marshal.PtrToStructure(
							lParam, typeof(LlEditUserObj));

						EditUserObjectEventArgs e = new EditUserObjectEventArgs(editParams);
						if (UserObjectsDialogs.Contains(e.Name.ToLower()))
						{
							EditUserObjectHandler method = (EditUserObjectHandler)UserObjectsDialogs[e.Name.ToLower()];
							method(this, e);
						}
						else
						{
							OnEditUserObject(e);
						}

						// Marshal data from a managed object to an unmanaged block of memory.
						Marshal.StructureToPtr(e.CallbackData, lParam, true);
					}
					break;

				case (short)LlCallback.Help:
					if (this.ShowHelp != null)
					{
						// lParam packs the help type in its high word and the help id in its low
						// word. Returning 1 tells the core the application handled the request.
						ShowHelpEventArgs e = new ShowHelpEventArgs((LlHelpType)GetHIWORD(lParam.ToInt32()), 
							GetLOWORD(lParam.ToInt32()), new DesignerWindow());
						OnShowHelp(e);

						if (e.IsProcessed) 
							return 1;
						else 
							return 0;
					}
					break;

				case (short)LlCallback.EnableMenu:
					if (this.EnableMenu != null)
					{
						// The arguments receive the raw pointer; nothing is copied back in this
						// case.
						OnEnableMenu(new EnableMenuEventArgs(lParam, new DesignerWindow()));
					}
					break;

				case (short)LlCallback.ModifyMenu:
					if (this.ModifyMenu != null)
					{
						OnModifyMenu(new ModifyMenuEventArgs(lParam, new DesignerWindow()));
					}
					break;

				case (short)LlCallback.SelectMenu:
					if (this.SelectMenu != null)
					{
						// lParam carries the selected id. A processed selection returns 1,
						// otherwise 0.
						SelectMenuEventArgs e = new SelectMenuEventArgs(lParam.ToInt32(), new DesignerWindow());
						OnSelectMenu(e);

						if (e.IsProcessed)
							return 1;
						else
							return 0;
					}
					break;

				case (short)LlCallback.ViewerButtonState:
					if (this.ViewerButtonState != null)
					{
						// lParam packs the button id in its high word and its current state in its
						// low word. The handler's State is returned as the state to use.
						ViewerButtonStateEventArgs e = new ViewerButtonStateEventArgs(GetHIWORD(lParam.ToInt32()),
							(LlViewerButtonState)GetLOWORD(lParam.ToInt32()), new ViewerWindow());
						OnViewerButtonState(e);

						return (int)e.State;
					}
					break;

				case (short)LlCallback.ViewerButtonClicked:
					if (this.ViewerButtonClicked != null)
					{
						ViewerButtonClickedEventArgs e = new ViewerButtonClickedEventArgs(lParam.ToInt32(),
							new ViewerWindow());
						OnViewerButtonClicked(e);

						if (e.IsProcessed)
							return 1;
						else
							return 0;
					}
					break;

				case (short)LlCallback.VariableHelpText:
					if (this.VariableHelpText != null)
					{
						// The result is the address of a newly allocated unmanaged Unicode copy of
						// HelpText, narrowed to int.
						VariableHelpTextEventArgs e = new VariableHelpTextEventArgs(Marshal.PtrToStringUni(lParam));
						OnVariableHelpText(e);

						return (int)Marshal.StringToCoTaskMemUni(e.HelpText);
					}
					break;

				case (short)LlCallback.ExpressionError:
					if (this.ExpressionError != null)
						OnExpressionError(new ExpressionErrorEventArgs(Marshal.PtrToStringUni(lParam)));
					break;

				// Matched by its literal value rather than a named LlCallback member; it raises
				// FailsFilter.
				case 0x3e8:
					if (this.FailsFilter != null)
						OnFailsFilter(new EventArgs());
					break;

				case (short)LlCallback.InfoMeter:
					if (this.InfoMeter != null)
						OnInfoMeter(new InfoMeterEventArgs((LlMeterInfo)Marshal.PtrToStructure(
							lParam, typeof(LlMeterInfo))));
					break;

				case (short)LlCallback.HostPrinter:
					if (this.HostPrinter != null)
					{
						// Marshal data from the unmanaged memory block to a managed object.
						HostPrinterEventArgs e = new HostPrinterEventArgs((LlPrinter)Marshal.PtrToStructure(
							lParam, typeof(LlPrinter)));
						OnHostPrinter(e);

						// Marshal data from a managed object to an unmanaged block of memory.
						Marshal.StructureToPtr(e.CallbackData, lParam, true);

						// The handler's ResultValue becomes the callback result.
						return (int)e.ResultValue;
					}
					break;

				case (short)LlCallback.ChangeDCPropertiesCreate:
					if (this.ChangeDCPropertiesCreate != null)
					{
						// Marshal data from the unmanaged memory block to a managed object.
						ChangeDCPropertiesCreateEventArgs e = new ChangeDCPropertiesCreateEventArgs(
							(LlPrinter)Marshal.PtrToStructure(lParam, typeof(LlPrinter)));
						OnChangeDCPropertiesCreate(e);

						// Marshal data from a managed object to an unmanaged block of memory.
						Marshal.StructureToPtr(e.CallbackData, lParam, true);
					}
					break;

				case (short)LlCallback.ChangeDCPropertiesDoc:
					if (this.ChangeDCPropertiesDoc != null)
					{
						// Marshal data from the unmanaged memory block to a managed object.
						ChangeDCPropertiesDocEventArgs e = new ChangeDCPropertiesDocEventArgs(
							(LlPrinter)Marshal.PtrToStructure(lParam, typeof(LlPrinter)));
						OnChangeDCPropertiesDoc(e);

						// Marshal data from a managed object to an unmanaged block of memory.
						Marshal.StructureToPtr(e.CallbackData, lParam, true);
					}
					break;

				case (short)LlCallback.ChangeDCPropertiesPage:
					if (this.ChangeDCPropertiesPage != null)
					{
						// Marshal data from the unmanaged memory block to a managed object.
						ChangeDCPropertiesPageEventArgs e = new ChangeDCPropertiesPageEventArgs(
							(LlPrinter)Marshal.PtrToStructure(lParam, typeof(LlPrinter)));
						OnChangeDCPropertiesPage(e);

						// Marshal data from a managed object to an unmanaged block of memory.
						Marshal.StructureToPtr(e.CallbackData, lParam, true);
					}
					break;

				case (short)LlCallback.PrintJobInfo:
					if (this.PrintJobInfo != null)
					{
						// Marshal data from the unmanaged memory block to a managed object.
						PrintJobInfoEventArgs e = new PrintJobInfoEventArgs((LlPrintJobInfo)Marshal.PtrToStructure(
							lParam, typeof(LlPrintJobInfo)));
						// Informational only: nothing is written back.
						OnPrintJobInfo(e);
					}
					break;

				case (short)LlCallback.SaveFilename:
					if (this.SaveFilename != null)
					{
						OnSaveFilename(new SaveFilenameEventArgs(Marshal.PtrToStringUni(lParam)));
					}
					break;

				// Table drawing callbacks
				case (short)LlCallback.DrawTableLine:
					if (this.DrawTableLine != null)
					{
						// Marshal data from the unmanaged memory block to a managed object.
						DrawTableLineEventArgs e = new DrawTableLineEventArgs((LlTableLine)Marshal.PtrToStructure(
							lParam, typeof(LlTableLine)));
						OnDrawTableLine(e);

						e.Dispose();
					}
					break;

				case (short)LlCallback.DrawTableField:
					if (this.DrawTableField != null)
					{
						// Marshal data from the unmanaged memory block to a managed object.
						DrawTableFieldEventArgs e = new DrawTableFieldEventArgs((LlTableField)Marshal.PtrToStructure(
							lParam, typeof(LlTableField)));
						OnDrawTableField(e);

						e.Dispose();
					}
					break;

				// Answers the External$ function; the result travels back through the structure
				// copied into lParam.
				case (short)LlCallback.Evaluate:
					if (this.Evaluate != null)
					{
						// Marshal data from the unmanaged memory block to a managed object.
						EvaluateEventArgs e = new EvaluateEventArgs((LlExtFct)Marshal.PtrToStructure(
							lParam, typeof(LlExtFct)));
						OnEvaluate(e);

						// Marshal data from a managed object to an unmanaged block of memory.
						Marshal.StructureToPtr(e.CallbackData, lParam, true);
					}
					break;
			}

			// Result for unhandled messages and for cases without a handler.
			return 0;
		}

		#endregion Call Back

		#region Event Methods

		#region OnDefineVariables

		/// <summary>
		/// Each On* method raises its event only when a handler is attached. They are virtual, so a
		/// subclass can act before the handlers or instead of them.
		/// </summary>
		protected virtual void OnDefineVariables(DefineElementsEventArgs e)
		{
			if (DefineVariables != null)
				DefineVariables(this, e);
		}

		#endregion

		#region OnDefineFields

		protected virtual void OnDefineFields(DefineElementsEventArgs e)
		{
			if (DefineFields != null)
				DefineFields(this, e);
		}

		#endregion

		#region OnDefinePrintOptions

		protected virtual void OnDefinePrintOptions(EventArgs e)
		{
			if (DefinePrintOptions != null)
				DefinePrintOptions(this, e);
		}

		#endregion

		#region OnFailsFilter

		protected virtual void OnFailsFilter(EventArgs e)
		{
			if (FailsFilter != null)
				FailsFilter(this, e);
		}

		#endregion

		#region OnDrawUserObject

		protected virtual void OnDrawUserObject(DrawUserObjectEventArgs e)
		{
			if (DrawUserObject != null)
				DrawUserObject(this, e);
		}

		#endregion

		#region OnEditUserObject

		protected virtual void OnEditUserObject(EditUserObjectEventArgs e)
		{
			if (EditUserObject != null)
				EditUserObject(this, e);
		}

		#endregion

		#region OnShowHelp

		protected virtual void OnShowHelp(ShowHelpEventArgs e)
		{
			if (ShowHelp != null)
				ShowHelp(this, e);
		}

		#endregion

		#region OnEnableMenu

		protected virtual void OnEnableMenu(EnableMenuEventArgs e)
		{
			if (EnableMenu != null)
				EnableMenu(this, e);
		}

		#endregion

		#region OnModifyMenu

		protected virtual void OnModifyMenu(ModifyMenuEventArgs e)
		{
			if (ModifyMenu != null)
				ModifyMenu(this, e);
		}

		#endregion

		#region OnSelectMenu

		protected virtual void OnSelectMenu(SelectMenuEventArgs e)
		{
			if (SelectMenu != null)
				SelectMenu(this, e);
		}

		#endregion

		#region OnViewerButtonState

		protected virtual void OnViewerButtonState(ViewerButtonStateEventArgs e)
		{
			if (ViewerButtonState != null)
				ViewerButtonState(this, e);
		}

		#endregion

		#region OnViewerButtonClicked

		protected virtual void OnViewerButtonClicked(ViewerButtonClickedEventArgs e)
		{
			if (ViewerButtonClicked != null)
				ViewerButtonClicked(this, e);
		}

		#endregion

		#region OnVariableHelpText

		protected virtual void OnVariableHelpText(VariableHelpTextEventArgs e)
		{
			if (VariableHelpText != null)
				VariableHelpText(this, e);
		}

		#endregion

		#region OnExpressionError

		protected virtual void OnExpressionError(ExpressionErrorEventArgs e)
		{
			if (ExpressionError != null)
				ExpressionError(this, e);
		}

		#endregion

		#region OnEvaluate

		protected virtual void OnEvaluate(EvaluateEventArgs e)
		{
			if (Evaluate != null)
				Evaluate(this, e);
		}

		#endregion

		#region OnChangeDCPropertiesCreate

		protected virtual void OnChangeDCPropertiesCreate(ChangeDCPropertiesCreateEventArgs e)
		{
			if (ChangeDCPropertiesCreate != null)
				ChangeDCPropertiesCreate(this, e);
		}

		#endregion

		#region OnChangeDCPropertiesPage

		protected virtual void OnChangeDCPropertiesPage(ChangeDCPropertiesPageEventArgs e)
		{
			if (ChangeDCPropertiesPage != null)
				ChangeDCPropertiesPage(this, e);
		}

		#endregion

		#region OnChangeDCPropertiesDoc

		protected virtual void OnChangeDCPropertiesDoc(ChangeDCPropertiesDocEventArgs e)
		{
			if (ChangeDCPropertiesDoc != null)
				ChangeDCPropertiesDoc(this, e);
		}

		#endregion

		#region OnInfoMeter

		protected virtual void OnInfoMeter(InfoMeterEventArgs e)
		{
			if (InfoMeter != null)
				InfoMeter(this, e);
		}

		#endregion

		#region OnPrintJobInfo

		protected virtual void OnPrintJobInfo(PrintJobInfoEventArgs e)
		{
			if (PrintJobInfo != null)
				PrintJobInfo(this, e);
		}

		#endregion

		#region OnDrawTableLine

		protected virtual void OnDrawTableLine(DrawTableLineEventArgs e)
		{
			if (DrawTableLine != null)
				DrawTableLine(this, e);
		}

		#endregion

		#region OnDrawTableField

		protected virtual void OnDrawTableField(DrawTableFieldEventArgs e)
		{
			if (DrawTableField != null)
				DrawTableField(this, e);
		}

		#endregion

		#region OnDrawProject

		protected virtual void OnDrawProject(DrawProjectEventArgs e)
		{
			if (DrawProject != null)
				DrawProject(this, e);
		}

		#endregion

		#region OnDrawPage

		protected virtual void OnDrawPage(DrawPageEventArgs e)
		{
			if (DrawPage != null)
				DrawPage(this, e);
		}

		#endregion

		#region OnDrawObject

		protected virtual void OnDrawObject(DrawObjectEventArgs e)
		{
			if (DrawObject != null)
				DrawObject(this, e);
		}

		#endregion

		#region OnHostPrinter

		protected virtual void OnHostPrinter(HostPrinterEventArgs e)
		{
			if (HostPrinter != null)
				HostPrinter(this, e);
		}

		#endregion

		#region OnAutoDefineVariable

		/// <summary>
		/// Raised by DefineRecord for each item of a record when a handler exists. The handler may
		/// rename the element, change its value or suppress it.
		/// </summary>
		protected virtual void OnAutoDefineVariable(AutoDefineElementEventArgs e)
		{
			if (AutoDefineVariable != null)
				AutoDefineVariable(this, e);
		}

		#endregion

		#region OnAutoDefineField

		protected virtual void OnAutoDefineField(AutoDefineElementEventArgs e)
		{
			if (AutoDefineField != null)
				AutoDefineField(this, e);
		}

		#endregion

		#region OnAutoDefineTable

		/// <summary>
		/// Raised by PassDataStructure and DefineChildTables before each table is declared.
		/// Suppress skips the table together with its sort orders and sample row.
		/// </summary>
		protected virtual void OnAutoDefineTable(AutoDefineDataItemEventArgs e)
		{
			if (AutoDefineTable != null) 
				AutoDefineTable(this, e);
		}

		#endregion

		#region OnAutoDefineTableRelation

		protected virtual void OnAutoDefineTableRelation(AutoDefineDataItemEventArgs e)
		{
			if (AutoDefineTableRelation != null) 
				AutoDefineTableRelation(this, e);
		}

		#endregion

		#region OnAutoDefineTableSortOrder

		/// <summary>
		/// Raised twice per column, once with "&lt;column&gt; ASC" and once with "&lt;column&gt;
		/// DESC". A changed Name becomes the declared sort expression.
		/// </summary>
		protected virtual void OnAutoDefineTableSortOrder(AutoDefineDataItemEventArgs e)
		{
			if (AutoDefineTableSortOrder != null) 
				AutoDefineTableSortOrder(this, e);
		}

		#endregion

		#region OnAutoDefineNewLine

		/// <summary>
		/// Raised before each table line in data-bound mode, including each retry after a new page;
		/// design runs pass true.
		/// </summary>
		protected virtual void OnAutoDefineNewLine(AutoDefineNewLineEventArgs e)
		{
			if (AutoDefineNewLine != null) 
				AutoDefineNewLine(this, e);
		}

		#endregion

		#region OnAutoDefineNewPage

		/// <summary>
		/// Raised before each page start, including every repeated LlPrint attempt.
		/// </summary>
		protected virtual void OnAutoDefineNewPage(AutoDefineNewPageEventArgs e)
		{
			if (AutoDefineNewPage != null) 
				AutoDefineNewPage(this, e);
		}

		#endregion

		#region OnSaveFilename

		protected virtual void OnSaveFilename(SaveFilenameEventArgs e)
		{
			if (this.SaveFilename != null)
			{
				this.SaveFilename(this, e);
			}
		}

		#endregion Event Methods

		#endregion

		#region Public Methods: Design

		#region Design

		/// <summary>
		/// Data-bound calls use AutoProjectType, adding FileAlsoNew when AutoFileAlsoNew is set.
		/// Without a data source, it designs a list project that may be created new.
		/// </summary>
		public void Design()
		{
			if (m_DataSource != null)
				Design(
					(AutoFileAlsoNew) ? AutoProjectType | LlProject.FileAlsoNew : AutoProjectType);
			else
				Design(LlProject.List
					| LlProject.FileAlsoNew);
		}

		#endregion

		#region Design(LlProject designType)

		/// <summary>
		/// Without a data source: no title, an empty file and the file dialog shown. With one, the
		/// Auto* properties supply these values.
		/// </summary>
		public void Design(LlProject projectType)
		{
			if (m_DataSource != null)
				Design(AutoDialogTitle, projectType, AutoDesignerFile, AutoShowSelectFile);
			else
				Design(null, projectType, string.Empty, true);
		}

		#endregion

		#region Design(LlDesignType designType, string projectFile)

		/// <summary>
		/// An explicit file skips the selection dialog on the simple path. The data-bound path
		/// still follows AutoShowSelectFile.
		/// </summary>
		public void Design(LlProject projectType, string projectFile)
		{
			if (m_DataSource != null)
				Design(AutoDialogTitle, projectType, projectFile, AutoShowSelectFile);
			else
				Design(null, projectType, projectFile, false);
		}

		#endregion

		#region Design(string designerTitle, LlProject projectType, string projectFile, bool showFileSelect)

		/// <summary>
		/// Starts the designer.
		/// </summary>
		/// <param name="designerTitle">Dialog category to display in the List & Label designer (title bar).</param>
		/// <param name="projectType">Project type to design.</param>
		/// <param name="projectFile">List & Label file name (*.lst, *.lbl, *.crd) to open.</param>
		/// <param name="showFileSelect">Specifies whether the file selection dialog should be displayed or not.</param>
		public void Design(
			string designerTitle,
			LlProject projectType,
			string projectFile,
			bool showFileSelect)
		{
			// The active window of the calling thread becomes the designer's owner; no user data
			// is passed.
			Design(null, (IntPtr)GetActiveWindow(), designerTitle, projectType, projectFile, showFileSelect);
		}

		#endregion

		public void Design(
			object userData,
			IWin32Window owner,
			string designerTitle,
			LlProject projectType,
			string projectFile,
			bool showFileSelect)
		{
			// Only the owner's window handle is used.
			Design(userData, owner.Handle, designerTitle, projectType, projectFile, showFileSelect);
		}

		/// <summary>
		/// Every Design overload ends here. AutoProjectType is set to the requested type for this
		/// run, reduced to its base by its setter, so the auto-define code sees this run's type. It
		/// is restored in finally, even when the run throws. Setting it can also turn on
		/// AutoFileAlsoNew, which the restore leaves on. A non-null DataSource selects AutoDesign;
		/// otherwise SimpleDesign runs.
		/// </summary>
		public void Design(
			object userData,
			IntPtr windowHandle,
			string designerTitle,
			LlProject projectType,
			string projectFile,
			bool showFileSelect)
		{
			LlProject oldProject = AutoProjectType;
			AutoProjectType = projectType;
			try
			{
				if (m_DataSource != null)
				{
					AutoDesign(designerTitle, projectType, projectFile, showFileSelect);
				}
				else
				{
					SimpleDesign(
					  userData,
					  windowHandle,
					  designerTitle,
					  projectType,
					  projectFile,
					  showFileSelect);
				}
			}
			catch (Exception ex) { throw ex; }
			finally
			{
				AutoProjectType = oldProject;
			}
		}

		#region SimpleDesign(string designerTitle, LlProject projectType, string projectFile, bool showFileSelect)

		/// <summary>
		/// Starts the designer in the default mode.
		/// </summary>
		/// <param name="designerTitle">Dialog category to display in the List & Label designer (title bar)</param>
		/// <param name="projectType">project type to design</param>
		/// <param name="projectFile">List & Label file name (*.lst, *.lbl, *.crd) to open</param>
		/// <param name="showFileSelect">Specifies whether the file selection dialog should be displayed or not</param>
		protected virtual void SimpleDesign(
			object userData,
			IntPtr windowHandle,
			string designerTitle,
			LlProject projectType,
			string projectFile,
			bool showFileSelect)
		{
			// Throws in a web request before any dialog appears.
			if (IsRunningInWebApp())
			{
				throw new LL_NoWebDesigner_Exception("The Designer is not available in web applications. Make sure to deploy predefined projects or a Winforms application for design.");
			}

			// Kept so the NoNameInTitle flag can be restored after the type is reduced to its base
			// below.
			LlProject llOrgProject = projectType;

			int progressPercent = 0;
			bool isLastRecord = false;

			// A null title becomes the category constant "Designer"; an empty string is kept as it
			// is.
			if (designerTitle == null)
				designerTitle = CategoryDesigner;

			// The dialog may replace projectFile through ref, and it still receives the full flag
			// set, such as FileAlsoNew.
			if (showFileSelect)
				m_Core.LlSelectFileDlgTitleEx(windowHandle, designerTitle, projectType, ref projectFile);

			// Reduces the type to its base. Example: List | FileAlsoNew | NoNameInTitle becomes
			// List. A value whose low four bits match none of the three base types is passed on
			// unchanged.
			if ((projectType & (LlProject)0xf) == LlProject.Label)
				projectType = LlProject.Label;
			else if ((projectType & (LlProject)0xf) == LlProject.Card)
				projectType = LlProject.Card;
			else if ((projectType & (LlProject)0xf) == LlProject.List)
				projectType = LlProject.List;

			// NoNameInTitle survives the reduction; other flags are dropped.
			if ((llOrgProject & LlProject.NoNameInTitle) == LlProject.NoNameInTitle)
				projectType |= LlProject.NoNameInTitle;

			// Variables and chart fields are cleared before the variable pass, and fields before
			// the field pass, so each pass starts empty.
			ChartFields.Clear();
			Variables.Clear();

			// The second argument marks design mode. Progress and IsLastRecord from the variable
			// pass are handed into the field pass.
			DefineElementsEventArgs e = new DefineElementsEventArgs(userData, true, progressPercent, isLastRecord, false);

			if (IsAutoDefineMode)
				OnAutoDefineVariables(e);
			else
				OnDefineVariables(e);

			progressPercent = e.ProgressPercent;
			isLastRecord = e.IsLastRecord;

			Fields.Clear();

			e = new DefineElementsEventArgs(userData, true, progressPercent, isLastRecord, false);

			if (IsAutoDefineMode)
				OnAutoDefineFields(e);
			else
				OnDefineFields(e);

			progressPercent = e.ProgressPercent;
			isLastRecord = e.IsLastRecord;

			// Called only after both passes, so every name is declared when the designer opens.
			m_Core.LlDefineLayout(windowHandle, designerTitle, projectType, projectFile);
		}

		#endregion

		#region SetExportOptions

		/// <summary>
		/// Passes ExportOptions to the core. "Export.Target" is applied only in Export mode; in
		/// Preview and PreviewControl, Target stays empty and the other parameters are set for an
		/// empty target name. Entries with a non-string value or an empty key are skipped. In a web
		/// request, every target other than "PRV", including the empty one, also gets
		/// Export.Quiet=1 and Export.SignResult=0. Example: Export.Target "PDF" with Export.File
		/// "a.pdf" in Export mode selects PDF and sets Export.File for it.
		/// </summary>
		protected void SetExportOptions(LlPrintMode printMode)
		{
			string Target = string.Empty;
			if (this.ExportOptions.Contains("Export.Target")
				&& printMode == LlPrintMode.Export)
			{
				Target = this.ExportOptions["Export.Target"].ToString();
				m_Core.LlPrintSetOptionString(LlPrintOptionString.Export, Target);
			}

			foreach (string sKey in this.ExportOptions.Keys)
			{
				string sValue = this.ExportOptions[sKey] as string;
				if (sValue != null && sKey != null && sKey.Length > 0 && sKey != "Export.Target")
				{
					m_Core.LlXSetParameter(LlExtensionType.Export, Target, sKey, sValue);
				}
			}

			if (IsRunningInWebApp())
			{
				if (Target != "PRV")
				{
					m_Core.LlXSetParameter(LlExtensionType.Export, Target, "Export.Quiet", "1");
				}

				if (Target != "PRV")
				{
					m_Core.LlXSetParameter(LlExtensionType.Export, Target, "Export.SignResult", "0");
				}
			}
		}

		#endregion

		#endregion

		#region Public Methods: Print

		#region Print

		/// <summary>
		/// Data-bound calls use AutoProjectType; otherwise a list project is printed.
		/// </summary>
		public void Print()
		{
			if (m_DataSource != null)
				Print(AutoProjectType);
			else
				Print(LlProject.List);
		}

		#endregion

		#region Print(LlProject projectType)

		/// <summary>
		/// Without a data source: an empty file with the selection dialog shown. With one:
		/// AutoDesignerFile and AutoShowSelectFile.
		/// </summary>
		public void Print(LlProject projectType)
		{
			if (m_DataSource != null)
				Print(projectType, AutoDesignerFile, AutoShowSelectFile);
			else
				Print(projectType, string.Empty, true);
		}

		#endregion

		#region Print(LlProject projectType, string projectFile)

		/// <summary>
		/// An explicit file skips the selection dialog, but only on the simple path.
		/// </summary>
		public void Print(LlProject projectType, string projectFile)
		{
			if (m_DataSource != null)
				Print(projectType, projectFile, AutoShowSelectFile);
			else
				Print(projectType, projectFile, false);
		}

		#endregion

		#region Print(LlProject projectType, string projectFile, bool showFileSelect)

		/// <summary>
		/// The simple path defaults to Export; the data-bound path uses AutoDestination.
		/// </summary>
		public void Print(LlProject projectType, string projectFile, bool showFileSelect)
		{
			if (m_DataSource != null)
				Print(projectType, projectFile, showFileSelect, AutoDestination);
			else
				Print(projectType, projectFile, showFileSelect, LlPrintMode.Export);
		}

		#endregion

		#region Print(LlProject projectType, string projectFile, bool showFileSelect, LlPrintMode printMode)

		/// <summary>
		/// Prints in the default mode.
		/// </summary>
		/// <param name="projectType">project type to print</param>
		/// <param name="projectFile">List & Label file name (*.lst, *.lbl, *.crd) to start with</param>
		/// <param name="showFileSelect">Specifies whether the file selection dialog should be displayed or not</param>
		/// <param name="printMode">Sets the print destination.</param>
		public void Print(
			LlProject projectType,
			string projectFile,
			bool showFileSelect,
			LlPrintMode printMode)
		{
			// Simple-path defaults are the Normalwait box, an empty dialog title and the print
			// options dialog shown. Data-bound calls take AutoBoxType, AutoDialogTitle and
			// AutoShowPrintOptions. Both use the active window and the core's temp path.
			if (m_DataSource != null)
				Print(
					null,
					projectType,
					projectFile,
					showFileSelect,
					printMode,
					AutoBoxType,
					(IntPtr)GetActiveWindow(),
					AutoDialogTitle,
					AutoShowPrintOptions,
					Core.TempPath);
			else
				Print(
					null,
					projectType,
					projectFile,
					showFileSelect,
					printMode,
					LlBoxType.Normalwait,
					(IntPtr)GetActiveWindow(),
					string.Empty,
					true,
					Core.TempPath);
		}

		#endregion

		#region Print(LlProject projectType, string projectFile, bool showFileSelect, LlPrintMode printMode, LlBoxType boxType, string dialogTitle, bool showPrintOptions, string tempPath)

		public void Print(object userData, LlProject projectType,
			string projectFile,
			bool showFileSelect,
			LlPrintMode printMode,
			LlBoxType boxType,
			IWin32Window owner,
			string dialogTitle,
			bool showPrintOptions,
			string tempPath)
		{
			// Only the owner's window handle is used.
			this.Print(userData, projectType, projectFile, showFileSelect, printMode, boxType, owner.Handle, dialogTitle, showPrintOptions,
				tempPath);
		}

		/// <summary>
		/// Prints using the specified parameters.
		/// </summary>
		/// <param name="projectType">List & Label project type.</param>
		/// <param name="projectFile">List & Label file name (*.lst, *.lbl, *.crd) to start with.</param>
		/// <param name="showFileSelect">Specifies whether the file selection dialog should be displayed or not.</param>
		/// <param name="printMode">Sets the print destination.</param>
		/// <param name="boxType">LlBoxType value specifying the progress dialog.</param>
		/// <param name="dialogTitle">The title for the output dialogs.</param>
		/// <param name="showPrintOptions">Specifies whether the print options dialog should be displayed or not.</param>
		public void Print(
			LlProject projectType,
			string projectFile,
			bool showFileSelect,
			LlPrintMode printMode,
			LlBoxType boxType,
			string dialogTitle,
			bool showPrintOptions,
			string tempPath)
		{
			// The active window becomes the owner; no user data is passed.
			Print(null, projectType, projectFile, showFileSelect, printMode, boxType, (IntPtr)GetActiveWindow(), dialogTitle, showPrintOptions,
				tempPath);
		}

		/// <summary>
		/// Prints using the specified parameters.
		/// </summary>
		/// <param name="projectType">List & Label project type.</param>
		/// <param name="projectFile">List & Label file name (*.lst, *.lbl, *.crd) to start with.</param>
		/// <param name="showFileSelect">Specifies whether the file selection dialog should be displayed or not.</param>
		/// <param name="printMode">Sets the print destination.</param>
		/// <param name="boxType">LlBoxType value specifying the progress dialog.</param>
		/// <param name="dialogTitle">The title for the output dialogs.</param>
		/// <param name="showPrintOptions">Specifies whether the print options dialog should be displayed or not.</param>
		public void Print(
			object userData,
			LlProject projectType,
			string projectFile,
			bool showFileSelect,
			LlPrintMode printMode,
			LlBoxType boxType,
			IntPtr windowHandle,
			string dialogTitle,
			bool showPrintOptions,
			string tempPath)
		{
			// Every Print overload ends here. AutoProjectType is swapped in and restored in
			// finally, as in the matching Design overload. AutoPrint or SimplePrint then runs,
			// depending on DataSource.
			LlProject oldProject = AutoProjectType;
			AutoProjectType = projectType;
			try
			{
				if (m_DataSource != null)
				{
					AutoPrint(projectType, projectFile, showFileSelect, printMode, boxType,
						windowHandle, dialogTitle, showPrintOptions, 
						tempPath);
				}
				else
				{
					SimplePrint(userData, projectType, projectFile, showFileSelect,
						printMode, boxType, windowHandle, dialogTitle, showPrintOptions,
						tempPath);
				}
			}
			catch (Exception ex) { throw ex; }
			finally
			{
				AutoProjectType = oldProject;
			}
		}

		#endregion

		#region SimplePrint(LlProject projectType, string projectFile, bool showFileSelect, LlPrintMode printMode, LlBoxType boxType, string dialogTitle, bool showPrintOptions)

		/// <summary>
		/// Prints using the specified parameters.
		/// </summary>
		/// <param name="projectType">List & Label project type.</param>
		/// <param name="projectFile">List & Label file name (*.lst, *.lbl, *.crd) to start with.</param>
		/// <param name="showFileSelect">Specifies whether the file selection dialog should be displayed or not.</param>
		/// <param name="printMode">Sets the print destination.</param>
		/// <param name="boxType">LlBoxType value specifying the progress dialog.</param>
		/// <param name="dialogTitle">The title for the output dialogs.</param>
		/// <param name="showPrintOptions">Specifies whether the print options dialog should be displayed or not.</param>
		protected virtual void SimplePrint(
			object userData,
			LlProject projectType,
			string projectFile,
			bool showFileSelect,
			LlPrintMode printMode,
			LlBoxType boxType,
			IntPtr windowHandle,
			string dialogTitle,
			bool showPrintOptions,
			string tempPath)
		{
			// SimplePrint runs one job: a design-mode definition pass, the job start, export
			// options and the options dialog, a record loop ended by the handlers' IsLastRecord,
			// then preview output. Labels and cards repeat LlPrint per record and copy; lists
			// print records with LlPrintFields inside pages. AutoMultiPage and DelayTableHeader
			// are read first and restored after LlPrintEnd.
			bool aborted = false;
			// Despite its name, this holds IsLastRecord from the latest handler call. Once it is
			// true, the loops stop after the current record has been printed.
			bool resetProject = false;
			int progressPercent = 0;
			// Set from the field handler's ResetProjectState. It asks for the current table to be
			// closed and a fresh project run started while more records follow.
			bool lastPage = false;
			bool isPreview = (printMode == LlPrintMode.Preview);
			string previewFile = string.Empty;
			// Save old AutoMultiPage and DelayTableHeader options.
			bool oldAutoMultiPage = m_Core.LlGetOption(LlOption.AutoMultiPage) == 1;
			bool oldDelayTableHeader = m_Core.LlGetOption(LlOption.DelayTableHeader) == 1;
			int recordCount = 0;

			DefineElementsEventArgs e;

			// Counts records handled so far. With a DataTable or DataView source in advanced auto
			// mode, progress is this count over recordCount. Example: 25 of 200 rows gives 12.5,
			// which Convert.ToInt32 rounds to 12, since ties round to even.
			int printLoopCounter = 0;

			// recordCount stays 0 for other sources, and the loops then use the handler's
			// ProgressPercent instead.
			if (IsAutoDefineMode && AdvancedDataBinding)
			{
				if (DataSource is DataTable)
				{
					recordCount = ((DataTable)DataSource).Rows.Count;
				}
				else if (DataSource is DataView)
				{
					recordCount = ((DataView)DataSource).Count;
				}
			}

			// Drops the previous preview before printing: an old PrintPreviewControl document is
			// disposed, and a ListLabelPreviewControl gets an empty file name. The new file is
			// attached only after the job ends.
			if (printMode == LlPrintMode.PreviewControl)
			{
				if (PreviewControl is PrintPreviewControl)
				{
					if (((PrintPreviewControl)PreviewControl).Document != null)
					{
						((PrintPreviewControl)PreviewControl).Document.Dispose();
					}
				}
				else
				{
					if (PreviewControl is ListLabelPreviewControl)
					{
						((ListLabelPreviewControl)PreviewControl).FileName = string.Empty;
					}
				}
			}

			// Skipped in web requests even when requested, since no dialog can be shown there.
			if (showFileSelect && !IsRunningInWebApp())
				m_Core.LlSelectFileDlgTitleEx(windowHandle, dialogTitle, projectType, ref projectFile);

			if ((projectType & (LlProject)0xf) == LlProject.Label)
				projectType = LlProject.Label;
			else if ((projectType & (LlProject)0xf) == LlProject.Card)
				projectType = LlProject.Card;
			else if ((projectType & (LlProject)0xf) == LlProject.List)
				projectType = LlProject.List;

			// The file name, possibly changed by the dialog, is stored on the core before the job
			// starts.
			m_Core.FileNamePendingPrint = projectFile;

			// Labels and cards have no table, so they skip the field pass and print by repeating
			// LlPrint per record.
			bool isLabelCard = (projectType == LlProject.Label || projectType == LlProject.Card);

			ChartFields.Clear();
			Variables.Clear();

			// Design-mode pass (second argument true) before the job starts, as in SimpleDesign.
			// In record-based auto mode it defines the first record without advancing the
			// enumerator.
			e = new DefineElementsEventArgs(userData, true, progressPercent, resetProject, false);

			if (IsAutoDefineMode)
				OnAutoDefineVariables(e);
			else
				OnDefineVariables(e);

			progressPercent = e.ProgressPercent;

			// Lists also get a design-mode field pass, starting from the progress the variable
			// pass reported.
			if (!isLabelCard)
			{
				Fields.Clear();

				e = new DefineElementsEventArgs(userData, true, progressPercent, resetProject, false);

				if (IsAutoDefineMode)
					OnAutoDefineFields(e);
				else
					OnDefineFields(e);

				progressPercent = e.ProgressPercent;
			}

			// A web request needs a project file, because the selection dialog was skipped. The
			// check runs after the definition pass.
			if (IsRunningInWebApp() && projectFile == string.Empty)
			{
				throw new LL_CfgNotFound_Exception("Make sure to set the AutoDesignerFile property to the project of your choice!");
			}

			LlBoxType viewBoxType = boxType;

			// Web requests never show a progress box.
			if (IsRunningInWebApp())
			{
				viewBoxType = LlBoxType.None;
			}

			m_Core.LlPrintWithBoxStart(
				projectType,
				projectFile,
				printMode,
				viewBoxType,
				windowHandle,
				dialogTitle);

			int orgCopies = 1;

			// Checked after the job has started: a web print needs export options or a
			// DefinePrintOptions handler to set its destination.
			if (IsRunningInWebApp() && this.ExportOptions.Count == 0 && this.DefinePrintOptions == null)
			{
				throw new LL_NoDestination_Exception("No destination error - make sure to add \"Export.File\", \"Export.Target\" and \"Export.Path\" to the ExportOptions enumeration!");
			}

			{
				// Export options are pushed for Export and both preview modes, never for direct
				// printing. DefinePrintOptions is raised afterwards in every mode.
				if (printMode == LlPrintMode.Export
					|| printMode == LlPrintMode.Preview
					|| printMode == LlPrintMode.PreviewControl)
				{
					SetExportOptions(printMode);
				}

				OnDefinePrintOptions(EventArgs.Empty);
			}

			// Labels and cards print copies by repeating LlPrint in the record loop. The core's
			// copy count is read here and, without the dialog, set to 1, so copies are not
			// multiplied.
			if (isLabelCard)
			{
				orgCopies = m_Core.LlPrintGetOption(LlPrintOption.Copies);

				if (!showPrintOptions)
				{
					m_Core.LlPrintSetOption(LlPrintOption.Copies, 1);
				}
			}

			// With the options dialog, labels and cards show the original copy count, while lists
			// set Dialog_OnlyPrinterCopies. After the dialog, StartPage goes back to 1, and
			// isPreview follows the destination chosen in the dialog unless printing to a preview
			// control.
			if (showPrintOptions && !IsRunningInWebApp())
			{
				if (isLabelCard)
				{
					m_Core.LlPrintSetOption(LlPrintOption.Copies, orgCopies);
				}
				else
				{
					m_Core.LlPrintSetOption(LlPrintOption.Dialog_OnlyPrinterCopies, 1);
				}
				m_Core.LlPrintOptionsDialog(windowHandle, dialogTitle);

				m_Core.LlPrintSetOption(LlPrintOption.StartPage, 1);

				if (printMode != LlPrintMode.PreviewControl)
				{
					isPreview = m_Core.LlPrintGetOption(LlPrintOption.Dialog_Destination) == 2;
				}

				// Try to print 1 copy only, because this is done manually in Label projects
				if (isLabelCard)
				{
					// The user's choice becomes orgCopies for the manual copy loop while the core
					// prints one. Example: 3 copies print each record three times.
					orgCopies = m_Core.LlPrintGetOption(LlPrintOption.Copies);
					m_Core.LlPrintSetOption(LlPrintOption.Copies, 1);
				}
				else if (m_Core.LlPrintGetOption(LlPrintOption.Copies_Supported) == 0)
				{
					// For lists, the copy count is set back to 1 when the copies option reads 0.
					m_Core.LlPrintSetOption(LlPrintOption.Copies, 1);
				}
			}

			// Only the driver name is used, as the progress box text.
			string PrinterDriverName = string.Empty, PrinterDriverPort = string.Empty;

			m_Core.LlPrintGetPrinterInfo(ref PrinterDriverName, ref PrinterDriverPort);

			string sPrinterBoxInfo = PrinterDriverName;

			// Both preview kinds write to tempPath. previewFile is the name used to display and
			// then delete the preview.
			if (isPreview
				|| printMode == LlPrintMode.PreviewControl
				)
			{
				previewFile = projectFile;
				m_Core.LlPreviewSetTempPath(tempPath);
			}

			if (isLabelCard)
			{
				// One iteration per record: define variables in print mode, update the box, then
				// print orgCopies times. resetProject is read after defining, so the record that
				// reports IsLastRecord is still printed before the loop ends.
				while (!resetProject)
				{
					e = new DefineElementsEventArgs(userData, false, progressPercent, resetProject, false);

					if (IsAutoDefineMode)
						OnAutoDefineVariables(e);
					else
						OnDefineVariables(e);

					printLoopCounter++;

					if (IsAutoDefineMode && AdvancedDataBinding && recordCount > 0)
						progressPercent = Convert.ToInt32(((double)(printLoopCounter) / (double)recordCount) * 100);
					else
						progressPercent = e.ProgressPercent;

					resetProject = e.IsLastRecord;

					// Clamped to 0..100 before it is shown; a handler value of 120 shows 100.
					if (progressPercent < 0) 
						progressPercent = 0;
					else if (progressPercent > 100) 
						progressPercent = 100;
	
					m_Core.LlPrintSetBoxText(sPrinterBoxInfo, progressPercent);

					// Each copy repeats LlPrint until it returns true. Copies count down from
					// orgCopies, so a count of 0 or less prints nothing for the record.
					for (int i = orgCopies; i > 0; i--)
						while (!m_Core.LlPrint())
						{}
				}
			}
			else
			{
				// Set when LlPrintFields returns -998 for a record. The inner loop breaks, the
				// outer loop calls LlPrint again without redefining variables, and the same record
				// is printed again without another field event.
				bool bRepeatRecord = false;
				// Forced on for the list loop. The values read at the start are restored after
				// LlPrintEnd.
				m_Core.LlSetOption(LlOption.AutoMultiPage, 1);
				m_Core.LlSetOption(LlOption.DelayTableHeader, 1);

				// The first clause keeps the loop alive for one more pass when the last record
				// still needs a repeat.
				while ((bRepeatRecord && resetProject != false && aborted == false)
					|| (!resetProject && aborted == false))
				{
					// Variables are defined only for a new outer pass, not for a retry after -998.
					if (!bRepeatRecord)
					{
						e = new DefineElementsEventArgs(userData, false, progressPercent, resetProject, false);

						if (IsAutoDefineMode)
							OnAutoDefineVariables(e);
						else
							OnDefineVariables(e);

						progressPercent = e.ProgressPercent;
						resetProject = e.IsLastRecord;
					}

					aborted = false;
					try
					{
						// Repeats until LlPrint returns true. A temp-file error is rethrown with
						// advice about rights on the export path.
						while (!m_Core.LlPrint())
						{}
					}
					catch (LL_CannotCreateTempFile_Exception)
					{ 
						throw new LL_CannotCreateTempFile_Exception("No sufficient rights to create a file. When printing to export, make sure you have assigned sufficient rights to Export.Path and Export.File"); 
					}

					// Same condition as the outer loop; each pass handles one record unless a
					// retry is pending.
					while ((bRepeatRecord && resetProject != false && aborted == false)
						|| (!resetProject && aborted == false))
					{
						if (!bRepeatRecord)
						{
							// lastPage from the previous record is passed in; the handler reports
							// IsLastRecord and ResetProjectState back.
							e = new DefineElementsEventArgs(userData, false, progressPercent, resetProject, lastPage);

							if (IsAutoDefineMode)
								OnAutoDefineFields(e);
							else
								OnDefineFields(e);

							printLoopCounter++;

							if (IsAutoDefineMode && AdvancedDataBinding && recordCount > 0)
								progressPercent = Convert.ToInt32(((double)(printLoopCounter) / (double)recordCount) * 100);
							else
								progressPercent = e.ProgressPercent;

							resetProject = e.IsLastRecord;
							lastPage = e.ResetProjectState;
						}

						if (progressPercent < 0) 
							progressPercent = 0;
						else if (progressPercent > 100) 
							progressPercent = 100;

						m_Core.LlPrintSetBoxText(sPrinterBoxInfo, progressPercent);

						// A -998 result sets aborted. Despite the name, this leads to a retry of
						// the record, not the end of the job.
						aborted = m_Core.LlPrintFields() == -998;

						// Chart rows are declared once per record, not on a retry. Exceptions from
						// the declaration are swallowed, so charting cannot stop the print.
						if (!bRepeatRecord)
						{
							try
							{
								if (UseChartFields)
								{
									m_Core.LlPrintDeclareChartRow(LlDeclareChartRow.ForObjects);
								}
							}
							catch { }
						}

						// Hands control to the outer loop, which calls LlPrint before the same
						// record is tried again.
						if (aborted)
						{
							bRepeatRecord = true;
							aborted = false;

							break;
						}

						bRepeatRecord = false;

						// there is more data but we have to deal with a page break
						if (lastPage && resetProject == false)
						{
							// Closes the current table, repeating while -998 is returned. It then
							// resets the project state, defines variables again and starts a new
							// run with LlPrint for the records that follow.
							while (m_Core.LlPrintFieldsEnd() == -998)
							{}

							m_Core.LlPrintResetProjectState();

							e = new DefineElementsEventArgs(userData, false, progressPercent, false, false);

							if (IsAutoDefineMode)
								OnAutoDefineVariables(e);
							else
								OnDefineVariables(e);

							while (!m_Core.LlPrint())
							{}

							lastPage = false;
						}

					}
				}

				// Closes the table after the last record, repeating while -998 is returned.
				while (m_Core.LlPrintFieldsEnd() == -998)
				{}
			}

			// Ends the job before the options are restored and before any preview is shown.
			m_Core.LlPrintEnd();

			// Restore AutoMultiPage and DelayTableHeader options.
			m_Core.LlSetOption(LlOption.AutoMultiPage, oldAutoMultiPage ? 1 : 0);
			m_Core.LlSetOption(LlOption.DelayTableHeader, oldDelayTableHeader ? 1 : 0);

			// The preview is displayed owned by windowHandle, and its files are deleted
			// afterwards.
			if (isPreview)
			{
				m_Core.LlPreviewDisplay(previewFile, tempPath, windowHandle);
				m_Core.LlPreviewDeleteFiles(previewFile, tempPath);
			}

			// The preview control gets the .ll file beside the project, or in tempPath when one is
			// set. Example: project reports\a.lst with temp path tmp gives tmp\a.ll. Each matching
			// control type gets a new document or file name.
			if (printMode == LlPrintMode.PreviewControl)
			{
				string LLFile = System.IO.Path.ChangeExtension(projectFile, ".ll");
				if (tempPath != string.Empty)
				{
					// combine temp path and file name
					string Filename = System.IO.Path.GetFileName(LLFile);
					LLFile = System.IO.Path.Combine(tempPath, Filename);
				}

				if (PreviewControl != null)
				{
					if (PreviewControl is PrintPreviewControl)
					{
						((PrintPreviewControl)PreviewControl).Document =
							new ListLabelDocument(new PreviewFile(LLFile, true));
					}

					if (PreviewControl is PrintPreviewDialog)
					{
						((PrintPreviewDialog)PreviewControl).Document =
							new ListLabelDocument(new PreviewFile(LLFile, true));
					}

					if (PreviewControl is ListLabelDocument)
					{
						((ListLabelDocument)PreviewControl).PreviewFile = new PreviewFile(LLFile, true);
					}

					if (PreviewControl is ListLabelPreviewControl)
					{
						((ListLabelPreviewControl)PreviewControl).FileName = LLFile;
					}
				}
			}
		}
		#endregion

		#region EvaluateExpression

		/// <summary>
		/// Evaluates an expression and returns the result.
		/// </summary>
		/// <param name="expression">Expression to evaluate.</param>
		/// <param name="includeFields">Specifies whether to allow field evaluation or not.</param>
		/// <returns>Evaluation result.</returns>
		/// <remarks>If expression evaluation returns an error, a LL_Exception exception will be thrown.</remarks>
		public object EvaluateExpression(string expression, bool includeFields)
		{
			// A zero handle means parsing failed, and the core's error text goes into the
			// exception. Otherwise the expression is evaluated and its handle freed before the
			// result is returned.
			int hExpr = m_Core.LlExprParse(expression, includeFields);
			if (hExpr != 0)
			{
				object result = m_Core.LlExprEvaluateVar(hExpr);
				m_Core.LlExprFree(hExpr);
			
				return result;
			}
			else
			{
				throw new LL_Expression_Exception(string.Format("Expression invalid: \"{0}\"", m_Core.LlExprError()));
			}
		}

		#endregion 

		#endregion

		#region Public Properties
		#region Bindable

		#region DesignerFunctions

		/// <summary>
		/// Entries here make UpdateLLXBase register this component with the core. The core reads
		/// them one at a time through IDesignerFunctionEnumeration.Next.
		/// </summary>
		[LlCategory(CategoryDesigner)]
		[Description("Allows to add custom designer funtions.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Editor(typeof(System.ComponentModel.Design.CollectionEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public DesignerFunctionCollection DesignerFunctions
		{
			get { return m_DesignerFunctions; }
		}

		#endregion

		#region DesignerObjects

		/// <summary>
		/// Read the same way through IDesignerObjectEnumeration.Next.
		/// </summary>
		[LlCategory(CategoryDesigner)]
		[Description("Allows to add custom designer objects.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Editor(typeof(System.ComponentModel.Design.CollectionEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public DesignerObjectCollection DesignerObjects
		{
			get { return m_DesignerObjects; }
		}

		#endregion

		#region PreviewControl

		/// <summary>
		/// Typed as object so any accepted preview type can be assigned. Only the four known types
		/// are filled after a PreviewControl print.
		/// </summary>
		[LlCategory(CategoryPrint)]
		[Description("Set the ListLabelDocument control.")]
		[Editor(typeof(PreviewControlEditor), typeof(UITypeEditor))]
		public object PreviewControl
		{
			get { return m_PreviewControl; }
			set { m_PreviewControl = value; }
		}

		#endregion

		#endregion

		#region Not Bindable (Browsable = false)

		#region Core

		[Browsable(false)]
		[Description("Access to the internal List & Label core methods.")]
		public LlCore Core
		{
			get { return m_Core; }
		}

		#endregion

		#region LicensingInfo

		[LlCategory(CategoryConfigurations)]
		[Description("Sets your personal license information. Important: Has to be set before redistribution.")]
		[DefaultValue("")]
		[Browsable(true)]
		public string LicensingInfo
		{
			// The getter returns the cache, which the Language setter also uses to restore the
			// value after reopening the job.
			get { return m_sLicensingInfo; }
			set
			{
				// Written to the core first, then cached.
				m_Core.LlSetOptionString(LlOptionString.LicensingInfo, value);
				m_sLicensingInfo = value;
			}
		}

		#endregion

		#region ProjectPassword

		[LlCategory(CategoryConfigurations)]
		[Description("Sets a password for encryption of the project files")]
		[DefaultValue("")]
		[Browsable(true)]
		public string ProjectPassword
		{
			get { return m_sProjectPassword; }
			set
			{
				// Written to the core first, then cached for the getter and for restoring after a
				// reopen.
				m_Core.LlSetOptionString(LlOptionString.ProjectPassword, value);
				m_sProjectPassword = value;
			}
		}

		#endregion

		#region Fields

		/// <summary>
		/// Filled by the definition passes and cleared before each field pass.
		/// </summary>
		[Browsable(false)]
		[Description("Access and add fields")]
		public FieldCollection Fields
		{
			get { return m_Fields; }
		}

		#endregion

		#region Variables

		[Browsable(false)]
		[Description("Access and add variables")]
		public VariableCollection Variables
		{
			get { return m_Variables; }
		}

		#endregion

		#region ListCharts

		[Browsable(false)]
		[Description("Access and add chart fields")]
		public ChartFieldCollection ChartFields
		{
			get { return m_ChartFields; }
		}

		#endregion

		#endregion

		#region Other Properties

		#region Language

		[LlCategory(CategoryDesigner)]
		[Localizable(true)]
		[DefaultValue(LlLanguage.Default)]
		[Description("Sets the language for the configuration dialogs.")]
		public LlLanguage Language
		{
			get { return m_Language; }
			// Closes and reopens the job in the new language. Options of the old job do not
			// survive the close, so each one is read through its property first and written back
			// after reopening; that restore runs only if a job was open. MaxRtfVersion is set
			// before the job opens, and then the dialog mode, debug flags and callback are applied
			// again.
			set
			{
				m_Language = value;

				// A core handle of -1 means no job is open.
				bool oldJobOpen = !(m_Core.Handle == -1);
				// store old options - such can be set independed from JobOpen/-Close
				string oldLicensInf = LicensingInfo;
				string oldProjPassword = ProjectPassword;
				bool oldHelpAvailable = HelpAvailable;
				bool oldAutoMultipage = AutoMultipage;
				bool oldSpaceOpt = SpaceOptimization;
				bool oldVarsCaseSensitive = VarsCaseSensitive;
				bool oldXlatVarNames = XlatVarNames;
				bool oldNoPrintJobSupervision = NoPrintJobSupervision;
				bool oldCreateInfo = CreateInfo;
				bool oldAddVarsToFields = AddVarsToFields;
				bool oldConvertCRLF = ConvertCRLF;
				bool oldDelayTableHeader = DelayTableHeader;
				int oldEMFResolution = EMFResolution;
				bool oldMultiTableLines = MultipleTableLines;
				LlNewExpressions oldNewExpressions = NewExpressions;
				bool oldNoNoTableCheck = NoNoTableCheck;
				bool oldNoParamCheck = NoParameterCheck;
				bool oldOfnDialogExplorer = OfnDialogExplorer;
				bool oldSortVariables = SortVariables;
				LlStorageSystem oldStorageSystem = StorageSystem;
				bool oldSupportPageBreak = SupportPageBreak;
				LlTableColoring oldTableColor = TableColoring;
				bool oldUseBarSizes = UseBarcodeSizes;
				bool oldUseHostprinter = UseHostprinter;
				bool oldInterChar = InterCharSpacing;
				bool oldIncludeDescent = IncludeFontDescent;
				bool oldUseChartFields = UseChartFields;
				bool oldEnableCallbacks = EnableCallbacks;
				LlDialog3DText oldDialog3DText = Dialog3DText;
				bool oldCompressStorage = CompressStorage;
				int oldPreviewZoom = PreviewZoom;
				LlTabStop oldTabStops = TabStops;
				LlDialogBitmapButton oldDialogButtons = DialogButtons;
				LlDialogFrame oldDialogFrame = DialogFrame;
				LlDialogMode oldDialogMode = DialogMode;
				int oldExpressionSeparator = ExpressionSeparator;
				int oldLockNextChar = LockNextChar;
				int oldPhantomSpace = PhantomSpace;
				int oldTab = Tab;
				int oldTextQuote = TextQuote;
				LlUnits oldUnit = Unit;
				Rectangle oldPreviewRectangle = PreviewRectangle;
				// --> END REMEMBER THE OPTIONS

				if (oldJobOpen)
				{
					// unroot LL internal object to prevent access violations if already disposed
					if (m_EnableCallbacks)
						m_Core.LlSetNotificationCallback(null);

					m_Core.LlJobClose();
				}

				// Set while no job is open, just before the reopen. This is the only place
				// MaxRTFVersion reaches the core.
				m_Core.LlSetOption(LlOption.MaxRtfVersion, m_MaxRTFVersion);
				// A job opened for a culture reopens for it while no language is set.
				if (m_LCID != 0 && Language == LlLanguage.Default)
					m_Core.LlJobOpenLCID(m_LCID);
				else
					m_Core.LlJobOpen((int)Language);

				if (oldJobOpen)
				{
					// Restored through the same setters, so the dialog setters each run
					// UpdateDlgboxMode again and the cached strings are written back to the core.
					LicensingInfo = oldLicensInf;
					ProjectPassword = oldProjPassword;
					HelpAvailable = oldHelpAvailable;
					AutoMultipage = oldAutoMultipage;
					SpaceOptimization = oldSpaceOpt;
					VarsCaseSensitive = oldVarsCaseSensitive;
					XlatVarNames = oldXlatVarNames;
					CreateInfo = oldCreateInfo;
					AddVarsToFields = oldAddVarsToFields;
					ConvertCRLF = oldConvertCRLF;
					DelayTableHeader = oldDelayTableHeader;
					EMFResolution = oldEMFResolution;
					MultipleTableLines = oldMultiTableLines;
					NewExpressions = oldNewExpressions;
					NoNoTableCheck = oldNoNoTableCheck;
					NoParameterCheck = oldNoParamCheck;
					OfnDialogExplorer = oldOfnDialogExplorer;
					SortVariables = oldSortVariables;
					StorageSystem = oldStorageSystem;
					SupportPageBreak = oldSupportPageBreak;
					TableColoring = oldTableColor;
					UseBarcodeSizes = oldUseBarSizes;
					UseHostprinter = oldUseHostprinter;
					InterCharSpacing = oldInterChar;
					IncludeFontDescent = oldIncludeDescent;
					UseChartFields = oldUseChartFields;
					// EnableCallbacks only stores the flag; the registration below does the actual
					// work.
					EnableCallbacks = oldEnableCallbacks;
					Dialog3DText = oldDialog3DText;
					CompressStorage = oldCompressStorage;
					PreviewZoom = oldPreviewZoom;
					TabStops = oldTabStops;
					DialogButtons = oldDialogButtons;
					DialogFrame = oldDialogFrame;
					DialogMode = oldDialogMode;
					NoPrintJobSupervision = oldNoPrintJobSupervision;
					ExpressionSeparator = oldExpressionSeparator;
					LockNextChar = oldLockNextChar;
					PhantomSpace = oldPhantomSpace;
					Tab = oldTab;
					TextQuote = oldTextQuote;
					Unit = oldUnit;
					PreviewRectangle = oldPreviewRectangle;
					// <-- END RESTORE THE OPTIONS
				}

				UpdateDlgboxMode();

				// Redefine the debug options, because it will be reset on re-initializing the language
				this.m_Core.LlSetDebug(this.m_Debug);

				// A new delegate replaces m_cb. The old one was detached before the close if a job
				// was open.
				if (m_EnableCallbacks)
				{
					m_cb = new LlCallbackHandler(this.GeneralLlCallback);
					m_Core.LlSetNotificationCallback(m_cb);
					m_Core.LlSetOption(LlOption.CallbackMask, Int32.MaxValue);
				}
			}
		}

		#endregion

		#region EnableCallbacks

		[LlCategory(CategoryConfigurations), DefaultValue(true)]
		[Description("Allows to disable the List & Label callbacks/ events for performance purposes.")]
		public bool EnableCallbacks
		{
			// Only changes the stored flag. Callbacks are registered in Init and by the Language
			// setter, and Dispose reads the flag when deciding whether to detach. Changing it
			// afterwards registers or detaches nothing by itself.
			get { return m_EnableCallbacks; }
			set { m_EnableCallbacks = value; }
		}

		#endregion

		#region Debug
		[LlCategory(CategoryConfigurations), DefaultValue(LlDebug.Disabled)]
		[Description("Sets the debug mode. You may link multiple options like \"LlDebug.Enabled | LlDebug.LogToFile\".")]
		public LlDebug Debug
		{
			get { return m_Debug; }
			set
			{
				// Written to the core and cached; the Language setter applies the cached value
				// again after reopening.
				m_Core.LlSetDebug(value);
				m_Debug = value;
			}
		}

		[LlCategory(CategoryConfigurations)]
		[Description("Sets the log file's path if log to file is enabled (Debug = LlDebug.Enabled | LlDebug.LogToFile.")]
		[Browsable(false)]
		public string DebugLogFilePath
		{
			get
			{
				// Any error while reading the option returns null.
				try
				{
					return m_Core.LlGetOptionString(LlOptionString.LogFilePath);
				}
				catch
				{
					return null;
				}
			}
			set
			{
				// A null value is stored as an empty path.
				string sLogFilePath = value != null ? value : string.Empty;
				Core.LlSetOptionString(LlOptionString.LogFilePath, sLogFilePath);
			}
		}
		#endregion

		#region Dialog3DText
		[LlCategory(CategoryDesigner)]
		[DefaultValue(LlDialog3DText.Texts_2D)]
		[Description("Determines whether button texts are displayed in 3D-style or not.")]
		public LlDialog3DText Dialog3DText
		{
			get { return m_Dialog3DText; }
			set 
			{ 
				// Each dialog-look setter stores its field and applies the combined dialog mode
				// immediately.
				m_Dialog3DText = value;
				UpdateDlgboxMode();
			}
		}
		#endregion

		#region DialogButtons

		[LlCategory(CategoryDesigner)]
		[Description("Determines whether button are displayed with bitmaps or not.")]
		[DefaultValue(LlDialogBitmapButton.Without_Bitmaps)]
		public LlDialogBitmapButton DialogButtons
		{
			get { return m_DialogButtons; }
			set 
			{ 
				m_DialogButtons = value;
				UpdateDlgboxMode();
			}
		}

		#endregion

		#region DialogFrame

		[LlCategory(CategoryDesigner)]
		[DefaultValue(LlDialogFrame.Standard)]
		[Description("Sets different frame styles for List & Label dialogs.")]
		public LlDialogFrame DialogFrame
		{
			get { return m_DialogFrame; }
			set { m_DialogFrame = value; UpdateDlgboxMode(); }
		}

		#endregion

		#region DialogMode

		[LlCategory(CategoryDesigner)]
		[DefaultValue(LlDialogMode.Office2003)]
		[Description(" Sets the dialog box style for List & Label.")]
		public LlDialogMode DialogMode
		{
			get { return m_DialogMode; }
			set { m_DialogMode = value; UpdateDlgboxMode(); }
		}

		#endregion

		#region AddVarsToFields

		[LlCategory(CategoryDesigner), DefaultValue(false)]
		[Description("If true, variables are also displayed in field select dialogs.")]
		public bool AddVarsToFields
		{
			// Boolean options are stored as 1 or 0 through Convert.ToInt32. The getters report
			// true only for exactly 1.
			get { return m_Core.LlGetOption(LlOption.AddVarsToFields) == 1; }
			set { m_Core.LlSetOption(LlOption.AddVarsToFields, Convert.ToInt32(value)); }
		}

		#endregion

		#region AutoMultipage

		[LlCategory(CategoryPrint), DefaultValue(true)]
		[Description("Page breaks are handled automatically by List & Label. The user is still informed about page breaks.")]
		public bool AutoMultipage
		{
			get { return m_Core.LlGetOption(LlOption.AutoMultiPage) == 1; }
			set { m_Core.LlSetOption(LlOption.AutoMultiPage, Convert.ToInt32(value)); }
		}

		#endregion

		#region CompressStorage

		[LlCategory(CategoryPreview), DefaultValue(true)]
		[Description("The preview files are stored in a compressed format.")]
		public bool CompressStorage
		{
			get { return m_Core.LlGetOption(LlOption.CompressStorage) == 1; }
			set { m_Core.LlSetOption(LlOption.CompressStorage, Convert.ToInt32(value)); }
		}

		#endregion

		#region ConvertCRLF

		[LlCategory(CategoryPrint), DefaultValue(false)]
		[Description("CR-LF combinations in field and variable contents are changed to LF. This setting prevents doubled line feeds.")]
		public bool ConvertCRLF
		{
			get { return m_Core.LlGetOption(LlOption.ConvertCRLF) == 1; }
			set { m_Core.LlSetOption(LlOption.ConvertCRLF, Convert.ToInt32(value)); }
		}

		#endregion

		#region CreateInfo

		[LlCategory(CategoryDesigner), DefaultValue(true)]
		[Description("If this property is set to TRUE, informations about the creation are being added to the project file. This information contains e.g. the date and List & Label DLL version info.")]
		public bool CreateInfo
		{
			get { return m_Core.LlGetOption(LlOption.SetCreationInfo) == 1; }
			set { m_Core.LlSetOption(LlOption.SetCreationInfo, Convert.ToInt32(value)); }
		}

		#endregion

		#region DelayTableHeader

		[LlCategory(CategoryDesigner), DefaultValue(true)]
		[Description("If this property is set to TRUE the header of a table will only be printed if data for the table is supplied.")]
		public bool DelayTableHeader
		{
			get { return m_Core.LlGetOption(LlOption.DelayTableHeader) == 1; }
			set { m_Core.LlSetOption(LlOption.DelayTableHeader, Convert.ToInt32(value)); }
		}

		#endregion

		#region EMFResolution

		[LlCategory(CategoryPrint), DefaultValue(0)]
		[Description("Sets the resolution for the temporary metafile, which is created " +
			"during print to preview, printer or file, to 1/n mm.")]
		public int EMFResolution
		{
			get { return m_Core.LlGetOption(LlOption.EmfResolution); }
			set { m_Core.LlSetOption(LlOption.EmfResolution, value); }
		}

		#endregion

		#region ExpressionSeparator

		[LlCategory(CategoryRepres), DefaultValue(164)]
		[Description("Sets the code of the character that is used to divide an expression in multiple lines in " +
			"the expression wizard. This value might have to be set when using List & Label in foreign languages or character sets.")]
		public int ExpressionSeparator
		{
			// Stored and read back as a raw character code, with no check of the value.
			get { return m_Core.LlGetOption(LlOption.ExpressionSeparatorRepresentationCode); }
			set { m_Core.LlSetOption(LlOption.ExpressionSeparatorRepresentationCode, value); }
		}

		#endregion

		#region HelpAvailable

		[LlCategory(CategoryDesigner), DefaultValue(true)]
		[Description("Determines whether to show help buttons or not.")]
		public bool HelpAvailable
		{
			get { return m_Core.LlGetOption(LlOption.HelpAvailable) == 1; }
			set { m_Core.LlSetOption(LlOption.HelpAvailable, Convert.ToInt32(value)); }
		}

		#endregion

		#region IncludeFontDescent

		[LlCategory(CategoryPrint), DefaultValue(false)]
		[Description("When using fonts with extreme descent the descent is added to the line height.")]
		public bool IncludeFontDescent
		{
			get { return m_Core.LlGetOption(LlOption.IncludeFontDescent) == 1; }
			set { m_Core.LlSetOption(LlOption.IncludeFontDescent, Convert.ToInt32(value)); }
		}

		#endregion

		#region InterCharSpacing

		[LlCategory(CategoryPrint), DefaultValue(false)]
		[Description("When using justified text the spacing between the individual characters can be varied. This yields a more harmonic justification.")]
		public bool InterCharSpacing
		{
			get { return m_Core.LlGetOption(LlOption.InterCharSpacing) == 1; }
			set { m_Core.LlSetOption(LlOption.InterCharSpacing, Convert.ToInt32(value)); }
		}

		#endregion

		#region LockNextChar

		[LlCategory(CategoryRepres), DefaultValue(3)]
		[Description("Character code of the character that represents a 'line break lock' in the designer. " +
		"This value might have to be set when using List & Label in foreign languages or character sets.")]
		public int LockNextChar
		{
			get { return m_Core.LlGetOption(LlOption.LockNextCharRepresentationCode); }
			set { m_Core.LlSetOption(LlOption.LockNextCharRepresentationCode, value); }
		}

		#endregion

		#region MaxRTFVersion

		[LlCategory(CategoryPrint),DefaultValue(0x300)]
		[Description("List & Label uses the Windows RTF control. As there are different versions of this control, " +
		"List & Label has to know which version to use. With this property you provide the maximum version number for " +
		"List & Label to use.\nHEX0100: Version 1.0\nHEX0200: Version 2.0\n")]
		public int MaxRTFVersion
		{
			// Returns the stored field; the value is never read back from the core.
			get { return m_MaxRTFVersion; }
			set
			{
				// Stored first, because the Language setter reads this field when it reopens the
				// job.
				m_MaxRTFVersion = value;
				// reinit dll with new option set.
				Language = Language;
			}
		}
		#endregion

		#region Unit

		[LlCategory(CategoryPrint), DefaultValue(LlUnits.Millimeter_1_10)]
		[Description("Sets the smallest length unit used by List & Label.")]
		public LlUnits Unit
		{
			// Cast directly from the option value, with no check that it names an LlUnits member.
			get { return (LlUnits)m_Core.LlGetOption(LlOption.Units); }
			set { m_Core.LlSetOption(LlOption.Units, (int)value); }
		}
		#endregion

		#region MultipleTableLines

		[LlCategory(CategoryDesigner), DefaultValue(true)]
		[Description("Determines whether tables can contain multiple line definitions or not.")]
		public bool MultipleTableLines
		{
			get { return m_Core.LlGetOption(LlOption.MultipleTableLines) == 1; }
			set { m_Core.LlSetOption(LlOption.MultipleTableLines, Convert.ToInt32(value)); }
		}

		#endregion

		#region NewExpressions

		[LlCategory(CategoryDesigner), DefaultValue(LlNewExpressions.Formula)]
		[Description("Determines what expression mode is used.")]
		public LlNewExpressions NewExpressions
		{
			get { return (LlNewExpressions)m_Core.LlGetOption(LlOption.NewExpressions); }
			set { m_Core.LlSetOption(LlOption.NewExpressions, (int)value); }
		}

		#endregion

		#region NoNoTableCheck

		[LlCategory(CategoryPrint), DefaultValue(false)]
		[Description("If a LL_PROJECT_TABLE typed project is loaded, List & Label usually checks for a table and returns " +
		"an error if there is none. If this option is set to TRUE, the check is ommited.")]
		public bool NoNoTableCheck
		{
			get { return m_Core.LlGetOption(LlOption.NoNoTableCheck) == 1; }
			set { m_Core.LlSetOption(LlOption.NoNoTableCheck, Convert.ToInt32(value)); }
		}

		#endregion

		#region NoParameterCheck

		[LlCategory(CategoryPrint), DefaultValue(false)]
		[Description("List & Label usually checks all function parameters for validity. You may switch off this check by setting " +
		"this property to TRUE. This can  provide a higher printing speed.")]
		public bool NoParameterCheck
		{
			get { return m_Core.LlGetOption(LlOption.NoParameterCheck) == 1; }
			set { m_Core.LlSetOption(LlOption.NoParameterCheck, Convert.ToInt32(value)); }
		}

		#endregion

		#region OfnDialogExplorer

		[LlCategory(CategoryDesigner), DefaultValue(true)]
		[Description("Windows 95 file dialogs (explorer style) are used.")]
		public bool OfnDialogExplorer
		{
			get { return m_Core.LlGetOption(LlOption.OpenFileDialog_Explorer) == 1; }
			set { m_Core.LlSetOption(LlOption.OpenFileDialog_Explorer, Convert.ToInt32(value)); }
		}

		#endregion

		#region PhantomSpace

		[LlCategory(CategoryRepres), DefaultValue(2)]
		[Description("This option is used to select the representation character for the 'phantom space'. " +
		"A 'phantom space' is used to mark the position in a word where a line break may occur. " +
		"This value might have to be set when using List & Label in foreign languages or character sets.")]
		public int PhantomSpace
		{
			get { return m_Core.LlGetOption(LlOption.PhantomspaceRepresentationCode); }
			set { m_Core.LlSetOption(LlOption.PhantomspaceRepresentationCode, value); }
		}

		#endregion

		#region PreviewRectangle

		[LlCategory(CategoryPreview), DefaultValue(typeof(Rectangle), "-1,-1,1,1")]
		[Description("The dimension and position of the window at the last call of the preview.")]
		public Rectangle PreviewRectangle
		{
			get
			{
				// Each edge is a separate core option, read here and written in the setter one at
				// a time.
				int PreviewRectangleLeft = m_Core.LlGetOption(LlOption.Preview_RectLeft);
				int PreviewRectangleTop = m_Core.LlGetOption(LlOption.Preview_RectTop);
				int PreviewRectangleWidth = m_Core.LlGetOption(LlOption.Preview_RectWidth);
				int PreviewRectangleHeight = m_Core.LlGetOption(LlOption.Preview_RectHeight);

				return new Rectangle(PreviewRectangleLeft, PreviewRectangleTop, PreviewRectangleWidth, PreviewRectangleHeight);
			}
			set
			{
				m_Core.LlSetOption(LlOption.Preview_RectLeft, value.Left);
				m_Core.LlSetOption(LlOption.Preview_RectTop, value.Top);
				m_Core.LlSetOption(LlOption.Preview_RectWidth, value.Width);
				m_Core.LlSetOption(LlOption.Preview_RectHeight, value.Height);
			}
		}

		#endregion

		#region PreviewZoom

		[LlCategory(CategoryPreview), DefaultValue(100)]
		[Description("Initial real data preview zoom factor in percents.")]
		public int PreviewZoom
		{
			get { return m_Core.LlGetOption(LlOption.Preview_Zoom_Percent); }
			set { m_Core.LlSetOption(LlOption.Preview_Zoom_Percent, value); }
		}

		#endregion

		#region SortVariables

		[LlCategory(CategoryDesigner), DefaultValue(true)]
		[Description("Fields and variables are ordered alphabetically in the selection dialogs.")]
		public bool SortVariables
		{
			get { return m_Core.LlGetOption(LlOption.SortVariables) == 1; }
			set { m_Core.LlSetOption(LlOption.SortVariables, Convert.ToInt32(value)); }
		}

		#endregion

		#region SpaceOptimization

		[LlCategory(CategoryDesigner), DefaultValue(true)]
		[Description("If set to TRUE, multiple blanks in text are optimized. The property affects only texts created afterwards.")]
		public bool SpaceOptimization
		{
			get { return m_Core.LlGetOption(LlOption.SpaceOptimization) == 1; }
			set { m_Core.LlSetOption(LlOption.SpaceOptimization, Convert.ToInt32(value)); }
		}

		#endregion

		#region StorageSingleFile

		[LlCategory(CategoryPreview), DefaultValue(LlStorageSystem.SingleFile)]
		[Description("Determines whether the uses the old (multiple files) or new (single file) method to store data for preview.")]
		public LlStorageSystem StorageSystem
		{
			get { return (LlStorageSystem)m_Core.LlGetOption(LlOption.StorageSystem); }
			set { m_Core.LlSetOption(LlOption.StorageSystem, (int)value); }
		}

		#endregion

		#region SupportPageBreak

		[LlCategory(CategoryDesigner), DefaultValue(true)]
		[Description("Determines whether the 'page break' check box is shown and can be checked by the user.")]
		public bool SupportPageBreak
		{
			get { return m_Core.LlGetOption(LlOption.SupportPagebreak) == 1; }
			set { m_Core.LlSetOption(LlOption.SupportPagebreak, Convert.ToInt32(value)); }
		}

		#endregion

		#region TableColoring

		[LlCategory(CategoryPrint), DefaultValue(LlTableColoring.ListLabel)]
		[Description("This property sets the table coloring mode.")]
		public LlTableColoring TableColoring
		{
			get { return (LlTableColoring)m_Core.LlGetOption(LlOption.TableColoring); }
			set { m_Core.LlSetOption(LlOption.TableColoring, (int)value); }
		}

		#endregion

		#region Tab

		[LlCategory(CategoryRepres), DefaultValue(247)]
		[Description("This property sets the char representing the tab.")]
		public int Tab
		{
			get { return m_Core.LlGetOption(LlOption.TabRepresentationCode); }
			set { m_Core.LlSetOption(LlOption.TabRepresentationCode, value); }
		}

		#endregion

		#region TabStops
		[LlCategory(CategoryDesigner)]
		[DefaultValue(LlTabStop.Delete)]
		[Description("Determines what to do with tabulators.")]
		public LlTabStop TabStops
		{
			get { return (LlTabStop)m_Core.LlGetOption(LlOption.TabStops); }
			set { m_Core.LlSetOption(LlOption.TabStops, (int)value); }
		}
		#endregion

		#region TextQuote

		[LlCategory(CategoryRepres)]
		[Description("Sets the code of the character that is used to embrace text saved in the project file. Thus this character may " +
			"not occur in the normal text." +
			"This value might have to be set when using List & Label in foreign languages or character sets.")]
		[DefaultValue(1)]
		public int TextQuote
		{
			get { return m_Core.LlGetOption(LlOption.TextquoteRepresentationCode); }
			set { m_Core.LlSetOption(LlOption.TextquoteRepresentationCode, value); }
		}
		#endregion

		#region UseBarcodeSizes
		[LlCategory(CategoryDesigner), DefaultValue(false)]
		[Description("If this Proberty is set to TRUE, the sizes of the barcode bars are printed according to the respective standard.")]
		public bool UseBarcodeSizes {
		  get { return this.m_Core.LlGetOption(LlOption.UseBarcodeSizes) == 1; }
		  set { this.m_Core.LlSetOption(LlOption.UseBarcodeSizes, Convert.ToInt32(value)); }
		}
		#endregion

		#region UseChartFields
		[LlCategory(CategoryDesigner), DefaultValue(false)]
		[Description("If this Property is set to TRUE, the data is supplied to charting objects via the Chart-API. If set to NO, chart objects and table objects are sharing the same data.")]
		public bool UseChartFields {
		  get { return this.m_Core.LlGetOption(LlOption.UseChartFields) == 1; }
		  set { this.m_Core.LlSetOption(LlOption.UseChartFields, Convert.ToInt32(value)); }
		}
		#endregion

		#region UseHostprinter
		[LlCategory(CategoryPrint), DefaultValue(false)]
		[Description("Enables the host application to offer its own printer DC and override the List & Label printing "+
			"managment in this way. If this option is set to TRUE, the Hostprinter event is triggered.")]
		public bool UseHostprinter {
		  get { return this.m_Core.LlGetOption(LlOption.UseHostprinter) == 1; }
		  set { this.m_Core.LlSetOption(LlOption.UseHostprinter, Convert.ToInt32(value)); }
		}
		#endregion

		#region VarsCaseSensitive
		[LlCategory(CategoryDesigner), DefaultValue(false)]
		[Description("If set to TRUE, variable and field names are treated case sensitive.")]
		public bool VarsCaseSensitive {
		  get { return this.m_Core.LlGetOption(LlOption.VarsCaseSensitive) == 1; }
		  set { this.m_Core.LlSetOption(LlOption.VarsCaseSensitive, Convert.ToInt32(value)); }
		}
		#endregion

		#region XlatVarNames

		[LlCategory(CategoryDesigner),DefaultValue(true)]
		[Description("Symbol-characters in variable- and fieldnames are transformed automatically to underscores \"_\".")]
		public bool XlatVarNames
		{
			get { return m_Core.LlGetOption(LlOption.XlatVarnames) == 1; }
			set { m_Core.LlSetOption(LlOption.XlatVarnames, Convert.ToInt32(value)); }
		}

		#endregion

		#region NoPrintJobSupervision

		[LlCategory(CategoryPrint), DefaultValue(false)]
		[Description("Suppress spooler supervision for print out.")]
		public bool NoPrintJobSupervision
		{
			get { return m_Core.LlGetOption(LlOption.NoPrintJobSupervision) == 1; }
			set { m_Core.LlSetOption(LlOption.NoPrintJobSupervision, Convert.ToInt32(value)); }
		}

		#endregion

		#endregion

		#region Databound mode
		#region AdvancedDataBinding
		[LlCategory(CategoryData), Browsable(false), DefaultValue(true)]
		[Description("Can be used to enable the legacy databinding mode. Compatibility option only.")]
		public bool AdvancedDataBinding
		{
			// Read by AutoDesign, AutoPrint, SimplePrint and DefineMasterRow. When false, DataSet
			// sources go down the record-based path.
			get { return m_bAdvancedDataBinding; }
			set { m_bAdvancedDataBinding = value; }
		}

		#endregion

		#region ExportOptions

		[LlCategory(CategoryData), Browsable(false)]
		[Description("Export options hashtable.")]
		public System.Collections.Hashtable ExportOptions
		{
			// Returned by reference, so callers add keys directly. SetExportOptions reads them at
			// print time.
			get { return m_ExportOptions; }
		}

		#endregion

		#endregion
		#endregion

		#region Auto-Mode
		/// <summary>
		/// Fills the master and detail rows and directly prints to the specified destination.
		/// </summary>
		private int PrintDataView(DataView view, int Level, int CurrentTableNo, string sPrintBoxInfo)
		{
			// Returns the result of the final LlPrintFieldsEnd; the caller tests it for -996 to
			// decide whether another table follows. For each row it defines the data and prints
			// the fields, starting a new page and retrying on -998. While the core answers -996,
			// it recurses into the child view named by the current relation.
			int iReturn = 0;

			if (view.Count > 0)
			{
				// Each root table gets an equal share of the progress bar. Example: with 3 root
				// tables each share is 33; i = 5 of count 10 in table 2 gives 33 +
				// Convert.ToInt32(16.5) = 33 + 16 = 49. Integer division drops remainders, so the
				// bar can end below 100.
				int percentValue = 100 / m_Core.LlPrintDbGetRootTableCount();
				int count = view.Count;
				IEnumerator enu = view.GetEnumerator();
				enu.Reset();
				int i = 0;
				while (enu.MoveNext())
				{
					DataRowView oRow = (DataRowView)enu.Current;
	
					DefineData(oRow.Row, Level);
					// Only the top level updates progress. Nested child views are passed table
					// number 0 and never reach this branch.
					if (Level == 0)
					{
						int progressPercent = percentValue * (CurrentTableNo - 1) +
							Convert.ToInt32(((double)i / (double)count) * percentValue);
						m_Core.LlPrintSetBoxText(sPrintBoxInfo, progressPercent);
					}

					// The new-line event precedes every LlPrintFields attempt, including retries
					// after a new page.
					OnAutoDefineNewLine(new AutoDefineNewLineEventArgs(false));
					iReturn = m_Core.LlPrintFields();
					// On -998: raise the new-page event, start the page with LlPrint, raise the
					// new-line event and retry the same row.
					while (iReturn == -998)
					{
						OnAutoDefineNewPage(new AutoDefineNewPageEventArgs(false));
						m_Core.LlPrint();
						OnAutoDefineNewLine(new AutoDefineNewLineEventArgs(false));
						iReturn = m_Core.LlPrintFields();
					}

					// Stops once the start page passes the last page and leaves the remaining rows
					// unprinted; LlPrintFieldsEnd still runs below.
					if (m_Core.LlPrintGetOption(LlPrintOption.StartPage) > m_Core.LlPrintGetOption(LlPrintOption.LastPage))
						break;
					
					// On -996 the core asks for a sub-table: the child rows of this row through
					// the relation the core names, filtered like the DataViewManager's view of
					// that table and sorted as the core asks. The nested call's result decides
					// whether another sub-table follows.
					while (iReturn == -996)
					{
						DataView childView = oRow.CreateChildView(m_oDataSet.Relations[m_Core.LlPrintDbGetCurrentTableRelation()]);
						if (childView == null)
							LLException.CheckReturn(-55);

						if (m_oDataViewManager != null)
						{
							childView.RowFilter = m_oDataViewManager.DataViewSettings[childView.Table.TableName].RowFilter;
						}

						string dbSortCondition = m_Core.LlPrintDbGetCurrentTableSortOrder();
						if (dbSortCondition != null && dbSortCondition.Length > 0)
						{
							childView.Sort = dbSortCondition;
						}
						iReturn = PrintDataView(childView, Level + 1, 0, sPrintBoxInfo);
					}
					i++;
					if (i > count)
					{
						break;
					}
				}
			}

			// Runs for an empty view too, so every table is closed. Its -998 loop only raises the
			// new-page event between attempts.
			iReturn = m_Core.LlPrintFieldsEnd();
			while (iReturn == -998)
			{
				OnAutoDefineNewPage(new AutoDefineNewPageEventArgs(false));
				iReturn = m_Core.LlPrintFieldsEnd();
			}

			return iReturn;
		}

		/// <summary>
		/// Top-level entry: no prefix and a fresh visited-relation set.
		/// </summary>
		private void DefineData(DataRow Row, int Level)
		{
			DefineData(Row, string.Empty, Level, 0);
		}

		private void DefineData(DataRow Row, string Prefix, int Level, int RecursionLevel)
		{
			if (RecursionLevel == 0) 
				m_VisitedRelations.Clear();

			// show only tables which are used
			if (Prefix != null && Prefix.Length > 0
					|| m_Core.LlPrintIsFieldUsed(Row.Table.TableName + "*")
					|| m_Core.LlPrintIsVariableUsed(Row.Table.TableName + "*"))
			{
				// A level-0 row becomes variables only in AsVariables mode; every other row
				// becomes fields, prefixed when reached through a relation.
				if (Level != 0 
					|| (Level == 0 && AutoMasterMode != LlAutoMasterMode.AsVariables))
				{
					if (Prefix == null || Prefix.Length == 0)
					{
						Fields.AddFromDataRow(Row, this.AutoDefineField);
					}
					else
					{
						Fields.AddFromDataRow(Row, Prefix, this.AutoDefineField);
					}
				}
				else if (Level == 0 && AutoMasterMode == LlAutoMasterMode.AsVariables)
				{
					if (Prefix == null || Prefix.Length == 0)
					{
						Variables.AddFromDataRow(Row, this.AutoDefineVariable);
					}
					else
					{
						Variables.AddFromDataRow(Row, Prefix, this.AutoDefineVariable);
					}
				}
				string Pfx, ColName;

				foreach (DataRelation DataRel in m_oDataSet.Relations)
				{

					// Walks only from child to parent. Only the first column pair of each relation
					// forms the key.
					if (Row.Table.TableName == DataRel.ChildTable.TableName)
					{
						// Added second part of condition to support two relations on the same table on same columns
						ColName = DataRel.ChildTable.TableName + "." + DataRel.ChildColumns[0].ColumnName + "@" + DataRel.ParentTable.TableName + "." + DataRel.ParentColumns[0].ColumnName;

						// A relation already followed in this top-level walk is skipped, even when
						// reached by another path, so cyclic relations end.
						if (!m_VisitedRelations.Contains(ColName))
						{
							m_VisitedRelations.Add(ColName);

							if (Prefix == null || Prefix.Length == 0)
							{
								Pfx = ColName + ":";
							}
							else if (!Prefix.EndsWith(":"))
							{
								// rekursiv definiert
								Pfx = Prefix + "." + DataRel.ChildColumns[0].ColumnName + "@" + DataRel.ParentTable.TableName + "." + DataRel.ParentColumns[0].ColumnName + ":";
							}
							else
							{
								Pfx = Prefix + DataRel.ChildTable.TableName + "." + DataRel.ChildColumns[0].ColumnName + "@" + DataRel.ParentTable.TableName + "." + DataRel.ParentColumns[0].ColumnName + ":";
							}
							// The parent row is defined only if the project uses a name under the
							// new prefix.
							if (m_Core.LlPrintIsFieldUsed(Pfx + "*") || m_Core.LlPrintIsVariableUsed(Pfx + "*"))
							{
								DataRow[] rows = Row.GetParentRows(DataRel);
								// Without a parent row, an empty schema row still declares the
								// names, with default values.
								DataRow dr = rows.Length > 0 ? rows[0] : null;
								if (dr == null)
									dr = GetSchemaRow(DataRel.ParentTable);

								DefineData(dr, Pfx, Level, RecursionLevel + 1);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// A new detached row with the table's columns and default values; it is not added to the
		/// table.
		/// </summary>
		protected DataRow GetSchemaRow(DataTable dt)
		{
			// return an empty data row
			return dt.NewRow();
		}

		/// <summary>
		/// Declares tables, sort orders and relations to the core, and defines one sample row per
		/// table so its column names become known. Without DataMember, every table is declared at
		/// level 1 along with every relation. With DataMember, only that table at level 0 (made
		/// master in AsVariables mode) and, through DefineChildTables, the tables below it. Each
		/// declaration first raises its AutoDefine* event, and Suppress skips it.
		/// </summary>
		protected virtual void PassDataStructure()
		{
			// A null table name is passed first; AutoDesign and AutoPrint pass null again after
			// their runs.
			m_Core.LlDbAddTable(null);

			// m_oDataSet comes from a DataViewManager or DataSet source; a List<T> source has been
			// converted to a DataSet by the caller before this runs.
			if (DataSource is DataViewManager)
			{
				DataViewManager oDataViewManager = (DataSource as DataViewManager);
				m_oDataSet = oDataViewManager.DataSet;
				m_oDataViewManager = oDataViewManager;
			}
			else if (DataSource is DataSet)
			{
				m_oDataSet = DataSource as DataSet;
			}

			if (DataMember == null || DataMember.Length == 0)
			{
				foreach (DataTable dt in m_oDataSet.Tables)
				{
					AutoDefineDataItemEventArgs e = new AutoDefineDataItemEventArgs(dt.TableName, dt.TableName);
					OnAutoDefineTable(e);

					if (e.Suppress == false)
					{
						m_Core.LlDbAddTable(dt.TableName);

						if (m_oDataViewManager == null)
						{
							// The first row of the default view gives the sample values. An empty
							// table falls back to a schema row, so its names are still declared.
							if (dt.DefaultView.Count > 0)
							{
								DefineData(dt.DefaultView[0].Row, 1);
							}
							else
							{
								DefineData(GetSchemaRow(dt), 1);
							}
						}
						else
						{
							// With a DataViewManager, the view built from its settings is used, so
							// its filter decides which row is the sample.
							DataView oDataView = m_oDataViewManager.CreateDataView(dt);
							if (oDataView.Count > 0)
							{
								DefineData(oDataView[0].Row, 1);
							}
							else
							{
								DefineData(GetSchemaRow(oDataView.Table), 1);
							}
						}

						// Two sort orders per column, ascending and descending, shown with the
						// dictionary's display name plus [+] or [-]. Example: column Name yields
						// "Name ASC" shown as "Name [+]". A handler can change the expression
						// through e.Name.
						foreach (DataColumn dc in dt.Columns)
						{
							AutoDefineDataItemEventArgs e1 = new AutoDefineDataItemEventArgs(dt.TableName, dc.ColumnName
								+ " ASC");
							OnAutoDefineTableSortOrder(e1);

							if (e1.Suppress == false)
							{
								m_Core.LlDbAddTableSortOrder(dt.TableName, e1.Name,
									Dictionary.Fields.GetItemDisplayName(dc.ColumnName, true) + " [+]");
							}

							AutoDefineDataItemEventArgs e2 = new AutoDefineDataItemEventArgs(dt.TableName, dc.ColumnName
								+ " DESC");
							OnAutoDefineTableSortOrder(e2);

							if (e2.Suppress == false)
							{
								m_Core.LlDbAddTableSortOrder(dt.TableName, e2.Name,
									Dictionary.Fields.GetItemDisplayName(dc.ColumnName, true) + " [-]");
							}					
						}
					}
				}

				// In this mode every relation of the DataSet is declared, child table first, then
				// parent.
				foreach (DataRelation dr in m_oDataSet.Relations)
				{
					AutoDefineDataItemEventArgs e = new AutoDefineDataItemEventArgs(string.Empty, dr.RelationName);
					OnAutoDefineTableRelation(e);

					if (e.Suppress == false)
					{
						m_Core.LlDbAddTableRelation(dr.ChildTable.TableName, dr.ParentTable.TableName, dr.RelationName);
					}
				}
			}
			else
			{
				// A DataMember that is not in the DataSet fails through LLException.CheckReturn.
				if (m_oDataSet.Tables[DataMember] == null)
					LLException.CheckReturn(-55);

				AutoDefineDataItemEventArgs e1 = new AutoDefineDataItemEventArgs(DataMember, DataMember);
				OnAutoDefineTable(e1);

				if (e1.Suppress == false)
				{
					m_Core.LlDbAddTable(DataMember);

					// Only AsVariables makes the member the master table.
					if (AutoMasterMode == LlAutoMasterMode.AsVariables)
					{
						m_Core.LlDbSetMasterTable(DataMember);
					}

					DataTable dt = m_oDataSet.Tables[DataMember];

					if (m_oDataViewManager == null)
					{
						if (dt.DefaultView.Count > 0)
						{
							DefineData(dt.DefaultView[0].Row, 0);
						}
						else
						{
							DefineData(GetSchemaRow(dt), 0);
						}
					}
					else
					{
						DataView oDataView = m_oDataViewManager.CreateDataView(dt);
						if (oDataView.Count > 0)
						{
							DefineData(oDataView[0].Row, 0);
						}
						else
						{
							DefineData(GetSchemaRow(oDataView.Table), 0);
						}
					}

					foreach (DataColumn dc in dt.Columns)
					{
						AutoDefineDataItemEventArgs e2 = new AutoDefineDataItemEventArgs(dt.TableName, dc.ColumnName 
							+ " ASC");
						OnAutoDefineTableSortOrder(e2);

						if (e2.Suppress == false)
						{
							m_Core.LlDbAddTableSortOrder(dt.TableName, e2.Name,
								Dictionary.Fields.GetItemDisplayName(dc.ColumnName, true) + " [+]");
						}

						AutoDefineDataItemEventArgs e3 = new AutoDefineDataItemEventArgs(dt.TableName, dc.ColumnName
							+ " DESC");
						OnAutoDefineTableSortOrder(e3);

						if (e3.Suppress == false)
						{
							m_Core.LlDbAddTableSortOrder(dt.TableName, e3.Name,
								Dictionary.Fields.GetItemDisplayName(dc.ColumnName, true) + " [-]");
						}
					}
				}

				// Runs even if the member table itself was suppressed, so its child tables are
				// still declared.
				DefineChildTables(m_oDataSet.Tables[DataMember]);
			}
		}

		/// <summary>
		/// Depth-first walk down ChildRelations. Each child table is declared with a sample row at
		/// level 1, its sort orders and its relation to the parent, and then its own children. If
		/// two relations from the same parent lead to one child table, only the first is used and
		/// the second relation is not declared.
		/// </summary>
		protected virtual void DefineChildTables(DataTable dt)
		{
			ArrayList arrayTables = new ArrayList();
			foreach (DataRelation dr in dt.ChildRelations)
			{
				if (!arrayTables.Contains(dr.ChildTable.TableName))
				{
					arrayTables.Add(dr.ChildTable.TableName);

					AutoDefineDataItemEventArgs e1 = new AutoDefineDataItemEventArgs(dr.ChildTable.TableName, 
						dr.ChildTable.TableName);
					OnAutoDefineTable(e1);

					if (e1.Suppress == false)
					{
						m_Core.LlDbAddTable(dr.ChildTable.TableName);

						if (m_oDataViewManager == null)
						{
							if (dr.ChildTable.DefaultView.Count > 0)
							{
								DefineData(dr.ChildTable.DefaultView[0].Row, 1);
							}
							else
							{
								DefineData(GetSchemaRow(dr.ChildTable), 1);
							}
						}
						else
						{
							DataView oDataView = m_oDataViewManager.CreateDataView(dr.ChildTable);
							if (oDataView.Count > 0)
							{
								DefineData(oDataView[0].Row, 1);
							}
							else
							{
								DefineData(GetSchemaRow(oDataView.Table), 1);
							}
						}

						foreach (DataColumn dc in dr.ChildTable.Columns)
						{
							AutoDefineDataItemEventArgs e2 = new AutoDefineDataItemEventArgs(dr.ChildTable.TableName, 
								dc.ColumnName + " ASC");
							OnAutoDefineTableSortOrder(e2);

							if (e2.Suppress == false)
							{
								m_Core.LlDbAddTableSortOrder(dr.ChildTable.TableName, e2.Name, 
									Dictionary.Fields.GetItemDisplayName(dc.ColumnName, true) + " [+]");
							}

							AutoDefineDataItemEventArgs e3 = new AutoDefineDataItemEventArgs(dr.ChildTable.TableName, 
								dc.ColumnName + " DESC");
							OnAutoDefineTableSortOrder(e3);

							if (e3.Suppress == false)
							{
								m_Core.LlDbAddTableSortOrder(dr.ChildTable.TableName, e3.Name, 
									Dictionary.Fields.GetItemDisplayName(dc.ColumnName, true) + " [-]");
							}
						}

						AutoDefineDataItemEventArgs e4 = new AutoDefineDataItemEventArgs(string.Empty, dr.RelationName);
						OnAutoDefineTableRelation(e4);

						if (e4.Suppress == false)
						{
							m_Core.LlDbAddTableRelation(dr.ChildTable.TableName, dr.ParentTable.TableName, dr.RelationName);
						}

						DefineChildTables(m_oDataSet.Tables[dr.ChildTable.TableName]);
					}
				}
			}
		}

		/// <summary>
		/// Designer start for DataSet sources. It declares the structure, lets the user pick the
		/// file, raises the new-page and new-line events in design mode so handlers can add virtual
		/// names, and then opens the designer owned by the active window.
		/// </summary>
		protected virtual void AdvancedAutoDesign(string designerTitle, LlProject projectType, string projectFile, bool showFileSelect)
		{
			if (IsRunningInWebApp())
			{
				throw new LL_NoWebDesigner_Exception("The Designer is not available in web applications. Make sure to deploy predefined projects or a Winforms application for design.");
			}

			PassDataStructure();
			string realProjectFile = projectFile;
			if (showFileSelect)
				m_Core.LlSelectFileDlgTitleEx((IntPtr)GetActiveWindow(), designerTitle, projectType, ref realProjectFile);

			OnAutoDefineNewPage(new AutoDefineNewPageEventArgs(true));
			OnAutoDefineNewLine(new AutoDefineNewLineEventArgs(true));

			m_Core.LlDefineLayout((IntPtr)GetActiveWindow(), designerTitle, projectType, realProjectFile);
		}

		/// <summary>
		/// Prints a DataSet source as a list project by walking the root tables the project asks
		/// for. In AsVariables mode it loops over the rows of the DataMember table: each master row
		/// is defined as variables, its related detail tables are printed, and the project state is
		/// reset before the next row. In the other modes every root table is printed once, in full.
		/// </summary>
		protected virtual void AdvancedAutoPrint(
			string projectFile,
			bool showFileSelect,
			LlPrintMode printMode,
			LlBoxType boxType,
			IntPtr windowHandle,
			string dialogTitle,
			bool showPrintOptions,
			string tempPath)
		{
			bool isPreview = (printMode == LlPrintMode.Preview);

			if (tempPath != null)
			{
				m_Core.LlPreviewSetTempPath(tempPath);
			}

			if (DataSource is DataViewManager)
			{
				DataViewManager oDataViewManager = (DataSource as DataViewManager);
				m_oDataSet = oDataViewManager.DataSet;
				m_oDataViewManager = oDataViewManager;
			}
			else if (DataSource is DataSet)
			{
				m_oDataSet = DataSource as DataSet;
			}

			if (printMode == LlPrintMode.PreviewControl)
			{
				if (PreviewControl is PrintPreviewControl)
				{
					if (((PrintPreviewControl)PreviewControl).Document != null)
					{
						((PrintPreviewControl)PreviewControl).Document.Dispose();
					}
				}
				else
				{
					if (PreviewControl is ListLabelPreviewControl)
					{
						((ListLabelPreviewControl)PreviewControl).FileName = string.Empty;
					}
				}
			}

			string previewFile = projectFile;

			bool isAsVariables = AutoMasterMode == LlAutoMasterMode.AsVariables;
			int rootTableCount = 0;
			DataTable masterTable = null;
			DataRowView masterRow = null;
			IEnumerator en = null;

			// The master enumerator and row count exist only when DataMember is set. AsVariables
			// mode needs them and throws further down otherwise.
			if (DataMember != null && DataMember.Length > 0)
			{
				masterTable = m_oDataSet.Tables[DataMember];
				if (m_oDataViewManager == null)
				{
					en = masterTable.DefaultView.GetEnumerator();
					rootTableCount = masterTable.Rows.Count;
				}
				else
				{
					DataView dvMaster = m_oDataViewManager.CreateDataView(masterTable);
					en = dvMaster.GetEnumerator();
					rootTableCount = dvMaster.Count;
				}
			}

			// Both the dialog and the job always use List, whatever type the caller gave.
			if (showFileSelect && !IsRunningInWebApp())
			{
				m_Core.LlSelectFileDlgTitleEx((IntPtr)GetActiveWindow(),
					dialogTitle, LlProject.List, ref previewFile);
			}

			m_Core.FileNamePendingPrint = previewFile;

			// The structure is declared after the file is chosen and before the job starts.
			PassDataStructure();
			OnAutoDefineNewPage(new AutoDefineNewPageEventArgs(true));
			OnAutoDefineNewLine(new AutoDefineNewLineEventArgs(true));

			if (IsRunningInWebApp() && projectFile == string.Empty)
			{
				throw new LL_CfgNotFound_Exception("Make sure to set the AutoDesignerFile property to the project of your choice!");
			}

			LlBoxType viewBoxType = boxType;

			if (IsRunningInWebApp())
			{
				viewBoxType = LlBoxType.None;
			}

			m_Core.LlPrintWithBoxStart(
				LlProject.List,
				previewFile,
				printMode,
				viewBoxType,
				(IntPtr)GetActiveWindow(),
				dialogTitle);

			if (IsRunningInWebApp() && this.ExportOptions.Count == 0 && this.DefinePrintOptions == null)
			{
				throw new LL_NoDestination_Exception("No destination error - make sure to add \"Export.File\", \"Export.Target\" and \"Export.Path\" to the ExportOptions enumeration!");
			}

			{
				if (printMode == LlPrintMode.Export ||
					printMode == LlPrintMode.Preview ||
					printMode == LlPrintMode.PreviewControl)
				{
					SetExportOptions(printMode);
				}

				OnDefinePrintOptions(EventArgs.Empty);
			}
			// The dialog's destination choice can turn a non-control print into a preview;
			// StartPage goes back to 1 after the dialog.
			if (showPrintOptions && !IsRunningInWebApp())
			{
				m_Core.LlPrintSetOption(LlPrintOption.Dialog_OnlyPrinterCopies, 1);
				m_Core.LlPrintOptionsDialog((IntPtr)GetActiveWindow(), dialogTitle);

				m_Core.LlPrintSetOption(LlPrintOption.StartPage, 1);
				if (printMode != LlPrintMode.PreviewControl)
				{
					isPreview
						= m_Core.LlPrintGetOption(LlPrintOption.Dialog_Destination) == 2;
				}
			}

			string PrinterDriverName = string.Empty, PrinterDriverPort = string.Empty;

			m_Core.LlPrintGetPrinterInfo(ref PrinterDriverName, ref PrinterDriverPort);
			string sPrinterBoxInfo;

			// The progress box shows the dialog title when one is given, otherwise the printer
			// driver name.
			if (dialogTitle == null || dialogTitle.Length == 0)
				sPrinterBoxInfo = PrinterDriverName;
			else
				sPrinterBoxInfo = dialogTitle;

			if (isPreview || printMode == LlPrintMode.PreviewControl)
			{
				m_Core.LlPreviewSetTempPath(tempPath);
			}
			int rootTableRow = 0;

			// The first master row is defined at level 0, so its columns become variables; the
			// detail tables then print at level 1.
			if (isAsVariables)
			{
				if (en == null)
					throw new LL_NoData_Exception("Please choose a data member when setting AutoMasterMode to AsVariables.");

				en.Reset();
				if (en.MoveNext() == false)
					throw new LL_NoData_Exception("Database contains no data or is not accessible.");

				masterRow = (DataRowView)en.Current;
				DefineData(masterRow.Row, 0);
			}
			// At level 1, PrintDataView does not update progress; the master loop below does
			// instead.
			int iLevel = isAsVariables ? 1 : 0;

			// Raises the new-page event before each LlPrint attempt until the page has started.
			OnAutoDefineNewPage(new AutoDefineNewPageEventArgs(false));
			try
			{
				while (!m_Core.LlPrint())
					OnAutoDefineNewPage(new AutoDefineNewPageEventArgs(false));
			}
			catch (LL_CannotCreateTempFile_Exception) 
			{ 
				throw new LL_CannotCreateTempFile_Exception("No sufficient rights to create a file. When printing to export, make sure you have assigned sufficient rights to Export.Path and Export.File"); 
			}

			// Runs until the start page passes the last page; without AsVariables it makes only
			// one pass.
			while (m_Core.LlPrintGetOption(LlPrintOption.StartPage)
				<= m_Core.LlPrintGetOption(LlPrintOption.LastPage))
			{
				if (m_Core.LlPrintDbGetRootTableCount() > 0)
				{
					int currTable = 0;
					int iReturn = 0;

					// Prints root tables in the order the core reports them. A final -996 from one
					// table's LlPrintFieldsEnd means another root table follows.
					do
					{
						DataTable dt = m_oDataSet.Tables[m_Core.LlPrintDbGetCurrentTable()];
						if (dt == null) 
							LLException.CheckReturn(-55);

						DataView dv;
						// In AsVariables mode, a table with a relation shows only the current
						// master row's children. A table without a relation, or any table in the
						// other modes, is printed whole.
						if (isAsVariables &&
							m_Core.LlPrintDbGetCurrentTableRelation() != string.Empty)
						{
							dv = masterRow.CreateChildView(m_oDataSet.Relations[m_Core.LlPrintDbGetCurrentTableRelation()]);
							if (dv == null)
								LLException.CheckReturn(-55);

							if (m_oDataViewManager != null)
							{
								dv.RowFilter = m_oDataViewManager.DataViewSettings[dv.Table.TableName].RowFilter;
							}
						}
						else if (m_oDataViewManager == null)
						{
							dv = dt.DefaultView;
						}
						else
						{
							dv = m_oDataViewManager.CreateDataView(dt);
						}

						string sDBSortCondition = m_Core.LlPrintDbGetCurrentTableSortOrder();
						if (sDBSortCondition != null && sDBSortCondition.Length > 0)
						{
							dv.Sort = sDBSortCondition;
						}

						currTable++;
						iReturn = PrintDataView(dv, iLevel, currTable, sPrinterBoxInfo);
					} while (iReturn == -996);
				}

				if (isAsVariables == false)
				{
					break;
				}

				// rootTableRow counts master rows done. Example: after 3 of 12 rows the box shows
				// 25 percent.
				rootTableRow++;

				bool moveNext = en.MoveNext();

				// Stops after the last master row.
				if (moveNext == false || rootTableRow > rootTableCount)
					break;

				// Update master row data
				masterRow = (DataRowView)en.Current;
				int percentDone = Convert.ToInt32((((double)rootTableRow)
					/ ((double)rootTableCount)) * 100.0);

				m_Core.LlPrintSetBoxText(sPrinterBoxInfo, percentDone);

				// Each new master row starts a fresh project run: reset the state, define
				// variables, raise the new-page event, then repeat LlPrint.
				m_Core.LlPrintResetProjectState();
				DefineData(masterRow.Row, 0);
				OnAutoDefineNewPage(new AutoDefineNewPageEventArgs(false));
				while (!m_Core.LlPrint())
					OnAutoDefineNewPage(new AutoDefineNewPageEventArgs(false));
			}
			// Ends the job before the preview is displayed or attached.
			m_Core.LlPrintEnd(0);

			if (isPreview)
			{
				m_Core.LlPreviewDisplay(previewFile, tempPath, (IntPtr)GetActiveWindow());
				m_Core.LlPreviewDeleteFiles(previewFile, tempPath);
			}

			if (printMode == LlPrintMode.PreviewControl)
			{
				// Same .ll location rule as in SimplePrint, based on previewFile, which the dialog
				// may have changed.
				string LLFile = System.IO.Path.ChangeExtension(previewFile, ".ll");
				if (tempPath != string.Empty)
				{
					// combine temp path and file name
					string Filename = System.IO.Path.GetFileName(LLFile);
					LLFile = System.IO.Path.Combine(tempPath, Filename);
				}

				if (PreviewControl != null)
				{
					if (PreviewControl is PrintPreviewControl)
					{
						((PrintPreviewControl)PreviewControl).Document =
							new ListLabelDocument(new PreviewFile(LLFile, true));
					}

					if (PreviewControl is PrintPreviewDialog)
					{
						((PrintPreviewDialog)PreviewControl).Document =
							new ListLabelDocument(new PreviewFile(LLFile, true));
					}

					if (PreviewControl is ListLabelDocument)
					{
						((ListLabelDocument)PreviewControl).PreviewFile = new PreviewFile(LLFile, true);
					}

					if (PreviewControl is ListLabelPreviewControl)
					{
						((ListLabelPreviewControl)PreviewControl).FileName = LLFile;
					}
				}
			}
		}

		/// <summary>
		/// Specifies the DataSource to use in the databound mode.
		/// </summary>
		[LlCategory(CategoryData)]
		[Description("The DataSet used for DataBinding.")]
		[AttributeProvider(typeof(IListSource))]
		[DefaultValue((string)null)]
		public object DataSource
		{
			get { return m_DataSource; }
			set
			{
				// Any non-null value switches Design and Print to the data-bound paths. AutoDesign
				// and AutoPrint replace it temporarily while they run.
				m_DataSource = value;
			}
		}

		/// <summary>
		/// Specifies the DataMember (TableName) to use in the databound mode.
		/// </summary>
		[LlCategory(CategoryData)]
		[Description("The DataMember (TableName) used for DataBinding.")]
		[DefaultValue("")]
		[Editor(typeof(DataMemberEditor), typeof(UITypeEditor))]
		public string DataMember
		{
			get { return m_DataMember; }
			set
			{
				m_DataMember = value;
			}
		}

		/// <summary>
		/// Specifies the File to use in the databound mode.
		/// </summary>
		[LlCategory(CategoryData)]
		[Description("Filename of the List & Label project file.")]
		[Editor(typeof(DesignerFileEditor), typeof(UITypeEditor))]
		[DefaultValue("")]
		public string AutoDesignerFile
		{
			get { return m_AutoDesignerFile; }
			set { m_AutoDesignerFile = value; }
		}

		/// <summary>
		/// Specifies the Printmode to use in the databound mode.
		/// </summary>
		[LlCategory(CategoryData)]
		[Description("Sets the print destination for the databound mode.")]
		[DefaultValue(LlPrintMode.Preview)]
		public LlPrintMode AutoDestination
		{
			get { return m_AutoDestination; }
			set { m_AutoDestination = value; }
		}

		/// <summary>
		/// Specifies the DialogTitle to use in the databound mode.
		/// </summary>
		[LlCategory(CategoryData)]
		[Description("Sets the title for the printoptions dialog in databound mode.")]
		[DefaultValue("")]
		public string AutoDialogTitle
		{
			get { return m_AutoDialogTitle; }
			set { m_AutoDialogTitle = value; }
		}

		/// <summary>
		/// Specifies the Boxtype to use in the databound mode.
		/// </summary>
		[LlCategory(CategoryData)]
		[Description("Sets the progress box type for the databound mode.")]
		[DefaultValue(LlBoxType.StandardAbort)]
		public LlBoxType AutoBoxType
		{
			get { return m_AutoBoxType; }
			set { m_AutoBoxType = value; }
		}

		/// <summary>
		/// Specifies the master/detail mode to use in the databound mode.
		/// </summary>
		[LlCategory(CategoryData), DefaultValue(LlAutoMasterMode.AsFields)]
		[Description("Sets the \"mode\" for the Master/Detail - print.")]
		public LlAutoMasterMode AutoMasterMode
		{
			get { return m_AutoMasterMode; }
			set { m_AutoMasterMode = value; }
		}

		/// <summary>
		/// Specifies the project type to use in the databound mode.
		/// </summary>
		[LlCategory(CategoryData)]
		[Description("List & Label project type, for the databound mode.")]
		[DefaultValue(LlProject.List)]
		public LlProject AutoProjectType
		{
			get { return m_AutoProjectType; }
			set
			{
				// FileAlsoNew in the value turns AutoFileAlsoNew on but never off. The stored
				// value is then reduced to its base type, so flags are not kept. Example: List |
				// FileAlsoNew stores List and sets AutoFileAlsoNew.
				m_AutoProjectType = value;

				if ((m_AutoProjectType & LlProject.FileAlsoNew) == LlProject.FileAlsoNew)
					AutoFileAlsoNew = true;

				if ((m_AutoProjectType & (LlProject)0xf) == LlProject.Label)
					m_AutoProjectType = LlProject.Label;
				else if ((m_AutoProjectType & (LlProject)0xf) == LlProject.Card)
					m_AutoProjectType = LlProject.Card;
				else if ((m_AutoProjectType & (LlProject)0xf) == LlProject.List)
					m_AutoProjectType = LlProject.List;
			}
		}

		/// <summary>
		/// Specifies whether a new project file may be created in the databound mode.
		/// </summary>
		[LlCategory(CategoryData), DefaultValue(true)]
		[Description("Determines if it is allowed to create a new project file in databound mode.")]
		public bool AutoFileAlsoNew
		{
			get { return m_AutoFileAlsoNew; }
			set { m_AutoFileAlsoNew = value; }
		}

		/// <summary>
		/// Specifies whether the print options dialog is shown in the databound mode.
		/// </summary>
		[LlCategory(CategoryData), DefaultValue(true)]
		[Description("Determines if the the print-options dialog should be displayed in databound mode.")]
		public bool AutoShowPrintOptions
		{
			get { return m_AutoShowPrintOptions; }
			set { m_AutoShowPrintOptions = value; }
		}

		/// <summary>
		/// Specifies whether the file selection dialog is shown in the databound mode.
		/// </summary>
		[LlCategory(CategoryData), DefaultValue(true)]
		[Description("Determines if a file selection dialog should be displayed in databound mode.")]
		public bool AutoShowSelectFile
		{
			get { return m_AutoShowSelectFile; }
			set { m_AutoShowSelectFile = value; }
		}

		/// <summary>
		/// The project file last used in the designer by this application.
		/// </summary>
		[Browsable(false)]
		public string LastDesignerFile
		{
			get
			{
				// Reads the LastFile value under a current-user subkey named after this process. A
				// missing key or value gives an empty string.
				string sKey = string.Format("Software\\evrilix\\CMBTLL\\{0}", System.Diagnostics.Process.GetCurrentProcess().ProcessName);
				using (RegistryKey key = Registry.CurrentUser.OpenSubKey(sKey))
					return (key == null) ? string.Empty : Convert.ToString(key.GetValue("LastFile"));
			}
		}

		/// <summary>
		/// Events for Field/Variable definition in the databound mode.
		/// </summary>
		[LlCategory(CategoryData)]
		[Description("This event will be called when a field is declared to List & Label the databound mode. The parameters are supplied By Reference so that they could be modified.")]
		public event AutoDefineElementHandler AutoDefineField;
		[LlCategory(CategoryData)]
		[Description("This event will be called when a variable is declared to List & Label the databound mode. The parameters are supplied By Reference so that they could be modified.")]
		public event AutoDefineElementHandler AutoDefineVariable;

		/// <summary>
		/// Events for table, relation and sortorder definition in the databound mode.
		/// </summary>
		[LlCategory(CategoryData)]
		[Description("Will be called when a sort order is declared in the databound mode. Useful to suppress the table or give it an alternative name.")]
		public event AutoDefineDataItemHandler AutoDefineTable;

		[LlCategory(CategoryData)]
		[Description("Will be called when a sort order is declared in the databound mode. Useful to suppress the sort order or give it an alternative name.")]
		public event AutoDefineDataItemHandler AutoDefineTableSortOrder;
		[LlCategory(CategoryData)]
		[Description("Will be called when a data relation is declared in the databound mode. Useful to suppress the relation or give it an alternative name.")]
		public event AutoDefineDataItemHandler AutoDefineTableRelation;

		/// <summary>
		/// Will be called before a new table line is created in databound mode. Contains no data yet.
		/// </summary>
		[LlCategory(CategoryData)]
		[Description("Will be called when a new table line is about to begin in the databound mode. Useful to define additional fields that could even be virtual (not from the database).")]
		public event AutoDefineNewLineHandler AutoDefineNewLine;
		/// <summary>
		/// Will be called before a new page in created in databound mode. Contains no data yet.
		/// </summary>
		[LlCategory(CategoryData)]
		[Description("Will be called when a new page is about to begin in the databound mode. Useful to define additional variables that could even be virtual (not from the database).")]
		public event AutoDefineNewPageHandler AutoDefineNewPage;
		#endregion

		#region Public Methods

		#region void SetDataBinding(DataSet dataSet, string dataMember)

		/// <summary>
		/// Sets the databinding before calling List & Label methods
		/// </summary>
		/// <param name="dataSource">The data source to use, i.e. DataSet, DataView</param>
		/// <param name="dataMember">The name of a Table in the source</param>
		public virtual void SetDataBinding(object dataSource, string dataMember)
		{
			// Only stores both values; nothing reads them until Design or Print runs.
			this.DataSource = dataSource;
			this.DataMember = dataMember;
		}

		#endregion
		#region UpdateDataBinding
		protected virtual void DefineBoundData()
		{
			// Defines variables and fields from the first master record outside design mode.
			// Because DesignMode is false inside this branch, InitDataBinding throws here if the
			// source has no data.
			if (!DesignMode && DataMember != null && DataMember.Length > 0 && DataSource != null)
			{
				int progressPercent = 0;
				bool isLastRecord = false;

				InitDataBinding(DesignMode);

				ChartFields.Clear();
				Variables.Clear();

				DefineElementsEventArgs e = new DefineElementsEventArgs(progressPercent, true, progressPercent,
					isLastRecord, false);

				OnAutoDefineVariables(e);

				Fields.Clear();

				e = new DefineElementsEventArgs(progressPercent, true, progressPercent, isLastRecord, false);

				OnAutoDefineFields(e);
			}
		}
		#endregion

		#region AutoDesign
		/// <summary>
		/// Picks a data-bound design path. DataSet-style sources for list projects with a master
		/// mode go to AdvancedAutoDesign; a List&lt;T&gt; is converted to a DataSet and goes there
		/// too; anything else uses record-based definition through SimpleDesign. A BindingSource is
		/// replaced by its own DataSource and DataMember for the run and restored in finally.
		/// </summary>
		protected virtual void AutoDesign(string designerTitle, LlProject projectType, string projectFile, bool showFileSelect)
		{
			// Clear the collections.
			Fields.Clear();
			Variables.Clear();

			object source = null;
			string member = null;

			try
			{
				// Exact type match: a class derived from BindingSource is not unwrapped.
				if (DataSource.GetType().Equals(typeof(BindingSource)))
				{
					source = DataSource;
					member = DataMember;

					DataMember = ((BindingSource)DataSource).DataMember;
					DataSource = ((BindingSource)DataSource).DataSource;
				}

				if (AdvancedDataBinding && (DataSource is DataSet || DataSource is DataViewManager)
					&& VerifyProjectType(projectType, LlProject.List) && AutoMasterMode != LlAutoMasterMode.None)
				{
					AdvancedAutoDesign(designerTitle, projectType, projectFile, showFileSelect);
					m_Core.LlDbAddTable(null);
				}
				else
				{
					// Matches only a closed List<T>; its element type and DataMember shape the
					// converted DataSet. This branch runs for any project type and master mode.
					if (AdvancedDataBinding && DataSource.GetType().IsGenericType
						&& DataSource.GetType().GetGenericTypeDefinition().Equals(typeof(List<>)))
					{
						// List or BindingList.
						GenericListHelper genericListHelper = new GenericListHelper();
						// Save original DataSource.
						object originalDataSource = DataSource;
						DataSet ds = genericListHelper.ReturnDatasetFromEnumInterface((IEnumerable)DataSource,
							DataSource.GetType().GetGenericArguments()[0], DataMember);
						// Replace DataSource with DataSet.
						DataSource = ds;
						AdvancedAutoDesign(designerTitle, projectType, projectFile, showFileSelect);
						m_Core.LlDbAddTable(null);
						// Restore original DataSource.
						DataSource = originalDataSource;
					}
					else
					{
						// IsAutoDefineMode makes SimpleDesign's passes use the OnAutoDefine*
						// methods. Design mode lets an empty source pass InitDataBinding.
						IsAutoDefineMode = true;
						InitDataBinding(true);
						SimpleDesign(null, (IntPtr)GetActiveWindow(),
							designerTitle, projectType, projectFile, showFileSelect);
					}
				}
			}
			finally
			{
				// Restore original DataSource if it was replaced by the BindingSource's source.
				if (member != null && source != null)
				{
					// Restore original DataSource.
					DataSource = source;
					DataMember = member;
				}
				// Cleared even when the run throws.
				IsAutoDefineMode = false;
			}
		}
		#endregion

		#region AutoPrint
		/// <summary>
		/// Print counterpart of AutoDesign, with the same three paths and the same BindingSource
		/// handling. IsAutoDefineMode is set before any path runs and cleared in finally.
		/// </summary>
		protected virtual void AutoPrint(
			LlProject projectType,
			string projectFile,
			bool showFileSelect,
			LlPrintMode printMode,
			LlBoxType boxType,
			IntPtr windowHandle,
			string dialogTitle,
			bool showPrintOptions,
			string tempPath)
		{
			// Backup original DataSource and DataMember if it is replaced by the BindingSource's source.
			object source = null;
			string member = null;

			IsAutoDefineMode = true;
			try
			{
				if (DataSource.GetType().Equals(typeof(BindingSource)))
				{
					source = DataSource;
					member = DataMember;

					DataMember = ((BindingSource)DataSource).DataMember;
					DataSource = ((BindingSource)DataSource).DataSource;
				}

				if (AdvancedDataBinding && (DataSource is DataSet || DataSource is DataViewManager)
					&& VerifyProjectType(projectType, LlProject.List) && AutoMasterMode != LlAutoMasterMode.None)
				{
					AdvancedAutoPrint(projectFile, showFileSelect, printMode, boxType,
						windowHandle, dialogTitle, showPrintOptions, 
						tempPath);
					m_Core.LlDbAddTable(null);
				}
				else
				{
					if (AdvancedDataBinding && DataSource.GetType().IsGenericType
						&& DataSource.GetType().GetGenericTypeDefinition().Equals(typeof(List<>)))
					{
						// List or BindingList.
						GenericListHelper genericListHelper = new GenericListHelper();
						// Save original DataSource.
						object originalDataSource = DataSource;
						DataSet ds = genericListHelper.ReturnDatasetFromEnumInterface((IEnumerable)DataSource,
							DataSource.GetType().GetGenericArguments()[0], DataMember);
						// Replace DataSource with DataSet.
						DataSource = ds;
						AdvancedAutoPrint(projectFile, showFileSelect, printMode, boxType,
							windowHandle, dialogTitle, showPrintOptions, 
							tempPath);
						m_Core.LlDbAddTable(null);
						// Restore original DataSource.
						DataSource = originalDataSource;
					}
					else
					{
						// Throws if the source has no first record. On this path SimplePrint
						// receives a null dialog title.
						InitDataBinding(false);
						SimplePrint(null, projectType, projectFile, showFileSelect, printMode, boxType,
							windowHandle, null, showPrintOptions,
							tempPath);
					}
				}
			}
			finally
			{
				// Restore original DataSource if it was replaced by the BindingSource's source.
				if (member != null && source != null)
				{
					// Restore original DataSource.
					DataSource = source;
					DataMember = member;
				}
				IsAutoDefineMode = false;
			}
		}
		#endregion
		#region DefineSchemaElement

		/// <summary>
		/// Defines a a Field or Variable and assigns "most suitable" value.
		/// </summary>
		/// <param name="name">Field/Variable name</param>
		/// <param name="dataType">Datatype of the Field/Variable</param>
		/// <param name="asFields">Specifies whether to define the Field as Field or Variable.</param>
		public void DefineSchemaElement(string name, System.Type dataType, bool asFields)
		{
			// Chooses a typed placeholder, so the element gets a matching type: the current time
			// for DateTime, false for bool, 0 for the listed numeric types and an empty string for
			// anything else. Example: typeof(decimal) adds the int 0, and typeof(byte) adds an
			// empty string.
			object value;

			if (dataType == typeof(DateTime))
				value = DateTime.Now;
			else if (dataType == typeof(bool))
				value = false;
			else if (dataType == typeof(System.Int16) || dataType == typeof(System.Int32)
				|| dataType == typeof(System.Int64) || dataType == typeof(System.Single)
				|| dataType == typeof(System.Double) || dataType == typeof(System.Decimal))
				value = 0;
			else
				value = "";

			if (asFields)
				Fields.Add(name, value);
			else
				Variables.Add(name, value);
		}
		#endregion

		#region InitDataBinding
		/// <summary>
		/// Creates the master source for the current DataSource and DataMember and moves its
		/// enumerator to the first record, which the OnAutoDefine* methods then read as current. An
		/// empty source is accepted only in design mode.
		/// </summary>
		private void InitDataBinding(bool isDesignMode)
		{
			// create a data source
			m_MasterSource = new LlDataSource(DataSource, DataMember);
			m_MasterSourceEnumerator = (LlDataSourceEnumerator)m_MasterSource.GetEnumerator();
			bool dataFound = m_MasterSourceEnumerator.MoveNext();
			if (!dataFound && !isDesignMode)
				throw new LL_NoData_Exception("Database contains no data or is not accessible.");
		}
		#endregion

		#region AutoDefine methods
		#region OnAutoDefineVariables
		/// <summary>
		/// Variable pass of record-based auto mode, used by SimpleDesign, SimplePrint and
		/// DefineBoundData in place of DefineVariables. It raises the new-page event, then defines
		/// the current master record as variables for labels and cards, and for lists in
		/// AsVariables mode.
		/// </summary>
		private void OnAutoDefineVariables(DefineElementsEventArgs e)
		{
			OnAutoDefineNewPage(new AutoDefineNewPageEventArgs(e.IsDesignMode));

			// label & card projects always use master layout and master source
			if (AutoProjectType == LlProject.Label || AutoProjectType == LlProject.Card)
			{
				DefineMasterRow(e.IsDesignMode, false, e.ProgressPercent);
				// In print mode the enumerator moves on after defining, so IsLastRecord is true
				// when the record just defined was the last. The design pass does not advance, so
				// the first record is defined twice: once in that pass and once in the first loop
				// iteration.
				if (!e.IsDesignMode)
				{
					e.IsLastRecord = !m_MasterSourceEnumerator.MoveNext();
				}
				return;
			}

			// list projects always define the master row, variable definitions are
			// handled as fields because they come from the first fieldset
			if (AutoMasterMode == LlAutoMasterMode.AsVariables)
			{
				DefineMasterRow(e.IsDesignMode, false, e.ProgressPercent);
			}
		}
		#endregion

		#region OnAutoDefineFields
		/// <summary>
		/// Field pass of record-based auto mode. Non-DataSet sources and mode None define the
		/// current master record as fields; AsFields adds its detail rows. AsVariables defines the
		/// detail rows and, when printing, moves to the next master record and prints it itself. In
		/// AsFields and None mode the master enumerator advances after defining, which sets
		/// IsLastRecord.
		/// </summary>
		private void OnAutoDefineFields(DefineElementsEventArgs e)
		{
			OnAutoDefineNewLine(new AutoDefineNewLineEventArgs(e.IsDesignMode));

			if (!(DataSource is DataSet))
			{
				// no master-detail mode, each database row is loaded into a new field
				DefineMasterRow(e.IsDesignMode, true, e.ProgressPercent);
			}
			else
			{
				switch (AutoMasterMode)
				{
					case LlAutoMasterMode.None:
						// no master-detail mode, each database row is loaded into a new field
						DefineMasterRow(e.IsDesignMode, true, e.ProgressPercent);
						break;
					case LlAutoMasterMode.AsFields:
						// load each field of the master row into a new field, then load each
						// row of the detail source
						DefineMasterRow(e.IsDesignMode, true, e.ProgressPercent);
						DefineDetailRows(e.IsDesignMode, true, e.ProgressPercent);
						break;

					case LlAutoMasterMode.AsVariables:
						// load each row of the detail source into a field, headers are printed
						// if first row is defined
						DefineDetailRows(e.IsDesignMode, true, e.ProgressPercent);

						if (!e.IsDesignMode)
						{
							// When another master record exists, the pending detail line is
							// printed with new-page retries, the table is closed, and the project
							// state is reset. The next master is defined as variables and its page
							// started, then this method recurses for its details, adding one
							// recursion level per master record. The inner IsLastRecord is passed
							// up.
							bool hasMoreMaster = m_MasterSourceEnumerator.MoveNext();
							if (hasMoreMaster)
							{
								while (m_Core.LlPrintFields() == -998)
								{
									OnAutoDefineNewPage(new AutoDefineNewPageEventArgs(e.IsDesignMode));
									m_Core.LlPrint();
								}
								while (m_Core.LlPrintFieldsEnd() == -998)
								{
									// new page while there is more
									OnAutoDefineNewPage(new AutoDefineNewPageEventArgs(e.IsDesignMode));
								}
								m_Core.LlPrintResetProjectState();

								OnAutoDefineNewPage(new AutoDefineNewPageEventArgs(e.IsDesignMode));
								OnAutoDefineVariables(new DefineElementsEventArgs(e.UserData, e.IsDesignMode, 
									e.ProgressPercent, e.IsDesignMode, false));
								while (!m_Core.LlPrint())
									OnAutoDefineNewPage(new AutoDefineNewPageEventArgs(e.IsDesignMode));

								DefineElementsEventArgs e1 = new DefineElementsEventArgs(e.UserData, e.IsDesignMode, e.ProgressPercent, e.IsDesignMode, false);
								OnAutoDefineFields(e1);

								e.IsLastRecord = e1.IsLastRecord;
							}
							else
							{
								e.IsLastRecord = !hasMoreMaster;
							}
						}
						break;
				}
			}
			if (!e.IsDesignMode)
			{
				if (AutoMasterMode == LlAutoMasterMode.AsFields || AutoMasterMode == LlAutoMasterMode.None)
				{
					e.IsLastRecord = !m_MasterSourceEnumerator.MoveNext();
				}
			}
		}
		#endregion

		#region DefineMasterRow
		/// <summary>
		/// With AdvancedDataBinding and a current DataRow, the row is added through AddFromDataRow
		/// with its table name: as fields for list projects asked for fields, otherwise as
		/// variables. Without a row, the current record and each of its parent records go through
		/// DefineRecord.
		/// </summary>
		private void DefineMasterRow(bool isDesignMode, bool asFields, int progressPercent)
		{
			DataRow row = AdvancedDataBinding ? m_MasterSourceEnumerator.GetCurrentRow(isDesignMode) : null;

			if (row != null)
			{
				if (asFields && AutoProjectType == LlProject.List)
				{
					// table name
					Fields.AddFromDataRow(row, row.Table.TableName, AutoDefineField);
				}
				else
				{
					Variables.AddFromDataRow(row, row.Table.TableName, AutoDefineVariable);
				}
			}
			else
			{
				LlDataRecord masterRecord = (LlDataRecord)m_MasterSourceEnumerator.Current;
				DefineRecord(isDesignMode, asFields, masterRecord, progressPercent);

				// parent rows available ?
				LlDataSource parentRows = masterRecord.GetParentRows();
				if (parentRows != null)
				{
					foreach (LlDataRecord record in parentRows)
					{
						DefineRecord(isDesignMode, asFields, record, progressPercent);
					}
				}
			}
		}
		#endregion

		#region DefineDetailRows
		/// <summary>
		/// Handles one level of detail records in two passes. The first defines every record and
		/// notes whether any has child rows. The second recurses into each record's children,
		/// defines the record again and, when printing, prints it with new-page retries if another
		/// record follows and no record of this level had children. The level's last record is left
		/// defined but unprinted, for the caller's LlPrintFields.
		/// </summary>
		private void RecursivelyDefineDetailRows(bool isDesignMode, bool asFields, int progressPercent,
			LlDataSource DetailSource)
		{
			// Starts true and turns false as soon as any record has a non-empty child source.
			bool LastRecord = true;

			if (DetailSource != null)
			{
				// Define data in field/variables
				LlDataSourceEnumerator enumerator = (LlDataSourceEnumerator)DetailSource.GetEnumerator();
				bool data = enumerator.MoveNext();

				while (data)
				{
					DefineRecord(isDesignMode, true, (LlDataRecord)enumerator.Current, progressPercent);
					LlDataRecord r = (LlDataRecord)enumerator.Current;
					LlDataSource c = r.GetChildRows();
					if (c != null && c.GetEnumerator().MoveNext())
						LastRecord = false;
					data = enumerator.MoveNext();
				}

				// Print
				enumerator = (LlDataSourceEnumerator)DetailSource.GetEnumerator();
				data = enumerator.MoveNext();
				while (data)
				{
					// if there are child records, recursively define & print them
					LlDataRecord r = (LlDataRecord)enumerator.Current;
					LlDataSource c = r.GetChildRows();
					if (c != null)
					{
						RecursivelyDefineDetailRows(isDesignMode, asFields, progressPercent, c);
					}

					// print parent record
					DefineRecord(isDesignMode, true, (LlDataRecord)enumerator.Current, progressPercent);
					data = enumerator.MoveNext();
					if (!isDesignMode)
					{
						if (data)
						{
							if (LastRecord)
							{	
								while (m_Core.LlPrintFields() == -998)
								{
									OnAutoDefineNewPage(new AutoDefineNewPageEventArgs(isDesignMode));
									m_Core.LlPrint();
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Starts the detail walk at the current master record's child rows; a null child source
		/// defines nothing.
		/// </summary>
		private void DefineDetailRows(bool isDesignMode, bool asFields, int progressPercent)
		{
			LlDataRecord masterRecord = (LlDataRecord)m_MasterSourceEnumerator.Current;

			// if there are child records, define & print them
			LlDataSource detailSource = masterRecord.GetChildRows();

			RecursivelyDefineDetailRows(isDesignMode, asFields, progressPercent, detailSource);
		}
		#endregion

		#region DefineRecord
		/// <summary>
		/// Adds each item of the record under the record's prefix, as a field or as a variable.
		/// With a handler attached, its possibly renamed Name and changed Value are used, and
		/// Suppress skips the item. Fields also get LL.TableName, set to the prefix without dots,
		/// rewritten for each item; for example, prefix "Orders." gives "Orders". Variables never
		/// get it.
		/// </summary>
		private void DefineRecord(bool isDesignMode, bool asFields, LlDataRecord record, int progressPercent)
		{
			foreach (LlDataItem item in record)
			{
				if (asFields)
				{
					if (this.AutoDefineField != null)
					{
						AutoDefineElementEventArgs e = new AutoDefineElementEventArgs(isDesignMode, item.Name, item.Value, 0);
						OnAutoDefineField(e);
						if (!e.Suppress)
						{
							Fields.Add(record.Prefix + e.Name, e.Value);
							progressPercent = e.ProgressPercent;
						}

					}
					else
					{
						Fields.Add(record.Prefix + item.Name, item.Value);
					}

					string tableName = record.Prefix.Replace(".", string.Empty);
					Fields.Add("LL.TableName", tableName);

				}
				else
				{
					if (this.AutoDefineVariable != null)
					{
						AutoDefineElementEventArgs e = new AutoDefineElementEventArgs(isDesignMode, item.Name, item.Value, 0);
						OnAutoDefineVariable(e);
						if (!e.Suppress)
						{
							Variables.Add(record.Prefix + e.Name, e.Value);
							progressPercent = e.ProgressPercent;
						}
					}
					else
					{
						Variables.Add(record.Prefix + item.Name, item.Value);
					}
				}
			}
		}
		#endregion
		#endregion
		#endregion

		/// <summary>
		/// Only Next is implemented; Clone, Skip and Reset throw NotSupportedException.
		/// </summary>
		IDesignerFunctionEnumeration IDesignerFunctionEnumeration.Clone()
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Returns one function per call, whatever size asks for, with count 1. At the end it
		/// returns null and 0 and drops the enumerator, so the following call starts again from the
		/// first entry.
		/// </summary>
		void IDesignerFunctionEnumeration.Next(int size, out object functions, out int count)
		{
			if (m_DesignerFunctionEnumerator == null)
			{
				m_DesignerFunctionEnumerator = DesignerFunctions.GetEnumerator();
			}

			if (m_DesignerFunctionEnumerator.MoveNext())
			{
				functions = m_DesignerFunctionEnumerator.Current;
				count = 1;
			}
			else
			{
				functions = null;
				count = 0;
				m_DesignerFunctionEnumerator = null;
			}
		}

		void IDesignerFunctionEnumeration.Skip(int value)
		{
			throw new NotSupportedException();
		}

		void IDesignerFunctionEnumeration.Reset()
		{
			throw new NotSupportedException();
		}

		IDesignerObjectEnumeration IDesignerObjectEnumeration.Clone()
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Same one-per-call scheme as the function enumeration, over DesignerObjects.
		/// </summary>
		void IDesignerObjectEnumeration.Next(int size, out object objects, out int count)
		{
			if (m_DesignerObjectEnumerator == null)
			{
				m_DesignerObjectEnumerator = DesignerObjects.GetEnumerator();
			}

			if (m_DesignerObjectEnumerator.MoveNext())
			{
				objects = m_DesignerObjectEnumerator.Current;
				count = 1;
			}
			else
			{
				objects = null;
				count = 0;
				m_DesignerObjectEnumerator = null;
			}
		}

		void IDesignerObjectEnumeration.Skip(int value)
		{
			throw new NotSupportedException();
		}

		void IDesignerObjectEnumeration.Reset()
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Cursors kept between Next calls; null means the next call starts a fresh enumeration.
		/// </summary>
		DesignerFunctionCollection.DesignerFunctionEnumerator m_DesignerFunctionEnumerator;
		DesignerObjectCollection.DesignerObjectEnumerator m_DesignerObjectEnumerator;
	}
}
