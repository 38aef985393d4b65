using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;

namespace evrilix.ListLabel12
{
	/// <summary>
	/// A preview file, as a print with <see cref="LlPrintMode.PreviewControl"/> writes it: its pages as images.
	/// </summary>
	public class PreviewFile : IDisposable
	{
		#region Storage calls

		[DllImport("ll12engine", CharSet = CharSet.Unicode)]
		private static extern int LlStgsysStorageOpen(string file, int readOnly);

		[DllImport("ll12engine")]
		private static extern int LlStgsysStorageClose(int storage);

		[DllImport("ll12engine")]
		private static extern int LlStgsysGetPageCount(int storage);

		[DllImport("ll12engine")]
		private static extern int LlStgsysGetPageBitmap(int storage, int page, out IntPtr bitmap);

		[DllImport("ll12engine", CharSet = CharSet.Unicode)]
		private static extern int LlStgsysGetPageText(int storage, int page, StringBuilder buffer, int size);

		#endregion

		#region Member Variables

		private int m_Storage;
		private Image[] m_Pages;

		#endregion

		/// <summary>
		/// Opens a preview file.
		/// </summary>
		/// <exception cref="LLSTG_NoStorage_Exception">The file is no preview file.</exception>
		/// <exception cref="LLSTG_Read_Exception">The file cannot be read.</exception>
		public PreviewFile(string fileName, bool readOnly)
		{
			m_Storage = LLException.CheckReturn(LlStgsysStorageOpen(fileName, readOnly ? 1 : 0));
			m_Pages = new Image[LLException.CheckReturn(LlStgsysGetPageCount(m_Storage))];
		}

		/// <summary>
		/// The number of pages.
		/// </summary>
		public int PageCount
		{
			get { return m_Pages.Length; }
		}

		/// <summary>
		/// The image of a page (counted from 0). It belongs to the preview file and is disposed with it.
		/// </summary>
		public Image GetPageImage(int page)
		{
			if (m_Pages[page] == null)
			{
				IntPtr bitmap;
				LLException.CheckReturn(LlStgsysGetPageBitmap(m_Storage, page, out bitmap));
				m_Pages[page] = Image.FromHbitmap(bitmap);
			}
			return m_Pages[page];
		}

		/// <summary>
		/// The text printed on a page (counted from 0).
		/// </summary>
		internal string GetPageText(int page)
		{
			StringBuilder text = new StringBuilder(LLException.CheckReturn(LlStgsysGetPageText(m_Storage, page, null, 0)) + 1);
			LlStgsysGetPageText(m_Storage, page, text, text.Capacity);
			return text.ToString();
		}

		/// <summary>
		/// Disposes the page images and releases the storage.
		/// </summary>
		public void Dispose()
		{
			if (m_Storage <= 0)
				return;
			foreach (Image page in m_Pages)
			{
				if (page != null)
					page.Dispose();
			}
			LlStgsysStorageClose(m_Storage);
			m_Storage = 0;
		}
	}
}
