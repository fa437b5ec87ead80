using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Velbebex.GarraRio.Graphing;

/// <summary>
/// MathChannelsDialog's controls: the tree of maths channels, those of the active window (checked
/// while shown in it) and those made here, and the formula and name a new channel is made from.
/// A checked node's channel is shown in the window; an unchecked one is out of the window's
/// ChannelRepository, or hidden from the menu.
/// </summary>
internal partial class MathChannelsDialog
{
    private System.ComponentModel.IContainer components = null;
    private readonly ChannelRepository _repository;
    private readonly ChannelTracker _channelTracker;
    private readonly Dictionary<string, TreeNode> _treeNodeDict = new Dictionary<string, TreeNode>();
    private readonly TreeView _tree = new TreeView { Dock = DockStyle.Fill, CheckBoxes = true, DrawMode = TreeViewDrawMode.OwnerDrawText, HideSelection = false };
    private readonly TreeNode _diagTypeNode = new TreeNode("Channels");
    private readonly TreeNode _customMathsNode = new TreeNode("Custom");
    private readonly TextBox _formulaBox = new TextBox { Dock = DockStyle.Top };
    private readonly TextBox _nameBox = new TextBox { Dock = DockStyle.Top };
    private readonly Button _createButton = new Button { Text = "Create", Dock = DockStyle.Top };
    private readonly Button _helpButton = new Button { Text = "?", Dock = DockStyle.Bottom };
    private readonly LinkLabel _explainMathmaticalsLinkLabel = new LinkLabel { Text = "Formula", Dock = DockStyle.Bottom };

    public MathChannelsDialog()
    {
        _repository = AppHost.Current.ChannelRepository;
        _channelTracker = new ChannelTracker(_repository, delegate { SetupMathsChannelTree(); _checkBox_Click(this, EventArgs.Empty); });
    }

    private void SetupControls()
    {
        Panel side = new Panel { Dock = DockStyle.Right, Width = 160 };
        side.Controls.AddRange(new Control[] { _createButton, _nameBox, _formulaBox, _helpButton, _explainMathmaticalsLinkLabel });
        mainPanel.Controls.Add(_tree);
        mainPanel.Controls.Add(side);
        ClientSize = new Size(420, 300);
        _tree.Nodes.Add(_diagTypeNode);
        _tree.Nodes.Add(_customMathsNode);
        _tree.DrawNode += _tree_DrawNode;
        _tree.BeforeCollapse += _tree_BeforeExpand;
        _tree.BeforeSelect += _tree_BeforeSelect;
        _tree.AfterSelect += _tree_AfterSelect;
        _tree.NodeMouseClick += _tree_NodeMouseClick;
        _tree.AfterCheck += _tree_AfterCheck;
        _createButton.Click += _createButton_Click;
        _helpButton.Click += _helpButton_Click;
        _explainMathmaticalsLinkLabel.LinkClicked += _explainMathmaticalsLinkLabel_LinkClicked;
    }

    /// <summary>
    /// A node for the channel of that id, its formula (from the window's channel) in its Tag.
    /// </summary>
    private TreeNode CreateTreeNode(string id)
    {
        TreeNode tn = new TreeNode(id);
        ChannelNode channel = FindChannel(id);
        if (channel != null)
        {
            tn.Tag = channel.Formula;
        }
        _treeNodeDict[id] = tn;
        return tn;
    }

    /// <summary>
    /// True while no node has a name of that lookup key.
    /// </summary>
    private bool DuplicateTestingEnabled(string lookupKey)
    {
        foreach (string id in _treeNodeDict.Keys)
        {
            if (NameNormalizer.GenerateKey(id) == lookupKey)
            {
                return false;
            }
        }
        return true;
    }

    private void ResetTreeSelection()
    {
        foreach (TreeNode node in _treeNodeDict.Values)
        {
            node.BackColor = Color.Empty;
            node.ForeColor = Color.Empty;
        }
    }

    private ChannelNode FindChannel(string id)
    {
        foreach (ChannelSource source in _repository.lsr())
        {
            ChannelNode mc = source as ChannelNode;
            if (mc != null && mc.GetId() == id)
            {
                return mc;
            }
        }
        return null;
    }

    /// <summary>
    /// Makes a channel of the formula under a name not yet in the tree, and shows it in the window.
    /// </summary>
    private void _createButton_Click(object sender, EventArgs e)
    {
        if (_formulaBox.Text.Trim().Length == 0)
        {
            return;
        }
        string name = AdjustNameForTreeView(_nameBox.Text.Trim().Length > 0 ? _nameBox.Text.Trim() : _formulaBox.Text.Trim());
        Color[] colours = PreferenceStore.Instance.GetColourPreferences()[ColourPreference.Channel].ToArray();
        TreeNode tn = CreateTreeNode(name);
        tn.Tag = new MathsFormula(_formulaBox.Text.Trim(), colours[_repository.lsr().Count % colours.Length], name, null, null);
        _customMathsNode.Nodes.Add(tn);
        _tree.ExpandAll();
        try
        {
            tn.Checked = true;
        }
        catch (FormatException ex)
        {
            // The formula engine can't read it: no channel is made, and the user is told why.
            _customMathsNode.Nodes.Remove(tn);
            _treeNodeDict.Remove(name);
            CustomMessageBox.Show(this, ex.Message, Text);
        }
    }

    /// <summary>
    /// Adds the node's channel to the window (or shows it, if hidden from the menu) when checked,
    /// takes it out when not.
    /// </summary>
    private void _tree_AfterCheck(object sender, TreeViewEventArgs e)
    {
        MathsFormula formula = e.Node.Tag as MathsFormula;
        if (formula == null)
        {
            return;
        }
        ChannelNode channel = FindChannel(formula.Name);
        if (e.Node.Checked && (channel == null || !channel.IsEnabled))
        {
            channel = channel ?? _repository.Add(formula);
            channel.SetEnabled(true);
            AppHost.Current.ViewportGrid.AddChannelToViewportChild(channel.a());
        }
        else if (!e.Node.Checked && channel != null)
        {
            _repository.Remove(channel);
            AppHost.Current.ViewportGrid.UpdateViewportsByChannel(channel.a());
        }
    }

    /// <summary>
    /// A click on a channel's name toggles it; a click on its check box has toggled it already.
    /// </summary>
    private void _tree_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
    {
        if (_tree.HitTest(e.Location).Location != TreeViewHitTestLocations.StateImage)
        {
            e.Node.Checked = !e.Node.Checked;
        }
    }

    /// <summary>
    /// Unchecks the nodes whose channel has left the window (group headers carry no channel of
    /// their own).
    /// </summary>
    private void _checkBox_Click(object sender, EventArgs e)
    {
        foreach (TreeNode node in _treeNodeDict.Values)
        {
            MathsFormula formula = node.Tag as MathsFormula;
            if (formula != null && node.Checked && FindChannel(formula.Name) == null)
            {
                node.Checked = false;
            }
        }
    }

    /// <summary>
    /// Keeps the dialog's tree in step with the window's channels while the dialog is open.
    /// </summary>
    private class ChannelTracker
    {
        private readonly ChannelRepository repository;
        private readonly EventHandler handler;
        private readonly List<string> createdItems = new List<string>();

        public ChannelTracker(ChannelRepository repository, EventHandler handler)
        {
            this.repository = repository;
            this.handler = handler;
            repository.Changed += handler;
        }

        /// <summary> The ids of the window's channels that have a node </summary>
        public List<string> GetCreatedItems()
        {
            return createdItems;
        }

        public void RemoveHandler()
        {
            repository.Changed -= handler;
        }
    }
}
