/*
 * Chart fields, after the variable pattern: a chart field is defined only when the loaded report
 * uses it, its name registered with the dictionary first; Clear resets the engine's chart field
 * definitions.
 */
using System;
using System.Collections;

namespace evrilix.ListLabel12
{
	/// <summary>
	/// A single chart field.
	/// </summary>
	public class ChartField : Element
	{
		internal ChartField(ListLabel ll, string name, object value):base(ll, name, value)
		{
		}

		/// <summary>
		/// Return true if the chart field is used in the report.
		/// </summary>
		public override bool IsUsed()
		{
			return m_LL.Core.LlPrintIsChartFieldUsed(this.m_Name);
		}
	}

	/// <summary>
	/// Typed enumerator for <see cref="ChartField"/> objects.
	/// </summary>
	public class ChartFieldEnumerator : ElementBaseEnumerator
	{
		internal ChartFieldEnumerator(ListLabel ll, IDictionary values):base(ll, values)
		{
		}

		public override Element Current
		{
			get{return new ChartField(m_LL, this.Name, this.Value);}
		}
	}

	/// <summary>
	/// Type safe collection of <see cref="ChartField"/> objects.
	/// </summary>
	public class ChartFieldCollection : ElementBaseCollection
	{
		public ChartFieldCollection(ListLabel ll):base(ll)
		{
		}

		public override ElementBaseEnumerator GetEnumerator()
		{
			return new ChartFieldEnumerator(m_LL, this.m_Values);
		}

		public override void Clear()
		{
			m_LL.Core.LlDefineChartFieldStart();
			base.Clear();
		}

		protected override void DefineElement(string name, string value)
		{
			DefineElement(name, value, LlFieldType.Text);
		}

		protected override void DefineElement(string name, string value, LlFieldType fieldType)
		{
			if (m_LL.Core.LlPrintIsChartFieldUsed(name))
			{
				m_LL.Dictionary.Fields.AddComplex(name);
				m_LL.Core.LlDefineChartFieldExt(name, value, fieldType);
			}
		}

		protected override void DefineElement(string name, IntPtr value, LlFieldType fieldType)
		{
			if (m_LL.Core.LlPrintIsChartFieldUsed(name))
			{
				m_LL.Dictionary.Fields.AddComplex(name);
				m_LL.Core.LlDefineChartFieldExtHandle(name, value, fieldType);
			}
		}
	}
}
