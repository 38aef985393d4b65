/*
 * Stand-in for the native report engine (not the real engine): its public contract with the .NET
 * wrapper. Every number here equals the C# enums of src/ListLabelEnums.cs, and every structure the
 * C# structures of src/ListLabelStructs.cs. Strings cross as UTF-16.
 */
#ifndef LL12ENGINE_H
#define LL12ENGINE_H

#include <stdint.h>

typedef char16_t llchar;

/* LlProject: the low four bits hold the type */
#define LL_PROJECT_LABEL 1
#define LL_PROJECT_LIST 2
#define LL_PROJECT_CARD 3
#define LL_PROJECT_MASK 0xf
#define LL_PROJECT_NONAMEINTITLE 0x4000
#define LL_PROJECT_FILEALSONEW 0x8000

/* LlPrintMode */
#define LL_PRINT_EXPORT 0
#define LL_PRINT_PREVIEW 1
#define LL_PRINT_PREVIEWCONTROL 2

/* LlBoxType */
#define LL_BOXTYPE_NONE 0
#define LL_BOXTYPE_NORMALWAIT 1
#define LL_BOXTYPE_STDABORT 2

/* LlLanguage */
#define LL_LANGUAGE_DEFAULT -1
#define LL_LANGUAGE_GERMAN 0
#define LL_LANGUAGE_ENGLISH 1

/* LlDebug (flags) */
#define LL_DEBUG_ENABLED 1
#define LL_DEBUG_LOGTOFILE 2

/* LlOption */
#define LL_OPTION_ADDVARSTOFIELDS 1
#define LL_OPTION_AUTOMULTIPAGE 2
#define LL_OPTION_CALLBACKMASK 3
#define LL_OPTION_COMPRESSSTORAGE 4
#define LL_OPTION_CONVERTCRLF 5
#define LL_OPTION_DELAYTABLEHEADER 6
#define LL_OPTION_EMFRESOLUTION 7
#define LL_OPTION_EXPRSEPREPRESENTATIONCODE 8
#define LL_OPTION_HELPAVAILABLE 9
#define LL_OPTION_INCLUDEFONTDESCENT 10
#define LL_OPTION_INTERCHARSPACING 11
#define LL_OPTION_LLXINTERFACE 12
#define LL_OPTION_LOCKNEXTCHARREPRESENTATIONCODE 13
#define LL_OPTION_MAXRTFVERSION 14
#define LL_OPTION_MULTIPLETABLELINES 15
#define LL_OPTION_NEWEXPRESSIONS 16
#define LL_OPTION_NONOTABLECHECK 17
#define LL_OPTION_NOPARAMETERCHECK 18
#define LL_OPTION_NOPRINTJOBSUPERVISION 19
#define LL_OPTION_OFNDIALOG_EXPLORER 20
#define LL_OPTION_PHANTOMSPACEREPRESENTATIONCODE 21
#define LL_OPTION_PREVIEW_RECTLEFT 22
#define LL_OPTION_PREVIEW_RECTTOP 23
#define LL_OPTION_PREVIEW_RECTWIDTH 24
#define LL_OPTION_PREVIEW_RECTHEIGHT 25
#define LL_OPTION_PREVIEW_ZOOM_PERCENT 26
#define LL_OPTION_SETCREATIONINFO 27
#define LL_OPTION_SORTVARIABLES 28
#define LL_OPTION_SPACEOPTIMIZATION 29
#define LL_OPTION_STORAGESYSTEM 30
#define LL_OPTION_SUPPORTPAGEBREAK 31
#define LL_OPTION_TABREPRESENTATIONCODE 32
#define LL_OPTION_TABSTOPS 33
#define LL_OPTION_TABLECOLORING 34
#define LL_OPTION_TEXTQUOTEREPRESENTATIONCODE 35
#define LL_OPTION_UISTYLE 36
#define LL_OPTION_UNITS 37
#define LL_OPTION_USEBARCODESIZES 38
#define LL_OPTION_USECHARTFIELDS 39
#define LL_OPTION_USEHOSTPRINTER 40
#define LL_OPTION_VARSCASESENSITIVE 41
#define LL_OPTION_XLATVARNAMES 42

/* LlOptionString */
#define LL_OPTIONSTRING_LICENSINGINFO 1
#define LL_OPTIONSTRING_LOGFILEPATH 2
#define LL_OPTIONSTRING_PROJECTPASSWORD 3

/* LlPrintOption */
#define LL_PRNOPT_COPIES 1
#define LL_PRNOPT_COPIES_SUPPORTED 2
#define LL_PRNOPT_DIALOG_DESTINATION 3
#define LL_PRNOPT_DIALOG_ONLYPRINTERCOPIES 4
#define LL_PRNOPT_LASTPAGE 5
#define LL_PRNOPT_STARTPAGE 6

/* LlPrintOptionString */
#define LL_PRNOPTSTR_EXPORT 1

/* LlExtensionType */
#define LL_LLX_EXTENSIONTYPE_EXPORT 1

/* LlDeclareChartRow */
#define LL_DECLARECHARTROW_FOR_OBJECTS 1

/* LlTableColoring */
#define LL_COLORING_LL 0
#define LL_COLORING_PROGRAM 1
#define LL_COLORING_DONTCARE 2

/* The stand-in's own numbers in callback structures (the event arguments give them as int):
   LL_OBJECT.nType, the printed object's type */
#define LL_OBJ_TEXT 1
#define LL_OBJ_TABLE 2
#define LL_OBJ_CHART 3
#define LL_OBJ_LABEL 4                  /* a label's or card's text */
/* LL_TABLELINE.nType and LL_TABLEFIELD.nType: the stand-in's tables have data lines only */
#define LL_TABLE_LINE_DATA 1
/* LL_PRINTJOBINFO.nState: a printer job's states, in order */
#define LL_PRINTJOB_SPOOLING 1
#define LL_PRINTJOB_PRINTING 2
#define LL_PRINTJOB_DONE 3

/* LlFieldType */
#define LL_TEXT 1
#define LL_NUMERIC 2
#define LL_DATE 3
#define LL_BOOLEAN 4
#define LL_DRAWING 5
#define LL_BARCODE 6
#define LL_DRAWING_USEROBJ 7
#define LL_DRAWING_USEROBJ_DLG 8

/* LlParamType (designer function parameters and results) */
#define LL_PARAMTYPE_DOUBLE 1
#define LL_PARAMTYPE_DATE 2
#define LL_PARAMTYPE_STRING 3
#define LL_PARAMTYPE_BOOL 4
#define LL_PARAMTYPE_DRAWING 5
#define LL_PARAMTYPE_BARCODE 6
#define LL_PARAMTYPE_ALL 7
#define LL_PARAMTYPE_GSTRING 8
#define LL_PARAMTYPE_UTF8 9

/* LlViewerButtonState */
#define LL_VIEWERBUTTON_ENABLED 1
#define LL_VIEWERBUTTON_DISABLED 2
#define LL_VIEWERBUTTON_HIDDEN 3

/* LlHelpType */
#define LL_HELP_CONTEXT 1

/* LlCallback: the message ids of the notification callback */
#define LL_CMND_DRAW_USEROBJ 1
#define LL_CMND_EDIT_USEROBJ 2
#define LL_CMND_OBJECT 3
#define LL_CMND_PAGE 4
#define LL_CMND_PROJECT 5
#define LL_CMND_HELP 6
#define LL_CMND_ENABLEMENU 7
#define LL_CMND_MODIFYMENU 8
#define LL_CMND_SELECTMENU 9
#define LL_CMND_VIEWERBTNSTATE 10
#define LL_CMND_VIEWERBTNCLICKED 11
#define LL_CMND_VARHELPTEXT 12
#define LL_CMND_EXPRESSIONERROR 13
#define LL_CMND_INFOMETER 14
#define LL_CMND_HOSTPRINTER 15
#define LL_CMND_CHANGE_DCPROPERTIES_CREATE 16
#define LL_CMND_CHANGE_DCPROPERTIES_DOC 17
#define LL_CMND_CHANGE_DCPROPERTIES_PAGE 18
#define LL_CMND_PRINTJOBINFO 19
#define LL_CMND_SAVEFILENAME 20
#define LL_CMND_TABLELINE 21
#define LL_CMND_TABLEFIELD 22
#define LL_CMND_EVALUATE 23
#define LL_NTFY_FAILSFILTER 1000

/* Return codes beside the errors of LLException.CheckReturn */
#define LL_WRN_REPEAT_DATA -998
#define LL_WRN_TABLECHANGE -996

typedef int (*LLCALLBACK)(short nMsg, intptr_t lParam, int lUserParam);

/* Callback structures: sequential, strings malloc'ed UTF-16 */
typedef struct { int32_t left, top, right, bottom; } LLRECT;

typedef struct {
	llchar *pszName;
	llchar *pszContents;
	llchar *pszParameters;
	int64_t hPaintDC;
	LLRECT rcPaint;
} LL_DRAWUSEROBJ;

typedef struct {
	llchar *pszName;
	llchar *pszParameters;
	int64_t hWnd;
} LL_EDITUSEROBJ;

typedef struct {
	llchar *pszName;
	int32_t nType;
	int32_t bPreDraw;
	int64_t hPaintDC;
	LLRECT rcPaint;
} LL_OBJECT;

typedef struct {
	int32_t bPreDraw;
	int32_t nPage;
	int64_t hPaintDC;
	LLRECT rcPaint;
} LL_PAGE;

typedef struct {
	int32_t bPreDraw;
	int64_t hPaintDC;
	LLRECT rcPaint;
} LL_PROJECT;

typedef struct {
	int32_t nType;
	int32_t nTotal;
	int32_t nCurrent;
} LL_METERINFO;

typedef struct {
	llchar *pszPrinter;
	int64_t hDC;
} LL_PRINTER;

typedef struct {
	int32_t nJobID;
	int32_t nState;
} LL_PRINTJOBINFO;

typedef struct {
	int32_t nType;
	int32_t nLine;
	int64_t hPaintDC;
	LLRECT rcPaint;
} LL_TABLELINE;

typedef struct {
	int32_t nType;
	int32_t nLine;
	int32_t nField;
	llchar *pszContents;
	int64_t hPaintDC;
	LLRECT rcPaint;
} LL_TABLEFIELD;

typedef struct {
	llchar *pszContents;
	llchar *pszResult;
	llchar *pszError;
} LL_EXTFCT;

#ifdef __cplusplus
extern "C" {
#endif

/*
 * Calls. An int result of 0 or more is success, a negative one an error code. Strings that come
 * back are copied into (buf, size) UTF-16 code units including the terminator; the result is the
 * whole string's length, so a caller may ask with size 0 first.
 */
int LlJobOpen(int nLanguage);
int LlJobOpenLCID(int nLCID);
int LlJobClose(int hJob);
int LlSetDebug(int hJob, int nMode);
int LlSetOption(int hJob, int nOption, intptr_t nValue);
int LlGetOption(int hJob, int nOption, intptr_t *pnValue);
int LlSetOptionString(int hJob, int nOption, const llchar *pszValue);
int LlGetOptionString(int hJob, int nOption, llchar *buf, int size);
int LlSetNotificationCallback(int hJob, LLCALLBACK cb);
int LlSetDlgboxMode(int hJob, int nMode);

int LlDefineVariableStart(int hJob);
int LlDefineVariableExt(int hJob, const llchar *pszName, const llchar *pszContents, int nType);
int LlDefineVariableExtHandle(int hJob, const llchar *pszName, intptr_t hContents, int nType);
int LlPrintIsVariableUsed(int hJob, const llchar *pszName);
int LlDefineFieldStart(int hJob);
int LlDefineFieldExt(int hJob, const llchar *pszName, const llchar *pszContents, int nType);
int LlDefineFieldExtHandle(int hJob, const llchar *pszName, intptr_t hContents, int nType);
int LlPrintIsFieldUsed(int hJob, const llchar *pszName);
int LlDefineChartFieldStart(int hJob);
int LlDefineChartFieldExt(int hJob, const llchar *pszName, const llchar *pszContents, int nType);
int LlDefineChartFieldExtHandle(int hJob, const llchar *pszName, intptr_t hContents, int nType);
int LlPrintIsChartFieldUsed(int hJob, const llchar *pszName);
int LlSetDictionaryEntry(int hJob, const llchar *pszName, const llchar *pszDisplayName);

int LlDbAddTable(int hJob, const llchar *pszTable);
int LlDbAddTableRelation(int hJob, const llchar *pszChild, const llchar *pszParent, const llchar *pszRelation);
int LlDbAddTableSortOrder(int hJob, const llchar *pszTable, const llchar *pszId, const llchar *pszDisplayName);
int LlDbSetMasterTable(int hJob, const llchar *pszTable);

int LlSelectFileDlgTitleEx(int hJob, intptr_t hWnd, const llchar *pszTitle, int nType, llchar *buf, int size);
int LlDefineLayout(int hJob, intptr_t hWnd, const llchar *pszTitle, int nType, const llchar *pszFile);

int LlPrintWithBoxStart(int hJob, int nType, const llchar *pszFile, int nPrintMode, int nBoxType, intptr_t hWnd, const llchar *pszTitle);
int LlPrint(int hJob);
int LlPrintFields(int hJob);
int LlPrintFieldsEnd(int hJob);
int LlPrintResetProjectState(int hJob);
int LlPrintEnd(int hJob, int nPages);
int LlPrintSetOption(int hJob, int nOption, intptr_t nValue);
int LlPrintGetOption(int hJob, int nOption, intptr_t *pnValue);
int LlPrintSetOptionString(int hJob, int nOption, const llchar *pszValue);
int LlPrintOptionsDialog(int hJob, intptr_t hWnd, const llchar *pszTitle);
int LlPrintGetPrinterInfo(int hJob, llchar *printer, int printerSize, llchar *port, int portSize);
int LlPrintSetBoxText(int hJob, const llchar *pszText, int nPercent);
int LlXSetParameter(int hJob, int nExtensionType, const llchar *pszExtensionName, const llchar *pszKey, const llchar *pszValue);
int LlPrintDbGetRootTableCount(int hJob);
int LlPrintDbGetCurrentTable(int hJob, llchar *buf, int size);
int LlPrintDbGetCurrentTableRelation(int hJob, llchar *buf, int size);
int LlPrintDbGetCurrentTableSortOrder(int hJob, llchar *buf, int size);
int LlPrintDeclareChartRow(int hJob, int nFlags);
int LlPreviewSetTempPath(int hJob, const llchar *pszPath);
int LlPreviewDisplay(int hJob, const llchar *pszFile, const llchar *pszTempPath, intptr_t hWnd);
int LlPreviewDeleteFiles(int hJob, const llchar *pszFile, const llchar *pszTempPath);

/* Formulas: LlExprParse gives a handle, or 0 with the error kept for LlExprError.
   LlExprEvaluateVar writes a VARIANT (24 bytes) to pVariant. */
int LlExprParse(int hJob, const llchar *pszExpr, int bIncludeFields);
int LlExprEvaluateVar(int hJob, int hExpr, void *pVariant);
int LlExprFree(int hJob, int hExpr);
int LlExprError(int hJob, llchar *buf, int size);

#ifdef __cplusplus
}
#endif

#endif

/*
 * The application's COM interfaces (src/LlxInterfaces.cs), reached through the IUnknown pointer
 * set with LL_OPTION_LLXINTERFACE (0 when the application has no designer functions or objects).
 * IUnknown-based, every method PreserveSig (returns what the C# method returns, no HRESULT
 * rewriting). vtable slots after QueryInterface (0), AddRef (1), Release (2):
 *
 * IDesignerFunctionEnumeration, IDesignerObjectEnumeration (QueryInterface the LLXInterface pointer):
 *   3 void Next(int size, VARIANT *item, int *count)   one item per call: count 1 and the item
 *       (VT_DISPATCH or VT_UNKNOWN, the pointer at offset 8; QueryInterface it for ILLXFunction,
 *       or the designer object's interface), count 0 after the last (the next call starts over)
 *   4 void Skip(int n)                                  not supported (the wrapper throws)
 *   5 void Reset(void)                                  not supported (the wrapper throws)
 *   6 IUnknown *Clone(void)                             not supported (the wrapper throws)
 *
 * ILLXFunction (int results, 0 = success; BSTR = UTF-16, length before; VARIANT_BOOL 2 bytes):
 *   3 SetLLJob(int hJob, int pLLBase)
 *   4 SetOption(int nOption, int nValue)                option 1: the job's language
 *   5 GetOption(int nOption, int *pnValue)
 *   6 GetName(BSTR *name)
 *   7 GetDescr(BSTR *descr)                             "NAME({Type}, [{Type}])\t{Type}\tdescription"
 *   8 GetGroups(BSTR *groups)                           tab-separated
 *   9 GetGroupDescr(BSTR group, BSTR *descr)
 *  10 GetParaCount(int *min, int *max)
 *  11 GetParaTypes(int *res, int *arg1, int *arg2, int *arg3, int *arg4)   LL_PARAMTYPE_*
 *  12 CheckSyntax(BSTR *error (in/out, NULL stays NULL when valid), int *typeRes (-1 when invalid),
 *                 int *typeResLL (LL_TEXT...), int *decs (in/out), int nArgs,
 *                 VARIANT arg1, VARIANT arg2, VARIANT arg3, VARIANT arg4)   VARIANTs by value
 *  13 Execute(VARIANT *result, int *typeRes, int *typeResLL, int *decs (in/out), int nArgs,
 *             VARIANT arg1, VARIANT arg2, VARIANT arg3, VARIANT arg4)       result as VT_BSTR
 *  14 GetVisibleFlag(VARIANT_BOOL *visible)
 *  15 GetParaValueHint(int nPara (0-based), BSTR *hint, BSTR *tabbedList)
 */
#define LL_IID_ILLXFUNCTION "e3fb641e-42ad-47ed-87db-c7fe23807503"
#define LL_IID_IDESIGNERFUNCTIONENUMERATION "df0938ae-0b26-40a6-9703-c7aafcc40fcf"
#define LL_IID_IDESIGNEROBJECTENUMERATION "0c29c79b-25cb-47af-a0c7-f2414d592352"
