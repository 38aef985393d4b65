/*
 * Keeps report variables and passes them to the engine's variable definitions. Values flow through
 * the base collection's AddElement into the DefineElement overrides here, which forward a variable
 * only when the loaded report uses it and register its name in the dictionary first. Clear resets
 * the engine's definitions before clearing local state. AddUserObject adds drawing variables and
 * can register draw and edit handlers on the ListLabel object, keyed by lower-cased name.
 */
using System;

namespace evrilix.ListLabel12
{
	/// <summary>
	/// Type safe collection of <see cref="Variable">evrilix.ListLabel12.Variable objects.</see>
	/// </summary>
	public class VariableCollection : ElementBaseCollection
	{

		public VariableCollection(ListLabel ll):base(ll)
		{
		}
		
		/// <summary>
		/// New typed enumerator
		/// </summary>
		public override ElementBaseEnumerator GetEnumerator() 
		{
			// Enumeration yields Variable objects built from the stored name and value pairs.
			return new VariableEnumerator(m_LL, this.m_Values);
		}


		#region "members derived from evrilix.ListLabel12.ElementBaseCollection"


		public override void Clear()
		{
			// The engine's variable definitions are reset first, so it holds no variables the
			// local collection has dropped.
			m_LL.Core.LlDefineVariableStart();
			base.Clear();
		}

		/// <summary>
		/// Define LL.Variable
		/// </summary>
		/// <param name="name"></param>
		/// <param name="value"></param>
		protected override void DefineElement(string name, string value)
		{
			// A plain string value is defined as a Text field.
			DefineElement(name, value, LlFieldType.Text);
		}

		/// <summary>
		/// Define LL.Variable
		/// </summary>
		/// <param name="name"></param>
		/// <param name="value"></param>
		/// <param name="fieldType"></param>
		protected override void DefineElement(string name, string value, LlFieldType fieldType)
		{
			// Variables the loaded report does not use are skipped entirely, so they are neither
			// registered nor sent to the engine.
			if (m_LL.Core.LlPrintIsVariableUsed(name))
			{
				// The name is registered with the dictionary before the value is defined.
				m_LL.Dictionary.Fields.AddComplex(name);
				m_LL.Core.LlDefineVariableExt(name, value, fieldType);
			}
		}

		/// <summary>
		/// Internal defining routine
		/// </summary>
		/// <param name="name"></param>
		/// <param name="value"></param>
		/// <param name="fieldType"></param>
		protected override void DefineElement(string name, System.IntPtr value, LlFieldType fieldType)
		{
			// Same check as the string overload, but the value is passed as a handle through
			// LlDefineVariableExtHandle.
			if (m_LL.Core.LlPrintIsVariableUsed(name))
			{
				m_LL.Dictionary.Fields.AddComplex(name);
				m_LL.Core.LlDefineVariableExtHandle(name, value, fieldType);
			}
		}

		/// <summary>
		/// Add a name-value pair to the user object collection
		/// </summary>
		/// <param name="name">Name of the variable</param>
		/// <param name="value">Value of the variable: "filename=...;parameter=...;contents=..."</param>
		/// <param name="withDialog">A flag if the function raises a dialog event</param>
		public virtual void AddUserObject(string name, string value, bool withDialog)
		{
			// The flag only chooses between the two user-object field types; no handler is
			// registered here.
			if (withDialog)
				AddElement(name, value, LlFieldType.Drawing_UserObject_Dialog);
			else
				AddElement(name, value, LlFieldType.Drawing_UserObject);
		}

		/// <summary>
		/// Add a name-value pair with event handlers to the user object collection
		/// </summary>
		/// <param name="name">Name of the variable</param>
		/// <param name="value">Value of the variable: "filename=...;parameter=...;contents=..."</param>
		/// <param name="drawHandler">DrawUserObjectHandler</param>
		/// <param name="dialogHandler">EditUserObjectHandler</param>
		/// <remarks>
		/// <para>-If the event handler DrawUserObjectHandler is not provided, this function uses an internal method to draw a bitmap</para>
		/// <para>-If the event handler EditUserObjectHandler is null, this function doesn't display a dialog field</para>
		/// </remarks>
		public virtual void AddUserObject(string name, string value, DrawUserObjectHandler drawHandler, EditUserObjectHandler dialogHandler)
		{
			// Handlers are keyed by the lower-cased name, so registering "Logo" and then "LOGO"
			// replaces the first handler with the second.
			if (drawHandler != null)
				m_LL.UserObjects[name.ToLower()] = drawHandler;
			// The dialog field type follows only dialogHandler; a draw handler alone still adds a
			// plain user object.
			if (dialogHandler != null)
			{
				m_LL.UserObjectsDialogs[name.ToLower()] = dialogHandler;
				AddElement(name, value, LlFieldType.Drawing_UserObject_Dialog);
			}
			else
				AddElement(name, value, LlFieldType.Drawing_UserObject);
		}

		#endregion

	}
}
