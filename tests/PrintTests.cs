/*
 * Drives ListLabel print runs to the TXT export in the temp folder and compares that transcript,
 * split at its page markers, with the expected text; two tests read the engine's debug log
 * instead. Projects are either written by hand with Project, or produced by Design from the bound
 * data and optionally edited as text before printing. Data reaches the engine through DefineFields
 * and DefineVariables handlers, a DataSet, a generic list, a data reader or a proxy around one.
 * PrintErrors maps broken projects and settings to the exception each is expected to raise.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Web;
using evrilix.ListLabel12;
using Xunit;

namespace ListLabel12.Tests
{
	/// <summary>
	/// Printing lists, labels and cards, bound to data, and the print errors; each
	/// result is read from the transcript or the debug log.
	/// </summary>
	public class PrintTests : TempFolderTests
	{
		/// <summary>
		/// HttpContext.Current is static, so the web test's context must be cleared before the next
		/// test runs on this thread.
		/// </summary>
		public override void Dispose()
		{
			HttpContext.Current = null;
			base.Dispose();
		}


		/// <summary>
		/// Points the export at a TXT file called name in the temp folder and returns its full
		/// path, where the transcript is read after printing; nothing here creates a folder part of
		/// name.
		/// </summary>
		string Export(ListLabel ll, string name)
		{
			ll.ExportOptions["Export.Target"] = "TXT";
			ll.ExportOptions["Export.Path"] = m_Dir;
			ll.ExportOptions["Export.File"] = name;
			return Path.Combine(m_Dir, name);
		}

		/// <summary>A list handler: count records of Item/Qty, IsLastRecord on the last.</summary>
		static void Records(ListLabel ll, int count, Action<int, DefineElementsEventArgs> each = null)
		{
			int record = 0;
			ll.DefineFields += (s, e) =>
			{
				int i = e.IsDesignMode ? 1 : ++record;
				ll.Fields.Add("Item", "item" + i);
				ll.Fields.Add("Qty", i * 10);
				// each runs only for real records and before IsLastRecord is set, so it can still
				// change e, as the reset test does.
				if (!e.IsDesignMode && each != null)
					each(i, e);
				// With count 7, the seventh real record sets IsLastRecord; design-mode calls never
				// end the data.
				e.IsLastRecord = !e.IsDesignMode && record == count;
			};
		}

		static string[] Pages(string transcript)
		{
			// The transcript opens with the marker, so dropping empty pieces leaves one string per
			// page beginning with its number, e.g. "1 ---\n...".
			return File.ReadAllText(transcript).Split(new[] { "--- page " }, StringSplitOptions.RemoveEmptyEntries);
		}

		[Fact]
		public void ListPagesChartRowsAndExportTarget()
		{
			string project = Project("stock.lst", "type=List\nrows=3\ntext=Title\ncolumn=Item\ncolumn=Qty\nchart=Label + \"=\" + Value\n");
			using (ListLabel ll = new ListLabel(LlLanguage.English))
			{
				int pages = 0;
				// The counter advances on each real call, yet all three pages expect "Stock 1", so
				// variables are expected to be defined once for the whole list.
				ll.DefineVariables += (s, e) => ll.Variables.Add("Title", "Stock " + (e.IsDesignMode ? 0 : ++pages));
				Records(ll, 7, (i, e) =>
				{
					ll.ChartFields.Add("Label", "c" + i);
					ll.ChartFields.Add("Value", i);
				});
				ll.UseChartFields = true;
				string transcript = Export(ll, "out.txt");
				ll.Print(LlProject.List, project, false, LlPrintMode.Export);

				string[] p = Pages(transcript);
				// Seven records at rows=3 give pages of 3, 3 and 1 rows, and the chart lines c1=1
				// to c7=7 follow item7 on the last page.
				Assert.Equal(new[] { "1 ---\nStock 1\nitem1 | 10\nitem2 | 20\nitem3 | 30\n",
					"2 ---\nStock 1\nitem4 | 40\nitem5 | 50\nitem6 | 60\n",
					"3 ---\nStock 1\nitem7 | 70\nchart: c1=1\nchart: c2=2\nchart: c3=3\nchart: c4=4\nchart: c5=5\nchart: c6=6\nchart: c7=7\n" }, p);
			}
		}

		[Fact]
		public void PreviewWithResetProjectState()
		{
			string project = Project("reset.lst", "type=List\nrows=3\ntext=Title\ncolumn=Item\n");
			string log = Path.Combine(m_Dir, "ll.log");
			using (ListLabel ll = new ListLabel(LlLanguage.English, true, log))
			{
				int pages = 0;
				ll.DefineVariables += (s, e) => ll.Variables.Add("Title", "Group " + (e.IsDesignMode ? 0 : ++pages));
				// Resetting the project state at record 2 is expected to end page 1 after item2,
				// even with rows=3, and to start page 2 with a recomputed title, "Group 2".
				Records(ll, 5, (i, e) => e.ResetProjectState = i == 2);
				ll.Print(null, LlProject.List, project, false, LlPrintMode.Preview, LlBoxType.None, IntPtr.Zero, "", true, m_Dir);
			}
			string[] viewer = File.ReadAllLines(log).Where(l => l.StartsWith("Viewer page=")).ToArray();
			Assert.Equal(new[] { "Viewer page=1 line=\"Group 1\"", "Viewer page=1 line=\"item1\"", "Viewer page=1 line=\"item2\"",
				"Viewer page=2 line=\"Group 2\"", "Viewer page=2 line=\"item3\"", "Viewer page=2 line=\"item4\"", "Viewer page=2 line=\"item5\"" }, viewer);
			// The log is expected to show the viewer closed, and the preview file reset.ll is
			// expected to be gone afterwards.
			Assert.Contains("Viewer click=Close id=6 -> 0", File.ReadAllText(log));
			Assert.False(File.Exists(Path.Combine(m_Dir, "reset.ll")));
		}

		[Fact]
		public void LabelsWithCopiesAndCardsOnThePrinter()
		{
			foreach (string type in new[] { "Label", "Card" })
			{
				string project = Project("a." + type, "type=" + type + "\nlabels=2\ntext=Name\n");
				using (ListLabel ll = new ListLabel(LlLanguage.English))
				{
					int record = 0;
					ll.DefineVariables += (s, e) =>
					{
						ll.Variables.Add("Name", "n" + (e.IsDesignMode ? 0 : ++record));
						// In design mode record stays 0, so IsLastRecord is true only on the fifth
						// real record.
						e.IsLastRecord = record == 5;
					};
					// Labels print two copies of each record and cards one; either way five
					// records are expected to give five pages, with page 3 holding n3 twice as a
					// label or once as a card.
					ll.DefinePrintOptions += (s, e) => ll.Core.LlPrintSetOption(LlPrintOption.Copies, type == "Label" ? 2 : 1);
					ll.Print(type == "Label" ? LlProject.Label : LlProject.Card, project, false, LlPrintMode.Export);
				}
				string[] p = Pages(Path.Combine(m_Dir, "a.prn"));
				Assert.Equal(5, p.Length);
				Assert.Equal(type == "Label" ? "3 ---\nlabel: n3\nlabel: n3\n" : "3 ---\ncard: n3\n", p[2]);
			}
		}

		/// <summary>
		/// Two customers and three orders, linked on CustomerID: Ann has orders 10 and 12 with
		/// amounts 5 and 9, and Bob has order 11 with amount 7.
		/// </summary>
		static DataSet Shop()
		{
			DataSet ds = new DataSet();
			DataTable c = ds.Tables.Add("Customers"), o = ds.Tables.Add("Orders");
			c.Columns.Add("CustomerID", typeof(int));
			c.Columns.Add("Name");
			o.Columns.Add("OrderID", typeof(int));
			o.Columns.Add("CustomerID", typeof(int));
			o.Columns.Add("Amount", typeof(int));
			c.Rows.Add(1, "Ann");
			c.Rows.Add(2, "Bob");
			o.Rows.Add(10, 1, 5);
			o.Rows.Add(11, 2, 7);
			o.Rows.Add(12, 1, 9);
			ds.Relations.Add("CustomerOrders", c.Columns["CustomerID"], o.Columns["CustomerID"]);
			return ds;
		}

		/// <summary>Designs a new project for the bound data, lets edit change it, then prints it.</summary>
		string DesignAndPrint(ListLabel ll, string name, Func<string, string> edit = null)
		{
			string project = Path.Combine(m_Dir, name + ".lst");
			// Design with AutoDesignerFile set is expected to write a project for the bound data
			// to that path; edit receives the whole project text and returns the replacement.
			ll.AutoDesignerFile = project;
			ll.Design();
			if (edit != null)
				File.WriteAllText(project, edit(File.ReadAllText(project)));
			string transcript = Export(ll, name + ".txt");
			// These settings let the parameterless Print send the run to the export target without
			// asking for a project file.
			ll.AutoDestination = LlPrintMode.Export;
			ll.AutoShowSelectFile = false;
			ll.Print();
			return File.ReadAllText(transcript);
		}

		[Fact]
		public void DataSetAsFieldsWithSortOrderAndParentField()
		{
			using (ListLabel ll = new ListLabel(LlLanguage.English))
			{
				ll.SetDataBinding(Shop(), "Customers");
				// The edit cuts the designed project at its Orders sub-table and appends its own:
				// orders reached through CustomerOrders, sorted by Amount descending, and a column
				// that looks up the customer's Name through CustomerID. Ann's orders therefore
				// print as 12 (amount 9) before 10 (amount 5).
				string text = DesignAndPrint(ll, "fields", p => p.Substring(0, p.IndexOf("table=>Orders")) + "table=>Orders@CustomerOrders\n"
					+ "sort=Amount DESC\ncolumn=Orders.OrderID\ncolumn=Orders.CustomerID@Customers.CustomerID:Name\n");
				Assert.Contains("Ann\n  Orders: 12 | Ann\n  Orders: 10 | Ann\nCustomers: 2 | Bob\n  Orders: 11 | Bob\n", text);
			}
		}

		[Fact]
		public void DataSetAsVariablesGivesAPagePerCustomer()
		{
			using (ListLabel ll = new ListLabel(LlLanguage.English))
			{
				ll.SetDataBinding(Shop(), "Customers");
				// AsVariables is expected to give each customer a page of variables, with that
				// customer's orders as the list rows: page 1 for Ann with orders 10 and 12, and
				// page 2 for Bob with order 11.
				ll.AutoMasterMode = LlAutoMasterMode.AsVariables;
				Assert.Matches("^--- page 1 ---\n1\nAnn\nOrders: 10 [^\n]*\nOrders: 12 [^\n]*\n--- page 2 ---\n2\nBob\nOrders: 11 [^\n]*\n$",
					DesignAndPrint(ll, "vars"));
			}
		}

		[Fact]
		public void DataSetWithoutMemberPrintsEveryRootAndSubTable()
		{
			DataSet ds = Shop();
			DataTable calls = ds.Tables.Add("Calls"), notes = ds.Tables.Add("Notes");
			calls.Columns.Add("CustomerID", typeof(int));
			notes.Columns.Add("Text");
			calls.Rows.Add(1);
			calls.Rows.Add(2);
			notes.Rows.Add("hello");
			// Calls hangs under Customers through a second relation, while Notes has no relation
			// and is a root table of its own.
			ds.Relations.Add("CustomerCalls", ds.Tables["Customers"].Columns["CustomerID"], calls.Columns["CustomerID"]);
			using (ListLabel ll = new ListLabel(LlLanguage.English))
			{
				ll.DataSource = ds;
				// Each line keeps only the part before its first colon, which leaves the indented
				// table name; the final "" comes from the trailing newline.
				string[] tables = DesignAndPrint(ll, "all").Split('\n').Select(l => l.Split(':')[0]).ToArray();
				Assert.Equal(new[] { "--- page 1 ---", "Customers", "  Orders", "  Orders", "  Calls", "Customers", "  Orders", "  Calls", "Notes", "" }, tables);
			}
		}

		public class Order { public int Id { get; set; } }
		public class Customer
		{
			public string Name { get; set; }
			public List<Order> Orders { get; set; }
			public ConcurrentQueue<Order> Queued { get; set; }
			public Order[] Past { get; set; }
		}

		[Fact]
		public void GenericListWithAListMember()
		{
			using (ListLabel ll = new ListLabel(LlLanguage.English))
			{
				// Ann's orders come as a List, a ConcurrentQueue and an array; Bob's Queued and
				// Past stay null.
				ll.DataSource = new List<Customer> { new Customer { Name = "Ann", Orders = new List<Order> { new Order { Id = 1 }, new Order { Id = 2 } },
						Queued = new ConcurrentQueue<Order>(new[] { new Order { Id = 4 } }), Past = new[] { new Order { Id = 5 }, new Order { Id = 6 } } },
					new Customer { Name = "Bob", Orders = new List<Order> { new Order { Id = 3 } } } };
				// The edit keeps the designed project up to the first column after the first
				// sub-table line, then adds an Id column for Orders and sub-tables for Queued and
				// Past through the relations Customer2Queued and Customer2Past.
				string text = DesignAndPrint(ll, "list", p => p.Substring(0, p.IndexOf("column=", p.IndexOf("table=>"))) + "column=Customer_Orders.Id\n"
					+ "table=>Customer_Queued@Customer2Queued\ncolumn=Customer_Queued.Id\ntable=>Customer_Past@Customer2Past\ncolumn=Customer_Past.Id\n");
				Assert.Contains("Ann\n  Customer_Orders: 1\n  Customer_Orders: 2\n  Customer_Queued: 4\n  Customer_Past: 5\n  Customer_Past: 6\nCustomer: ", text);
				Assert.Contains("Bob\n  Customer_Orders: 3\n", text);
			}
		}

		[Fact]
		public void DataReaderWithNewLineAndNewPageHandlers()
		{
			DataTable t = Shop().Tables["Orders"];
			using (ListLabel ll = new ListLabel(LlLanguage.English))
			{
				int lines = 0, pages = 0;
				ll.AutoDefineNewLine += (s, e) => ll.Fields.Add("Line", e.IsDesignMode ? 0 : ++lines);
				ll.AutoDefineNewPage += (s, e) => ll.Variables.Add("Page", e.IsDesignMode ? 0 : ++pages);
				ll.DataSource = t.CreateDataReader();
				ll.AutoDesignerFile = Path.Combine(m_Dir, "reader.lst");
				ll.Design();
				// A data reader is read forward once, so Design has consumed the first one and
				// printing needs a fresh reader.
				ll.DataSource = t.CreateDataReader();
				string transcript = Export(ll, "reader.txt");
				ll.AutoDestination = LlPrintMode.Export;
				ll.AutoShowSelectFile = false;
				ll.Print();
				Assert.Equal("--- page 1 ---\n1\n1 | 10 | 1 | 5\n2 | 11 | 2 | 7\n3 | 12 | 1 | 9\n", File.ReadAllText(transcript));

				// Clone copies the Orders schema without its rows, so printing an empty table is
				// expected to fail with no data.
				ll.DataSource = t.Clone();
				Assert.Throws<LL_NoData_Exception>(() => ll.Print());
			}

			DataTable join = new DataTable();
			join.Columns.Add("OrderID", typeof(int));
			join.Columns.Add("Name");
			// Name_ stands for the second Name of a join; JoinReader reports it as Name, and the
			// project asks for it as Name2.
			join.Columns.Add("Name_");
			join.Rows.Add(10, "Ann", "Screws");
			// Advanced and plain data binding are both expected to print the joined row the same
			// way.
			foreach (bool advanced in new[] { true, false })
				using (ListLabel ll = new ListLabel(LlLanguage.English))
				{
					ll.AdvancedDataBinding = advanced;
					ll.DataSource = new JoinReader(join.CreateDataReader()).GetTransparentProxy();
					ll.AutoDesignerFile = Project("join.lst", "type=List\ncolumn=OrderID\ncolumn=Name\ncolumn=Name2\n");
					string transcript = Export(ll, "join.txt");
					ll.AutoDestination = LlPrintMode.Export;
					ll.AutoShowSelectFile = false;
					ll.Print();
					Assert.Equal("--- page 1 ---\n10 | Ann | Screws\n", File.ReadAllText(transcript));
				}
		}

		/// <summary>The reader of a join: a column named "X_" reads as a second "X".</summary>
		class JoinReader : RealProxy
		{
			readonly IDataReader m_Reader;

			/// <summary>
			/// Passing IDataReader to the base makes GetTransparentProxy return an object that can
			/// be used as an IDataReader.
			/// </summary>
			public JoinReader(IDataReader reader) : base(typeof(IDataReader)) { m_Reader = reader; }

			public override IMessage Invoke(IMessage msg)
			{
				IMethodCallMessage call = (IMethodCallMessage)msg;
				// Every call on the proxy is forwarded by reflection to the wrapped reader with
				// the same arguments.
				object result = call.MethodBase.Invoke(m_Reader, call.Args);
				// For a schema table returned by the reader, trailing underscores are cut from
				// each ColumnName, so Name_ is listed as Name.
				if (result is DataTable)
					foreach (DataRow row in ((DataTable)result).Rows)
						row["ColumnName"] = ((string)row["ColumnName"]).TrimEnd('_');
				// GetName results get the same trimming, and every other result is returned
				// unchanged.
				return new ReturnMessage(call.MethodName == "GetName" ? ((string)result).TrimEnd('_') : result, null, 0, call.LogicalCallContext, call);
			}
		}

		[Theory]
		[InlineData("missing", typeof(LL_CfgNotFound_Exception))]
		[InlineData("type=List\nrows=x\n", typeof(LL_CfgBadFile_Exception))]
		[InlineData("type=List\ntable=Customers\ncolumn=Customers.Name\n", typeof(LL_BadDatabaseStructure_Exception))]
		[InlineData("type=List\ncolumn=Qty +\n", typeof(LL_Expression_Exception))]
		[InlineData("licence", typeof(LL_LicenseViolation_Exception))]
		[InlineData("unwritable", typeof(LL_CannotCreateTempFile_Exception))]
		public void PrintErrors(string project, Type exception)
		{
			// "missing" names a file that is never written; "licence" and "unwritable" contain no
			// "=", so they get a minimal list project and the failure comes from the setting
			// applied below.
			string file = project == "missing" ? Path.Combine(m_Dir, "none.lst") : Project("e.lst", project.Contains("=") ? project : "type=List\n");
			using (ListLabel ll = new ListLabel(LlLanguage.English))
			{
				Records(ll, 1);
				if (project == "licence")
					ll.LicensingInfo = "key";
				if (project == "unwritable")
					Export(ll, "none/out.txt");
				// The exception type is compared exactly, so a subclass of the expected exception
				// would not match.
				Assert.Equal(exception, Record.Exception(() => ll.Print(LlProject.List, file, false, LlPrintMode.Export)).GetType());
			}
		}

		[Fact]
		public void WebRequestNeedsProjectAndExportOptionsThenExportsQuietly()
		{
			string project = Project("web.lst", "type=List\ncolumn=Item\n");
			string log = Path.Combine(m_Dir, "ll.log");
			using (ListLabel ll = new ListLabel(LlLanguage.English, true, log))
			using (ListLabel quiet = new ListLabel(LlLanguage.English, true, log))
			{
				Records(ll, 2);
				Records(quiet, 2);
				string transcript = Export(quiet, "web.txt");
				// made after the components: Mono's configuration cannot read the application settings under it
				HttpContext.Current = new HttpContext(new HttpRequest("", "http://localhost/", ""), new HttpResponse(TextWriter.Null));
				// Inside a web request, an empty project name with file selection on is expected
				// to fail as not found, and ll, which has no export options, is expected to have
				// no destination.
				Assert.Throws<LL_CfgNotFound_Exception>(() => ll.Print(LlProject.List, "", true, LlPrintMode.Export));
				Assert.Throws<LL_NoDestination_Exception>(() => ll.Print(LlProject.List, project, false, LlPrintMode.Export));
				// quiet has its export options set, so it prints both records to the transcript.
				quiet.Print(LlProject.List, project, false, LlPrintMode.Export);
				Assert.Equal("--- page 1 ---\nitem1\nitem2\n", File.ReadAllText(transcript));
			}
			string text = File.ReadAllText(log);
			// The web run is expected to turn on Export.Quiet and never open the print options
			// dialog.
			Assert.Contains("key=\"Export.Quiet\" value=\"1\"", text);
			Assert.DoesNotContain("LlPrintOptionsDialog", text);
		}
	}
}
