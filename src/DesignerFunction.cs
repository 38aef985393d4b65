/*
 * Exposes a user-defined formula function to the report engine through the ILLXFunction interface.
 * The engine asks for the name, groups, visibility, parameter counts and types, and a readable
 * signature, and each answer is read from the properties set on the component. When a formula is
 * checked or run, CheckSyntax and Execute pack the engine's arguments into event-argument objects,
 * raise CheckFunctionSyntax or EvaluateFunction, and copy the handler's answers back into the out
 * parameters. GetParaValueHint does the same with ParameterAutoComplete to offer value lists.
 * DesignerFunctionCollection and its enumerator give typed storage for several functions.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;

namespace evrilix.ListLabel12
{

	/// <summary>
	/// Custom List &amp; Label Function
	/// </summary>
	/// <remarks>
	/// <code>
	///   ListLabel ListLabel1 = new ListLabel();
	///   
	///   evrilix.ListLabel12.DesignerFunction DesignerFunction1 = new evrilix.ListLabel12.DesignerFunction();
	///   DesignerFunction1.FunctionName = "MY_FUNCTION_NAME";
	///   DesignerFunction1.MinimalParameters = 1;
	///   DesignerFunction1.MaximumParameters = 2;
	///   DesignerFunction1.Parameter1.Type = evrilix.ListLabel12.LlParamType.All;  
	///   DesignerFunction1.Parameter2.Type = evrilix.ListLabel12.LlParamType.Double; 
	///   DesignerFunction1.ResultType = evrilix.ListLabel12.LlParamType.String;
	///   // set event handler:
	///   DesignerFunction1.EvaluateFunction += new evrilix.ListLabel12.EvaluateFunctionHandler(_EvaluateFunction);
	///   
	///   // add as function:
	///   ListLabel1.Functions.Add(DesignerFunction1);
	///   </code>
	/// </remarks>
	[
	ToolboxItemAttribute(false),
	DefaultProperty("FunctionName"),
	CLSCompliant(true),
	DefaultEvent("EvaluateFunction"),
	DebuggerDisplay("Custom List & Label Function ( {FunctionName} )"),
	DesignTimeVisible(true),
	ToolboxBitmap(typeof(evrilix.ListLabel12.resfinder), "listlabel12unicode.ListLabel.bmp")
	]
	public class DesignerFunction  : System.ComponentModel.Component, ILLXFunction
	{
		/// <summary>
		/// Name, description and group start empty rather than null, so GetName, GetDescr and
		/// GetGroups never hand null to the engine unless a caller assigns it.
		/// </summary>
		private string m_FunctionName = string.Empty;
		private string m_Description = string.Empty;
		private string m_GroupName = string.Empty;
		private bool m_Visible = true;
		/// <summary>
		/// Always four slots, created in the constructor; MaximumParameters decides how many of
		/// them the engine is told about.
		/// </summary>
		private DesignerFunctionParameter m_Parameter1, m_Parameter2, m_Parameter3, m_Parameter4;
		/// <summary>
		/// Both counts start at 0, so a new function takes no arguments until these are raised; the
		/// setters keep each within 0 to 4, but nothing keeps the minimum at or below the maximum.
		/// </summary>
		private int m_MinimalParameters, m_MaximumParameters;
		private LlParamType m_ResultType;
		/// <summary>
		/// Written only by SetOption with option 1 and read only by GetParameterTypeText; it stays
		/// 0 until the engine sets it.
		/// </summary>
		protected LlLanguage Language;

		/// <summary>
		/// Constructor
		/// </summary>
		public DesignerFunction():base()
		{
			// The default descriptions become the hints returned by GetParaValueHint until a
			// caller replaces them.
			m_Parameter1 = new DesignerFunctionParameter("Parameter 1");
			m_Parameter2 = new DesignerFunctionParameter("Parameter 2");
			m_Parameter3 = new DesignerFunctionParameter("Parameter 3");
			m_Parameter4 = new DesignerFunctionParameter("Parameter 4");
			m_ResultType = LlParamType.All;
		}

		#region ILLXFunction Member

		/// <summary>
		/// The job handle and base pointer are not kept; the call only reports success.
		/// </summary>
		int ILLXFunction.SetLLJob(int hLLJob, int pLLBase)
		{
			return 0;
		}

		int ILLXFunction.SetOption(int nOption, int nValue)
		{
			// Any other option number is accepted and ignored, and 0 is returned either way.
			if (nOption == 1)
			{
				Language = (LlLanguage)nValue;
			}
			return 0;
		}

		/// <summary>
		/// Every option reads back as 0, including option 1 after SetOption has stored a language.
		/// </summary>
		int ILLXFunction.GetOption(int nOption, out int pnValue)
		{
			pnValue = 0;
			return 0;
		}

		int ILLXFunction.GetName(out string pbsName)
		{
			pbsName = this.FunctionName;
			return 0;
		}

		
		/// <summary>
		/// Builds the signature as name, argument list, result type and description, separated by
		/// tabs; optional arguments are bracketed. Example with Language not 0, MinimalParameters
		/// 1, MaximumParameters 2, Parameter1.Type All, Parameter2.Type Double and ResultType Bool:
		/// "F({All}, [{Numeric}])\t{Bool}\tdescription".
		/// </summary>
		int ILLXFunction.GetDescr(out string pbsDescr)
		{
			// The doubled braces in the format string emit literal braces around the type word.
			string resultTypeText = string.Format("{{{0}}}", GetParameterTypeText(this.ResultType));
			string parameterTypeText = string.Empty;
			// Each block adds one argument only while its position is within MaximumParameters. A
			// position greater than MinimalParameters counts as optional. Only the first block
			// omits the leading comma.
			if (this.MaximumParameters >= 1)
				parameterTypeText += (this.MinimalParameters < 1) ? string.Format("[{{{0}}}]", GetParameterTypeText(Parameter1.Type)) : string.Format("{{{0}}}", GetParameterTypeText(Parameter1.Type));
			if (this.MaximumParameters >= 2)
				parameterTypeText += (this.MinimalParameters < 2) ? string.Format(", [{{{0}}}]", GetParameterTypeText(Parameter2.Type)) : string.Format(", {{{0}}}", GetParameterTypeText(Parameter2.Type));					
			if (this.MaximumParameters >= 3)
				parameterTypeText += (this.MinimalParameters < 3) ? string.Format(", [{{{0}}}]", GetParameterTypeText(Parameter3.Type)) : string.Format(", {{{0}}}", GetParameterTypeText(Parameter3.Type));					
			if (this.MaximumParameters >= 4)
				parameterTypeText += (this.MinimalParameters < 4) ? string.Format(", [{{{0}}}]", GetParameterTypeText(Parameter4.Type)) : string.Format(", {{{0}}}", GetParameterTypeText(Parameter4.Type));					

			// With MaximumParameters 0 the parentheses stay empty, for example "F()\t{All}\t".
			pbsDescr = string.Format("{0}({1})\t{2}\t{3}", FunctionName, parameterTypeText, resultTypeText, Description);
			return 0;
		}


		/// <summary>
		/// Maps a parameter type to the word shown in the signature; the word list depends on the
		/// Language value last set through SetOption.
		/// </summary>
		protected virtual string GetParameterTypeText(LlParamType type)
		{
			string[] typeText;
			// Zero, which is also the value before SetOption is ever called, picks the
			// German-worded labels; every other value picks the English ones.
			if (Language == 0)
				typeText = new string[]{"Alle", "Numerisch", "Datum", "Text", "Logisch", "Zeichnung", "Barcode"};
			else
				typeText = new string[]{"All", "Numeric", "Date", "String", "Bool", "Drawing", "Barcode"};

			// Both string types share the text label. Any type without its own case also falls
			// back to that label.
			switch(type)
			{
				case LlParamType.All :
					return typeText[0];
				case LlParamType.Double:
					return typeText[1];
				case LlParamType.Date:
					return typeText[2];
				case LlParamType.GString :
				case LlParamType.UTF8 :
					return typeText[3];
				case LlParamType.Bool :
					return typeText[4];
				case LlParamType.Drawing :
					return typeText[5];
				case LlParamType.Barcode :
					return typeText[6];
				default:
					return typeText[3];

			}

		}

		/// <summary>
		/// GroupName may hold several groups separated by tabs, and it is passed through unchanged.
		/// </summary>
		int ILLXFunction.GetGroups(out string pbsGroups)
		{
			pbsGroups = this.GroupName;
			return 0;
		}

		/// <summary>
		/// The same GroupName text is returned whichever group is asked about.
		/// </summary>
		int ILLXFunction.GetGroupDescr(string bsGroup, out string pbsDescr)
		{
			pbsDescr = this.GroupName;
			return 0;
		}

		int ILLXFunction.GetParaCount(out int pnMinParas, out int pnMaxParas)
		{
			pnMinParas = MinimalParameters;
			pnMaxParas = MaximumParameters;
			return 0;
		}

		/// <summary>
		/// The enum values are cast straight to int, so the numbering of LlParamType is what the
		/// engine receives.
		/// </summary>
		int ILLXFunction.GetParaTypes(out int pnTypeRes, out int pnTypeArg1, out int pnTypeArg2, out int pnTypeArg3, out int pnTypeArg4)
		{
			pnTypeRes = (int)ResultType;
			pnTypeArg1 = (int)Parameter1.Type;
			pnTypeArg2 = (int)Parameter2.Type;
			pnTypeArg3 = (int)Parameter3.Type;
			pnTypeArg4 = (int)Parameter4.Type;
			return 0;
		}

		/// <summary>
		/// Called by the engine to validate a call of this function; the outcome comes entirely
		/// from CheckFunctionSyntax handlers.
		/// </summary>
		int ILLXFunction.CheckSyntax(ref string pbsError, out int pnTypeRes, out int pnTypeResLL, ref int pnDecs, int nArgs, [MarshalAs(UnmanagedType.Struct)] object VarArg1, [MarshalAs(UnmanagedType.Struct)] object VarArg2, [MarshalAs(UnmanagedType.Struct)] object VarArg3, [MarshalAs(UnmanagedType.Struct)] object VarArg4)
		{
			// The event args start valid, with the configured ResultType and the engine's decimal
			// count, so a function without handlers passes every check.
			CheckFunctionSyntaxEventArgs ea = new CheckFunctionSyntaxEventArgs(ResultType, pnDecs, nArgs, VarArg1, VarArg2, VarArg3, VarArg4);
			OnCheckFunctionSyntax(ea);
			// The error text is reported only when a handler has set IsValid to false; a valid
			// result passes null.
			pbsError = ea.IsValid ? null : ea.ErrorText;
			// -1 marks a failed check in the result-type output; a passing check reports the
			// handler's ResultType.
			pnTypeRes = ea.IsValid ? (int)ea.ResultType : -1;
			// The engine's field type is derived from the handler's ResultType even when the check
			// failed.
			pnTypeResLL = (int)GetLlFieldTypeFromParamType(ea.ResultType);
			// Handlers may change the decimal count, and it is written back through the ref
			// parameter.
			pnDecs = ea.DecimalPositions;
			return 0;
		}

		/// <summary>
		/// Called by the engine to compute a result. The value comes from EvaluateFunction
		/// handlers, and the types and decimals reported back follow whatever the handler left in
		/// the event args.
		/// </summary>
		int ILLXFunction.Execute(out object pVarRes, out int pnTypeRes, out int pnTypeResLL, ref int pnDecs, int nArgs, [MarshalAs(UnmanagedType.Struct)] object VarArg1, [MarshalAs(UnmanagedType.Struct)] object VarArg2, [MarshalAs(UnmanagedType.Struct)] object VarArg3, [MarshalAs(UnmanagedType.Struct)] object VarArg4)
		{
			EvaluateFunctionEventArgs ea = new EvaluateFunctionEventArgs(ResultType, pnDecs, nArgs, VarArg1, VarArg2, VarArg3, VarArg4);
			// With no handler attached, ResultValue stays null and the engine receives an empty
			// string.
			OnEvaluateFunction(ea);
			// The result always crosses back as a string: a number 3.5 returns as 3.5.ToString()
			// in the current culture, and a null result becomes an empty string.
			pVarRes = ea.ResultValue == null ? string.Empty : ea.ResultValue.ToString();
			pnTypeRes = (int)ea.ResultType;
			pnTypeResLL = (int)GetLlFieldTypeFromParamType(ea.ResultType);
			pnDecs = ea.DecimalPositions;
			return 0;
		}

		/// <summary>
		/// Translates a parameter type into the field type the engine expects for the result.
		/// </summary>
		protected LlFieldType GetLlFieldTypeFromParamType(LlParamType type)
		{
			if (type == LlParamType.Barcode)
				return LlFieldType.Barcode;
			if (type == LlParamType.Drawing)
				return LlFieldType.Drawing;
			if (type == LlParamType.Bool)
				return LlFieldType.Boolean;
			if (type == LlParamType.Date)
				return LlFieldType.Date;
			if (type == LlParamType.Double)
				return LlFieldType.Numeric;
			// Every type not tested above, including All and both string types, is reported as
			// Text.
			return LlFieldType.Text;
		}


		int ILLXFunction.GetVisibleFlag(out bool pbVisible)
		{
			pbVisible = this.Visible;
			return 0;
		}

		/// <summary>
		/// nPara is zero-based: 0 returns Parameter1.Description and 3 returns
		/// Parameter4.Description. Outside that range the hint stays empty, but the auto-complete
		/// event is still raised.
		/// </summary>
		int ILLXFunction.GetParaValueHint(int nPara, out string pbsHint, out string pbsTabbedList)
		{
			pbsHint = string.Empty;

			if (nPara >= 0 && nPara <= 3)
			{
				string[] para = new string[]{Parameter1.Description, Parameter2.Description, Parameter3.Description, Parameter4.Description};
				pbsHint = para[nPara];
			}

			// Handlers fill e.Values; without a handler the list stays empty.
			ParameterAutoCompleteEventArgs e = new ParameterAutoCompleteEventArgs(nPara);
			OnParameterAutoComplete(e);
			
			// The values are joined with tabs. For example, a list "A", "B" gives "A\tB", and an
			// empty list gives an empty string.
			pbsTabbedList = string.Join("\t", (string[])System.Collections.ArrayList.Adapter(e.Values).ToArray(typeof(string)));
			return 0;
		}

		#endregion

		/// <summary>
		///  Name of the designer function
		/// </summary>
		[
		DefaultValue(""),
		Category("Designer"),
		Description("Name of the designer function")
		]
		public string FunctionName
		{
			get{return m_FunctionName;}
			set{m_FunctionName = value;}
		}

		/// <summary>
		///  Description of the designer function
		/// </summary>
		[
		Category("Designer"),
		DefaultValue(""),
		Description("Description of the designer function")]
		public string Description
		{
			get{return m_Description;}
			set{m_Description = value;}
		}

		/// <summary>
		/// Name of the designer function group
		/// </summary>
		/// <remarks>
		/// If the string is empty the designer function is not assigned to a group.
		/// You can define several groups by using a tab-stop (\t) separated string.
		/// </remarks>
		[
		DefaultValue(""),
		Category("Designer"),
		Description("Name of the designer function group")
		]
		public string GroupName
		{
			get{return m_GroupName;}
			set{m_GroupName = value;}
		}

		/// <summary>
		/// Visible flag. Only visible functions are displayed in the appropriate lists.
		/// </summary>
		[
		Category("Designer"),
		DefaultValue(true),
		Description("Determines whether the function is visible or hidden")
		]
		public bool Visible
		{
			get{return m_Visible;}
			set{m_Visible = value;}
		}

		/// <summary>
		/// The setter rejects values below 0 or above 4 with LL_Parameter_Exception, before the
		/// field changes.
		/// </summary>
		[
		Category("Parameters"),
		DefaultValue(0),
		Description("Minimal count of parameters")
		]
		public int MinimalParameters
		{
			get{return m_MinimalParameters;}
			set
			{
				if (value < 0 || value > 4) 
					throw new LL_Parameter_Exception("MinimalParameters must be greater or equal than 0 and smaller than 4"); 
				m_MinimalParameters = value;
			}
		}

		[
		Category("Parameters"),
		DefaultValue(0),
		Description("Maximum count of parameters")
		]
		public int MaximumParameters
		{
			get{return m_MaximumParameters;}
			set
			{
				if (value < 0 || value > 4) 
					throw new LL_Parameter_Exception("MaximumParameters must be greater or equal than 0 and smaller than 4"); 
				m_MaximumParameters = value;
			}
		}

		/// <summary>
		/// Content serialization makes the forms designer write out the parameter's own properties
		/// rather than assign a new parameter object.
		/// </summary>
		[
		Category("Parameters"),
		Description("First function parameter"),
		TypeConverter(typeof(evrilix.ListLabel12.Design.DesignerFunctionParameterConverter)),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
		]
		public DesignerFunctionParameter Parameter1
		{
			get{return m_Parameter1;}
			set{m_Parameter1 = value;}
		}

		[
		Category("Parameters"),
		Description("Second function parameter"),
		TypeConverter(typeof(evrilix.ListLabel12.Design.DesignerFunctionParameterConverter)),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
		]
		public DesignerFunctionParameter Parameter2
		{
			get{return m_Parameter2;}
			set{m_Parameter2 = value;}
		}

		[
		Category("Parameters"),
		Description("Third function parameter"),
		TypeConverter(typeof(evrilix.ListLabel12.Design.DesignerFunctionParameterConverter)),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
		]
		public DesignerFunctionParameter Parameter3
		{
			get{return m_Parameter3;}
			set{m_Parameter3 = value;}
		}

		[
		Category("Parameters"),
		Description("Fourth function parameter"),
		TypeConverter(typeof(evrilix.ListLabel12.Design.DesignerFunctionParameterConverter)),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
		]
		public DesignerFunctionParameter Parameter4
		{
			get{return m_Parameter4;}
			set{m_Parameter4 = value;}
		}

		[
		Category("Parameters"),
		DefaultValue(LlParamType.All),
		Description("Type of the result value")
		]
		public LlParamType ResultType
		{
			get{return m_ResultType;}
			set{m_ResultType = value;}
		}
		
		#region Events

		/// <summary>
		/// Private delegate fields behind the explicit event accessors. They stay null until a
		/// handler is added, which the On methods check before invoking.
		/// </summary>
		EvaluateFunctionHandler EvaluateFunctionEvent;
		CheckFunctionSyntaxHandler CheckFunctionSyntaxEvent;
		ParameterAutoCompleteHandler ParameterAutoCompleteEvent;

		/// <summary>
		/// Event to evaluate the custom designer functions
		/// </summary>
		[Browsable(true), Description("Event to evaluate the custom designer functions")]
		public event EvaluateFunctionHandler EvaluateFunction
		{
			// Synchronized accessors lock on the instance, so handlers can be added and removed
			// from several threads without losing a change.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { EvaluateFunctionEvent += value;  }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {  EvaluateFunctionEvent -= value; }
		}

		/// <summary>
		/// The OnEvaluateFunction method raises the EvaluateFunction event.
		/// </summary>
		protected virtual void OnEvaluateFunction(EvaluateFunctionEventArgs e)
		{
			// Handlers run in the order they were attached. Each sees the same event args, so the
			// last one to set a value wins.
			if(EvaluateFunctionEvent != null) 
				EvaluateFunctionEvent(this, e);
		}

		/// <summary>
		/// The CheckFunctionSyntax event raises to check the specified syntax of a designer function.
		/// </summary>
		[Browsable(true), Description("Syntax check before evaluating the custom designer functions")]
		public event CheckFunctionSyntaxHandler CheckFunctionSyntax
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { CheckFunctionSyntaxEvent += value;  }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {  CheckFunctionSyntaxEvent -= value; }
		}

		/// <summary>
		/// The OnCheckFunctionSyntax method raises the CheckFunctionSyntax event.
		/// </summary>
		protected virtual void OnCheckFunctionSyntax(CheckFunctionSyntaxEventArgs e)
		{
			// With no handler the event args keep their defaults, so CheckSyntax reports the call
			// as valid.
			if(CheckFunctionSyntaxEvent != null) 
				CheckFunctionSyntaxEvent(this, e);
		}

		/// <summary>
		/// Event to provide auto complete values for function parameters
		/// </summary>
		[Browsable(true), Description("Provide auto complete values for function parameters")]
		public event ParameterAutoCompleteHandler ParameterAutoComplete
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { ParameterAutoCompleteEvent += value;  }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {  ParameterAutoCompleteEvent -= value; }
		}

		/// <summary>
		/// The OnParameterAutoComplete method raises the ParameterAutoComplete event.
		/// </summary>
		protected virtual void OnParameterAutoComplete(ParameterAutoCompleteEventArgs e)
		{
			// Without a handler the Values list stays empty.
			if (ParameterAutoCompleteEvent != null)
				ParameterAutoCompleteEvent(this, e);
		}

		#endregion


	}

	/// <summary>
	/// Custom List &amp; Label 12 function parameter. 
	/// </summary>
	/// <remarks>
	/// <code>
	///   ListLabel ListLabel1 = new ListLabel();
	///   
	///   evrilix.ListLabel12.DesignerFunction DesignerFunction1 = new evrilix.ListLabel12.DesignerFunction();
	///   DesignerFunction1.FunctionName = "MY_FUNCTION_NAME";
	///   DesignerFunction1.MinimalParameters = 1;
	///   DesignerFunction1.MaximumParameters = 2;
	///   DesignerFunction1.Parameter1.Type = evrilix.ListLabel12.LlParamType.All;  
	///   DesignerFunction1.Parameter2.Type = evrilix.ListLabel12.LlParamType.Double; 
	///   DesignerFunction1.ResultType = evrilix.ListLabel12.LlParamType.String;
	///   // set event handler:
	///   DesignerFunction1.EvaluateFunction += new evrilix.ListLabel12.EvaluateFunctionHandler(_EvaluateFunction);
	///   
	///   // add as function:
	///   ListLabel1.Functions.Add(DesignerFunction1);
	///   </code>
	/// </remarks>
	public class DesignerFunctionParameter
	{
		private LlParamType m_Type;
		private string m_Description;

		/// <summary>
		/// Default constructor
		/// </summary>
		public DesignerFunctionParameter()
		{
			// Type starts as All and the description as empty, matching the DefaultValue
			// attributes on the properties.
			m_Type = LlParamType.All;
			m_Description = string.Empty;
		}
		
		/// <summary>
		/// Constructor
		/// </summary>
		public DesignerFunctionParameter(string description)
		{
			// The description given here is shown as the parameter's value hint by
			// GetParaValueHint.
			m_Type = LlParamType.All;
			m_Description = description;
		}

		/// <summary>
		/// Type of the function parameter
		/// </summary>
		[
		DefaultValue(LlParamType.All),
		Description("Type of the parameter")
		]
		public LlParamType Type
		{
			get{return m_Type;}
			set{m_Type = value;}
		}

		[
		DefaultValue(""),
		Description("Description of the parameter")
		]
		public string Description
		{
			get{return m_Description;}
			set{m_Description = value;}
		}
	}

	/// <summary>
	/// Type safe collection of <see cref="DesignerFunction"/> objects.
	/// </summary>
	/// <remarks>
	/// <code>
	/// 	ListLabel ListLabel1 = new ListLabel();
	///   ListLabel1.Functions.AddRange(new evrilix.ListLabel12.DesignerFunction[] {DesignerFunction1,	DesignerFunction2} );
	/// </code>
	/// </remarks>
	public class DesignerFunctionCollection : System.Collections.CollectionBase 
	{
		/// <summary>
		/// Access element by index.
		/// </summary>
		public DesignerFunction this [int index] 
		{
          get 
		  {
              // The cast throws InvalidCastException only if something other than a
              // DesignerFunction reached the underlying list.
              return (DesignerFunction) this.List[index];
          }
			set {
              List[index] = value;
          }
		}

		/// <summary>
		/// Add an item to the collection.
		/// </summary>
		public int Add(DesignerFunction value) 
		{
			// Returns the index at which the function was stored; duplicates are not checked.
			return (List.Add(value));
		}

		/// <summary>
		/// Add an array of values to the collection.
		/// </summary>
		public void AddRange(DesignerFunction[] value) 
		{
			// Items are added one at a time in array order; a null array throws before anything is
			// added.
			for (int i = 0; i < value.Length; i++)
				Add(value[i]);
		}
    
		/// <summary>
		/// Add the values of another collection to the collection.
		/// </summary>
		public void AddRange(DesignerFunctionCollection value) 
		{
			// Count is read on every pass of the loop.
			for (int i = 0; i < value.Count; i++) 
				Add(value[i]);
		}

		/// <summary>
		/// Return true if collection contains the specified value.
		/// </summary>
		public bool Contains(DesignerFunction value) 
		{
			return (List.Contains(value));
		}

		/// <summary>
		/// Copy values of this collection to another array.
		/// </summary>
		public void CopyTo(DesignerFunction[] array, int index) 
		{
			List.CopyTo(array, index);
		}

		/// <summary>
		/// Return index of specified value.
		/// </summary>
		public int IndexOf(DesignerFunction value) 
		{
			return (List.IndexOf(value));
		}

		/// <summary>
		/// Add an item to the collection at the specifed index.
		/// </summary>
		public void Insert(int index, DesignerFunction value) 
		{
			List.Insert(index, value);
		}

		/// <summary>
		/// Typed enumerator.
		/// </summary>

		public DesignerFunctionEnumerator GetEnumerator() 
		{
			// Returning the typed enumerator lets foreach yield DesignerFunction values without a
			// cast.
			return new DesignerFunctionEnumerator(this);
		}

		/// <summary>
		/// Remove the specified item from the collection.
		/// </summary>
		public void Remove(DesignerFunction value) 
		{
			List.Remove(value);
		}

		/// <summary>
		/// Typed enumerator.
		/// </summary>
		public class DesignerFunctionEnumerator : System.Collections.IEnumerator 
		{
			/// <summary>
			/// Wraps the collection's untyped enumerator.
			/// </summary>
			private System.Collections.IEnumerator baseEnumerator;
			
			/// <summary>
			/// Constructor
			/// </summary>
			/// <param name="mappings"></param>
			public DesignerFunctionEnumerator(DesignerFunctionCollection mappings) 
			{
				  // The enumerator comes from CollectionBase's inner list, so changing the
				  // collection during enumeration makes MoveNext throw InvalidOperationException.
				  this.baseEnumerator = ((System.Collections.IEnumerable)mappings).GetEnumerator();
			}

			/// <summary>
			/// Implements the Current method
			/// </summary>
			public DesignerFunction Current 
			{
				get 
				{
					// Before the first MoveNext or after the last element, the wrapped enumerator
					// throws InvalidOperationException.
					return ((DesignerFunction)(baseEnumerator.Current));
				}
			}

			object System.Collections.IEnumerator.Current 
			{
				get 
				{
					return(baseEnumerator.Current);
				}
			}

			/// <summary>
			/// Implements the MoveNext method.
			/// </summary>
			public bool MoveNext() 
			{
				return (baseEnumerator.MoveNext());
			}

			/// <summary>
			/// The explicit and public members forward to the same wrapped enumerator, so either
			/// advances the same position.
			/// </summary>
			bool System.Collections.IEnumerator.MoveNext() 
			{
				return (baseEnumerator.MoveNext());
			}

			/// <summary>
			/// Implements the Reset method.
			/// </summary>
			public void Reset() 
			{
				// Reset returns to the position before the first element.
				baseEnumerator.Reset();
			}

			void System.Collections.IEnumerator.Reset() 
			{
				baseEnumerator.Reset();
			}
		}
	}
}
