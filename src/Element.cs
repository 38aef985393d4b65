/*
 * The base of the variable, field and chart field collections. A collection keeps name -> value
 * pairs and defines each value with the engine, by its type, through the DefineElement overloads of
 * the derived collection (which asks the engine whether the report uses the name first):
 *   string as Text; null and DBNull as empty Text; bool as Boolean "True"/"False"; the numeric
 *   types as Numeric in the invariant culture; DateTime as Date, the OLE date number (invariant);
 *   a Bitmap as Drawing through a bitmap handle; anything else (enums too) as its ToString() text.
 * The bitmap handles are made once per Bitmap and freed by Clear and Dispose. Under Mono such a
 * handle is a GDI+ image (a clone of the bitmap), which GdipDisposeImage frees; there is no
 * DeleteObject for it.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Runtime.InteropServices;

namespace evrilix.ListLabel12
{
	/// <summary>
	/// One named value of a collection (a variable, field or chart field).
	/// </summary>
	public abstract class Element
	{
		protected ListLabel m_LL;
		protected string m_Name;
		protected object m_Value;

		protected Element(ListLabel ll, string name, object value)
		{
			m_LL = ll;
			m_Name = name;
			m_Value = value;
		}

		public string Name
		{
			get{return m_Name;}
		}

		public object Value
		{
			get{return m_Value;}
		}

		/// <summary>
		/// True if the report uses the element.
		/// </summary>
		public abstract bool IsUsed();
	}

	/// <summary>
	/// Enumerates the name -> value pairs of a collection; Current builds the typed element.
	/// </summary>
	public abstract class ElementBaseEnumerator : IEnumerator
	{
		protected ListLabel m_LL;
		private IDictionaryEnumerator m_Enumerator;

		protected ElementBaseEnumerator(ListLabel ll, IDictionary values)
		{
			m_LL = ll;
			m_Enumerator = values.GetEnumerator();
		}

		protected string Name
		{
			get{return (string)m_Enumerator.Key;}
		}

		protected object Value
		{
			get{return m_Enumerator.Value;}
		}

		public abstract Element Current { get; }

		object IEnumerator.Current
		{
			get{return Current;}
		}

		public bool MoveNext()
		{
			return m_Enumerator.MoveNext();
		}

		public void Reset()
		{
			m_Enumerator.Reset();
		}
	}

	/// <summary>
	/// Name -> value pairs defined with the engine (see the file's comment for the types).
	/// </summary>
	public abstract class ElementBaseCollection : IEnumerable, IDisposable
	{
		protected ListLabel m_LL;
		/// <summary>
		/// Name -> value, in the order first added.
		/// </summary>
		protected IDictionary m_Values = new OrderedDictionary();
		/// <summary>
		/// Bitmap -> the handle made for it.
		/// </summary>
		private Hashtable m_Handles = new Hashtable();

		[DllImport("gdiplus")]
		private static extern int GdipDisposeImage(IntPtr image);

		protected ElementBaseCollection(ListLabel ll)
		{
			m_LL = ll;
		}

		public abstract ElementBaseEnumerator GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		protected abstract void DefineElement(string name, string value);
		protected abstract void DefineElement(string name, string value, LlFieldType fieldType);
		protected abstract void DefineElement(string name, IntPtr value, LlFieldType fieldType);

		protected void AddElement(string name, string value, LlFieldType fieldType)
		{
			m_Values[name] = value;
			DefineElement(name, value, fieldType);
		}

		/// <summary>
		/// Adds (or replaces) a value and defines it with the engine by its type.
		/// </summary>
		public virtual void Add(string name, object value)
		{
			m_Values[name] = value;
			if (value is Enum)
			{
				DefineElement(name, value.ToString());
				return;
			}
			switch (Convert.GetTypeCode(value))
			{
				case TypeCode.Empty:
				case TypeCode.DBNull:
					DefineElement(name, string.Empty);
					break;
				case TypeCode.Boolean:
					DefineElement(name, (bool)value ? "True" : "False", LlFieldType.Boolean);
					break;
				case TypeCode.DateTime:
					DefineElement(name, ((DateTime)value).ToOADate().ToString(CultureInfo.InvariantCulture), LlFieldType.Date);
					break;
				case TypeCode.SByte: case TypeCode.Byte: case TypeCode.Int16: case TypeCode.UInt16:
				case TypeCode.Int32: case TypeCode.UInt32: case TypeCode.Int64: case TypeCode.UInt64:
				case TypeCode.Single: case TypeCode.Double: case TypeCode.Decimal:
					DefineElement(name, Convert.ToString(value, CultureInfo.InvariantCulture), LlFieldType.Numeric);
					break;
				default:
					if (value is Bitmap)
					{
						if (!m_Handles.Contains(value))
							m_Handles[value] = ((Bitmap)value).GetHbitmap();
						DefineElement(name, (IntPtr)m_Handles[value], LlFieldType.Drawing);
					}
					else
						DefineElement(name, value.ToString());
					break;
			}
		}

		/// <summary>
		/// Adds each column of the row as "&lt;table&gt;.&lt;column&gt;".
		/// </summary>
		public void AddFromDataRow(DataRow row, AutoDefineElementHandler handler)
		{
			AddFromDataRow(row, row.Table.TableName, handler);
		}

		/// <summary>
		/// Adds each column of the row as "&lt;prefix&gt;.&lt;column&gt;", or "&lt;prefix&gt;&lt;column&gt;" when
		/// the prefix ends with ':' or is empty. A handler sees each column (its name without the prefix) first
		/// and may rename it, change its value or suppress it.
		/// </summary>
		public void AddFromDataRow(DataRow row, string prefix, AutoDefineElementHandler handler)
		{
			if (prefix.Length > 0 && !prefix.EndsWith(":"))
				prefix += ".";
			foreach (DataColumn column in row.Table.Columns)
			{
				AutoDefineElementEventArgs e = new AutoDefineElementEventArgs(!m_LL.Core.IsPrinting, column.ColumnName, row[column], 0);
				if (handler != null)
					handler(m_LL, e);
				if (!e.Suppress)
					Add(prefix + e.Name, e.Value);
			}
		}

		public virtual void Clear()
		{
			m_Values.Clear();
			FreeHandles();
		}

		public virtual void Dispose()
		{
			m_Values.Clear();
			FreeHandles();
		}

		private void FreeHandles()
		{
			foreach (IntPtr handle in m_Handles.Values)
				GdipDisposeImage(handle);
			m_Handles.Clear();
		}
	}
}
