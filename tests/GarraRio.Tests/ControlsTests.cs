/*
 * Checks shared WinForms controls and the automation layer. It covers the numeric column filter's
 * operator and value, the custom message box returning its don't-ask-again answer, skinned
 * controls loading resources and painting, and the interaction registry routing commands and
 * reporting trace lines. All walks a control tree so tests can find child controls they have no
 * reference to.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace GarraRio.Tests
{
    public class ControlsTests
    {
        [Fact]
        public void NumericFilterReadsItsOperatorAndFallsBackToAnd()
        {
            var filter = new NumericColumnFilter("Voltage");
            filter.Operator = "OR";
            Assert.Equal("OR", filter.Operator);
            filter.Operator = "XOR";
            // An operator it doesn't know becomes AND.
            Assert.Equal("AND", filter.Operator);
        }

        [Fact]
        public void NumericFilterGivesItsValueOnlyWhenFiltered()
        {
            var filter = new NumericColumnFilter("Voltage");
            Assert.False(filter.IsFiltered);
            // An unfiltered column gives an empty filter string.
            Assert.Equal(string.Empty, filter.GetFilter("Voltage"));
            int changes = 0;
            filter.AddFilterChanged((s, e) => changes++);
            ((FilterOperatorControl)filter.Control).GetValueEdit().Text = ">5";
            Assert.True(filter.IsFiltered);
            Assert.Equal(">5", filter.GetFilter("Voltage"));
            Assert.Equal(1, changes);
            filter.ClearFilter();
            Assert.False(filter.IsFiltered);
        }

        [Fact]
        public void MessageBoxHandsBackTheDontAskAgainAnswer()
        {
            // A WinForms timer ticks on the UI thread, so it still runs while Show blocks in the
            // modal loop. It polls until the box is visible.
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                var box = Application.OpenForms.OfType<CustomMessageBox>().FirstOrDefault();
                if (box == null || !box.Visible)
                    return;
                timer.Stop();
                All(box).OfType<VisualCheckBox>().Single().Do("set");
                // Setting DialogResult on a modal form closes it, which ends Show.
                box.DialogResult = DialogResult.Yes;
            };
            timer.Start();
            bool dontAskAgain = false;
            var result = CustomMessageBox.Show(null, "Delete the reference waveform?", "Delete",
                MessageBoxButtons.YesNo, MessageBoxIcon.Question, "Dont ask again", ref dontAskAgain);
            Assert.Equal(DialogResult.Yes, result);
            Assert.True(dontAskAgain);
        }

        private class TestDialog : DialogBase
        {
        }

        [Fact]
        public void SkinnedControlsFindTheirResourcesAndPaint()
        {
            Assert.NotNull(CursorLibrary.ZoomInCursor());
            Assert.NotNull(MessageIcons.GetWarningIcon());
            var grid = new ExtendedDataGridView { Size = new Size(120, 60) };
            grid.Columns.Add("a", "A");
            for (int i = 0; i < 20; i++)
                grid.Rows.Add(i.ToString());
            var controls = new Control[] { new TestDialog(), new VisualCheckBox { Text = "x", Checked = true },
                new ImageRadioButton(true, "r"), grid,
                new CustomMessageBox("m", "c", MessageBoxButtons.OKCancel, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, "cb", false) };
            foreach (var control in controls)
                using (var bitmap = new Bitmap(Math.Max(1, control.Width), Math.Max(1, control.Height)))
                    control.DrawToBitmap(bitmap, new Rectangle(Point.Empty, bitmap.Size));
            // DialogBase supplies an OK button painter on its own.
            Assert.Equal("OK", All((Control)controls[0]).OfType<CellButtonPainter>().First().Text);
        }

        [Fact]
        public void AutomationRoutesToTheLongestRegisteredPrefixAndHearsTheTraceLine()
        {
            var heard = new List<string>();
            // Constructing the listener is what hooks it up. Lines are trimmed as a replay would.
            new InteractionTraceListener((interaction, time) => heard.Add(interaction.Trim())); // a replay trims it
            int toggles = 0;
            var channel = new Interactor("Tests.Channel");
            channel.AddAction("Toggle", () => toggles++);
            channel.AddOutput("Range", () => "10 V");
            // Both "Tests" and "Tests.Channel" are registered. A path resolves through the longest
            // matching prefix, so Toggle is found on channel.
            InteractionRegistry.Instance.Register(new Interactor("Tests"), "Tests");
            InteractionRegistry.Instance.Register(channel, "Tests.Channel");
            try
            {
                Assert.True(InteractionRegistry.Instance.PerformAction("Tests.Channel.Toggle"));
                Assert.False(InteractionRegistry.Instance.PerformAction("Tests.Channel.Explode"));
                Assert.True(InteractionRegistry.Instance.PerformActionWithOutput("Tests.Channel.Range", out string range));
                Assert.Equal("10 V", range);
                Assert.Equal(1, toggles);
                Assert.Contains("Tests.Channel.Toggle", heard);
            }
            finally
            {
                // Removes both registrations from the singleton so other tests don't reach them.
                InteractionRegistry.Instance.RemoveByPrefix("Tests");
            }
        }

        [Fact]
        public void TraceListenerSkipsUnregisteredAndClickAfterIoUpdate()
        {
            // Lines for unregistered controls are skipped, as is a click that comes right after an
            // IO update of the same control.
            Assert.False(InteractionTraceListener.ShouldReport("Unregistered (x) Checkbox.Checked=True", ""));
            Assert.False(InteractionTraceListener.ShouldReport("Trigger.Source.Click", "Trigger.Source.IO=A"));
            Assert.True(InteractionTraceListener.ShouldReport("Trigger.Source.Click", "Trigger.Mode=Auto"));
        }

        /// <summary>
        /// Yields every descendant depth-first, each parent before its children.
        /// </summary>
        private static IEnumerable<Control> All(Control root)
        {
            foreach (Control c in root.Controls)
            {
                yield return c;
                foreach (var d in All(c))
                    yield return d;
            }
        }
    }
}
