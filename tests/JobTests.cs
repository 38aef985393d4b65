/*
 * Tests the job's lifecycle and the defining of data, read back from properties and from debug log
 * lines gathered by LogLines. OptionProperties finds the writable options and their DefaultValue
 * through reflection; Changed gives a different value of each type, and AssertValues compares the
 * job against a map. This lets options be checked for their defaults and for surviving a reopen.
 * Customer builds the one-row table used by the data-row tests.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using evrilix.ListLabel12;
using Xunit;

namespace ListLabel12.Tests
{
	/// <summary>
	/// Opening and configuring a job and defining data by hand, read back from the
	/// properties and from the engine's debug log ("LlDefineVariableExt name="N" contents="3.5"
	/// type=Numeric", "LlJobOpen language=German job=2", ...).
	/// </summary>
	public class JobTests : TempFolderTests
	{
		/// <summary>
		/// The properties with a DefaultValue; Language and Debug are set by the constructor, DataSource is no option.
		/// </summary>
		static IEnumerable<PropertyInfo> OptionProperties()
		{
			// DeclaredOnly keeps inherited properties out, and only properties carrying a
			// DefaultValue attribute count as options.
			return typeof(ListLabel).GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
				.Where(p => p.CanWrite && p.GetCustomAttribute<DefaultValueAttribute>() != null
					&& p.Name != "Language" && p.Name != "Debug" && p.Name != "DataSource");
		}

		static object Changed(object value)
		{
			// The new value differs from the given one: a bool is negated, an int goes up by 1, a
			// string becomes x and a Rectangle becomes a fixed one; anything else is treated as an
			// enum and moved to the next number, which need not be a named member.
			if (value is bool) return !(bool)value;
			if (value is int) return (int)value + 1;
			if (value is string) return "x";
			if (value is Rectangle) return new Rectangle(1, 2, 3, 4);
			return Enum.ToObject(value.GetType(), Convert.ToInt32(value) + 1);
		}

		static void AssertValues(ListLabel ll, Dictionary<PropertyInfo, object> expected)
		{
			// The static Equals handles boxed values and nulls; the message names the property and
			// both values.
			foreach (var pair in expected)
				Assert.True(Equals(pair.Value, pair.Key.GetValue(ll)), pair.Key.Name + " reads " + pair.Key.GetValue(ll) + ", not " + pair.Value);
		}

		static DataRow Customer()
		{
			DataTable table = new DataTable("Customers");
			table.Columns.Add("ID", typeof(int));
			table.Columns.Add("Name", typeof(string));
			table.Columns.Add("Note", typeof(string));
			// Rows.Add returns the new row: ID 1, Name Alice, Note secret.
			return table.Rows.Add(1, "Alice", "secret");
		}

		[Fact]
		public void OpenReadDefaultsSetAndDispose()
		{
			ListLabel ll = new ListLabel(LlLanguage.English, true, m_Log);
			// An open job has a handle other than -1, and the LlJobOpen log line ends with it.
			Assert.NotEqual(-1, ll.Core.Handle);
			Assert.Single(LogLines("LlJobOpen language=English"), l => l.EndsWith("job=" + ll.Core.Handle));
			AssertValues(ll, OptionProperties().ToDictionary(p => p, p => p.GetCustomAttribute<DefaultValueAttribute>().Value));
			int handle = ll.Core.Handle;
			// Dispose closes the job: the handle goes back to -1 and LlJobClose is the last log
			// line.
			ll.Dispose();
			Assert.Equal(-1, ll.Core.Handle);
			Assert.Equal("LlJobClose job=" + handle, File.ReadAllLines(m_Log).Last());
		}

		[Fact]
		public void OptionsSurviveLanguageChange()
		{
			using (ListLabel ll = new ListLabel(LlLanguage.English, true, m_Log))
			{
				// Every option is changed, then the Language change reopens the job, logged as a
				// new LlJobOpen; each changed value must carry over.
				var set = OptionProperties().ToDictionary(p => p, p => Changed(p.GetValue(ll)));
				foreach (var pair in set)
					pair.Key.SetValue(ll, pair.Value);
				ll.Language = LlLanguage.German;
				Assert.Equal("LlJobOpen language=German job=" + ll.Core.Handle, LogLines("LlJobOpen").Last());
				AssertValues(ll, set);
			}
		}

		[Fact]
		public void CultureJobKeepsItsLanguageAndLogWhenReopened()
		{
			string log = Path.Combine(m_Dir, "b.log");
			using (ListLabel ll = new ListLabel(new CultureInfo("de-DE"), true, m_Log))
			{
				// Changing the log path and MaxRTFVersion must keep the culture: every LlJobOpen
				// line in both logs uses LCID 1031 and German.
				ll.DebugLogFilePath = log;
				ll.MaxRTFVersion = 0x200;
				Assert.All(LogLines("LlJobOpen"), l => Assert.StartsWith("LlJobOpenLCID lcid=1031 language=German", l));
				Assert.StartsWith("LlJobOpenLCID lcid=1031 language=German", File.ReadAllLines(log).Single(l => l.StartsWith("LlJobOpen")));
			}
		}

		/// <summary>
		/// Runs in another AppDomain so that the parameterless constructor reads the app.config
		/// written by the test; MarshalByRefObject lets the call cross domains.
		/// </summary>
		public class ConfigProbe : MarshalByRefObject
		{
			public void Run()
			{
				using (new ListLabel())
				{
				}
			}
		}

		[Fact]
		public void ConfigKeysEnableLogAndChooseLanguage()
		{
			string config = Path.Combine(m_Dir, "app.config");
			File.WriteAllText(config, "<?xml version=\"1.0\"?><configuration><appSettings>"
				+ "<add key=\"ListLabel EnableDebug\" value=\"1\"/><add key=\"ListLabel DebugLogFilePath\" value=\"" + m_Log + "\"/>"
				+ "<add key=\"ListLabel Language\" value=\"German\"/></appSettings></configuration>");
			// The new domain loads from the test assembly's folder and uses the written config
			// file.
			AppDomainSetup setup = new AppDomainSetup();
			setup.ApplicationBase = Path.GetDirectoryName(typeof(JobTests).Assembly.Location);
			setup.ConfigurationFile = config;
			AppDomain domain = AppDomain.CreateDomain("config", null, setup);
			try
			{
				((ConfigProbe)domain.CreateInstanceAndUnwrap(typeof(ConfigProbe).Assembly.FullName, typeof(ConfigProbe).FullName)).Run();
			}
			finally
			{
				AppDomain.Unload(domain);
			}
			// Both the logging and the German language come only from the appSettings keys.
			Assert.NotEmpty(LogLines("LlJobOpen language=German"));
			Assert.Empty(LogLines("LlJobOpen language=English"));
		}

		[Fact]
		public void DefineDataInHandlers()
		{
			using (ListLabel ll = new ListLabel(LlLanguage.English, true, m_Log))
			using (Bitmap logo = new Bitmap(8, 8))
			{
				// Both handlers run when Design asks for data, so the definitions below are logged
				// then.
				ll.DefineVariables += (s, e) =>
				{
					ll.Variables.Add("Company", "Acme");
					ll.Variables.Add("Logo", logo);
					ll.Variables.AddUserObject("Stamp", "contents=1", true);
					ll.Variables.AddUserObject("Sig", "", (o, d) => { }, null);
				};
				ll.DefineFields += (s, e) =>
				{
					ll.Fields.Add("Qty", 12);
					// With no handler, each column name gets the table name as a prefix, as in
					// Customers.Name.
					ll.Fields.AddFromDataRow(Customer(), null);
					ll.DefineSchemaElement("Total", typeof(decimal), true);
					ll.ChartFields.Add("Share", 0.25);
				};
				ll.Design(LlProject.List, Path.Combine(m_Dir, "report.lst"));

				Assert.Contains("LlDefineVariableExt name=\"Company\" contents=\"Acme\" type=Text", LogLines("LlDefine"));
				// A Bitmap is passed as a handle, logged by LlDefineVariableExtHandle with type
				// Drawing.
				Assert.Single(LogLines("LlDefineVariableExtHandle name=\"Logo\" handle=0x"), l => l.EndsWith(" type=Drawing"));
				// true gives Drawing_UserObject_Dialog; a draw callback gives Drawing_UserObject.
				Assert.Contains("LlDefineVariableExt name=\"Stamp\" contents=\"contents=1\" type=Drawing_UserObject_Dialog", LogLines("LlDefine"));
				Assert.Contains("LlDefineVariableExt name=\"Sig\" contents=\"\" type=Drawing_UserObject", LogLines("LlDefine"));
				Assert.Contains("LlDefineFieldExt name=\"Qty\" contents=\"12\" type=Numeric", LogLines("LlDefine"));
				Assert.Contains("LlDefineFieldExt name=\"Customers.Name\" contents=\"Alice\" type=Text", LogLines("LlDefine"));
				Assert.Contains("LlDefineFieldExt name=\"Total\" contents=\"0\" type=Numeric", LogLines("LlDefine"));
				Assert.Contains("LlDefineChartFieldExt name=\"Share\" contents=\"0.25\" type=Numeric", LogLines("LlDefine"));

				Assert.Equal(new[] { "Company", "Logo", "Stamp", "Sig" }, ll.Variables.Cast<Variable>().Select(v => v.Name));
				Assert.All(ll.Variables.Cast<Variable>(), v => Assert.True(v.IsUsed()));
				Assert.Equal(new[] { "Qty", "Customers.ID", "Customers.Name", "Customers.Note", "Total" }, ll.Fields.Cast<Field>().Select(f => f.Name));
				Assert.Equal(0.25, ll.ChartFields.Cast<ChartField>().Single().Value);
			}
		}

		class DateListLabel : ListLabel
		{
			public DateListLabel() : base(LlLanguage.English) { }
			/// <summary>
			/// Exposes the protected date conversions, so a time of noon must survive the round
			/// trip.
			/// </summary>
			public DateTime RoundTrip(DateTime date) { return JulianToDate(DateToJulian(date)); }
		}

		[Fact]
		public void ValuesReachEngineByTypeInInvariantCulture()
		{
			using (DateListLabel ll = new DateListLabel())
				Assert.Equal(new DateTime(2020, 1, 2, 12, 0, 0), ll.RoundTrip(new DateTime(2020, 1, 2, 12, 0, 0)));

			CultureInfo culture = Thread.CurrentThread.CurrentCulture;
			// de-DE is active while the values are defined; the log must still show 2.5 and 1234.5
			// with a decimal point.
			Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
			try
			{
				using (ListLabel ll = new ListLabel(LlLanguage.English, true, m_Log))
				{
					ll.Variables.Add("Double", 2.5);
					ll.Variables.Add("Decimal", 1234.5m);
					ll.Variables.Add("Date", new DateTime(2020, 1, 2, 12, 0, 0));
					ll.Variables.Add("Bool", true);
					// null and DBNull both become empty text; other types such as Uri are sent as
					// their string.
					ll.Variables.Add("Null", null);
					ll.Variables.Add("DBNull", DBNull.Value);
					ll.Variables.Add("Other", new Uri("http://x.org/"));
				}
			}
			finally
			{
				Thread.CurrentThread.CurrentCulture = culture;
			}
			Assert.Equal(new[] {
				"LlDefineVariableExt name=\"Double\" contents=\"2.5\" type=Numeric",
				"LlDefineVariableExt name=\"Decimal\" contents=\"1234.5\" type=Numeric",
				"LlDefineVariableExt name=\"Date\" contents=\"43832.5\" type=Date",
				"LlDefineVariableExt name=\"Bool\" contents=\"True\" type=Boolean",
				"LlDefineVariableExt name=\"Null\" contents=\"\" type=Text",
				"LlDefineVariableExt name=\"DBNull\" contents=\"\" type=Text",
				"LlDefineVariableExt name=\"Other\" contents=\"http://x.org/\" type=Text" }, LogLines("LlDefineVariableExt"));
		}

		[Fact]
		public void DataRowPrefixesAndHandlerRenameOrSuppress()
		{
			// Name is renamed to FullName and Note is suppressed; Suppress is set after the
			// rename, so it compares the new name.
			AutoDefineElementHandler handler = (s, e) =>
			{
				if (e.Name == "Name") e.Name = "FullName";
				e.Suppress = e.Name == "Note";
			};
			using (ListLabel ll = new ListLabel(LlLanguage.English, true, m_Log))
			{
				ll.Fields.AddFromDataRow(Customer(), handler);
				// A given prefix replaces the table name, and with no handler all three columns
				// stay.
				ll.Fields.AddFromDataRow(Customer(), "Buyer", null);
				ll.Variables.AddFromDataRow(Customer(), "Orders.CustomerID@Customers.ID:", handler);
			}
			// Splitting on quotes takes the text between the first pair of quotes in each LlDefine
			// line, which is the name.
			Assert.Equal(new[] { "Customers.ID", "Customers.FullName", "Buyer.ID", "Buyer.Name", "Buyer.Note",
				"Orders.CustomerID@Customers.ID:ID", "Orders.CustomerID@Customers.ID:FullName" },
				LogLines("LlDefine").Select(l => l.Split('"')[1]));
		}
	}
}
