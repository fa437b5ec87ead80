/*
 * Hosts the controls of the trace-colour preference page and passes user actions to a
 * TraceColourPage presenter, which calls back here to fill the tree, the combo boxes and the
 * gradient bar. A change of tree selection sends the node text to the presenter's SelectKey. Each
 * colour button opens one shared ColorDialog, seeded from a presenter property, and writes the
 * chosen colour back to that property. The presenter adds images in the same order as names, so
 * AddGroup can number child image indexes one after another.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

internal partial class ColourPageView : PreferenceControl
{
    private readonly ColorDialog _colourDialog;
    private readonly TraceColourPage _presenter;

    public void ReloadColours()
    {
        _presenter.Load();
    }

    private void ResetColour(object sender, EventArgs e)
    {
        _presenter.Reset();
    }

    private void ShowColourSelectionDialog(object sender, EventArgs e)
    {
        _colourDialog.Color = _presenter.DefaultColour;
        _colourDialog.FullOpen = true;
        // Around each modal dialog, a top-level DropHostForm, if the host has one, gets
        // BlockReconnect set to 15 and then gets DoReconnect called once the dialog closes.
        DropHostForm owner = _hostControl.TopLevelControl as DropHostForm;

        if (owner != null)
        {
            owner.BlockReconnect = 15;
        }

        _colourDialog.ShowDialog();
        // The dialog's Color is written back however the dialog closed, so the presenter's setter
        // runs and marks the page changed.
        _presenter.DefaultColour = _colourDialog.Color;

        if (owner != null)
        {
            owner.DoReconnect();
        }
    }

    private void ShowPersistenceCoolColourPreferenceDialog(object sender, EventArgs e)
    {
        _colourDialog.Color = _presenter.CoolColour;
        _colourDialog.FullOpen = true;
        DropHostForm owner = _hostControl.TopLevelControl as DropHostForm;

        if (owner != null)
        {
            owner.BlockReconnect = 15;
        }

        _colourDialog.ShowDialog(_hostControl);
        _presenter.CoolColour = _colourDialog.Color;

        if (owner != null)
        {
            owner.DoReconnect();
        }
    }

    private void ShowPersistenceTepidColourPreferenceDialog(object sender, EventArgs e)
    {
        _colourDialog.Color = _presenter.TepidColour;
        _colourDialog.FullOpen = true;
        DropHostForm owner = _hostControl.TopLevelControl as DropHostForm;

        if (owner != null)
        {
            owner.BlockReconnect = 15;
        }

        _colourDialog.ShowDialog(_hostControl);
        _presenter.TepidColour = _colourDialog.Color;

        if (owner != null)
        {
            owner.DoReconnect();
        }
    }

    private void ShowPersistenceHotColourPreferenceDialog(object sender, EventArgs e)
    {
        // The hot button edits the selected key itself through SelectedColour, while the tepid and
        // cool buttons edit the keys that share its index.
        _colourDialog.Color = _presenter.SelectedColour;
        _colourDialog.FullOpen = true;
        DropHostForm owner = _hostControl.TopLevelControl as DropHostForm;

        if (owner != null)
        {
            owner.BlockReconnect = 15;
        }

        _colourDialog.ShowDialog(_hostControl);
        _presenter.SelectedColour = _colourDialog.Color;

        if (owner != null)
        {
            owner.DoReconnect();
        }
    }

    private void ColourTreeSelectionChanged(object sender, EventArgs e)
    {
        TreeView tv = (TreeView)sender;
        // Group root texts have no entry in the presenter's name map, so SelectKey ignores them.
        _presenter.SelectKey(tv.SelectedNode.Text);
    }

    public IPreferenceController Controller
    {
        get { return _presenter; }
    }

    public void ClearNodes()
    {
        _colourTree.Nodes.Clear();
    }

    public void SetImageList(ImageList imageList)
    {
        _colourTree.ImageList = imageList;
    }

    public void AddGroup(string rootName, string[] menuItems, int imageIndex)
    {
        // Nodes are keyed by their text, and SelectNode relies on that when it searches.
        TreeNode rootNode = _colourTree.Nodes.Add(rootName, rootName);
        rootNode.ImageIndex = -1;
        int workingInt = imageIndex;

        foreach (string node in menuItems)
        {
            // Children get consecutive image indexes starting at imageIndex. For example,
            // imageIndex 4 with three items gives 4, 5 and 6, matching the images the presenter
            // appended in the same order.
            rootNode.Nodes.Add(node, node).ImageIndex = workingInt++;
        }
    }

    public void SelectNode(string text)
    {
        // Searches every level by key and selects the first match; with no match the current
        // selection stays.
        TreeNode[] treeNeedles = _colourTree.Nodes.Find(text, true);

        if (treeNeedles.Length > 0)
        {
            _colourTree.SelectedNode = treeNeedles[0];
        }
    }

    public void SetChannelItems(string[] items, ImageList imageSrc)
    {
        FillCombo(_colourCombo, items, imageSrc);
    }

    public void SetDigitalItems(string[] items, ImageList imageSrc)
    {
        // The digital, mask and misc item lists go to the persistence panel's hot, tepid and cool
        // combos respectively.
        FillCombo(_persistencePanel.HotColourCombo, items, imageSrc);
    }

    public void SetMaskItems(string[] items, ImageList imageSrc)
    {
        FillCombo(_persistencePanel.TepidColourCombo, items, imageSrc);
    }

    public void SetMiscItems(string[] items, ImageList imageSrc)
    {
        FillCombo(_persistencePanel.CoolColourCombo, items, imageSrc);
    }

    public Image Image
    {
        get
        {
            // Created on first use as a 32-bit ARGB bitmap the size of the gradient bar, so the
            // presenter has a surface to draw the gradient into.
            if (_persistencePanel.GradientBar.Image == null)
            {
                _persistencePanel.GradientBar.Image = new Bitmap(_persistencePanel.GradientBar.Width, _persistencePanel.GradientBar.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            }

            return _persistencePanel.GradientBar.Image;
        }
        set { _persistencePanel.GradientBar.Image = value; }
    }
}
