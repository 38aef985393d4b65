/*
 * Exposes a user-defined object to the report engine through the ILLXObject interface. The designer
 * lists it by ObjectName and Description and places it; when a page is printed the engine hands
 * the page's device context and the object's rectangle to Draw, which raises DrawDesignerObject
 * with a Graphics over that context. DesignerObjectCollection and its enumerator give typed
 * storage for several objects.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.Drawing;

namespace evrilix.ListLabel12
{
	/// <summary>
	/// Handler of <see cref="DesignerObject.DrawDesignerObject"/>.
	/// </summary>
	public delegate void DrawDesignerObjectHandler(object sender, DrawDesignerObjectEventArgs e);

	/// <summary>
	/// Custom designer object
	/// </summary>
	/// <remarks>
	/// <code>
	///   DesignerObject stamp = new DesignerObject();
	///   stamp.ObjectName = "Stamp";
	///   stamp.DrawDesignerObject += new DrawDesignerObjectHandler(_DrawStamp);
	///   ListLabel1.DesignerObjects.Add(stamp);
	/// </code>
	/// </remarks>
	[
	ToolboxItemAttribute(false),
	DefaultProperty("ObjectName"),
	DefaultEvent("DrawDesignerObject"),
	DebuggerDisplay("Custom Designer Object ( {ObjectName} )"),
	DesignTimeVisible(true),
	ToolboxBitmap(typeof(evrilix.ListLabel12.resfinder), "listlabel12unicode.ListLabel.bmp")
	]
	public class DesignerObject : System.ComponentModel.Component, ILLXObject
	{
		private string m_ObjectName = string.Empty;
		private string m_Description = string.Empty;
		DrawDesignerObjectHandler DrawDesignerObjectEvent;

		#region ILLXObject Member

		int ILLXObject.GetName(out string pbsName)
		{
			pbsName = ObjectName;
			return 0;
		}

		int ILLXObject.GetDescr(out string pbsDescr)
		{
			pbsDescr = Description;
			return 0;
		}

		/// <summary>
		/// Raises DrawDesignerObject with a Graphics over the page's device context, disposed after.
		/// </summary>
		int ILLXObject.Draw(long hDC, int left, int top, int right, int bottom)
		{
			using (DrawDesignerObjectEventArgs e = new DrawDesignerObjectEventArgs(new IntPtr(hDC), Rectangle.FromLTRB(left, top, right, bottom)))
				OnDrawDesignerObject(e);
			return 0;
		}

		#endregion

		/// <summary>
		/// Name of the designer object
		/// </summary>
		[DefaultValue(""), Category("Designer"), Description("Name of the designer object")]
		public string ObjectName
		{
			get{return m_ObjectName;}
			set{m_ObjectName = value;}
		}

		/// <summary>
		/// Description of the designer object
		/// </summary>
		[DefaultValue(""), Category("Designer"), Description("Description of the designer object")]
		public string Description
		{
			get{return m_Description;}
			set{m_Description = value;}
		}

		#region Events

		/// <summary>
		/// Event in which the application draws the object
		/// </summary>
		[Browsable(true), Description("Draws the custom designer object")]
		public event DrawDesignerObjectHandler DrawDesignerObject
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { DrawDesignerObjectEvent += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { DrawDesignerObjectEvent -= value; }
		}

		/// <summary>
		/// The OnDrawDesignerObject method raises the DrawDesignerObject event.
		/// </summary>
		protected virtual void OnDrawDesignerObject(DrawDesignerObjectEventArgs e)
		{
			if (DrawDesignerObjectEvent != null)
				DrawDesignerObjectEvent(this, e);
		}

		#endregion
	}

	/// <summary>
	/// A Graphics over the device context the object is drawn into, and the object's rectangle.
	/// </summary>
	public class DrawDesignerObjectEventArgs : System.EventArgs, System.IDisposable
	{
		private Graphics m_Graphics;
		private Rectangle m_ClipRectangle;

		public DrawDesignerObjectEventArgs(IntPtr hDC, Rectangle clipRectangle)
		{
			m_Graphics = GDIPlusHelper.GetGraphicsFromhDC(hDC);
			m_ClipRectangle = clipRectangle;
		}

		public void Dispose()
		{
			if (m_Graphics != null)
				m_Graphics.Dispose();
		}

		public Graphics Graphics
		{
			get{return m_Graphics;}
		}

		public Rectangle ClipRectangle
		{
			get{return m_ClipRectangle;}
		}
	}

	/// <summary>
	/// Type safe collection of <see cref="DesignerObject"/> objects.
	/// </summary>
	public class DesignerObjectCollection : System.Collections.CollectionBase
	{
		/// <summary>
		/// Access element by index.
		/// </summary>
		public DesignerObject this [int index]
		{
			get{return (DesignerObject)List[index];}
			set{List[index] = value;}
		}

		/// <summary>
		/// Add an item to the collection.
		/// </summary>
		public int Add(DesignerObject value)
		{
			return List.Add(value);
		}

		/// <summary>
		/// Add an array of values to the collection.
		/// </summary>
		public void AddRange(DesignerObject[] value)
		{
			foreach (DesignerObject o in value)
				Add(o);
		}

		/// <summary>
		/// Remove the specified item from the collection.
		/// </summary>
		public void Remove(DesignerObject value)
		{
			List.Remove(value);
		}

		/// <summary>
		/// Typed enumerator.
		/// </summary>
		public DesignerObjectEnumerator GetEnumerator()
		{
			return new DesignerObjectEnumerator(this);
		}

		/// <summary>
		/// Typed enumerator.
		/// </summary>
		public class DesignerObjectEnumerator : System.Collections.IEnumerator
		{
			private System.Collections.IEnumerator m_BaseEnumerator;

			public DesignerObjectEnumerator(DesignerObjectCollection mappings)
			{
				m_BaseEnumerator = ((System.Collections.IEnumerable)mappings).GetEnumerator();
			}

			public DesignerObject Current
			{
				get{return (DesignerObject)m_BaseEnumerator.Current;}
			}

			object System.Collections.IEnumerator.Current
			{
				get{return m_BaseEnumerator.Current;}
			}

			public bool MoveNext()
			{
				return m_BaseEnumerator.MoveNext();
			}

			public void Reset()
			{
				m_BaseEnumerator.Reset();
			}
		}
	}
}
