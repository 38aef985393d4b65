/*
 * Tests of ListLabel.Design: each builds a ListLabel, usually logging to m_Log, registers
 * definition and designer handlers, designs project files in the test folder, and checks the
 * written project lines, the handler calls it collected and log lines read back through LogLines.
 * CustomersAndOrders supplies the two related tables used by the binding, dictionary and
 * design-mode tests. Within one test the steps build on each other: later Design calls see the
 * LastDesignerFile, saved-file list, AutoMasterMode and binding left by earlier ones.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Web;
using evrilix.ListLabel12;
using Xunit;

// The engine's defaults (handle -1) are global, and ListLabel's constructor sets the log path on them
// before it opens its job: test classes running in parallel would swap their logs.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ListLabel12.Tests
{
	/// <summary>
	/// Designing reports: the designer stand-in's session, read back from the
	/// project file it writes and from the engine's debug log.
	/// </summary>
	public class DesignTests : TempFolderTests
	{
		/// <summary>
		/// Every project file of these tests goes through here, so all of them land in m_Dir from
		/// TempFolderTests.
		/// </summary>
		string TempFile(string name)
		{
			return Path.Combine(m_Dir, name);
		}

		/// <summary>
		/// A fresh DataSet on every call: Customers (ID, Name) and Orders (CustomerID, Amount), one
		/// row each, joined by the relation CustomersOrders from Customers.ID to Orders.CustomerID;
		/// the expected lines naming CustomersOrders and Customers.ID come from this relation.
		/// </summary>
		static DataSet CustomersAndOrders()
		{
			DataSet ds = new DataSet();
			DataTable customers = ds.Tables.Add("Customers");
			customers.Columns.Add("ID", typeof(int));
			customers.Columns.Add("Name", typeof(string));
			customers.Rows.Add(1, "Alice");
			DataTable orders = ds.Tables.Add("Orders");
			orders.Columns.Add("CustomerID", typeof(int));
			orders.Columns.Add("Amount", typeof(double));
			orders.Rows.Add(1, 9.5);
			ds.Relations.Add("CustomersOrders", customers.Columns["ID"], orders.Columns["CustomerID"]);
			return ds;
		}

		[Fact]
		public void DesignWritesTheDefinedDataAndKeepsItWhenDesignedAgain()
		{
			string file = TempFile("report.lst");
			List<string> saved = new List<string>();
			// The third argument is the debug log path that LogLines reads back; the test at 613
			// passes none and so checks only files and handler calls.
			using (ListLabel ll = new ListLabel(LlLanguage.English, true, m_Log))
			{
				ll.DefineVariables += (s, e) =>
				{
					ll.Variables.Add("Company", "Acme");
					ll.Variables.Add("Total", 12.5);
					// The user object's edit handler appends red; to its parameters, which the
					// project then stores and the log shows going from empty to red;.
					ll.Variables.AddUserObject("Signature", "", null, (s2, e2) => e2.Parameters += "red;");
				};
				ll.DefineFields += (s, e) =>
				{
					ll.Fields.Add("Item", "Screws");
					ll.Fields.Add("Qty", 12);
				};
				ll.SaveFilename += (s, e) => saved.Add(e.FileName);
				// Deletes this process's registry key (false: no error when it is absent) before
				// the empty LastDesignerFile is asserted, so no earlier run's value can meet that
				// assertion.
				Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree(@"Software\evrilix\CMBTLL\" + System.Diagnostics.Process.GetCurrentProcess().ProcessName, false);
				Assert.Equal("", ll.LastDesignerFile);

				ll.Design(LlProject.List, file);
				// With no project on disk the designer writes a fresh List: rows=10, the variables
				// as text lines in the order added, the fields as columns, then the user object
				// with its edited parameters.
				Assert.Equal(new[] { "type=List", "rows=10", "text=Company", "text=Total", "text=Signature",
					"column=Item", "column=Qty", "userobject=Signature:red;" }, File.ReadAllLines(file));
				Assert.Equal(new[] { file }, saved);
				Assert.Equal(file, ll.LastDesignerFile);
				Assert.Contains("Callback EditUserObject name=\"Signature\" parameters=\"\" -> parameters=\"red;\"", LogLines("Callback EditUserObject"));
				string second = TempFile("second.lst");
				ll.Design(LlProject.List, second);
				// A second Design replaces LastDesignerFile with the newer path.
				Assert.Equal(second, ll.LastDesignerFile);

				// a hand-edited project is loaded, kept and handed its parameters
				File.WriteAllText(file, "type=List\nrows=3\ntext=Company\ncolumn=Qty * 2\nuserobject=Signature:blue;\n");
				// The hand-written project is kept: rows=3 and the column expression survive,
				// Total, Signature and Item are not added again, and the stored parameters blue;
				// get red; appended by the handler.
				ll.Design(LlProject.List, file);
				Assert.Equal(new[] { "type=List", "rows=3", "text=Company", "column=Qty * 2", "userobject=Signature:blue;red;" },
					File.ReadAllLines(file));
				// SaveFilename fired once per Design, in call order.
				Assert.Equal(new[] { file, second, file }, saved);

				File.WriteAllText(file, "type=Chart\n");
				// A project whose type line is not the List asked for is refused.
				Assert.Throws<LL_CfgBadFile_Exception>(() => ll.Design(LlProject.List, file));
			}
		}

		[Fact]
		public void DesignerEventsRunAndTheApplicationMayTakeTheSave()
		{
			string file = TempFile("events.lst");
			List<string> events = new List<string>();
			using (ListLabel ll = new ListLabel(LlLanguage.English, true, m_Log))
			{
				ll.DefineVariables += (s, e) => ll.Variables.Add("Company", "Acme");
				ll.DefineFields += (s, e) => ll.Fields.Add("Item", "Screws");
				ll.ModifyMenu += (s, e) => events.Add("ModifyMenu");
				ll.EnableMenu += (s, e) => events.Add("EnableMenu");
				ll.ShowHelp += (s, e) => events.Add("ShowHelp " + e.HelpType);
				ll.VariableHelpText += (s, e) => { events.Add("Help " + e.Name); e.HelpText = "About " + e.Name; };
				// IsProcessed marks the menu choice as handled; as the asserts below show, the
				// save is then left to the application, so no file appears and SaveFilename never
				// fires.
				ll.SelectMenu += (s, e) => { events.Add("SelectMenu"); e.IsProcessed = true; };
				ll.SaveFilename += (s, e) => events.Add("SaveFilename");

				ll.Design(LlProject.List, file);
				// One help text per variable and per field, after the menu and help events.
				Assert.Equal(new[] { "ModifyMenu", "EnableMenu", "ShowHelp Context", "Help Company", "Help Item", "SelectMenu" }, events);
				Assert.False(File.Exists(file));
				Assert.Equal(new[] { "Designer save left to the application" }, LogLines("Designer save"));
			}
		}

		[Fact]
		public void DataBoundDesignGivesTheTableTree()
		{
			string file = TempFile("bound.lst");
			using (ListLabel ll = new ListLabel(LlLanguage.English, true, m_Log))
			{
				// Customers is the master: Orders appears as a child table (table=>) named with
				// its relation, with extra columns reaching back through the relation to the
				// master's ID and Name.
				ll.SetDataBinding(CustomersAndOrders(), "Customers");
				ll.AutoShowSelectFile = false;
				ll.Design(LlProject.List, file);
				Assert.Equal(new[] { "type=List", "rows=10", "table=Customers", "column=Customers.ID", "column=Customers.Name",
					"table=>Orders@CustomersOrders", "column=Orders.CustomerID", "column=Orders.Amount",
					"column=Orders.CustomerID@Customers.ID:ID", "column=Orders.CustomerID@Customers.ID:Name" }, File.ReadAllLines(file));

				// the master's columns as variables: Orders is a root table joined to the master
				File.Delete(file);
				// AsVariables turns the master's columns into text lines and makes Orders a root
				// table, without >, still joined by the relation.
				ll.AutoMasterMode = LlAutoMasterMode.AsVariables;
				ll.Design(LlProject.List, file);
				Assert.Equal(new[] { "type=List", "rows=10", "text=Customers.ID", "text=Customers.Name",
					"table=Orders@CustomersOrders", "column=Orders.CustomerID", "column=Orders.Amount",
					"column=Orders.CustomerID@Customers.ID:ID", "column=Orders.CustomerID@Customers.ID:Name" }, File.ReadAllLines(file));

				// all tables: a suppressed table is left out, a renamed column shows its new name
				File.Delete(file);
				ll.AutoMasterMode = LlAutoMasterMode.AsFields;
				// An empty member binds every table; the Suppress handler drops Orders and the
				// field handler renames Customers.Name to Customers.NameText before it reaches the
				// designer.
				ll.SetDataBinding(CustomersAndOrders(), "");
				ll.AutoDefineTable += (s, e) => e.Suppress = e.Name == "Orders";
				ll.AutoDefineField += (s, e) => { if (e.Name.EndsWith("Name")) e.Name = e.Name + "Text"; };
				ll.Design(LlProject.List, file);
				Assert.Equal(new[] { "type=List", "rows=10", "table=Customers", "column=Customers.ID", "column=Customers.NameText" },
					File.ReadAllLines(file));
			}
		}

		public class Order { public double Amount { get; set; } }
		public class Customer { public string Name { get; set; } public List<Order> Orders { get; set; } }

		[Fact]
		public void LabelCardAndOtherSourcesGiveTheirProjects()
		{
			using (ListLabel ll = new ListLabel(LlLanguage.English, true, m_Log))
			{
				ll.DefineVariables += (s, e) => ll.Variables.Add("Company", "Acme");
				ll.Design(LlProject.Label, TempFile("a.lbl"));
				ll.Design(LlProject.Card, TempFile("a.crd"));
			}
			Assert.Equal(new[] { "type=Label", "labels=1", "text=Company" }, File.ReadAllLines(TempFile("a.lbl")));
			Assert.Equal(new[] { "type=Card", "text=Company" }, File.ReadAllLines(TempFile("a.crd")));

			using (ListLabel ll = new ListLabel(LlLanguage.English, true, m_Log))
			{
				ll.AutoShowSelectFile = false;
				ll.DataSource = new List<Customer> { new Customer { Name = "Alice", Orders = new List<Order> { new Order { Amount = 2 } } } };
				ll.Design(LlProject.List, TempFile("generic.lst"));
				string[] lines = File.ReadAllLines(TempFile("generic.lst"));
				// A generic list names its table after the element type; its List<Order> property
				// becomes the child table Customer_Orders over the relation Customer2Orders.
				Assert.Equal(new[] { "table=Customer", "table=>Customer_Orders@Customer2Orders" }, lines.Where(l => l.StartsWith("table=")));
				Assert.Contains("column=Customer.Name", lines);
				Assert.Contains("column=Customer_Orders.Amount", lines);

				// A BindingSource over the DataSet with member Customers gives the same tables as
				// SetDataBinding did at 548.
				ll.DataSource = new System.Windows.Forms.BindingSource(CustomersAndOrders(), "Customers");
				ll.Design(LlProject.List, TempFile("binding.lst"));
				Assert.Equal(new[] { "table=Customers", "table=>Orders@CustomersOrders" }, File.ReadAllLines(TempFile("binding.lst")).Where(l => l.StartsWith("table=")));

				// A single DataTable gives no table= line, only its columns.
				ll.DataSource = CustomersAndOrders().Tables["Orders"];
				ll.Design(LlProject.List, TempFile("table.lst"));
				Assert.Equal(new[] { "type=List", "rows=10", "column=Orders.CustomerID", "column=Orders.Amount" }, File.ReadAllLines(TempFile("table.lst")));
			}
		}

		[Fact]
		public void DesignAfterAPrintBrokenOffSeesDesignModeAndEveryDefinition()
		{
			using (ListLabel ll = new ListLabel(LlLanguage.English))
			{
				List<bool> designMode = new List<bool>();
				ll.DefineFields += (s, e) =>
				{
					// The row callback runs once per field and records IsDesignMode; the throw
					// outside design mode ends the Print below midway.
					ll.Fields.AddFromDataRow(CustomersAndOrders().Tables["Customers"].Rows[0], (o, a) => designMode.Add(a.IsDesignMode));
					if (!e.IsDesignMode)
						throw new InvalidOperationException("broken off");
				};
				File.WriteAllText(TempFile("id.lst"), "type=List\ncolumn=Customers.ID\n");
				Assert.Throws<InvalidOperationException>(() => ll.Print(LlProject.List, TempFile("id.lst")));
				designMode.Clear();
				ll.Design(LlProject.List, TempFile("new.lst"));
				// Both fields were defined again in design mode after the aborted Print, and the
				// new project lists both columns.
				Assert.Equal(new[] { true, true }, designMode);
				Assert.Equal(new[] { "type=List", "rows=10", "column=Customers.ID", "column=Customers.Name" }, File.ReadAllLines(TempFile("new.lst")));
			}
		}

		[Fact]
		public void DictionaryDisplayNamesReachTheDesigner()
		{
			using (ListLabel ll = new ListLabel(LlLanguage.English, true, m_Log))
			{
				// Entries translate a table name, a bare column name or a full table.column name;
				// per the log, the full-name entry wins (Kundennummer), otherwise table and column
				// are translated apart (Kunden.Kundenname).
				ll.Dictionary.Fields.Add("Customers", "Kunden");
				ll.Dictionary.Fields.Add("Name", "Kundenname");
				ll.Dictionary.Fields.Add("Customers.ID", "Kundennummer");
				ll.SetDataBinding(CustomersAndOrders(), "Customers");
				ll.AutoShowSelectFile = false;
				ll.Design(LlProject.List, TempFile("names.lst"));
				Assert.Contains("Designer field name=\"Customers.Name\" type=Text display=\"Kunden.Kundenname\"", LogLines("Designer field"));
				Assert.Contains("Designer field name=\"Customers.ID\" type=Numeric display=\"Kundennummer\"", LogLines("Designer field"));
				// The sort order's display text adds [+] to the translated column for ascending.
				Assert.Contains("Designer sort order table=\"Customers\" id=\"Name ASC\" display=\"Kundenname [+]\"", LogLines("Designer sort order"));
				Assert.Contains("Designer table name=\"Customers\" display=\"Kunden\"", LogLines("Designer table"));
			}
		}

		[Fact]
		public void DesignRefusesWithoutFileLicenceOrOnTheWeb()
		{
			using (ListLabel ll = new ListLabel(LlLanguage.English, true, m_Log))
			{
				// With an empty file name Design ends in LL_User_Aborted_Exception instead of
				// writing a project.
				Assert.Throws<LL_User_Aborted_Exception>(() => ll.Design("Designer", LlProject.List, "", true));
				ll.LicensingInfo = "a key";
				// A licence text the engine does not accept stops Design before any file is
				// written.
				Assert.Throws<LL_LicenseViolation_Exception>(() => ll.Design(LlProject.List, TempFile("licence.lst")));
				Assert.False(File.Exists(TempFile("licence.lst")));
				ll.LicensingInfo = "";
				// A current HttpContext makes Design refuse; the finally clears it so later tests
				// in this process do not run as web code.
				HttpContext.Current = new HttpContext(new HttpRequest("", "http://localhost/", ""), new HttpResponse(TextWriter.Null));
				try
				{
					Assert.Throws<LL_NoWebDesigner_Exception>(() => ll.Design(LlProject.List, TempFile("web.lst")));
				}
				finally
				{
					HttpContext.Current = null;
				}
			}
		}
	}
}
