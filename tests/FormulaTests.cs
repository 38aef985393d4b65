/*
 * Tests formula evaluation: variables and fields by type, external calls through the Evaluate
 * event, designer functions with syntax checks and auto-complete values, designer objects, a
 * project's row filter and expression errors raised while printing. Add2 builds the shared ADD2
 * function, AddRows feeds a Qty field through DefineFields, and PrintToPreview prints to out.ll
 * and opens the pages for text and pixel checks. Failures surface as LL_Expression_Exception,
 * whose message carries the engine's error text.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using evrilix.ListLabel12;
using Xunit;

namespace ListLabel12.Tests
{
	/// <summary>
	/// Formulas: EvaluateExpression, designer
	/// functions and designer objects, the row filter and expression errors of a printed project.
	/// </summary>
	public class FormulaTests : TempFolderTests
	{
		/// <summary>ADD2(Double, Double) -> Double; refuses a negative first argument.</summary>
		static DesignerFunction Add2()
		{
			// Each call builds a new DesignerFunction, so each job gets its own handlers.
			DesignerFunction f = new DesignerFunction();
			f.FunctionName = "ADD2";
			f.Description = "Adds two numbers";
			f.GroupName = "Math";
			f.MinimalParameters = 2;
			f.MaximumParameters = 2;
			f.Parameter1.Type = LlParamType.Double;
			f.Parameter1.Description = "first";
			f.Parameter2.Type = LlParamType.Double;
			f.ResultType = LlParamType.Double;
			f.EvaluateFunction += (s, e) => e.ResultValue = Convert.ToDouble(e.Parameter1) + Convert.ToDouble(e.Parameter2);
			f.CheckFunctionSyntax += (s, e) =>
			{
				// A negative first argument marks the call invalid, and EvaluateExpression then
				// throws with ErrorText in its message.
				if (Convert.ToDouble(e.Parameter1) < 0)
				{
					e.IsValid = false;
					e.ErrorText = "ADD2 wants a positive first number";
				}
			};
			// Only the first parameter gets the values 1 and 2; ParameterIndex is zero-based here,
			// while the log names it parameter=1.
			f.ParameterAutoComplete += (s, e) => { if (e.ParameterIndex == 0) { e.Values.Add("1"); e.Values.Add("2"); } };
			return f;
		}

		/// <summary>The field Qty: 1 when designing, the rows 1..rows when printing.</summary>
		static void AddRows(ListLabel ll, int rows)
		{
			// row is shared by all calls; design-mode calls leave it at 0, and Math.Max still
			// defines Qty as 1.
			int row = 0;
			ll.DefineFields += (s, e) =>
			{
				if (!e.IsDesignMode)
					row++;
				ll.Fields.Add("Qty", Math.Max(row, 1));
				// With rows 5 the fifth print-time call ends the data; if rows were 0, a
				// design-mode call would set the flag, since row stays 0.
				e.IsLastRecord = row == rows;
			};
		}

		/// <summary>Prints the project to a preview file and opens it.</summary>
		PreviewFile PrintToPreview(ListLabel ll, string project)
		{
			// The output goes to out.ll in the test folder, which the returned PreviewFile opens.
			ll.ExportOptions["Export.Target"] = "PRV";
			ll.ExportOptions["Export.Path"] = m_Dir;
			ll.ExportOptions["Export.File"] = "out.ll";
			ll.Print(LlProject.List, project);
			return new PreviewFile(Path.Combine(m_Dir, "out.ll"), true);
		}

		[Fact]
		public void EvaluateExpressionGivesTypedValuesAndThrowsForBadOnes()
		{
			using (ListLabel ll = new ListLabel(LlLanguage.English))
			{
				// Each value's .NET type decides the type EvaluateExpression returns: string,
				// double, DateTime or bool.
				ll.Variables.Add("Customer", "Alice");
				ll.Variables.Add("Total", 12.5);
				ll.Variables.Add("Due", new DateTime(2024, 1, 31));
				ll.Variables.Add("Paid", true);
				ll.Fields.Add("Item", "Screws");
				// External$ calls reach this handler, and its ResultValue becomes the result, so
				// External$("x") gives ext:x.
				ll.Evaluate += (s, e) => e.ResultValue = "ext:" + e.Contents;

				Assert.Equal("Alice", ll.EvaluateExpression("Customer", false));
				Assert.Equal(12.5, ll.EvaluateExpression("Total", false));
				Assert.Equal(new DateTime(2024, 1, 31), ll.EvaluateExpression("Due", false));
				Assert.Equal(true, ll.EvaluateExpression("Paid", false));
				// true lets fields be named; with false, Item is an unknown name, as the first
				// throw below checks.
				Assert.Equal("Screws", ll.EvaluateExpression("Item", true));
				Assert.Equal("lit", ll.EvaluateExpression("\"lit\"", false));
				Assert.Equal("ext:x", ll.EvaluateExpression("External$(\"x\")", false));

				Assert.Contains("Unknown name: Item", Assert.Throws<LL_Expression_Exception>(() => ll.EvaluateExpression("Item", false)).Message);
				Assert.Contains("Unknown name: Nobody", Assert.Throws<LL_Expression_Exception>(() => ll.EvaluateExpression("Nobody", false)).Message);
				Assert.Contains("Syntax error", Assert.Throws<LL_Expression_Exception>(() => ll.EvaluateExpression("Total +", false)).Message);
			}
		}

		[Fact]
		public void DesignerFunctionIsCheckedAndEvaluatedInFormulas()
		{
			using (ListLabel ll = new ListLabel(LlLanguage.English))
			{
				ll.DesignerFunctions.Add(Add2());

				Assert.Equal(5.0, ll.EvaluateExpression("ADD2(2, 3)", false));
				Assert.Contains("ADD2 wants a positive first number",
					Assert.Throws<LL_Expression_Exception>(() => ll.EvaluateExpression("ADD2(-1, 3)", false)).Message);
				// One argument is fewer than MinimalParameters 2, so evaluation throws.
				Assert.Throws<LL_Expression_Exception>(() => ll.EvaluateExpression("ADD2(1)", false));
			}
		}

		[Fact]
		public void FunctionResultsReadInTheProcessCulture()
		{
			// The culture and LC_ALL are saved and put back in finally, so later tests see the
			// process settings unchanged.
			CultureInfo culture = Thread.CurrentThread.CurrentCulture;
			string locale = Environment.GetEnvironmentVariable("LC_ALL");
			DesignerFunction due = new DesignerFunction();
			due.FunctionName = "DUE";
			due.ResultType = LlParamType.Date;
			due.EvaluateFunction += (s, e) => e.ResultValue = new DateTime(2030, 1, 13);
			using (ListLabel ll = new ListLabel(LlLanguage.English))
			try
			{
				ll.DesignerFunctions.Add(Add2());
				ll.DesignerFunctions.Add(due);
				Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
				// ADD2(10, 0.5) must give 10.5 even though de-DE uses a decimal comma.
				Assert.Equal(10.5, ll.EvaluateExpression("ADD2(10, 0.5)", false));
				Thread.CurrentThread.CurrentCulture = new CultureInfo("en-GB");   // as Mono takes it from LC_ALL
				Environment.SetEnvironmentVariable("LC_ALL", "en_GB.UTF-8");
				// The Date result must come back unchanged under the day-first en-GB order.
				Assert.Equal(new DateTime(2030, 1, 13), ll.EvaluateExpression("DUE()", false));
			}
			finally
			{
				Thread.CurrentThread.CurrentCulture = culture;
				Environment.SetEnvironmentVariable("LC_ALL", locale);
			}
		}

		[Theory]
		[InlineData(LlLanguage.German, "ADD2(Numerisch, Numerisch)\tNumerisch\tAdds two numbers")]
		[InlineData(LlLanguage.English, "ADD2(Numeric, Numeric)\tNumeric\tAdds two numbers")]
		public void DesignerListsVisibleFunctionsInTheJobsLanguage(LlLanguage language, string signature)
		{
			// Design lists the functions in the log, with the parameter type named in the job's
			// language, Numerisch or Numeric.
			string file = Path.Combine(m_Dir, "functions.lst");
			using (ListLabel ll = new ListLabel(language, true, m_Log))
			{
				DesignerFunction hidden = new DesignerFunction();
				hidden.FunctionName = "SECRET";
				// Visible false keeps SECRET out of the listed functions, while EvaluateExpression
				// can still call it.
				hidden.Visible = false;
				hidden.ResultType = LlParamType.String;
				hidden.EvaluateFunction += (s, e) => e.ResultValue = "psst";
				ll.DesignerFunctions.Add(Add2());
				ll.DesignerFunctions.Add(hidden);
				ll.Design(LlProject.List, file);

				// Parameter 2 has no Description, so its hint falls back to Parameter 2, and it
				// has no auto-complete values.
				Assert.Equal(new[] { "Designer function " + signature,
					"Designer function ADD2 group=\"Math\" description=\"Math\"",
					"Designer function ADD2 parameter=1 type=Double hint=\"first\" values=\"1\\t2\"",
					"Designer function ADD2 parameter=2 type=Double hint=\"Parameter 2\" values=\"\"" },
					LogLines("Designer function"));
				Assert.Equal("psst", ll.EvaluateExpression("SECRET()", false));
			}
		}

		[Fact]
		public void ProjectColumnCallsTheFunctionAndItsFilterLeavesRowsOut()
		{
			string file = Path.Combine(m_Dir, "filter.lst");
			// The project has a Qty column, a column computed by ADD2(Qty, 10) and a row filter
			// ODD(Qty).
			File.WriteAllText(file, "type=List\ncolumn=Qty\ncolumn=ADD2(Qty, 10)\nfilter=ODD(Qty)\n");
			using (ListLabel ll = new ListLabel(LlLanguage.English))
			{
				DesignerFunction odd = new DesignerFunction();
				odd.FunctionName = "ODD";
				odd.MinimalParameters = odd.MaximumParameters = 1;
				odd.ResultType = LlParamType.Bool;
				// With Qty 1 to 5, only 1, 3 and 5 pass.
				odd.EvaluateFunction += (s, e) => e.ResultValue = Convert.ToInt32(e.Parameter1) % 2 == 1;
				ll.DesignerFunctions.Add(Add2());
				ll.DesignerFunctions.Add(odd);
				int failed = 0;
				// Rows 2 and 4 fail the filter, so the count is 2.
				ll.FailsFilter += (s, e) => failed++;

				AddRows(ll, 5);
				using (PreviewFile pages = PrintToPreview(ll, file))
					Assert.Equal(new[] { "1 | 11", "3 | 13", "5 | 15" }, pages.GetPageText(0).Split('\n').Where(l => l.Contains('|')));
				Assert.Equal(2, failed);
			}
		}

		[Fact]
		public void BrokenProjectExpressionRaisesExpressionErrorAndThrows()
		{
			string file = Path.Combine(m_Dir, "broken.lst");
			// The text line ends in a dangling +, which is a syntax error.
			File.WriteAllText(file, "type=List\ntext=\"Total: \" +\ncolumn=Qty\n");
			using (ListLabel ll = new ListLabel(LlLanguage.English))
			{
				List<string> errors = new List<string>();
				ll.ExpressionError += (s, e) => errors.Add(e.ErrorText);
				AddRows(ll, 1);

				// The print raises ExpressionError exactly once and then throws.
				Assert.Throws<LL_Expression_Exception>(() => PrintToPreview(ll, file));
				Assert.Contains("Syntax error", Assert.Single(errors));
			}
		}

		[Fact]
		public void DesignerObjectIsListedPlacedAndDrawnOnEveryPage()
		{
			string file = Path.Combine(m_Dir, "stamp.lst");
			using (ListLabel ll = new ListLabel(LlLanguage.English, true, m_Log))
			{
				DesignerObject stamp = new DesignerObject();
				stamp.ObjectName = "Stamp";
				stamp.Description = "Paid stamp";
				List<Rectangle> drawn = new List<Rectangle>();
				stamp.DrawDesignerObject += (s, e) =>
				{
					drawn.Add(e.ClipRectangle);
					// The surface the object draws on measures 827 by 1169 units.
					Assert.Equal(new SizeF(827, 1169), e.Graphics.VisibleClipBounds.Size);
					e.Graphics.FillRectangle(Brushes.Red, e.ClipRectangle);
				};
				ll.DesignerObjects.Add(stamp);
				// 15 rows fill two pages, and the stamp is drawn once on each.
				AddRows(ll, 15);
				ll.Design(LlProject.List, file);
				Assert.Equal(new[] { "Designer object name=\"Stamp\" description=\"Paid stamp\"" }, LogLines("Designer object"));
				// Design stores the placed object in the project file as the line object=Stamp.
				Assert.Contains("object=Stamp", File.ReadAllLines(file));

				using (PreviewFile pages = PrintToPreview(ll, file))
				{
					Assert.Equal(2, pages.PageCount);
					Assert.Equal(2, drawn.Count);
					for (int page = 0; page < 2; page++)
					{
						Bitmap image = (Bitmap)pages.GetPageImage(page);
						// The centre of the rectangle recorded for each page is red on that page.
						Assert.Equal(Color.Red.ToArgb(), image.GetPixel(drawn[page].X + drawn[page].Width / 2, drawn[page].Y + drawn[page].Height / 2).ToArgb());
					}
				}
			}
		}
	}
}
