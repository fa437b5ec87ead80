using Velbebex.GarraRio.Properties;
using System;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;

internal partial class MathChannelsDialog : DialogBase
{
    #region Overrides of Form

    /// <summary>
    /// Removes the event handlers before closing.
    /// </summary>
    /// <param name="e">Event args.</param>
    protected override void OnClosed(EventArgs e)
    {
        // Unhooks the tracker before the base raises Closed, so the closed dialog no longer reacts
        // to channel changes.
        _channelTracker.RemoveHandler();
        base.OnClosed(e);
    }

    /// <summary>
    /// Setups up the tree view.
    /// </summary>
    /// <param name="e">Event args.</param>
    protected override void OnLoad(EventArgs e)
    {
        this.SetupControls();
        // Controls are set up before the tree is filled, and base.OnLoad runs last, so Load
        // subscribers see a populated tree.
        this.SetupMathsChannelTree();
        base.OnLoad(e);
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Sets up the TreeNodes in the tree view.
    /// </summary>
    private void SetupMathsChannelTree()
    {
        foreach (ChannelSource channel in AppHost.Current.ChannelRepository.lsr())
        {
            ChannelNode mc = channel as ChannelNode;

            if (null != mc)
            {
                // Each channel id gets a node only once; a repeated id only gets checked again.
                if (!_treeNodeDict.ContainsKey(mc.GetId()))
                {
                    TreeNode tn = CreateTreeNode(mc.GetId());
                    _diagTypeNode.Nodes.Add(tn);
                    _channelTracker.GetCreatedItems().Add(mc.GetId());
                    // Collapsing is cancelled in BeforeExpand, so everything is expanded here.
                    this._tree.ExpandAll();
                }

                // Runs for new and existing nodes alike: a channel hidden from the menu is unchecked.
                _treeNodeDict[mc.GetId()].Checked = mc.IsEnabled;
                this._tree.Invalidate();
            }
        }
    }

    private void _tree_DrawNode(object sender, DrawTreeNodeEventArgs e)
    {
        // Top-level nodes are group headers, drawn bold by hand.
        if (e.Node.Parent == null)
        {
            Color colBackground = SystemColors.Window;
            Color colText = SystemColors.WindowText;
            Font font = _tree.Font;
            font = new Font(font.FontFamily, font.Size, font.Style | FontStyle.Bold);
            Rectangle rect = e.Node.Bounds;
            rect.X = 5;
            // Width is measured with the bold font, because the node bounds were laid out for the
            // regular font.
            rect.Width = TextRenderer.MeasureText(e.Node.Text, font).Width;
            using (SolidBrush backBrush = new SolidBrush(colBackground))
            {
                e.Graphics.FillRectangle(backBrush, Rectangle.Inflate(rect, 2, 0));
            }

            TextRenderer.DrawText(e.Graphics, e.Node.Text, font, rect, colText, colBackground);
            font.Dispose();
            // Stops the default drawing from painting over the bold header.
            e.DrawDefault = false;
        }
        else //Otherwise, draw the node as usual.
        {
            e.DrawDefault = true;
        }
    }

    /// <summary>
    /// Stop the treeview from collapsing nodes.
    /// </summary>
    private void _tree_BeforeExpand(object sender, TreeViewCancelEventArgs e)
    {
        //They can never collapse! They are always expanded!
        e.Cancel = (e.Action == TreeViewAction.Collapse);
    }

    /// <summary>
    /// Stop the treeview from allowing selection of group nodes.
    /// </summary>
    private void _tree_BeforeSelect(object sender, TreeViewCancelEventArgs e)
    {
        //They can never be selected! They are not selectable!
        e.Cancel = (e.Node.Parent == null);
    }

    /// <summary>
    /// Handles tree view mouse clicks.
    /// </summary>
    private void _tree_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
    {
        // Group headers are never selected, in line with BeforeSelect.
        if (_tree.SelectedNode != e.Node && e.Node.Parent != null)
        {
            _tree.SelectedNode = e.Node;
        }

        // Children of the two channel groups act as a double click; any other node goes to the
        // checkbox handler.
        if (e.Node.Parent == _diagTypeNode || e.Node.Parent == _customMathsNode)
        {
            _tree_NodeMouseDoubleClick(sender, e);
        }
        else
        {
            _checkBox_Click(sender, e);
        }
    }

    /// <summary>
    /// Handles tree view selections.
    /// </summary>
    private void _tree_AfterSelect(object sender, TreeViewEventArgs e)
    {
        // Highlight colours are set by hand, so the previous selection must be cleared first.
        this.ResetTreeSelection();
        e.Node.BackColor = SystemColors.MenuHighlight;
        e.Node.ForeColor = SystemColors.HighlightText;
    }

    /// <summary>
    /// Adjusts a given name for the use in the tree view. This method checks that
    /// there are no duplicates in the tree nodes.
    /// </summary>
    /// <param name="name">Name to test for duplications.</param>
    /// <returns>The adjusted name.</returns>
    private string AdjustNameForTreeView(string name)
    {
        string lookupKey = NameNormalizer.GenerateKey(name);

        // The NODE name does not already exist, so keep it.
        if (DuplicateTestingEnabled(lookupKey))
        {
            return name;
        }

        // Example: "Sum" taken gives "Sum (2)"; "Sum (3)" taken strips the suffix and tries 3,
        // then 4.
        int instanceCount = 2;

        Regex regEx = new Regex(@"\([0-9]+\)$");

        Match match = regEx.Match(name);

        // Without capture groups this is 1 even with no match; the parse then fails, the count
        // stays 2, and Remove(0, 0) only trims.
        if (match.Groups.Count == 1)
        {
            //is it a number?
            if (!int.TryParse(match.Value.Replace("(", "").Replace(")", ""), out instanceCount))
            {
                instanceCount = 2;
            }

            name = name.Remove(match.Index, match.Length).Trim();
        }

        string nodeName;

        do
        {
            nodeName = string.Format("{0} ({1})", name, instanceCount++);

            lookupKey = NameNormalizer.GenerateKey(nodeName);
        }
        while (!DuplicateTestingEnabled(lookupKey));

        return nodeName;
    }

    private static void SetupSaveDialog(FileDialog saveDialog)
    {
        saveDialog.AddExtension = true;
        saveDialog.CheckPathExists = true;
        saveDialog.DefaultExt = FileDefaults.FileExtension;
        saveDialog.DereferenceLinks = true;
        // The extension fills both {1} slots: label text and the pattern after the bar.
        saveDialog.Filter = string.Format("{0} (*.{1})|*.{1}", Resources.Script_Files(), FileDefaults.FileExtension);
        saveDialog.FilterIndex = 0;
        saveDialog.InitialDirectory = AppPaths.GetInitialDirectory();
        saveDialog.RestoreDirectory = true;
        saveDialog.ValidateNames = true;
    }

    private void _helpButton_Click(object sender, EventArgs e)
    {
        UiLog.Write("Math dialog: Help requested");
        HelpService.ShowHelp(HelpNavigator.Topic, "mathschannelsdialog.htm");
    }

    private void _explainMathmaticalsLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
        HelpService.ShowHelp(HelpNavigator.Topic, "mathschannelsdialog.htm#explain");
        UiLog.Write("Math dialog: Explain Math clicked.");
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }

        base.Dispose(disposing);
    }
    #endregion
}
