// Example host of the spreadsheet add-in 076: does what the spreadsheet program and its add-in runtime
// do for it, and no more. It creates the in-memory workbook (stubs/Office), fills it from a CSV file if
// one is given, creates ThisAddIn and its ribbon, clicks the ribbon controls named on the command line
// and prints the sheet as CSV.
//   AddInHost [--sheet in.csv] Control[/Item] ... [@Button ...]
//   e.g. AddInHost --sheet headers.csv ImportAllElementsBtn @Done      (sheet.csv: PublishBtn @OK @Done)
// "Menu/Item" opens a dynamic menu and clicks its item with that label; "ComboBox/Text" types the text into
// it. "@Button" plays the user at the add-in's dialogs: in turn, each waits for an enabled button with that
// text on an open dialog and clicks it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Office.Tools.Excel;
using Microsoft.Office.Tools.Ribbon;
using OfficeStandIn;

static class Program
{
    [STAThread]
    static int Main(string[] args)
    {
        SheetApplication excel = new SheetApplication();
        SheetWorksheet sheet = (SheetWorksheet)excel.ActiveSheet;
        List<string> clicks = new List<string>(args);
        int sheetArg = clicks.IndexOf("--sheet");
        if (sheetArg >= 0)
        {
            string[] lines = File.ReadAllLines(clicks[sheetArg + 1]);
            for (int row = 0; row < lines.Length; row++)
            {
                string[] cells = lines[row].Split(',');
                for (int col = 0; col < cells.Length; col++)
                    if (cells[col].Length > 0)
                        sheet[row + 1, col + 1] = cells[col];
            }
            clicks.RemoveRange(sheetArg, 2);
        }

        Queue<string> answers = new Queue<string>(clicks.Where(c => c.StartsWith("@")).Select(c => c.Substring(1)));
        clicks.RemoveAll(c => c.StartsWith("@"));
        // Ticks while a dialog's modal loop runs.
        System.Windows.Forms.Timer user = new System.Windows.Forms.Timer { Interval = 200 };
        user.Tick += (sender, e) =>
        {
            if (answers.Count == 0)
                return;
            System.Windows.Forms.Button button = System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>()
                .Where(f => f.Visible).SelectMany(f => Buttons(f))
                .FirstOrDefault(b => b.Visible && b.Enabled && b.Text.Replace("&", "") == answers.Peek());
            if (button != null)
            {
                answers.Dequeue();
                button.PerformClick();
            }
        };
        user.Start();

        PIAFBuilder.ThisAddIn addIn = new PIAFBuilder.ThisAddIn(new ApplicationFactory(excel), null);
        addIn.Start();
        List<RibbonControl> controls = addIn.Ribbons.SelectMany(r => r.Tabs).SelectMany(t => t.Groups).SelectMany(Flatten).ToList();
        foreach (string click in clicks)
        {
            string[] path = click.Split('/');
            RibbonControl control = controls.FirstOrDefault(c => c.Name == path[0]);
            if (control == null)
            {
                Console.Error.WriteLine("No ribbon control " + path[0]);
                return 1;
            }
            if (path.Length > 1 && control is RibbonComboBox combo)
            {
                if (combo.Enabled)
                    combo.Text = path[1];
                continue;
            }
            if (path.Length > 1 && control is RibbonMenu menu)
            {
                menu.PerformItemsLoading();
                control = menu.Items.FirstOrDefault(i => string.Equals(i.Label, path[1], StringComparison.OrdinalIgnoreCase));
                if (control == null)
                {
                    Console.Error.WriteLine(path[0] + " has no item " + path[1]);
                    return 1;
                }
            }
            control.PerformClick();
        }

        PrintSheet(sheet);
        addIn.Stop();
        return 0;
    }

    static IEnumerable<RibbonControl> Flatten(RibbonControl control)
    {
        yield return control;
        IEnumerable<RibbonControl> items = (control as RibbonGroup)?.Items ?? (control as RibbonMenu)?.Items ?? Enumerable.Empty<RibbonControl>();
        foreach (RibbonControl item in items.ToList())
            foreach (RibbonControl inner in Flatten(item))
                yield return inner;
    }

    static IEnumerable<System.Windows.Forms.Button> Buttons(System.Windows.Forms.Control parent)
    {
        foreach (System.Windows.Forms.Control child in parent.Controls)
        {
            if (child is System.Windows.Forms.Button button)
                yield return button;
            foreach (System.Windows.Forms.Button inner in Buttons(child))
                yield return inner;
        }
    }

    static void PrintSheet(SheetWorksheet sheet)
    {
        Microsoft.Office.Interop.Excel.Range used = sheet.UsedRange;
        for (int row = used.Row; row < used.Row + used.Rows.Count; row++)
        {
            List<string> cells = new List<string>();
            for (int col = 1; col < used.Column + used.Columns.Count; col++)
                cells.Add(Convert.ToString(sheet[row, col]));
            Console.WriteLine(string.Join(",", cells));
        }
    }
}
