/*
 * The example: a program that defines a few variables and fields, designs a new list project for
 * them, prints it to a text export and shows the transcript.
 */
using System;
using System.IO;
using evrilix.ListLabel12;

namespace Example
{
	class Program
	{
		static readonly string[] Items = { "Screws", "Nails", "Washers", "Bolts", "Nuts" };

		static void Main()
		{
			string folder = Path.Combine(Path.GetTempPath(), "ListLabel12Example");
			string project = Path.Combine(folder, "stock.lst");
			Directory.CreateDirectory(folder);
			File.Delete(project);
			int record = 0;

			using (ListLabel ll = new ListLabel(LlLanguage.English))
			{
				ll.DefineVariables += delegate(object sender, DefineElementsEventArgs e)
				{
					ll.Variables.Add("Company", "Acme Hardware");
					ll.Variables.Add("Report", "Stock list");
				};
				ll.DefineFields += delegate(object sender, DefineElementsEventArgs e)
				{
					// the designer and the print start see the first record; then one record each call
					int i = e.IsDesignMode ? 0 : record++;
					ll.Fields.Add("Item", Items[i]);
					ll.Fields.Add("Quantity", (i + 1) * 12);
					e.IsLastRecord = !e.IsDesignMode && record == Items.Length;
				};

				ll.Design(LlProject.List, project);

				ll.ExportOptions["Export.Target"] = "TXT";
				ll.ExportOptions["Export.Path"] = folder;
				ll.ExportOptions["Export.File"] = "stock.txt";
				ll.Print(LlProject.List, project, false, LlPrintMode.Export);
			}

			string transcript = Path.Combine(folder, "stock.txt");
			Console.WriteLine("Project {0}:", project);
			Console.Write(File.ReadAllText(project));
			Console.WriteLine();
			Console.WriteLine("Transcript {0}:", transcript);
			Console.Write(File.ReadAllText(transcript));
		}
	}
}
