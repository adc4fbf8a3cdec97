/*
 * Builds one labelled control for each field of the calculator's custom notation and stacks them
 * down the form. Each add method registers two things for its control: a loader that copies the
 * field into the control, and a change handler that writes the control's value back through
 * changed. setFormFields runs every loader with locked set, so the writes the loaders trigger are
 * skipped. It runs once in the constructor and again on each activation. A user edit stores the
 * value, switches the notation set to "Custom", refreshes the options window when one is open, and
 * calls MasterUpdate.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace OpalCalc
{
    /// <summary>
    /// The custom number notation window: edits calculator.mathCustomNotation. A change selects the
    /// custom notation and recalculates the sheet, so its answers show it at once.
    /// </summary>
    public class FormNotation : Form
    {
        OpalTextBox rtbi;
        Calculator calculator;
        /// <summary>
        /// Starts true so that filling the controls during construction raises change events that
        /// do nothing; the constructor clears it only after the first load.
        /// </summary>
        bool locked = true;
        /// <summary>
        /// Top of the next row. Each add method places its control at y and then advances it by 26
        /// or 30 pixels, so rows appear in the order the constructor calls them.
        /// </summary>
        int y = 12;
        /// <summary>
        /// One load action per control, run in the order the controls were added.
        /// </summary>
        List<Action> loaders = new List<Action>();

        // Read each time: resetting the defaults replaces the calculator's notation object.
        CustomNotation custom
        {
            get { return calculator.mathCustomNotation; }
        }

        public static readonly string[] notations = { "Auto", "Scientific", "Engineering", "Long digits" };
        public static readonly string[] roundModes = { "Round", "Floor", "Ceiling" };

        public FormNotation(OpalTextBox rtbi, Calculator calculator)
        {
            this.rtbi = rtbi;
            this.calculator = calculator;
            Text = "Custom notation";
            ClientSize = new Size(400, 380);
            MaximizeBox = false;
            StartPosition = FormStartPosition.CenterParent;

            addChoice("notation", "Notation", notations, () => custom.notation, v => custom.notation = v);
            addChoice("roundMode", "Rounding", roundModes, () => custom.roundMode, v => custom.roundMode = v);
            addNumber("roundPlace", "Round to decimal places", 0, 28, () => custom.roundPlace, v => custom.roundPlace = v);
            addCheck("removeExcessZeros", "Remove trailing zeros", () => custom.removeExcessZeros, v => custom.removeExcessZeros = v);
            addText("tcomma", "Thousands separator (empty: none)", 3, () => custom.tcomma, v => custom.tcomma = v);
            addCheck("paddingMaj", "Pad the whole part", () => custom.paddingMaj, v => custom.paddingMaj = v);
            addNumber("padleft", "Whole part digits", 0, 40, () => custom.padleft, v => custom.padleft = v);
            addCheck("paddingDec", "Pad the decimals", () => custom.paddingDec, v => custom.paddingDec = v);
            addNumber("padright", "Decimal digits", 0, 40, () => custom.padright, v => custom.padright = v);
            // Text that is not exactly one character is ignored, so an emptied box leaves the
            // previous pad symbol in place.
            addText("padsymbol", "Pad with", 1, () => custom.padsymbol.ToString(), v => { if (v.Length == 1) { custom.padsymbol = v[0]; } });
            addNumber("sciDecThreshold", "Exponent form below 1E-", 0, 300, () => custom.sciDecThreshold, v => custom.sciDecThreshold = v);
            addNumber("sciMajThreshold", "Exponent form from 1E+", 0, 300, () => custom.sciMajThreshold, v => custom.sciMajThreshold = v);

            // Reloading on every activation picks up changes made to the notation while this
            // window was in the background.
            Activated += (sender, e) => setFormFields();
            setFormFields();
            locked = false;
        }

        /// <summary>Loads the controls from the custom notation, without their handlers acting.</summary>
        public void setFormFields()
        {
            // Restoring the earlier state, rather than clearing it, lets this run from the
            // constructor, where locked is still true, without unlocking early.
            bool wasLocked = locked;
            locked = true;
            foreach (Action load in loaders)
            {
                load();
            }
            locked = wasLocked;
        }

        /// <summary>Each change selects the custom notation and recalculates the sheet.</summary>
        private void changed(Action set)
        {
            if (locked) { return; }
            set();
            // The options window is reloaded only when the notation set actually changes, and only
            // if that window exists and has not been disposed.
            if (calculator.mathNotationSet != "Custom")
            {
                calculator.mathNotationSet = "Custom";
                if (Program.frm != null && Program.frm.opt != null && !Program.frm.opt.IsDisposed) { Program.frm.opt.setFormFields(); }
            }
            rtbi.MasterUpdate();
        }

        private void addLabel(string text)
        {
            Label label = new Label();
            label.Text = text;
            label.AutoSize = true;
            label.Location = new Point(12, y);
            Controls.Add(label);
        }

        private void addCheck(string name, string text, Func<bool> get, Action<bool> set)
        {
            CheckBox box = new CheckBox();
            box.Name = name;
            box.Text = text;
            box.AutoSize = true;
            box.Location = new Point(12, y);
            // Every toggle writes the field and recalculates at once.
            box.CheckedChanged += (sender, e) => changed(() => set(box.Checked));
            loaders.Add(() => box.Checked = get());
            Controls.Add(box);
            y += 26;
        }

        private void addChoice(string name, string text, string[] values, Func<string> get, Action<string> set)
        {
            addLabel(text);
            ComboBox combo = new ComboBox();
            combo.Name = name;
            combo.DropDownStyle = ComboBoxStyle.DropDownList;
            combo.Items.AddRange(values);
            // Placed at y - 3 so the control lines up with the label drawn at y.
            combo.Location = new Point(230, y - 3);
            combo.Width = 150;
            combo.SelectedIndexChanged += (sender, e) => changed(() => set((string)combo.SelectedItem));
            loaders.Add(() =>
            {
                string value = get();
                // A DropDownList combo can only select an item it holds, so a stored value outside
                // the fixed list is first added as an extra item.
                if (!combo.Items.Contains(value)) { combo.Items.Add(value); }
                combo.SelectedItem = value;
            });
            Controls.Add(combo);
            y += 30;
        }

        private void addNumber(string name, string text, int min, int max, Func<int> get, Action<int> set)
        {
            addLabel(text);
            NumericUpDown number = new NumericUpDown();
            number.Name = name;
            number.Minimum = min;
            number.Maximum = max;
            number.Location = new Point(230, y - 3);
            number.Width = 80;
            // The decimal is cast to int; the minimum and maximum keep it well within int range.
            number.ValueChanged += (sender, e) => changed(() => set((int)number.Value));
            // Clamping stops an out-of-range stored value from throwing when assigned. For
            // example, 50 decimal places against a maximum of 28 shows 28. The stored 50 stays
            // unchanged, because the ValueChanged handler returns while locked.
            loaders.Add(() => number.Value = Math.Max(min, Math.Min(max, get())));
            Controls.Add(number);
            y += 30;
        }

        private void addText(string name, string text, int maxLength, Func<string> get, Action<string> set)
        {
            addLabel(text);
            TextBox box = new TextBox();
            box.Name = name;
            box.MaxLength = maxLength;
            box.Location = new Point(230, y - 3);
            box.Width = 40;
            // TextChanged fires on each keystroke, so every typed character triggers a
            // recalculation.
            box.TextChanged += (sender, e) => changed(() => set(box.Text));
            loaders.Add(() => box.Text = get());
            Controls.Add(box);
            y += 30;
        }
    }
}
