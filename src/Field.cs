/*
 * Report fields, after the variable pattern: a field is defined only when the loaded report uses
 * it, its name registered with the dictionary first; Clear resets the engine's field definitions.
 */
using System;
using System.Collections;

namespace evrilix.ListLabel12
{
	/// <summary>
	/// A single report field.
	/// </summary>
	public class Field : Element
	{
		internal Field(ListLabel ll, string name, object value):base(ll, name, value)
		{
		}

		/// <summary>
		/// Return true if the field is used in the report.
		/// </summary>
		public override bool IsUsed()
		{
			return m_LL.Core.LlPrintIsFieldUsed(this.m_Name);
		}
	}

	/// <summary>
	/// Typed enumerator for <see cref="Field"/> objects.
	/// </summary>
	public class FieldEnumerator : ElementBaseEnumerator
	{
		internal FieldEnumerator(ListLabel ll, IDictionary values):base(ll, values)
		{
		}

		public override Element Current
		{
			get{return new Field(m_LL, this.Name, this.Value);}
		}
	}

	/// <summary>
	/// Type safe collection of <see cref="Field"/> objects.
	/// </summary>
	public class FieldCollection : ElementBaseCollection
	{
		public FieldCollection(ListLabel ll):base(ll)
		{
		}

		public override ElementBaseEnumerator GetEnumerator()
		{
			return new FieldEnumerator(m_LL, this.m_Values);
		}

		public override void Clear()
		{
			m_LL.Core.LlDefineFieldStart();
			base.Clear();
		}

		protected override void DefineElement(string name, string value)
		{
			DefineElement(name, value, LlFieldType.Text);
		}

		protected override void DefineElement(string name, string value, LlFieldType fieldType)
		{
			if (m_LL.Core.LlPrintIsFieldUsed(name))
			{
				m_LL.Dictionary.Fields.AddComplex(name);
				m_LL.Core.LlDefineFieldExt(name, value, fieldType);
			}
		}

		protected override void DefineElement(string name, IntPtr value, LlFieldType fieldType)
		{
			if (m_LL.Core.LlPrintIsFieldUsed(name))
			{
				m_LL.Dictionary.Fields.AddComplex(name);
				m_LL.Core.LlDefineFieldExtHandle(name, value, fieldType);
			}
		}
	}
}
