/*
 * Turns integer return codes into typed exceptions. Each negative code that has a case throws its
 * own exception class, carrying a fixed English message that names the call which usually produces
 * it. Any other value, whether zero, positive or a negative code without a case, is handed back
 * unchanged so the caller can keep using it. Callers wrap a call's result in CheckReturn and
 * continue with the returned value only when nothing was thrown.
 */
using System;

namespace evrilix.ListLabel12
{
    /// <summary>
    /// Holds only the static CheckReturn. The private constructor keeps code outside the class from
    /// creating instances.
    /// </summary>
    internal class LLException
    {
        // The interesting return values are all less than zero.
        // This function simply checks for negative errors conditions.
        private LLException() { }
        /// <summary>
        /// Matches the exact value against the cases. Every case ends in a throw, so the method
        /// returns only through default. CheckReturn(-3) throws LL_Bad_Objecttype_Exception, while
        /// CheckReturn(0), CheckReturn(7) and CheckReturn(-8) all return their argument. Because
        /// the result is the argument itself, a caller may pass a count or handle straight through
        /// and use the return value.
        /// </summary>
        internal static int CheckReturn(int returnValue)
        {
            // Cases are single values, not ranges, and none falls through, so adding a code means
            // adding a case with its own throw. A value left out of the switch silently becomes a
            // normal return.
            switch (returnValue)
            {
                // -1 to -7 cover job and print-state misuse: a wrong handle, a second designer, a
                // wrong object type, or print calls made out of order. -8 and -9 have no case and
                // pass through.
                case -1:
                    throw new LL_Bad_JobHandle_Exception("Bad jobhandle error - A function is called with a job handle not generated with LlOpenJob().");
                case -2:
                    throw new LL_Task_Active_Exception("Task active error - Only one designer window can be open for each application, you have tried to open a second window (only if hWnd in LlDefine-Layout() is NULL). ");
                case -3:
                    throw new LL_Bad_Objecttype_Exception("Bad object type error - An invalid type was passed to a function which requires the type of object as a parameter. Valid types: LL_PROJECT_LABEL, LL_PROJECT_LIST, LL_PROJECT_CARD");
                case -4:
                    throw new LL_Printing_Job_Exception("Printing job error - A print function was called although no print job had been started.");
                case -5:
                    throw new LL_No_Box_Exception("No box error - LlPrintSetBoxText() was called and the print job was not opened with LlPrintWithBox-Start().");
                case -6:
                    throw new LL_Already_Printing_Exception("Already printing error - LlPrintWithBoxStart() is not multitasking capable (it makes no sense to run several print jobs parallel, as Windows does not support the ABORTPROC in the printer driver (multitasking)).");
                case -7:
                    throw new LL_Not_Yet_Printing_Exception("Not yet printing error - LlPrint[G|S]etOption[String](), LlPrintReset-Pro-ject-State(). The print job has not started yet.");
                // -10 to -20 cover starting the job, printer and export failures, preview setup,
                // parameters and expression parsing.
                case -10:
                    throw new LL_No_Project_Exception("No project error - LlPrint[WithBox]Start():there is no object with the given object name. Identical to LL_ERR_NO_OBJECT");
                case -11:
                    throw new LL_No_Printer_Exception("No printer error - LlPrint[WithBox]Start(): Printer job could not be started as no printer device could be opened.");
                case -12:
                    throw new LL_Printing_Exception("Printing error - An error occurred during the print.");
                case -13:
                    throw new LL_Exporting_Exception("Exporting error - An error occurred during the export.");
                case -14:
                    throw new LL_Needs_VB_Exception("LL needs VB error - This DLL-version requires Visual Basic.");
                case -15:
                    throw new LL_Bad_Printer_Exception("Bad printer error - LlPrintOptionsDialogTitle(): no printer available.");
                case -16:
                    throw new LL_No_PreviewMode_Exception("No previewmode error - Preview functions: no preview-mode is set.");
                case -17:
                    throw new LL_No_PreviewFiles_Exception("No preview files error - LlPreviewDisplay(): no preview-files found.");
                case -18:
                    throw new LL_Parameter_Exception("Parameter error - Null pointer as a parameter is not allowed, possibly also other parameter errors. Please use the debug mode to determine the error.");
                case -19:
                    throw new LL_Bad_Expression_Exception("Bad expression error - New expression mode: an expression in LlExpr-Evaluate() could not be interpreted.");
                case -20:
                    throw new LL_Bad_ExprMode_Exception("Bad expression mode error - Unknown expression-mode in LlSetOption().");
                // Other Errors
                case -22:
                    // -21 has no case, so numbering resumes at -22. From here to -55, -26, -50,
                    // -52 and -54 are also absent and are returned to the caller rather than
                    // thrown.
                    throw new LL_CfgNotFound_Exception("File not found error - LlPrint[WithBox]Start(): Project file not found.");
                case -23:
                    throw new LL_Expression_Exception("Expression error - LlPrint[WithBox]Start(): One of the Expressions used has an error. Use LlExprError() to find the error.");
                case -24:
                    throw new LL_CfgBadFile_Exception("Bad cfg file error - LlPrint[WithBox]Start():Project file has the wrong format or is defective.");
                case -25:
                    throw new LL_BadJobName_Exception("Bad job name error - LlPrintEnableObject(): the object name is not correct.");
                case -27:
                    throw new LL_UnknownObject_Exception("Unknown object error - LlPrintEnableObject(): no object with this object name exists.");
                case -28:
                    throw new LL_No_TableObject_Exception("No table object error - LlPrint[WithBox]Start(): No table in the list mode available.");
                case -29:
                    throw new LL_No_Object_Exception("No object error - LlPrint[WithBox]Start(): the project has no objects.");
                case -30:
                    throw new LL_No_TextObject_Exception("No text object error - LlPrintGetTextCharsPrinted(): No text object in this project.");
                case -31:
                    throw new LL_Unknown_Exception("Unknown variable/field error - LlPrintIs...Used(): the given variable does not exist. LlGetUsedIdentifiers: old style project, use LlPrintIs...Used()");
                case -32:
                    throw new LL_Bad_Mode_Exception("Bad mode error - Field functions were used although the project is not a list project.");
                case -33:
                    throw new LL_CfgBadMode_Exception("Cfg bad mode error - LlPrint[WithBox]Start(), LlDefineLayout(): the expression mode of the project file the new mode, but the old mode is set (See LlSetOption()).");
                case -34:
                    throw new LL_OnlyWithOneTable_Exception("Only with one table error - This error code can only be returned if - in the list mode - the OneTable mode (LL_OPTION_ ONLYONETABLE) is chosen, but more than one table is present when loading the project with LlPrint[WithBox]Start()(See LlSetOption()).");
                case -35:
                    throw new LL_UnknownVariable_Exception("Unknown variable error - The variable given with LlGetVariableType() or LlGetVariableContents() was not defined.");
                case -36:
                    throw new LL_UnknownField_Exception("Unknown field error - The field given with LlGetFieldType() or LlGetFieldContents() was not defined.");
                case -37:
                    throw new LL_UnknownSortOrder_Exception("Unknown sort order error - The sorting order given by the ID for the grouping functions was not defined.");
                case -38:
                    throw new LL_NoPrinterCfg_Exception("No printer cfg error - LlPrintCopyPrinterConfiguration(): file not found or wrong format");
                case -39:
                    throw new LL_SavePrinterCfg_Exception("Save printer cfg error - LlPrintCopyPrinterConfiguration(): File write error (network rights allow writing/creation, disk full?)");
                case -40:
                    throw new LL_Reserved_Exception("Reserved error - function not implemented yet.");
                case -41:
                    throw new LL_NoValidPages_Exception("No valid pages error - 16 bit StgAPI tries to read a 32 bit file.");
                case -42:
                    throw new LL_NotInHostPrinterMode_Exception("Not in host printer mode error - This command cannot be called in HOSTPRINTER mode (LlSetPrinterInPrinterFile(), LlPrintCopyPrinterConfiguration()).");
                case -43:
                    throw new LL_NotFinished_Exception("Not finished error - One or more objects have not been completely printed.");
                case -44:
                    // Because -44 throws, the caller gets an exception and never receives the
                    // partial buffer contents described in the message.
                    throw new LL_BufferTooSmall_Exception("Buffer too small error - Ll[G|S]etOptionString(),LlPrint[G|S]etOptionString(), ... A buffer passed to List & Label is not large enough for the data that should be stored in it. The data is not complete.");
                case -45:
                    throw new LL_BadCodePage_Exception("Bad codepage error - LL_OPTION_CODEPAGE: The code page is invalid (NLS not installed).");
                case -46:
                    throw new LL_CannotCreateTempFile_Exception("Cannot create temp file error - A temporary file could not be created.");
                case -47:
                    throw new LL_NoDestination_Exception("No destination error - List & Label has no valid print medium (see LL_OPTIONSTRING_EXPORTS_ALLOWED");
                case -48:
                    throw new LL_NoChart_Exception("No chart control present.");
                case -49:
                    throw new LL_TooManyConcurrentPrintJobs_Exception("Too many users for server/web server license volume.");
                case -51:
                    throw new LL_NoWebServerLicense_Exception("No server/web server license found.");
                case -53:
                    throw new LL_DrawingNotFound_Exception("A required drawing file was not found.");
                case -55:
                    throw new LL_BadDatabaseStructure_Exception("The structure of the database does not match the design time structure. Check that all tables, relations and sort orders exist.");
                // Additional Errors
                case -99:
                    // A user cancel is reported as an exception like any failure, so callers that
                    // treat cancelling as a normal outcome must catch LL_User_Aborted_Exception
                    // themselves.
                    throw new LL_User_Aborted_Exception("User aborted - The user aborted the current action.");
                case -100:
                    // -100 to -105 cover the runtime environment: library level, language file,
                    // memory, a fault inside a call, and licensing. -103 has no case and passes
                    // through.
                    throw new LL_Bad_DLLs_Exception("Bad DLLs error - The DLLs required by List & Label are not on the required level.");
                case -101:
                    throw new LL_No_Lang_DLL_Exception("No language DLL error - The required language-DLL was not found.");
                case -102:
                    throw new LL_No_Memory_Exception("No memory error - Out of memory.");
                case -104:
                    throw new LL_Exception_Exception("Exception error - A GPF happened inside a List & Label call. List & Label might be unstable.");
                case -105:
                    throw new LL_LicenseViolation_Exception("License Violation. See perslic.txt for information how to set the LicensingInfo property.");
                // StgAPI
                case -1000:
                    // -1000 to -1010 form a separate range for preview-file storage calls, all
                    // mapped to the LLSTG_ exception classes. Codes from -106 to -999 and below
                    // -1010 reach default.
                    throw new LLSTG_NoStorage_Exception("No storage error - The file is not a List & Label preview file.");
                case -1001:
                    throw new LLSTG_BadVersion_Exception("Bad version error - The version number is incompatible.");
                case -1002:
                    throw new LLSTG_Read_Exception("Read error - Error reading preview file");
                case -1003:
                    throw new LLSTG_Write_Exception("Write error - Error writing preview file");
                case -1004:
                    throw new LLSTG_UnknownSystem_Exception("Unknown system error - Unknown preview file format for the storage system");
                case -1005:
                    throw new LLSTG_BadHandle_Exception("Bad handle error - Bad parameter (invalid metafile handle)");
                case -1006:
                    throw new LLSTG_EndOfList_Exception("End of list error - LlStgsysGetFilename(): page not found");
                case -1007:
                    throw new LLSTG_BadJob_Exception("Bad job error - LlStgsysxxx(): job not found");
                case -1008:
                    throw new LLSTG_AccessDenied_Exception("Access denied error - Storage has been opened with ReadOnly flag and cannot permit write access");
                case -1009:
                    throw new LLSTG_BadStorage_Exception("Bad storage error - internal error in preview file, or empty file");
                case -1010:
                    throw new LLSTG_CannotGetMetaFile_Exception("Cannot get metafile error - LlStgsysDrawPage(): metafile could not be created (possibly defective preview file)");
                // Reached for every value without a case, so the return value equals the input,
                // unchanged.
                default:
                    // no exception. pass through correct return value. Possibly, a warning may be included.
                    return returnValue;
            }
        }
    }
}
