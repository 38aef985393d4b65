/*
 * Carries one function call from the engine to EvaluateFunction handlers. The constructor fills in
 * the argument count, up to four argument values, the preset result type and the decimal count.
 * The handler sets ResultValue and may change ResultType and DecimalPositions, which
 * DesignerFunction.Execute then copies back to the engine. Argument values are received as COM
 * variants and exposed as plain objects.
 */
using System;
using System.Drawing.Printing;
using System.Security.Permissions;


namespace evrilix.ListLabel12
{
	/// <summary>
	/// EvaluateFunctionEventArgs
	/// </summary>
	public class EvaluateFunctionEventArgs : System.EventArgs
	{
		/// <summary>
		/// Stays null until a handler sets it; Execute turns null into an empty string and any
		/// other value into its ToString() text.
		/// </summary>
		private object _ResultValue;
		/// <summary>
		/// Preset from DesignerFunction.ResultType; the value left here after the handler runs
		/// decides the type reported to the engine.
		/// </summary>
		private LlParamType _ResultType;
		/// <summary>
		/// Preset from the engine's decimal count and passed back after the handler, so a change
		/// here alters how many decimals the engine uses.
		/// </summary>
		private int _DecimalPositions;
		/// <summary>
		/// The number of arguments the engine passed, which is nArgs in Execute.
		/// </summary>
		private int _Parameters;
		/// <summary>
		/// Holds the first argument value as received from the engine, with no conversion applied.
		/// </summary>
		private object _Parameter1;
		private object _Parameter2;
		private object _Parameter3;
		private object _Parameter4;
		
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="resultType"></param>
		/// <param name="decimalPositions"></param>
		/// <param name="parameters"></param>
		/// <param name="parameter1"></param>
		/// <param name="parameter2"></param>
		/// <param name="parameter3"></param>
		/// <param name="parameter4"></param>
		public EvaluateFunctionEventArgs(LlParamType resultType, int decimalPositions, int parameters, object parameter1, object parameter2, object parameter3, object parameter4)
		{
			_ResultType = resultType; 
			_DecimalPositions = decimalPositions; 
			_Parameters = parameters; 
			_Parameter1 = parameter1;
			_Parameter2 = parameter2;
			_Parameter3 = parameter3;
			_Parameter4 = parameter4;			
		}
		/// <summary>
		/// Result value.
		/// </summary>
		public object ResultValue
		{
			get{return _ResultValue;}
			set{_ResultValue = value;}
		}
		/// <summary>
		/// Result type.
		/// </summary>
		/// <remarks>
		/// This value can be clipped to the value defined in DesignerFunction.ResultType.
		/// </remarks>
		public LlParamType ResultType
		{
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
