using System;
using System.ComponentModel;
using System.Windows.Forms;
using evrilix.ListLabel12.Design;

namespace evrilix.ListLabel12
{
	/// <summary>
	/// An editor for formatted text. Its content, <see cref="Text"/>, is read and written as plain text or as RTF,
	/// as <see cref="TextMode"/> says; it is used for a <see cref="ParentComponent"/>.
	/// </summary>
	[Designer(typeof(ListLabelRTFControlDesigner))]
	public class ListLabelRTFControl : UserControl
	{
		#region Member Variables

		private RichTextBox m_Editor = new RichTextBox();
		private ListLabel m_ParentComponent;
		private LlRTFTextMode m_TextMode = LlRTFTextMode.Plain;

		#endregion

		/// <summary>
		/// Constructor.
		/// </summary>
		public ListLabelRTFControl()
		{
			m_Editor.Dock = DockStyle.Fill;
			Controls.Add(m_Editor);
		}

		#region Properties

		/// <summary>
		/// The component the editor works for. It must be set before the content is used.
		/// </summary>
		[Description("Parent component for the editor.")]
		[DefaultValue(null)]
		public ListLabel ParentComponent
		{
			get { return m_ParentComponent; }
			set { m_ParentComponent = value; }
		}

		/// <summary>
		/// Whether <see cref="Text"/> is read and written as plain text or as RTF.
		/// </summary>
		[Description("Text mode for content property. Set to Plain for Plain text, RTF otherwise.")]
		[DefaultValue(LlRTFTextMode.Plain)]
		public LlRTFTextMode TextMode
		{
			get { return m_TextMode; }
			set { m_TextMode = value; }
		}

		/// <summary>
		/// The content, as plain text or as RTF depending on <see cref="TextMode"/>.
		/// </summary>
		/// <exception cref="NoParentComponentException">ParentComponent has not been set (outside a forms designer,
		/// whose ControlDesigner writes the control's name into Text).</exception>
		public override string Text
		{
			get
			{
				CheckParentComponent();
				return m_TextMode == LlRTFTextMode.RTF ? m_Editor.Rtf : m_Editor.Text;
			}
			set
			{
				CheckParentComponent();
				if (m_TextMode == LlRTFTextMode.RTF)
					m_Editor.Rtf = value;
				else
					m_Editor.Text = value;
			}
		}

		#endregion

		private void CheckParentComponent()
		{
			if (m_ParentComponent == null && !DesignMode)
				throw new NoParentComponentException("ParentComponent has not been set.");
		}
	}
}
