/*
 * Wraps one report variable as an Element and asks the engine whether the current report uses it.
 */
namespace evrilix.ListLabel12
{
	/// <summary>
	/// A single List &amp; Label 12 variable object. You normally don't need to instantiate Variables
	/// yourself, since indirectly these objects make up the collection returned by the ListLabel.Variables property.
	/// </summary>
	public class Variable : Element
	{
		internal Variable(ListLabel ll, string name, object value):base(ll, name, value)
		{
		}

		/// <summary>
		/// Return true if Variable is used with name and expression in the underlying List &amp; Label Report.
		/// </summary>
		/// <returns></returns>
		public override bool IsUsed()
		{
			// The engine is queried on every call; no result is cached.
			return m_LL.Core.LlPrintIsVariableUsed(this.m_Name);
		}


	}
}
