/*
 * Display names for the names of tables, columns, variables and fields, shown by the designer in
 * place of the names (localisation). Fields.Add fills the table; the collections call AddComplex for
 * each name they define, which hands the engine the display names the table holds for the name's
 * parts (split at '.', ':' and '@', as in "Orders.CustomerID@Customers.ID:Name") and for the whole
 * name.
 */
using System;
using System.Collections;

namespace evrilix.ListLabel12
{
	/// <summary>
	/// Display names for data item names.
	/// </summary>
	public class ListLabelDictionary
	{
		private ListLabel m_LL;
		/// <summary>
		/// The display names of data item names.
		/// </summary>
		public readonly ItemDictionary Fields;

		public ListLabelDictionary(ListLabel ll)
		{
			m_LL = ll;
			Fields = new ItemDictionary(this);
		}

		/// <summary>
		/// A table of name -> display name.
		/// </summary>
		public class ItemDictionary
		{
			private ListLabelDictionary m_Owner;
			private Hashtable m_Items = new Hashtable();

			internal ItemDictionary(ListLabelDictionary owner)
			{
				m_Owner = owner;
			}

			/// <summary>
			/// Sets the display name of a name.
			/// </summary>
			public void Add(string name, string displayName)
			{
				m_Items[name] = displayName;
			}

			/// <summary>
			/// Hands the engine the display names held for the parts of the name and for the whole name.
			/// </summary>
			public void AddComplex(string name)
			{
				if (m_Items.Count == 0)
					return;
				foreach (string part in name.Split('.', ':', '@'))
					if (m_Items.Contains(part))
						m_Owner.m_LL.Core.LlSetDictionaryEntry(part, (string)m_Items[part]);
				if (m_Items.Contains(name))
					m_Owner.m_LL.Core.LlSetDictionaryEntry(name, (string)m_Items[name]);
			}

			/// <summary>
			/// The display name of a name; without one, the name itself when useNameAsDefault is
			/// set, else null.
			/// </summary>
			public string GetItemDisplayName(string name, bool useNameAsDefault)
			{
				if (m_Items.Contains(name))
					return (string)m_Items[name];
				return useNameAsDefault ? name : null;
			}
		}
	}
}
