/*
 * Enumerates the variable collection, turning each stored name and value pair into a Variable.
 */
using System.Collections;

namespace evrilix.ListLabel12
{
	/// <summary>
	/// Typed enumerator for <see cref="Variable">evrilix.ListLabel12.Variable objects.</see>
	/// </summary>
	public class VariableEnumerator : ElementBaseEnumerator
	{
		internal VariableEnumerator(ListLabel ll, IDictionary values):base(ll, values)
		{
		}

		/// <summary>
		/// Implements the Current method.
		/// </summary>
		public override Element Current 
		{
			get 
			{
				// A new Variable is built on every read, so two reads of Current return separate
				// objects with the same name and value.
				return new Variable(m_LL, this.Name, this.Value);
			}
		}
	}
}
