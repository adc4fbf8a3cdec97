/*
 * Paints the tool strips, their drop-downs and the panels that hold them from the colour profile
 * of Program.frm's calculator. Each override first asks colours() for that profile and hands the
 * event to the professional renderer when there is none. Otherwise it fills its area itself.
 * Drop-downs take menuBackground2 and the strip takes menuBackground. The three button kinds and
 * the overflow button share paintButton, which also decides whether the base painting runs. Text
 * and arrows only get menuText set before the base class draws them, so their layout stays the
 * professional renderer's.
 */
using System.Drawing;
using System.Windows.Forms;

namespace OpalCalc
{
    /// <summary>
    /// The tool strips' renderer, painting them and their drop-downs in the calculator's colour
    /// profile, so that setFormColours' Invalidate repaints them in the new colours. Until the
    /// calculator exists the professional renderer paints them.
    /// </summary>
    public class ToolStripOverride : ToolStripProfessionalRenderer
    {
        /// <summary>
        /// Returns null until both the form and its calculator exist, which sends every override
        /// below to the base painting.
        /// </summary>
        private static ColourProfile colours()
        {
            if (Program.frm == null || Program.frm.calculator == null) { return null; }
            return Program.frm.calculator.colours;
        }

        /// <summary>
        /// The brush is disposed after each fill so that no GDI brush stays alive between paints.
        /// </summary>
        private static void fill(Graphics g, Color c, Rectangle r)
        {
            using (SolidBrush brush = new SolidBrush(c))
            {
                g.FillRectangle(brush, r);
            }
        }

        /// <summary>
        /// The strip and any drop-down opened from it get two different profile colours.
        /// </summary>
        private static Color background(ColourProfile cols, ToolStrip strip)
        {
            return strip is ToolStripDropDown ? cols.menuBackground2 : cols.menuBackground;
        }

        protected override void OnRenderToolStripBackground(ToolStripRenderEventArgs e)
        {
            ColourProfile cols = colours();
            if (cols == null) { base.OnRenderToolStripBackground(e); return; }
            fill(e.Graphics, background(cols, e.ToolStrip), e.AffectedBounds);
        }

        /// <summary>The panels that hold the strips take the window's background.</summary>
        protected override void OnRenderToolStripPanelBackground(ToolStripPanelRenderEventArgs e)
        {
            ColourProfile cols = colours();
            if (cols == null) { base.OnRenderToolStripPanelBackground(e); return; }
            // The panel is filled from its origin to its full size. Setting Handled marks the
            // background as painted, so the panel does not paint its own on top.
            fill(e.Graphics, cols.windowsBackground, new Rectangle(Point.Empty, e.ToolStripPanel.Size));
            e.Handled = true;
        }

        protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
        {
            ColourProfile cols = colours();
            if (cols == null) { base.OnRenderToolStripBorder(e); return; }
            // Only drop-downs get a border while a profile is set. The strip itself gets no border
            // at all, because the base border is not drawn either.
            if (e.ToolStrip is ToolStripDropDown)
            {
                using (Pen pen = new Pen(cols.menuText))
                {
                    Rectangle r = new Rectangle(Point.Empty, e.ToolStrip.Size);
                    // DrawRectangle with a one-pixel pen covers Width + 1 columns, so a 100-wide
                    // drop-down would lose its right edge at x = 100 without the decrement. With
                    // it the border spans x = 0 to 99.
                    r.Width--;
                    r.Height--;
                    e.Graphics.DrawRectangle(pen, r);
                }
            }
        }

        protected override void OnRenderImageMargin(ToolStripRenderEventArgs e)
        {
            ColourProfile cols = colours();
            if (cols == null) { base.OnRenderImageMargin(e); return; }
            // The image margin takes the drop-down's own colour, so no separate stripe shows
            // beside the items.
            fill(e.Graphics, cols.menuBackground2, e.AffectedBounds);
        }

        protected override void OnRenderMenuItemBackground(ToolStripItemRenderEventArgs e)
        {
            ColourProfile cols = colours();
            if (cols == null) { base.OnRenderMenuItemBackground(e); return; }
            // The item's graphics are in the item's own coordinates, so its rectangle starts at
            // the origin.
            Rectangle r = new Rectangle(Point.Empty, e.Item.Size);
            // Menu items light up only when hovered or pressed; a checked menu item is not lit,
            // unlike a checked button.
            bool lit = e.Item.Selected || e.Item.Pressed;
            fill(e.Graphics, lit ? cols.buttonBackground : background(cols, e.ToolStrip), r);
        }

        protected override void OnRenderButtonBackground(ToolStripItemRenderEventArgs e)
        {
            if (!paintButton(e)) { base.OnRenderButtonBackground(e); }
        }

        protected override void OnRenderDropDownButtonBackground(ToolStripItemRenderEventArgs e)
        {
            if (!paintButton(e)) { base.OnRenderDropDownButtonBackground(e); }
        }

        protected override void OnRenderSplitButtonBackground(ToolStripItemRenderEventArgs e)
        {
            if (!paintButton(e)) { base.OnRenderSplitButtonBackground(e); }
        }

        protected override void OnRenderOverflowButtonBackground(ToolStripItemRenderEventArgs e)
        {
            // paintButton returns true only when a profile exists, so colours() is not null on the
            // arrow line. The filled background would hide the base arrow, so a down arrow in
            // menuText is drawn over the whole item.
            if (!paintButton(e)) { base.OnRenderOverflowButtonBackground(e); return; }
            Rectangle r = new Rectangle(Point.Empty, e.Item.Size);
            DrawArrow(new ToolStripArrowRenderEventArgs(e.Graphics, e.Item, r, colours().menuText, ArrowDirection.Down));
        }

        /// <summary>Lit buttons (hovered, pressed or checked) get buttonBackground.</summary>
        private bool paintButton(ToolStripItemRenderEventArgs e)
        {
            ColourProfile cols = colours();
            if (cols == null) { return false; }
            ToolStripButton button = e.Item as ToolStripButton;
            // A checked ToolStripButton stays lit while checked. Drop-down and split buttons are
            // not ToolStripButtons, so they light up only on hover or press.
            bool lit = e.Item.Selected || e.Item.Pressed || (button != null && button.Checked);
            Rectangle r = new Rectangle(Point.Empty, e.Item.Size);
            fill(e.Graphics, lit ? cols.buttonBackground : background(cols, e.ToolStrip), r);
            return true;
        }

        protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e)
        {
            ColourProfile cols = colours();
            // A label keeps its own colour (setFormColours picks the live help's).
            if (cols != null && !(e.Item is ToolStripLabel))
            {
                // The colour is set on the event before the base call, so the professional
                // renderer still places and draws the text.
                e.TextColor = cols.menuText;
            }
            base.OnRenderItemText(e);
        }

        protected override void OnRenderArrow(ToolStripArrowRenderEventArgs e)
        {
            ColourProfile cols = colours();
            if (cols != null) { e.ArrowColor = cols.menuText; }
            base.OnRenderArrow(e);
        }

        protected override void OnRenderSeparator(ToolStripSeparatorRenderEventArgs e)
        {
            ColourProfile cols = colours();
            if (cols == null) { base.OnRenderSeparator(e); return; }
            Rectangle r = new Rectangle(Point.Empty, e.Item.Size);
            using (Pen pen = new Pen(cols.menuText))
            {
                if (e.Vertical)
                {
                    // The line is inset 4 pixels at both ends. For a 6 × 25 vertical separator it
                    // runs at x = 3 from y = 4 to y = 21.
                    e.Graphics.DrawLine(pen, r.Width / 2, 4, r.Width / 2, r.Height - 4);
                }
                else
                {
                    e.Graphics.DrawLine(pen, 4, r.Height / 2, r.Width - 4, r.Height / 2);
                }
            }
        }
    }
}
