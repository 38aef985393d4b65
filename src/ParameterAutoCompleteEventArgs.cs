/*
 * Carries a zero-based parameter index to ParameterAutoComplete handlers and collects the
 * suggested values, which DesignerFunction joins with tabs.
 */
using System;
using System.Collections.Specialized;

namespace evrilix.ListLabel12
{
	/// <summary>
	/// An event raised when function parameters need an auto complete value hint.
	/// </summary>
	public class ParameterAutoCompleteEventArgs : System.EventArgs
	{
		private int _ParameterIndex;
		private System.Collections.IList _Values;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="parameterIndex"></param>
		public ParameterAutoCompleteEventArgs(int parameterIndex)
		{
			_ParameterIndex = parameterIndex;
			// A StringCollection accepts only strings. No setter is exposed, so handlers add
			// suggestions to this list.
			_Values = new StringCollection();
		}

		public int ParameterIndex
		{
			get{return _ParameterIndex;}
			set{_ParameterIndex = value;}
		}

		public System.Collections.IList Values
		{
			get{return _Values;}
		}
	}

}
