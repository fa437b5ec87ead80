/*
 * Tree drawing and naming helpers for the channel dialog. Top-level tree nodes are painted as bold
 * headers that cannot be collapsed. IsTriggerableChannel asks the current viewport's measurements
 * whether a channel carries a scope trigger. CreateUniqueName turns a label into a file-name-safe
 * name that IsNameAvailable accepts, adding a numbered suffix when needed.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;

internal partial class ChannelTreeForm : DialogBase
{
    private void OnTreeControlDrawNode(object sender, DrawTreeNodeEventArgs e)
    {
        // top level nodes
        if (e.Node.Parent == null)
        {
            Color colourBackground = SystemColors.Window;
            Color colourText = SystemColors.WindowText;

            // use a bold version of the font
            Font font = FontResources.Font;
            // A new bold copy of the shared font is built here, so only this copy is disposed
            // after drawing; the shared FontResources.Font itself is left alone.
            font = new Font(font.FontFamily, font.Size, font.Style | FontStyle.Bold);

            Rectangle bounds = e.Node.Bounds;
            // The header text is pinned 5 pixels from the left edge and sized to its own measured
            // width; the fill below is inflated by 2 pixels on each side so the text has a margin.
            bounds.X = 5;
            bounds.Width = TextRenderer.MeasureText(e.Node.Text, font).Width;

            using (SolidBrush brush = new SolidBrush(colourBackground))
                e.Graphics.FillRectangle(brush, Rectangle.Inflate(bounds, 2, 0));

            TextRenderer.DrawText(e.Graphics, e.Node.Text, font, bounds, colourText, colourBackground);
            font.Dispose();

            // Without this the default painting would draw over the custom header.
            e.DrawDefault = false;
        }
        else
        {
            e.DrawDefault = true;
        }
    }

    private static void OnBeforeCollapse(object sender, TreeViewCancelEventArgs e)
    {
        // prevent the first level being collapsed
        e.Cancel = (e.Action == TreeViewAction.Collapse);
    }

    private Boolean IsTriggerableChannel(Channel2 channel)
    {
        // The cast assumes the current viewport child is a ViewportControl; any other type throws
        // here.
        MeasurementSource data = ((ViewportControl)AppHost.Current.CurrentViewportChild).GetData();
        ExistingMeasurement[] measurements = data.Measurements.GetMeasurementsForChannel(channel);
        foreach (ExistingMeasurement measurement in measurements)
        {
            // Returns true on the first ScopeTrigger measurement; a channel with no measurements
            // returns false.
            if (measurement.Type == MeasurementKind.ScopeTrigger)
            {
                return true;
            }
        }
        return false;
    }

    private void OnCloseClick(object sender, EventArgs e)
    {
        Close();
    }

    private void EnableOkButton()
    {
        buttonOK.Enabled = true;
    }

    private string CreateUniqueName(string name)
    {
        // Characters are swapped before the invalid-character pass, e.g. "{A*B}/2" becomes
        // "(AxB)div2", so they are not all turned into underscores.
        name = name.Replace('{', '(').Replace('}', ')');
        name = name.Replace('*', 'x');
        name = name.Replace("/", "div");
        name = name.Replace("%", "mod");

        // replace characters that are not allowed in file names
        string invalidCharacters = Regex.Escape(new string(Path.GetInvalidFileNameChars()));
        string invalidPattern = string.Format("[{0}]", invalidCharacters);
        name = Regex.Replace(name, invalidPattern, "_");

        if (IsNameAvailable(name))
        {
            return name;
        }

        int number = 2;
        string candidate;
        // Looks for a trailing "(n)" so an existing counter continues instead of nesting, e.g.
        // "Sum (3)" is cut back to "Sum" and counting starts at 3.
        Regex suffix = new Regex("\\([0-9]+\\)$");
        Match match = suffix.Match(name);
        if (match.Groups.Count == 1)
        {
            if (!int.TryParse(match.Value.Replace("(", "").Replace(")", ""), out number))
            {
                // A value that does not parse restarts the counter at 2.
                number = 2;
            }
            name = name.Remove(match.Index, match.Length).Trim();
        }

        do
        {
            // Post-increment tries the current number first, e.g. "Sum (3)", "Sum (4)", and so on
            // until IsNameAvailable accepts one.
            candidate = string.Format("{0} ({1})", name, number++);
        } while (!IsNameAvailable(candidate));

        return candidate;
    }
}
