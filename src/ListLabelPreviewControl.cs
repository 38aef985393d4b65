using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using evrilix.ListLabel12.Design;

namespace evrilix.ListLabel12
{
	/// <summary>
	/// A control that shows the pages of the preview file named by <see cref="FileName"/>, with a toolbar to move
	/// between the pages (<see cref="ShowToolbar"/>) and a bar of page thumbnails (<see cref="ShowThumbnails"/>).
	/// </summary>
	[Designer(typeof(ListLabelPreviewControlDesigner))]
	public class ListLabelPreviewControl : UserControl
	{
		#region Member Variables

		private string m_FileName = string.Empty;
		private PreviewFile m_PreviewFile;
		private int m_CurrentPage;
		private bool m_ShowToolbar;
		private bool m_ShowThumbnails;
		private PictureBox m_Page = new PictureBox();
		private FlowLayoutPanel m_Thumbnails = new FlowLayoutPanel();
		private ToolStrip m_Toolbar = new ToolStrip();
		private ToolStripButton m_Previous = new ToolStripButton("Previous");
		private ToolStripLabel m_PageLabel = new ToolStripLabel();
		private ToolStripButton m_Next = new ToolStripButton("Next");

		#endregion

		/// <summary>
		/// Constructor.
		/// </summary>
		public ListLabelPreviewControl()
		{
			m_Page.Dock = DockStyle.Fill;
			m_Page.SizeMode = PictureBoxSizeMode.Zoom;
			m_Page.BackColor = SystemColors.AppWorkspace;
			m_Thumbnails.Dock = DockStyle.Left;
			m_Thumbnails.Width = 110;
			m_Thumbnails.FlowDirection = FlowDirection.TopDown;
			m_Thumbnails.WrapContents = false;
			m_Thumbnails.AutoScroll = true;
			m_Thumbnails.Visible = false;
			m_Previous.Click += delegate { CurrentPage--; };
			m_Next.Click += delegate { CurrentPage++; };
			m_Toolbar.Items.AddRange(new ToolStripItem[] { m_Previous, m_PageLabel, m_Next });
			m_Toolbar.Visible = false;
			Controls.AddRange(new Control[] { m_Page, m_Thumbnails, m_Toolbar });
			ShowPage();
		}

		#region Properties

		/// <summary>
		/// The preview file shown; empty for none.
		/// </summary>
		/// <exception cref="LLSTG_NoStorage_Exception">The file is no preview file.</exception>
		[Description("Preview file to be displayed.")]
		[DefaultValue("")]
		public string FileName
		{
			get { return m_FileName; }
			set
			{
				PreviewFile file = string.IsNullOrEmpty(value) ? null : new PreviewFile(value, true);
				m_Page.Image = null;
				foreach (Control thumbnail in m_Thumbnails.Controls)
					thumbnail.Dispose();
				m_Thumbnails.Controls.Clear();
				if (m_PreviewFile != null)
					m_PreviewFile.Dispose();
				m_PreviewFile = file;
				m_FileName = value == null ? string.Empty : value;
				for (int i = 0; i < PageCount; i++)
				{
					PictureBox thumbnail = new PictureBox();
					thumbnail.Size = new Size(80, 113);
					thumbnail.SizeMode = PictureBoxSizeMode.Zoom;
					thumbnail.Image = file.GetPageImage(i);
					thumbnail.Tag = i;
					thumbnail.Click += delegate(object sender, System.EventArgs e) { CurrentPage = (int)((Control)sender).Tag; };
					m_Thumbnails.Controls.Add(thumbnail);
				}
				m_CurrentPage = 0;
				ShowPage();
			}
		}

		/// <summary>
		/// Whether the toolbar to move between the pages is shown.
		/// </summary>
		[Description("Show or hide the default toolbar.")]
		[DefaultValue(false)]
		public bool ShowToolbar
		{
			get { return m_ShowToolbar; }
			set { m_Toolbar.Visible = m_ShowToolbar = value; }
		}

		/// <summary>
		/// Whether the bar of page thumbnails is shown.
		/// </summary>
		[Description("Show or hide the thumbnail bar.")]
		[DefaultValue(false)]
		public bool ShowThumbnails
		{
			get { return m_ShowThumbnails; }
			set { m_Thumbnails.Visible = m_ShowThumbnails = value; }
		}

		/// <summary>
		/// The number of pages of the preview file.
		/// </summary>
		[Browsable(false)]
		public int PageCount
		{
			get { return m_PreviewFile == null ? 0 : m_PreviewFile.PageCount; }
		}

		/// <summary>
		/// The page shown, counted from 0.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int CurrentPage
		{
			get { return m_CurrentPage; }
			set
			{
				m_CurrentPage = System.Math.Max(0, System.Math.Min(value, PageCount - 1));
				ShowPage();
			}
		}

		#endregion

		private void ShowPage()
		{
			int count = PageCount;
			m_Page.Image = count > 0 ? m_PreviewFile.GetPageImage(m_CurrentPage) : null;
			m_PageLabel.Text = string.Format("{0} / {1}", count > 0 ? m_CurrentPage + 1 : 0, count);
			m_Previous.Enabled = m_CurrentPage > 0;
			m_Next.Enabled = m_CurrentPage < count - 1;
			foreach (PictureBox thumbnail in m_Thumbnails.Controls)
				thumbnail.BorderStyle = (int)thumbnail.Tag == m_CurrentPage ? BorderStyle.FixedSingle : BorderStyle.None;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && m_PreviewFile != null)
				m_PreviewFile.Dispose();
			base.Dispose(disposing);
		}
	}
}
