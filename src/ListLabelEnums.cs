/*
 * The enumerations of the component. Their values are the project's own and equal to the engine
 * stand-in's header, stubs/engine/ll12engine.h.
 */
using System;

namespace evrilix.ListLabel12
{
	/// <summary>
	/// Project types; the low four bits hold the type, the others are flags.
	/// </summary>
	[Flags]
	public enum LlProject
	{
		Label = 1,
		List = 2,
		Card = 3,
		NoNameInTitle = 0x4000,
		FileAlsoNew = 0x8000
	}

	/// <summary>
	/// Print destinations.
	/// </summary>
	public enum LlPrintMode
	{
		Export = 0,
		Preview = 1,
		PreviewControl = 2
	}

	/// <summary>
	/// Progress box types.
	/// </summary>
	public enum LlBoxType
	{
		None = 0,
		Normalwait = 1,
		StandardAbort = 2
	}

	/// <summary>
	/// Master/detail modes of the databound mode.
	/// </summary>
	public enum LlAutoMasterMode
	{
		None = 0,
		AsFields = 1,
		AsVariables = 2,
		AutoDetectStacked = 3
	}

	/// <summary>
	/// Languages of the engine's dialogs.
	/// </summary>
	public enum LlLanguage
	{
		Default = -1,
		German = 0,
		English = 1
	}

	/// <summary>
	/// Button texts in 2D or 3D style.
	/// </summary>
	public enum LlDialog3DText
	{
		Texts_2D = 0,
		Texts_3D = 0x100
	}

	/// <summary>
	/// Frame styles of the dialogs.
	/// </summary>
	public enum LlDialogFrame
	{
		Standard = 0
	}

	/// <summary>
	/// Buttons with or without bitmaps.
	/// </summary>
	public enum LlDialogBitmapButton
	{
		Without_Bitmaps = 0,
		With_Bitmaps = 0x200
	}

	/// <summary>
	/// Dialog styles; the plain styles are passed on as the dialog box mode.
	/// </summary>
	public enum LlDialogMode
	{
		Standard = 0,
		Office2003 = 0x10000,
		Office2007 = 0x20000
	}

	/// <summary>
	/// Debug modes.
	/// </summary>
	[Flags]
	public enum LlDebug
	{
		Disabled = 0,
		Enabled = 1,
		LogToFile = 2
	}

	/// <summary>
	/// Job options.
	/// </summary>
	public enum LlOption
	{
		AddVarsToFields = 1,
		AutoMultiPage = 2,
		CallbackMask = 3,
		CompressStorage = 4,
		ConvertCRLF = 5,
		DelayTableHeader = 6,
		EmfResolution = 7,
		ExpressionSeparatorRepresentationCode = 8,
		HelpAvailable = 9,
		IncludeFontDescent = 10,
		InterCharSpacing = 11,
		LLXInterface = 12,
		LockNextCharRepresentationCode = 13,
		MaxRtfVersion = 14,
		MultipleTableLines = 15,
		NewExpressions = 16,
		NoNoTableCheck = 17,
		NoParameterCheck = 18,
		NoPrintJobSupervision = 19,
		OpenFileDialog_Explorer = 20,
		PhantomspaceRepresentationCode = 21,
		Preview_RectLeft = 22,
		Preview_RectTop = 23,
		Preview_RectWidth = 24,
		Preview_RectHeight = 25,
		Preview_Zoom_Percent = 26,
		SetCreationInfo = 27,
		SortVariables = 28,
		SpaceOptimization = 29,
		StorageSystem = 30,
		SupportPagebreak = 31,
		TabRepresentationCode = 32,
		TabStops = 33,
		TableColoring = 34,
		TextquoteRepresentationCode = 35,
		UIStyle = 36,
		Units = 37,
		UseBarcodeSizes = 38,
		UseChartFields = 39,
		UseHostprinter = 40,
		VarsCaseSensitive = 41,
		XlatVarnames = 42
	}

	/// <summary>
	/// Job option strings.
	/// </summary>
	public enum LlOptionString
	{
		LicensingInfo = 1,
		LogFilePath = 2,
		ProjectPassword = 3
	}

	/// <summary>
	/// Options of a running print.
	/// </summary>
	public enum LlPrintOption
	{
		Copies = 1,
		Copies_Supported = 2,
		Dialog_Destination = 3,
		Dialog_OnlyPrinterCopies = 4,
		LastPage = 5,
		StartPage = 6
	}

	/// <summary>
	/// Option strings of a running print.
	/// </summary>
	public enum LlPrintOptionString
	{
		Export = 1
	}

	/// <summary>
	/// Extension types of LlXSetParameter.
	/// </summary>
	public enum LlExtensionType
	{
		Export = 1
	}

	/// <summary>
	/// Chart row declarations.
	/// </summary>
	public enum LlDeclareChartRow
	{
		ForObjects = 1
	}

	/// <summary>
	/// Message ids of the engine's notification callback.
	/// </summary>
	public enum LlCallback
	{
		DrawUserObject = 1,
		EditUserObject = 2,
		DrawObject = 3,
		DrawPage = 4,
		DrawProject = 5,
		Help = 6,
		EnableMenu = 7,
		ModifyMenu = 8,
		SelectMenu = 9,
		ViewerButtonState = 10,
		ViewerButtonClicked = 11,
		VariableHelpText = 12,
		ExpressionError = 13,
		InfoMeter = 14,
		HostPrinter = 15,
		ChangeDCPropertiesCreate = 16,
		ChangeDCPropertiesDoc = 17,
		ChangeDCPropertiesPage = 18,
		PrintJobInfo = 19,
		SaveFilename = 20,
		DrawTableLine = 21,
		DrawTableField = 22,
		Evaluate = 23
	}

	/// <summary>
	/// Help request types.
	/// </summary>
	public enum LlHelpType
	{
		Context = 1
	}

	/// <summary>
	/// States of the viewer's buttons.
	/// </summary>
	public enum LlViewerButtonState
	{
		Enabled = 1,
		Disabled = 2,
		Hidden = 3
	}

	/// <summary>
	/// Expression modes.
	/// </summary>
	public enum LlNewExpressions
	{
		Formula = 1
	}

	/// <summary>
	/// Preview storage systems.
	/// </summary>
	public enum LlStorageSystem
	{
		SingleFile = 1
	}

	/// <summary>
	/// Table colouring modes.
	/// </summary>
	public enum LlTableColoring
	{
		ListLabel = 0,
		Program = 1,
		DontCare = 2
	}

	/// <summary>
	/// Handling of tabulators.
	/// </summary>
	public enum LlTabStop
	{
		Delete = 0
	}

	/// <summary>
	/// Length units.
	/// </summary>
	public enum LlUnits
	{
		Millimeter_1_10 = 0
	}

	/// <summary>
	/// Types of variables and fields.
	/// </summary>
	public enum LlFieldType
	{
		Text = 1,
		Numeric = 2,
		Date = 3,
		Boolean = 4,
		Drawing = 5,
		Barcode = 6,
		Drawing_UserObject = 7,
		Drawing_UserObject_Dialog = 8
	}

	/// <summary>
	/// Types of designer function parameters and results.
	/// </summary>
	public enum LlParamType
	{
		Double = 1,
		Date = 2,
		String = 3,
		Bool = 4,
		Drawing = 5,
		Barcode = 6,
		All = 7,
		GString = 8,
		UTF8 = 9
	}

	/// <summary>
	/// Whether ListLabelRTFControl.Text is plain text or RTF.
	/// </summary>
	public enum LlRTFTextMode
	{
		Plain = 0,
		RTF = 1
	}
}
