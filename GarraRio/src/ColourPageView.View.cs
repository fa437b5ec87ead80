/*
 * Builds the trace colour preferences page and passes the user's choices to a TraceColourPage
 * presenter, which calls back the Select and Set methods to show its state. The tree on the left
 * picks an item. On the right, either the single colour list with its custom button or the
 * three-colour persistence panel is visible, never both, followed by the line and thickness lists
 * and a reset button. Every list is an owner-drawn drop-down that draws the image keyed by the
 * item's text in front of the text.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Velbebex.GarraRio.Graphing;

internal partial class ColourPageView
{
    private readonly TreeView _colourTree = new TreeView { Width = 200, Dock = DockStyle.Left, HideSelection = false };
    private readonly ComboBox _colourCombo = ImageCombo();
    private readonly Button _colourButton = new Button { Text = "...", Width = 30 };
    private readonly FlowLayoutPanel _colourPanel = new FlowLayoutPanel { AutoSize = true, WrapContents = false };
    private readonly PersistencePanel _persistencePanel = new PersistencePanel();
    private readonly ComboBox _lineCombo = ImageCombo();
    private readonly ComboBox _lineSizeCombo = ImageCombo();

    /// <summary>
    /// The colour tree at the left; at the right the colour of the selected item (three colours
    /// for a persistence item), the line thicknesses and Reset.
    /// </summary>
    public ColourPageView()
    {
        _colourDialog = new ColorDialog();
        System.Collections.Generic.Dictionary<ColourPreference, System.Collections.Generic.List<Color>> colours = PreferenceStore.Instance.GetColourPreferences();
        // The presenter gets the channel colour count and the digital colour count divided by 8;
        // for example, 16 digital colours give 2.
        _presenter = new TraceColourPage(this, colours[ColourPreference.Channel].Count, colours[ColourPreference.DigitalChannels].Count / 8);

        FlowLayoutPanel right = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true };
        _colourPanel.Controls.Add(_colourCombo);
        _colourPanel.Controls.Add(_colourButton);
        right.Controls.Add(_colourPanel);
        right.Controls.Add(_persistencePanel);
        right.Controls.Add(_lineCombo);
        right.Controls.Add(_lineSizeCombo);
        Button resetButton = new Button { Text = AppConfig.GetString("CustomColours.Default"), AutoSize = true };
        right.Controls.Add(resetButton);
        // The right panel is added first, so the tree, docked left, is laid out first and the
        // panel fills the remaining width.
        Controls.Add(right);
        Controls.Add(_colourTree);
        // The page starts with the single colour controls showing; SelectPersistenceColours swaps
        // the two panels.
        _persistencePanel.Visible = false;

        _colourTree.AfterSelect += ColourTreeSelectionChanged;
        // SelectionChangeCommitted fires only for a user's choice, not when code sets
        // SelectedItem, so the presenter's calls to the Select methods do not echo back to it.
        _colourCombo.SelectionChangeCommitted += delegate { _presenter.SetDefaultColourName((string)_colourCombo.SelectedItem); };
        _colourButton.Click += ShowColourSelectionDialog;
        _persistencePanel.HotColourCombo.SelectionChangeCommitted += delegate { _presenter.SetSelectedColourName((string)_persistencePanel.HotColourCombo.SelectedItem); };
        _persistencePanel.TepidColourCombo.SelectionChangeCommitted += delegate { _presenter.SetTepidColourName((string)_persistencePanel.TepidColourCombo.SelectedItem); };
        _persistencePanel.CoolColourCombo.SelectionChangeCommitted += delegate { _presenter.SetCoolColourName((string)_persistencePanel.CoolColourCombo.SelectedItem); };
        _persistencePanel.HotButton.Click += ShowPersistenceHotColourPreferenceDialog;
        _persistencePanel.TepidButton.Click += ShowPersistenceTepidColourPreferenceDialog;
        _persistencePanel.CoolButton.Click += ShowPersistenceCoolColourPreferenceDialog;
        _lineCombo.SelectionChangeCommitted += delegate { _presenter.SelectThickness((string)_lineCombo.SelectedItem); };
        // The thickness item is passed as an object, while every other list passes its text.
        _lineSizeCombo.SelectionChangeCommitted += delegate { _presenter.SetThickness(_lineSizeCombo.SelectedItem); };
        resetButton.Click += ResetColour;
    }

    /// <summary> The window that opened the preferences, over which the colour dialogs show </summary>
    private Control _hostControl
    {
        get
        {
            Form page = FindForm();
            // With no form, or a form that has no owner, the dialogs show over this page itself.
            return page != null && page.Owner != null ? page.Owner : (Control)this;
        }
    }

    public void SelectColour(string name)
    {
        _persistencePanel.Visible = false;
        _colourPanel.Visible = true;
        _colourCombo.SelectedItem = name;
    }

    public void SelectPersistenceColours(string hot, string tepid, string cool)
    {
        _colourPanel.Visible = false;
        _persistencePanel.Visible = true;
        _persistencePanel.HotColourCombo.SelectedItem = hot;
        _persistencePanel.TepidColourCombo.SelectedItem = tepid;
        _persistencePanel.CoolColourCombo.SelectedItem = cool;
    }

    public void SetLineItems(string[] items, ImageList imageSrc)
    {
        FillCombo(_lineCombo, items, imageSrc);
    }

    public void SelectLine(string name)
    {
        _lineCombo.SelectedItem = name;
    }

    public void SetLineSizeItems(string[] items, ImageList imageSrc)
    {
        FillCombo(_lineSizeCombo, items, imageSrc);
    }

    public void SelectLineSize(string name)
    {
        _lineSizeCombo.SelectedItem = name;
    }

    /// <summary>
    /// The items keep the selection of the same text; each item is drawn with the image of its key.
    /// </summary>
    private static void FillCombo(ComboBox combo, string[] items, ImageList imageSrc)
    {
        // The old selection is set again after the refill. If that string is not among the new
        // items, or nothing was selected, the list ends with no selection.
        object selected = combo.SelectedItem;
        // The image list is kept in Tag, where DrawImageItem looks for it.
        combo.Tag = imageSrc;
        // Rows are as tall as the taller of an image and a text line: 16-pixel images with a
        // 13-pixel font give 16.
        combo.ItemHeight = Math.Max(imageSrc.ImageSize.Height, combo.Font.Height);
        combo.Width = imageSrc.ImageSize.Width + 120;
        combo.Items.Clear();
        combo.Items.AddRange(items);
        combo.SelectedItem = selected;
    }

    private static ComboBox ImageCombo()
    {
        ComboBox combo = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, DrawMode = DrawMode.OwnerDrawFixed, Width = 160 };
        combo.DrawItem += DrawImageItem;
        return combo;
    }

    private static void DrawImageItem(object sender, DrawItemEventArgs e)
    {
        // The background is drawn before the index check, so the box still gets its background
        // when there is no item to draw.
        e.DrawBackground();
        ComboBox combo = (ComboBox)sender;
        if (e.Index < 0)
        {
            return;
        }
        string text = (string)combo.Items[e.Index];
        ImageList images = combo.Tag as ImageList;
        int left = e.Bounds.Left;
        // An item with no image under its key is drawn as text from the left edge.
        if (images != null && images.Images.ContainsKey(text))
        {
            e.Graphics.DrawImage(images.Images[text], left, e.Bounds.Top);
            left += images.ImageSize.Width + 2;
        }
        TextRenderer.DrawText(e.Graphics, text, e.Font, new Point(left, e.Bounds.Top), e.ForeColor);
    }

    /// <summary>
    /// The hot, tepid and cool colours of a persistence item, each a list and a custom button,
    /// beside the gradient bar they make.
    /// </summary>
    private class PersistencePanel : FlowLayoutPanel
    {
        public readonly ComboBox HotColourCombo = ImageCombo();
        public readonly ComboBox TepidColourCombo = ImageCombo();
        public readonly ComboBox CoolColourCombo = ImageCombo();
        public readonly Button HotButton = new Button { Text = "...", Width = 30 };
        public readonly Button TepidButton = new Button { Text = "...", Width = 30 };
        public readonly Button CoolButton = new Button { Text = "...", Width = 30 };
        public readonly PictureBox GradientBar = new PictureBox { Size = new Size(20, 80), BorderStyle = BorderStyle.FixedSingle };

        public PersistencePanel()
        {
            AutoSize = true;
            // Two columns pair each colour list with its button, row by row: hot, then tepid, then
            // cool.
            TableLayoutPanel rows = new TableLayoutPanel { ColumnCount = 2, AutoSize = true };
            rows.Controls.AddRange(new Control[] { HotColourCombo, HotButton, TepidColourCombo, TepidButton, CoolColourCombo, CoolButton });
            Controls.Add(GradientBar);
            Controls.Add(rows);
        }
    }
}
