/*
 * Builds a read-only reference list from the calculator's tables of operators, built-in functions,
 * constants, special words and units. All rows are collected once, in the constructor. Each edit
 * of the filter box reruns showRows, which refills the view with the rows that contain the trimmed
 * filter text.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace OpalCalc
{
    /// <summary>
    /// The quick reference window: the operators, built-in functions, constants, special words and
    /// units, with a box that narrows the list to the rows containing what is typed (any case).
    /// </summary>
    public class search : Form
    {
        Calculator calculator;
        TextBox filter = new TextBox();
        ListView list = new ListView();
        /// <summary>
        /// Holds every collected row. The list view only ever shows a subset of these same
        /// ListViewItem objects.
        /// </summary>
        List<ListViewItem> rows = new List<ListViewItem>();

        public search(Calculator calculator)
        {
            this.calculator = calculator;
            Text = "Quick reference";
            ClientSize = new Size(640, 420);
            StartPosition = FormStartPosition.CenterScreen;

            list.Dock = DockStyle.Fill;
            list.View = View.Details;
            list.FullRowSelect = true;
            list.Columns.Add("Name", 150);
            list.Columns.Add("Kind", 80);
            list.Columns.Add("Description", 390);
            filter.Dock = DockStyle.Top;
            filter.TextChanged += filter_TextChanged;
            Controls.Add(list);
            Controls.Add(filter);

            // Rows must be collected before the first showRows. With the filter still empty, every
            // row shows.
            collectRows();
            showRows();
        }

        private void collectRows()
        {
            foreach (KeyValuePair<string, odata> op in calculator.operators)
            {
                addRow(op.Key, "operator", join(op.Value.help, op.Value.doc));
            }
            foreach (KeyValuePair<string, fdata> f in calculator.builtinFuncs)
            {
                // A function's header is shown when present, otherwise its key.
                string name = string.IsNullOrEmpty(f.Value.header) ? f.Key : f.Value.header;
                addRow(name, "function", join(f.Value.doc, f.Value.help));
            }
            foreach (KeyValuePair<string, vdata> c in calculator.builtinConstants)
            {
                addRow(c.Key, "constant", join(c.Value.value, c.Value.type));
            }
            foreach (string word in calculator.builtinSpecial)
            {
                addRow(word, "special word", calculator.convertTokenToHelp(word));
            }
            foreach (KeyValuePair<string, UnitInfo> u in calculator.units)
            {
                // The unit's measure enum value is lowercased into the description.
                addRow(u.Key, "unit", join(u.Value.defaultName, u.Value.Measure.ToString().ToLower()));
            }
        }

        /// <summary>
        /// Avoids dangling or doubled text: ("x", "x") gives "x", ("", "y") gives "y", and ("",
        /// null) gives "".
        /// </summary>
        private static string join(string a, string b)
        {
            if (string.IsNullOrEmpty(a)) { return b ?? ""; }
            if (string.IsNullOrEmpty(b) || a == b) { return a; }
            return a + " - " + b;
        }

        private void addRow(string name, string kind, string description)
        {
            rows.Add(new ListViewItem(new string[] { name, kind, description ?? "" }));
        }

        private void showRows()
        {
            // The filter is trimmed, so a filter of only spaces shows every row.
            string wanted = filter.Text.Trim();
            list.BeginUpdate();
            // A ListViewItem can belong to only one ListView at a time. Clearing first lets the
            // same objects be added again.
            list.Items.Clear();
            foreach (ListViewItem row in rows)
            {
                if (wanted == "" || matches(row, wanted)) { list.Items.Add(row); }
            }
            list.EndUpdate();
        }

        private static bool matches(ListViewItem row, string wanted)
        {
            foreach (ListViewItem.ListViewSubItem cell in row.SubItems)
            {
                // Any column can match, compared ordinally and ignoring case, so "SQRT" finds the
                // sqrt row.
                if (cell.Text.IndexOf(wanted, StringComparison.OrdinalIgnoreCase) >= 0) { return true; }
            }
            return false;
        }

        private void filter_TextChanged(object sender, EventArgs e)
        {
            showRows();
        }
    }
}
