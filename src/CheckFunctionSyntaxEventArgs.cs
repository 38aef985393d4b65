using System;
using System.Drawing.Printing;
using System.Security.Permissions;

namespace evrilix.ListLabel12
{
	/// <summary>
	/// CheckFunctionSyntaxEventArgs
	/// </summary>
	public class CheckFunctionSyntaxEventArgs : System.EventArgs
	{
		private bool _IsValid;
		private string _ErrorText;
		private LlParamType _ResultType;
		private int _DecimalPositions;
		private int _Parameters;
		private object _Parameter1;
		private object _Parameter2;
		private object _Parameter3;
		private object _Parameter4;

		/// <summary>
		/// Validity starts true and the error text empty, so the check passes unless a handler sets
		/// IsValid to false.
		/// </summary>
		public CheckFunctionSyntaxEventArgs(LlParamType resultType, int decimalPositions, int parameters, object parameter1, object parameter2, object parameter3, object parameter4)
		{
			_IsValid = true;
			_ErrorText = string.Empty;
			_ResultType = resultType; 
			_DecimalPositions = decimalPositions; 
			_Parameters = parameters; 
			_Parameter1 = parameter1;
			_Parameter2 = parameter2;
			_Parameter3 = parameter3;
			_Parameter4 = parameter4;			
		}

		/// <summary>
		/// Setting this to false makes CheckSyntax return ErrorText and -1 as the result type.
		/// </summary>
		public bool IsValid
		{
			get{return _IsValid;}
			set{_IsValid = value;}
		}
		/// <summary>
		/// Read by CheckSyntax only when IsValid is false; otherwise null is reported.
		/// </summary>
		public string ErrorText
		{
			get{return _ErrorText;}
			set{_ErrorText = value;}
		}
		/// <summary>
		/// Result type.
		/// </summary>
		/// <remarks>
		/// This value can be clipped to the value defined in DesignerFunction.ResultType.
		/// </remarks>
		public LlParamType ResultType
		{
			// Preset from DesignerFunction.ResultType. The engine's field type is derived from
			// this value whether or not the check passed.
			get{return _ResultType;}
			set{_ResultType = value;}
		}
		/// <summary>
		/// Passed decimal positions.
		/// If the function concerns numeric values, it is decided by DecimalPositions how many 
		/// decimal points a variable has at the moment.
		/// </summary>
		public int DecimalPositions
		{
			// Preset from the engine's decimal count and always written back after the handler
			// runs.
			get{return _DecimalPositions;}
			set{_DecimalPositions = value;}
		}
		/// <summary>
		/// Count of passed parameters.
		/// </summary>
		/// <remarks>
		/// This value can clipped to the values DesignerFunction.MinimalParameters and MaximumParameters.
		/// </remarks>
		public int Parameters
		{
			// The number of arguments in the call being checked, which is nArgs in CheckSyntax.
			get{return _Parameters;}
		}
		/// <summary>
		/// Parameter1 
		/// </summary>
		/// <remarks>
		/// The type of the parameter value can be clipped to the type defined in DesignerFunctionParameter.Type.
		/// </remarks>
		public object Parameter1
		{
			get{return _Parameter1;}
		}
		/// <summary>
		/// Parameter2
		/// </summary>
		/// <remarks>
		/// The type of the parameter value can be clipped to the type defined in DesignerFunctionParameter.Type.
		/// </remarks>
		public object Parameter2
		{
			get{return _Parameter2;}
		}
		/// <summary>
		/// Parameter3
		/// </summary>
		/// <remarks>
		/// The type of the parameter value can be clipped to the type defined in DesignerFunctionParameter.Type.
		/// </remarks>
		public object Parameter3
		{
			get{return _Parameter3;}
		}

		/// <summary>
		/// Parameter4
		/// </summary>
		/// <remarks>
		/// The type of the parameter value can be clipped to the type defined in DesignerFunctionParameter.Type.
		/// </remarks>
		public object Parameter4
		{
			get{return _Parameter4;}
		}

	}

}
