/*
 * Checks that the preview storage rejects a plain text file and a missing file with two different
 * exceptions, then prints one list project into four preview targets using a single ListLabel. The
 * print lambda resets the record counter, sets PreviewControl, prints, and reads the PreviewFile
 * back from the target that received it. The DefineFields handler and its counter are shared by
 * every print, so the reset is what makes each run start again at item1.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using evrilix.ListLabel12;
using Xunit;

namespace ListLabel12.Tests
{
	/// <summary>
	/// Printing to the preview in the application's own window, and the preview storage's errors.
	/// </summary>
	public class PreviewTests : TempFolderTests
	{
		[Fact]
		public void PreviewFileRefusesFilesThatAreNoPreview()
		{
			string text = Path.Combine(m_Dir, "notes.txt");
			File.WriteAllText(text, "no preview");
			// A file that exists but holds plain text fails as having no storage, while a path
			// that does not exist fails as a read error.
			Assert.Throws<LLSTG_NoStorage_Exception>(() => new PreviewFile(text, true));
			Assert.Throws<LLSTG_Read_Exception>(() => new PreviewFile(Path.Combine(m_Dir, "missing.ll"), true));
		}

		/// <summary>
		/// A three-row list with two rows a page, printed with LlPrintMode.PreviewControl to each kind of
		/// PreviewControl: each gets the preview file with both pages and the printed rows.
		/// </summary>
		[Fact]
		public void PrintToPreviewControls()
		{
			string project = Path.Combine(m_Dir, "stock.lst");
			File.WriteAllText(project, "type=List\nrows=2\ncolumn=Item\ncolumn=Qty\n");
			using (ListLabel ll = new ListLabel(LlLanguage.English))
			using (PrintPreviewControl printPreview = new PrintPreviewControl())
			using (PrintPreviewDialog dialog = new PrintPreviewDialog())
			using (ListLabelDocument document = new ListLabelDocument())
			using (ListLabelPreviewControl control = new ListLabelPreviewControl())
			{
				int record = 0;
				ll.DefineFields += (s, e) =>
				{
					// In design mode the handler feeds sample row 1 and leaves the counter alone;
					// otherwise it advances record, so a real run yields rows 1, 2 and 3.
					int i = e.IsDesignMode ? 1 : ++record;
					ll.Fields.Add("Item", "item" + i);
					ll.Fields.Add("Qty", i * 10);
					// The third real record ends the data; with rows=2 in the project this gives
					// item1 and item2 on page 0 and item3 on page 1.
					e.IsLastRecord = !e.IsDesignMode && record == 3;
				};
				Func<object, PreviewFile> print = target =>
				{
					record = 0;
					ll.PreviewControl = target;
					ll.Print(LlProject.List, project, false, LlPrintMode.PreviewControl, LlBoxType.None, "", false, m_Dir);
					// The two Windows Forms targets are expected to have a ListLabelDocument
					// assigned as their Document, so the file is read from there; the bare
					// document holds it directly.
					return target is PrintPreviewControl ? ((ListLabelDocument)printPreview.Document).PreviewFile
						: target is PrintPreviewDialog ? ((ListLabelDocument)dialog.Document).PreviewFile
						: document.PreviewFile;
				};
				foreach (object target in new object[] { printPreview, dialog, document })
				{
					PreviewFile file = print(target);
					Assert.Equal(2, file.PageCount);
					Assert.Contains("item2", file.GetPageText(0));
					Assert.Contains("item3", file.GetPageText(1));
					Assert.Equal(827, file.GetPageImage(1).Width);
				}

				control.ShowToolbar = true;
				control.ShowThumbnails = true;
				print(control);
				// The control is expected to name its file after the project, in the same folder,
				// with the .ll extension.
				Assert.Equal(Path.Combine(m_Dir, "stock.ll"), control.FileName);
				Assert.Equal(2, control.PageCount);
				// Clicking the toolbar's Next button moves from page 0 to page 1; Single throws if
				// there is no toolbar or more than one Next button.
				control.Controls.OfType<ToolStrip>().Single().Items.OfType<ToolStripButton>().Single(b => b.Text == "Next").PerformClick();
				Assert.Equal(1, control.CurrentPage);
				// Clearing FileName unloads the preview, so the page count falls to 0.
				control.FileName = string.Empty;
				Assert.Equal(0, control.PageCount);
			}
		}
	}
}
