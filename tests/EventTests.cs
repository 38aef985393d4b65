/*
 * Tests that print-time and viewer event handlers of ListLabel are raised and that what they draw
 * lands on the pages. Each test attaches handlers that record their arguments into lists or fill
 * areas with distinct colours, and then prints a project that Project writes into the temp folder.
 * It then checks the lists and samples preview pixels through At and Dark. Rows supplies the
 * records for every print, and PrintPages routes a print into out.ll in m_Dir so PreviewFile can
 * open it. The first test reuses one job for a list, a label and two printer runs, so handlers
 * added earlier stay attached to later prints.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using evrilix.ListLabel12;
using Xunit;

namespace ListLabel12.Tests
{
	/// <summary>
	/// Print-time events and viewer events: what the handlers draw is read from the
	/// preview pages' pixels, the rest from the handlers' arguments and the debug log.
	/// </summary>
	public class EventTests : TempFolderTests
	{
		/// <summary>The fields Item and Qty of count records a print.</summary>
		static void Rows(ListLabel ll, int count)
		{
			// record lives in the closure, so it keeps counting across every print on the same
			// job; a design-mode call uses 1 and does not advance it.
			int record = 0;
			ll.DefineFields += (s, e) =>
			{
				int i = e.IsDesignMode ? 1 : ++record;
				ll.Fields.Add("Item", "item" + i);
				ll.Fields.Add("Qty", i * 10);
				// The last record is the one where record is a multiple of count: with count 3 the
				// first print ends at record 3 and a second print on the same job ends at 6.
				e.IsLastRecord = !e.IsDesignMode && record % count == 0;
			};
		}

		/// <summary>Prints to a preview file (the "PRV" target) and opens it.</summary>
		PreviewFile PrintPages(ListLabel ll, LlProject type, string project)
		{
			// These export options stay set on the job until cleared, so every later print also
			// goes to out.ll in the test folder.
			ll.ExportOptions["Export.Target"] = "PRV";
			ll.ExportOptions["Export.Path"] = m_Dir;
			ll.ExportOptions["Export.File"] = "out.ll";
			ll.Print(type, project);
			return new PreviewFile(Path.Combine(m_Dir, "out.ll"), true);
		}

		/// <summary>
		/// Returns the ARGB value of one pixel of a rendered page, so it can be compared with
		/// Color.X.ToArgb().
		/// </summary>
		static int At(PreviewFile file, int page, int x, int y)
		{
			return ((Bitmap)file.GetPageImage(page)).GetPixel(x, y).ToArgb();
		}

		/// <summary>Whether text (a dark pixel) is drawn in the area.</summary>
		static bool Dark(PreviewFile file, int page, Rectangle area)
		{
			// Scans the area column by column and stops at the first pixel with brightness below
			// 0.3; an empty area returns false.
			Bitmap image = (Bitmap)file.GetPageImage(page);
			for (int x = area.Left; x < area.Right; x++)
				for (int y = area.Top; y < area.Bottom; y++)
					if (image.GetPixel(x, y).GetBrightness() < 0.3)
						return true;
			return false;
		}

		[Fact]
		public void PrintTimeEventsDrawOnThePagesAndThePrinterReportsItsJob()
		{
			// a page: the user objects Sig and Logo as text lines (y 40 and 60), then rows of two cells (x 40-413, 413-786) from y 80
			string list = Project("list.lst", "type=List\nrows=2\ntext=Sig\ntext=Logo\ncolumn=Item\ncolumn=Qty\nuserobject=Sig:thick\n");
			// The debug log is read after the job is disposed, to find the line for the
			// HostPrinter callback.
			string log = Path.Combine(m_Dir, "ll.log");
			using (ListLabel ll = new ListLabel(LlLanguage.English, true, log))
			{
				// Three records with rows=2 per page give two pages.
				Rows(ll, 3);
				List<string> drawn = new List<string>(), fields = new List<string>(), meter = new List<string>();
				// Sig gets its own draw callback, so its drawing (blue, y 50) comes from that
				// lambda; Logo has none and is drawn by the job-wide DrawUserObject handler (red,
				// y 70).
				ll.DefineVariables += (s, v) =>
				{
					ll.Variables.AddUserObject("Sig", "signed", (o, e) =>
					{
						// Parameters carries the text after the colon of the project line
						// userobject=Sig:thick.
						drawn.Add(e.Name + ":" + e.Contents + ":" + e.Parameters);
						e.Graphics.FillRectangle(Brushes.Blue, e.ClipRectangle);
					}, null);
					ll.Variables.AddUserObject("Logo", "logo.png", false);
				};
				ll.DrawUserObject += (s, e) =>
				{
					drawn.Add(e.Name + ":" + e.Contents + ":" + e.Parameters);
					e.Graphics.FillRectangle(Brushes.Red, e.ClipRectangle);
				};
				// Only the pre-draw call paints, a 30 by 30 green square that is sampled at (5,
				// 5).
				ll.DrawPage += (s, e) => { if (e.IsPreDraw) e.Graphics.FillRectangle(Brushes.Green, 0, 0, 30, 30); };
				// With program coloring, the line and field handlers paint the rows; even line
				// numbers get yellow.
				ll.TableColoring = LlTableColoring.Program;
				ll.DrawTableLine += (s, e) => { if (e.LineNumber % 2 == 0) e.Graphics.FillRectangle(Brushes.Yellow, e.ClipRectangle); };
				ll.DrawTableField += (s, e) =>
				{
					// Only the second cell (index 1, the Qty column) is recorded and painted
					// orange, sampled at x 780.
					if (e.FieldIndex != 1)
						return;
					fields.Add(e.LineType + ":" + e.LineNumber + ":" + e.Contents);
					e.Graphics.FillRectangle(Brushes.Orange, e.ClipRectangle);
				};
				ll.InfoMeter += (s, e) => meter.Add(e.Current + "/" + e.Total);

				using (PreviewFile file = PrintPages(ll, LlProject.List, list))
				{
					Assert.Equal(2, file.PageCount);
					Assert.Equal(new[] { "Sig:signed:thick", "Logo:logo.png:", "Sig:signed:thick", "Logo:logo.png:" }, drawn);
					Assert.Equal(new[] { "1:0:10", "1:1:20", "1:0:30" }, fields);
					for (int page = 0; page < 2; page++)
					{
						Assert.Equal(Color.Green.ToArgb(), At(file, page, 5, 5));
						Assert.Equal(Color.Blue.ToArgb(), At(file, page, 400, 50));
						Assert.Equal(Color.Red.ToArgb(), At(file, page, 400, 70));
						Assert.Equal(Color.Yellow.ToArgb(), At(file, page, 400, 97));
						Assert.Equal(Color.Orange.ToArgb(), At(file, page, 780, 97));
						Assert.True(Dark(file, page, new Rectangle(40, 80, 60, 20)));
					}
					Assert.Equal(Color.White.ToArgb(), At(file, 0, 400, 117));
				}
				Assert.Equal(new[] { "1/5", "2/5", "3/5", "4/5", "5/5" }, meter);

				// labels: DrawProject before and after each, two on a page
				List<Rectangle> labels = new List<Rectangle>();
				// label counts DefineVariables calls so the label print ends after two records;
				// the list's DefineVariables handler is still attached and runs too.
				int label = 0;
				ll.DefineVariables += (s, e) => e.IsLastRecord = !e.IsDesignMode && ++label == 2;
				ll.DrawProject += (s, e) =>
				{
					// The pre-draw call fills the label cyan; the post-draw call keeps its
					// rectangle so a pixel 5 units inside the lower right corner can be sampled.
					if (e.IsPreDraw)
						e.Graphics.FillRectangle(Brushes.Cyan, e.ClipRectangle);
					else
						labels.Add(e.ClipRectangle);
				};
				using (PreviewFile file = PrintPages(ll, LlProject.Label, Project("a.lbl", "type=Label\nlabels=2\ntext=Logo\n")))
				{
					Assert.Equal(2, labels.Count);
					foreach (Rectangle r in labels)
						Assert.Equal(Color.Cyan.ToArgb(), At(file, 0, r.Right - 5, r.Bottom - 5));
				}

				// the stand-in printer
				List<string> printer = new List<string>();
				ll.ExportOptions.Clear();
				ll.UseHostprinter = true;
				ll.HostPrinter += (s, e) => { printer.Add("host " + e.PrinterName); e.ResultValue = 7; };
				ll.ChangeDCPropertiesCreate += (s, e) => printer.Add("create " + e.PrinterName);
				ll.ChangeDCPropertiesDoc += (s, e) => printer.Add("doc " + e.PrinterName);
				ll.ChangeDCPropertiesPage += (s, e) => printer.Add("page " + e.PrinterName);
				int job = 0;
				ll.PrintJobInfo += (s, e) =>
				{
					// job keeps the first JobId seen, so each later report is checked against that
					// same job.
					job = job == 0 ? e.JobId : job;
					printer.Add("job " + (e.JobId == job) + " " + e.State);
				};
				// Host, create and doc events come once; the page event comes once for each of the
				// two pages.
				string[] pages = { "host Stand-in printer", "create Stand-in printer", "doc Stand-in printer", "page Stand-in printer", "page Stand-in printer" };
				ll.Print(LlProject.List, list);
				Assert.Equal(pages.Concat(new[] { "job True 1", "job True 2", "job True 3" }), printer);
				Assert.True(File.Exists(Path.Combine(m_Dir, "list.prn")));

				printer.Clear();
				// With supervision off no PrintJobInfo reports follow, so only the printer events
				// remain.
				ll.NoPrintJobSupervision = true;
				ll.Print(LlProject.List, list);
				Assert.Equal(pages, printer);
			}
			// The log shows the handler's ResultValue 7 as the callback's result.
			Assert.Contains("Callback HostPrinter printer=\"Stand-in printer\" -> 7", File.ReadAllText(log));
		}

		[Fact]
		public void ViewerAsksEachButtonsStateAndClicksClose()
		{
			string project = Project("view.lst", "type=List\ncolumn=Item\n");
			string log = Path.Combine(m_Dir, "ll.log");
			List<int> asked = new List<int>(), clicked = new List<int>();
			using (ListLabel ll = new ListLabel(LlLanguage.English, true, log))
			{
				// One record per print.
				Rows(ll, 1);
				ll.ViewerButtonState += (s, e) =>
				{
					asked.Add(e.Id);
					if (e.Id == 5)
						e.State = LlViewerButtonState.Hidden;
				};
				ll.ViewerButtonClicked += (s, e) => clicked.Add(e.Id);
				// A preview print with no parent window opens the viewer, which asks about buttons
				// 1 through 6; the assertions expect button 6, Close, to be clicked.
				ll.Print(null, LlProject.List, project, false, LlPrintMode.Preview, LlBoxType.None, IntPtr.Zero, "", false, m_Dir);
			}
			Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, asked);
			Assert.Equal(new[] { 6 }, clicked);
			string text = File.ReadAllText(log);
			// The log records each button's state before and after the handler, so Print (id 5)
			// goes from Enabled to Hidden.
			Assert.Contains("Viewer button=Print id=5 state=Enabled -> Hidden", text);
			Assert.Contains("Viewer button=Close id=6 state=Enabled -> Enabled", text);
		}

		[Fact]
		public void DrawObjectHidesTheTable()
		{
			string project = Project("hide.lst", "type=List\ntext=\"Title\"\ncolumn=Item\n");
			using (ListLabel ll = new ListLabel(LlLanguage.English))
			{
				Rows(ll, 2);
				List<string> calls = new List<string>();
				// Each object is reported before and after drawing; hiding the table in its
				// pre-draw call leaves no post-draw call for it, as the expected list shows.
				ll.DrawObject += (s, e) =>
				{
					calls.Add(e.Name + " " + e.ObjectType + " " + e.IsPreDraw);
					e.HideObject = e.Name == "Table";
				};
				using (PreviewFile file = PrintPages(ll, LlProject.List, project))
				{
					// The page text keeps a hidden: marker in the table's place.
					Assert.Equal("Title\nhidden: Table\n", file.GetPageText(0));
					Assert.Equal(new[] { "Text 1 True", "Text 1 False", "Table 2 True" }, calls);
					Assert.True(Dark(file, 0, new Rectangle(40, 40, 100, 20)));
					// The area the table would cover, x 40 to 787 and y 60 to 120, has no dark
					// pixel.
					Assert.False(Dark(file, 0, new Rectangle(40, 60, 747, 60)));
				}
			}
		}

		[Fact]
		public void CallbacksDisabledRaiseNone()
		{
			string project = Project("off.lst", "type=List\nrows=1\ntext=Sig\ncolumn=Item\n");
			// With false as the second argument, none of the handlers below is raised, whether
			// printing to the printer or to the preview.
			using (ListLabel ll = new ListLabel(LlLanguage.English, false))
			{
				int raised = 0;
				Rows(ll, 2);
				ll.DefineVariables += (s, v) => ll.Variables.AddUserObject("Sig", "x", (o, e) => raised++, null);
				ll.TableColoring = LlTableColoring.Program;
				ll.UseHostprinter = true;
				ll.DrawPage += (s, e) => raised++;
				ll.DrawObject += (s, e) => raised++;
				ll.DrawTableLine += (s, e) => raised++;
				ll.DrawTableField += (s, e) => raised++;
				ll.DrawUserObject += (s, e) => raised++;
				ll.InfoMeter += (s, e) => raised++;
				ll.HostPrinter += (s, e) => raised++;
				ll.ChangeDCPropertiesCreate += (s, e) => raised++;
				ll.ChangeDCPropertiesDoc += (s, e) => raised++;
				ll.ChangeDCPropertiesPage += (s, e) => raised++;
				ll.PrintJobInfo += (s, e) => raised++;
				ll.ViewerButtonState += (s, e) => raised++;
				ll.ViewerButtonClicked += (s, e) => raised++;
				ll.Print(LlProject.List, project);
				// The second print comes after a Language change, so the flag must also hold for
				// the job opened again by that change.
				ll.Language = LlLanguage.German;
				ll.Print(null, LlProject.List, project, false, LlPrintMode.Preview, LlBoxType.None, IntPtr.Zero, "", false, m_Dir);
				// off.prn shows that the printer print did run.
				Assert.True(File.Exists(Path.Combine(m_Dir, "off.prn")));
				Assert.Equal(0, raised);
			}
		}
	}
}
