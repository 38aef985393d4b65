using System.ComponentModel;
using System.Drawing.Printing;

namespace evrilix.ListLabel12
{
	/// <summary>
	/// A PrintDocument that prints the pages of a <see cref="PreviewFile"/>, one page of the file to each printed page.
	/// </summary>
	public class ListLabelDocument : PrintDocument
	{
		#region Member Variables

		private PreviewFile m_PreviewFile;
		private int m_Page;

		#endregion

		/// <summary>
		/// Constructor.
		/// </summary>
		public ListLabelDocument()
		{
		}

		/// <summary>
		/// Constructor for a document that prints the given preview file.
		/// </summary>
		public ListLabelDocument(PreviewFile previewFile)
		{
			m_PreviewFile = previewFile;
		}

		/// <summary>
		/// The preview file printed. The document disposes it when it is replaced or the document is disposed.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PreviewFile PreviewFile
		{
			get { return m_PreviewFile; }
			set
			{
				if (m_PreviewFile != null && m_PreviewFile != value)
					m_PreviewFile.Dispose();
				m_PreviewFile = value;
			}
		}

		protected override void OnBeginPrint(PrintEventArgs e)
		{
			m_Page = 0;
			base.OnBeginPrint(e);
		}

		protected override void OnPrintPage(PrintPageEventArgs e)
		{
			int count = m_PreviewFile == null ? 0 : m_PreviewFile.PageCount;
			if (m_Page < count)
				e.Graphics.DrawImage(m_PreviewFile.GetPageImage(m_Page++), e.PageBounds);
			e.HasMorePages = m_Page < count;
			base.OnPrintPage(e);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				PreviewFile = null;
			base.Dispose(disposing);
		}
	}
}
