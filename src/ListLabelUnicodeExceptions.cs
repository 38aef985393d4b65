using System;

namespace evrilix.ListLabel12
{
    /// <summary>
    /// The NoParentComponentException is thrown when the component or owner has not been set yet.
    /// </summary>
    public class NoParentComponentException : Exception
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public NoParentComponentException(string message)
            : base(message)
        {
        }

    }

    /// <summary>
    /// The LL_Bad_JobHandle_Exception is thrown when the LlBadJobHandleError is returned from the API,
    /// </summary>
    public class LL_Bad_JobHandle_Exception : Exception
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public LL_Bad_JobHandle_Exception(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// The LL_Task_Active_Exception is thrown when the LL_ERR_TASK_ACTIVE
    /// error is returned from the API,
    /// </summary>
    public class LL_Task_Active_Exception : Exception
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public LL_Task_Active_Exception(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// The LL_Bad_Objecttype_Exception is thrown when the LlBadObjectTypeError error is returned from the API,
    /// </summary>
    public class LL_Bad_Objecttype_Exception : Exception
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public LL_Bad_Objecttype_Exception(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// The LL_Printing_Job_Exception is thrown when the LlErrNotPrintingError error is returned from the API,
    /// </summary>
    public class LL_Printing_Job_Exception : Exception
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public LL_Printing_Job_Exception(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// The LL_No_Box_Exception is thrown when the LlNoBoxError error is returned from the API.
    /// </summary>
    public class LL_No_Box_Exception : Exception
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public LL_No_Box_Exception(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// The LL_Already_Printing_Exception is thrown when the LlErrAlreadyPrintingError error is returned from the API,
    /// </summary>
    public class LL_Already_Printing_Exception : Exception
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public LL_Already_Printing_Exception(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// The LL_Not_Yet_Printing_Exception is thrown when the LlErrNotYetPrintingError error is returned from the API,
    /// </summary>
    public class LL_Not_Yet_Printing_Exception : Exception
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public LL_Not_Yet_Printing_Exception(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// The LL_No_Project_Exception is thrown when the LL_ERR_NO_PROJECT error is returned from the API,
    /// </summary>
    public class LL_No_Project_Exception : Exception
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public LL_No_Project_Exception(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// The LL_No_Printer_Exception is thrown when the LlErrCouldntOpenPrinterError error is returned from the API,
    /// </summary>
    public class LL_No_Printer_Exception : Exception
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public LL_No_Printer_Exception(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// The LL_Printing_Exception is thrown when the LlErrDuringPrintError error is returned from the API,
    /// </summary>
    public class LL_Printing_Exception : Exception
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public LL_Printing_Exception(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// The LL_Exporting_Exception is thrown when the LlErrExportingError error is returned from the API,
    /// </summary>
    public class LL_Exporting_Exception : Exception
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public LL_Exporting_Exception(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// The LL_Needs_VB_Exception is thrown when the LlErrNeedsVBError error is returned from the API,
    /// </summary>
    public class LL_Needs_VB_Exception : Exception
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public LL_Needs_VB_Exception(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// The LL_Bad_Printer_Exception is thrown when the LlErrBadPrinterError error is returned from the API,
    /// </summary>
    public class LL_Bad_Printer_Exception : Exception
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public LL_Bad_Printer_Exception(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// The LL_No_PreviewMode_Exception is thrown when the LlErrNoPreviewModeError error is returned from the API,
    /// </summary>
    public class LL_No_PreviewMode_Exception : Exception
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public LL_No_PreviewMode_Exception(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// The LL_No_PreviewFiles_Exception is thrown when the LlErrNoPreviewFilesError error is returned from the API,
    /// </summary>
    public class LL_No_PreviewFiles_Exception : Exception
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public LL_No_PreviewFiles_Exception(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// The LL_Parameter_Exception is thrown when the LlErrParameterError error is returned from the API,
    /// </summary>
    public class LL_Parameter_Exception : Exception
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public LL_Parameter_Exception(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// The LL_Bad_Expression_Exception is thrown when the LlErrBadExpressionError error is returned from the API,
    /// </summary>
    public class LL_Bad_Expression_Exception : Exception
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public LL_Bad_Expression_Exception(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// The LL_Bad_ExprMode_Exception is thrown when the LlErrBadExprModeError error is returned from the API,
    /// </summary>
    public class LL_Bad_ExprMode_Exception : Exception
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public LL_Bad_ExprMode_Exception(string message)
            : base(message)
        {
        }
    }


    /// <summary>
    /// The LL_CfgNotFound_Exception is thrown when the LlErrCfgNotFoundError error is returned from the API,
    /// </summary>
    public class LL_CfgNotFound_Exception : Exception
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public LL_CfgNotFound_Exception(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// The LL_Expression_Exception is thrown when the LlErrExpressionError error is returned from the API,
    /// </summary>
    public class LL_Expression_Exception : Exception
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public LL_Expression_Exception(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// The LL_CfgBadFile_Exception is thrown when the LlErrCfgBadFileError error is returned from the API,
    /// </summary>
    public class LL_CfgBadFile_Exception : Exception
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public LL_CfgBadFile_Exception(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// The LL_BadJobName_Exception is thrown when the LlErrBadJobNameError error is returned from the API,
    /// </summary>
    public class LL_BadJobName_Exception : Exception
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public LL_BadJobName_Exception(string message)
            : base(message) 
        {
        }
    }
}
