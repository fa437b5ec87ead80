/*
 * Presenter for the trace-colour preference page. It copies stored colours into a working
 * dictionary keyed by ColourKey (preference plus index), and copies line thicknesses into a second
 * dictionary. It edits these copies as the ColourPageView reports choices, and writes them back to
 * the PreferenceStore only in Apply. Each change rebuilds parts of the view from the dictionaries:
 * the category tree with colour chips, the single or three-way persistence dropdowns, a
 * hot-to-cool gradient bar, and the line thickness lists. Rebuilding the tree also fills the
 * name-to-key map that SelectKey reads, so it must run before tree selections can be resolved.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Velbebex.GarraRio.Graphing;

internal partial class TraceColourPage : ChangeTrackedPage
{
    /// <summary>
    /// A preference whose enum value has this bit set is treated as a persistence key. Such a key
    /// gets hot, tepid and cool dropdowns instead of a single one.
    /// </summary>
    private const int _PERSISTENCE_FLAG = 0x1000;

    private readonly ColourPageView _view;
    private readonly PreferenceStore _defaults;
    private readonly List<Color> _colourRepertoire;
    private readonly List<int> _lineSizeOptions;
    private readonly ChannelSettings _colourNamesLookup;
    private readonly ChannelSettings _lineNameLookup;
    /// <summary>
    /// Maps each display name made by ColourLookup back to its key; filled as the tree is built.
    /// </summary>
    private readonly Dictionary<string, ColourKey> _colourSelectionPreferences;
    private bool _disposed;
    private Dictionary<ColourKey, Color> _colours;
    private Dictionary<LineThicknessPreference, int> _lineSizes;
    private ColourKey _selectedColour;
    private LineThicknessPreference _lineSelection;
    /// <summary>
    /// This field and the three persistence colour fields hold the colour last captured for the
    /// Custom entry. They are refreshed whenever dropdown contents are rebuilt, and read back when
    /// Custom is chosen.
    /// </summary>
    private Color _customColour;
    private Color _persistenceHotColour;
    private Color _persistenceTepidColour;
    private Color _persistenceCoolColour;
    private readonly string _CUSTOM;
    private readonly string _DEFAULT;
    private readonly int _channelCount;
    private readonly int _digitalGroupCount;

    ~TraceColourPage()
    {
        Release(false);
    }

    public void Dispose()
    {
        Release(true);
    }

    protected void Release(bool disposing)
    {
        if (!_disposed)
        {
            _disposed = true;
        }
    }

    public void Load()
    {
        // Each stored list becomes keys with indexes 0 to n-1. For example, a Channel list of four
        // colours yields Channel keys with indexes 0 to 3.
        _colours = new Dictionary<ColourKey, Color>();

        foreach (KeyValuePair<ColourPreference, List<Color>> pair in _defaults.GetColourPreferences())
        {
            for (int colourIndex = 0; colourIndex < pair.Value.Count; colourIndex++)
            {
                _colours[new ColourKey(pair.Key, colourIndex)] = pair.Value[colourIndex];
            }
        }

        _lineSizes = _defaults.GetLineThicknessPreferences();
        // The tree is rebuilt before SetSelectedPreference, so the node it selects exists.
        UpdateColourUI();
        UpdateColourDdlContents();
        SetSelectedPreference();
        UpdateLineDdlContents();
        UpdateLineSizeDdlContents();
        UpdateLineSelection();

        // Cleared last, so the freshly loaded state counts as unchanged.
        HasChanged = false;
    }

    public Color SelectedColour
    {
        // Reads the same entry as DefaultColour. The two setters differ in which Custom field they
        // record and which dropdown selection they refresh.
        get { return _colours[_selectedColour]; }
        set
        {
            _persistenceHotColour = value;
            _colours[_selectedColour] = value;
            UpdateColourDdlContents();
            UpdatePersistenceDdlSelection();
            HasChanged = true;
        }
    }

    public Color TepidColour
    {
        get
        {
            // The tepid and cool entries share the selected key's index, so they follow whichever
            // persistence channel is selected.
            ColourKey preference = new ColourKey(ColourPreference.PersistenceTepid, _selectedColour.Index);
            return _colours[preference];
        }
        set
        {
            ColourKey preference = new ColourKey(ColourPreference.PersistenceTepid, _selectedColour.Index);
            _persistenceTepidColour = value;
            _colours[preference] = value;
            UpdateColourDdlContents();
            UpdatePersistenceDdlSelection();
            HasChanged = true;
        }
    }

    public Color CoolColour
    {
        get
        {
            ColourKey preference = new ColourKey(ColourPreference.PersistenceCool, _selectedColour.Index);
            return _colours[preference];
        }
        set
        {
            ColourKey preference = new ColourKey(ColourPreference.PersistenceCool, _selectedColour.Index);
            _persistenceCoolColour = value;
            _colours[preference] = value;
            UpdateColourDdlContents();
            UpdatePersistenceDdlSelection();
            HasChanged = true;
        }
    }

    public Color DefaultColour
    {
        get { return _colours[_selectedColour]; }
        set
        {
            _customColour = value;
            _colours[_selectedColour] = value;
            UpdateColourDdlContents();
            UpdateColourDdlSelection();
            HasChanged = true;
        }
    }

    public void SetThickness(object newValue)
    {
        string line = (string)newValue;
        // Takes the first space-separated token of an item such as "3 pt", the format
        // UpdateLineSizeDdlContents produces, giving 3. Text that is not a number makes int.Parse
        // throw.
        _lineSizes[_lineSelection] = int.Parse(line.Split()[0]);
        HasChanged = true;
    }

    public void SetSelectedColourName(string intent)
    {
        // The intent is a dropdown entry. The Default label restores the store default, the Custom
        // label restores the last captured hot colour, and any other text is read as a known
        // colour name.
        if (intent == _DEFAULT)
        {
            _colours[_selectedColour] = _defaults.GetDefault(_selectedColour.Preference, _selectedColour.Index);
        }
        else if (intent == _CUSTOM)
        {
            _colours[_selectedColour] = _persistenceHotColour;
        }
        else
        {
            _colours[_selectedColour] = Color.FromName(intent);
        }

        ColourKey tepidPreference = new ColourKey(ColourPreference.PersistenceTepid, _selectedColour.Index);
        ColourKey coolPreference = new ColourKey(ColourPreference.PersistenceCool, _selectedColour.Index);
        // Redraws the gradient and rebuilds the tree, so the persistence chip shows the new
        // colour.
        UpdatePersistenceNodesColour(_selectedColour, tepidPreference, coolPreference);
        UpdateColourUI();
        SetSelectedPreference();
        HasChanged = true;
    }

    public void SetTepidColourName(string intent)
    {
        ColourKey tepidPreference = new ColourKey(ColourPreference.PersistenceTepid, _selectedColour.Index);
        ColourKey coolPreference = new ColourKey(ColourPreference.PersistenceCool, _selectedColour.Index);

        // Same three-way choice as for the hot colour, applied to the tepid key that shares the
        // selected index; the Custom label restores the captured tepid colour.
        if (intent == _DEFAULT)
        {
            _colours[tepidPreference] = _defaults.GetDefault(tepidPreference.Preference, tepidPreference.Index);
        }
        else if (intent == _CUSTOM)
        {
            _colours[tepidPreference] = _persistenceTepidColour;
        }
        else
        {
            _colours[tepidPreference] = Color.FromName(intent);
        }

        UpdatePersistenceNodesColour(_selectedColour, tepidPreference, coolPreference);
        UpdateColourUI();
        SetSelectedPreference();
        HasChanged = true;
    }

    public void SetCoolColourName(string intent)
    {
        ColourKey tepidPreference = new ColourKey(ColourPreference.PersistenceTepid, _selectedColour.Index);
        ColourKey coolPreference = new ColourKey(ColourPreference.PersistenceCool, _selectedColour.Index);

        // Same three-way choice, applied to the cool key that shares the selected index.
        if (intent == _DEFAULT)
        {
            _colours[coolPreference] = _defaults.GetDefault(coolPreference.Preference, coolPreference.Index);
        }
        else if (intent == _CUSTOM)
        {
            _colours[coolPreference] = _persistenceCoolColour;
        }
        else
        {
            _colours[coolPreference] = Color.FromName(intent);
        }

        UpdatePersistenceNodesColour(_selectedColour, tepidPreference, coolPreference);
        UpdateColourUI();
        SetSelectedPreference();
        HasChanged = true;
    }

    public void SetDefaultColourName(string intent)
    {
        if (intent == _DEFAULT)
        {
            _colours[_selectedColour] = _defaults.GetDefault(_selectedColour.Preference, _selectedColour.Index);
        }
        else if (intent == _CUSTOM)
        {
            _colours[_selectedColour] = _customColour;
        }
        else
        {
            _colours[_selectedColour] = Color.FromName(intent);
        }

        UpdateColourUI();
        SetSelectedPreference();
        // Line previews use the channel, grid line and marker colours, so they are redrawn after a
        // colour edit.
        UpdateLineDdlContents();
        UpdateLineSizeDdlContents();
        UpdateLineSelection();
        HasChanged = true;
    }

    public void SelectKey(string name)
    {
        ColourKey selection;

        // Names not in the map, such as group headings, are ignored.
        if (!_colourSelectionPreferences.TryGetValue(name, out selection))
        {
            return;
        }

        // Choosing the key that is already selected skips the rebuild.
        if (_selectedColour != selection)
        {
            _selectedColour = selection;
            UpdateColourDdlContents();
            SetSelectedPreference();
        }
    }

    public void SelectThickness(string intent)
    {
        // Maps the displayed line name back to its enum value; choosing the current line again
        // does nothing.
        LineThicknessPreference selection = (LineThicknessPreference)_lineNameLookup.GetEnumValue(intent);

        if (_lineSelection != selection)
        {
            _lineSelection = selection;
            UpdateLineSizeDdlContents();
            UpdateLineSelection();
        }
    }

    private void SetSelectedPreference()
    {
        var colourName = ColourLookup(_selectedColour);
        _view.SelectNode(colourName);

        // Persistence keys refresh the three persistence selections; all other keys refresh the
        // single colour dropdown.
        if (((int)_selectedColour.Preference & _PERSISTENCE_FLAG) > 0)
        {
            UpdatePersistenceDdlSelection();
        }
        else
        {
            UpdateColourDdlSelection();
        }
    }

    private string ColourLookup(ColourKey indexedColour)
    {
        string name;

        // Builds the display name and records it in the name map, so a later tree selection of
        // that text resolves back to this key. If two keys produce the same name, the map keeps
        // the most recent one.
        switch (indexedColour.Preference)
        {
            case ColourPreference.Channel:
                name = ChannelNames.GetChannelName(indexedColour.Index, _channels);
                break;
            case ColourPreference.DigitalChannels:
                // Digital channels are named by index; for example, index 3 gives "D3".
                name = "D" + indexedColour.Index;
                break;
            case ColourPreference.Mask:
            case ColourPreference.MaskFail:
            case ColourPreference.PersistenceHot:
                // Mask, mask-fail and hot persistence names join the preference's resource name
                // with the mask name for the index.
                name = String.Format("{0} {1}", _colourNamesLookup.GetResourceString(indexedColour.Preference), ChannelNames.GetMaskName(indexedColour.Index, _channels));
                break;
            case ColourPreference.PersistenceTepid:
            case ColourPreference.PersistenceCool:
                // Tepid and cool keys never get a tree item of their own, so callers must not pass
                // them here.
                throw new NotImplementedException("Should not be requesting these resources");
            default:
                name = _colourNamesLookup.GetResourceString(indexedColour.Preference);
                break;
        }

        _colourSelectionPreferences[name] = indexedColour;
        return name;
    }

    private void UpdateLineSelection()
    {
        UpdateLineSizeSelection();
        _view.SelectLine(_lineNameLookup.GetResourceString(_lineSelection));
    }

    private string LineColourLookup(ColourKey indexedColour)
    {
        // Order matters. A colour equal to the store default in ARGB shows as Default even when it
        // is also in the repertoire. Otherwise a colour outside the repertoire shows as Custom,
        // and a repertoire colour shows by its name.
        Color colour = _colours[indexedColour];

        if (_defaults.GetDefault(indexedColour.Preference, indexedColour.Index).ToArgb() == colour.ToArgb())
        {
            return _DEFAULT;
        }

        // Repertoire membership uses Color equality, which also compares how a colour was created;
        // the default test compares ARGB values only.
        if (_colourRepertoire.Contains(colour) == false)
        {
            return _CUSTOM;
        }

        return colour.Name;
    }

    private void UpdatePersistenceDdlSelection()
    {
        ColourKey tepidPreference = new ColourKey(ColourPreference.PersistenceTepid, _selectedColour.Index);
        ColourKey coolPreference = new ColourKey(ColourPreference.PersistenceCool, _selectedColour.Index);

        _view.SelectPersistenceColours(LineColourLookup(_selectedColour), LineColourLookup(tepidPreference), LineColourLookup(coolPreference));
    }

    private void UpdateColourDdlSelection()
    {
        _view.SelectColour(LineColourLookup(_selectedColour));
    }

    private void UpdateLineSizeSelection()
    {
        // Uses the same "N pt" format as the items, so the selection text matches an item.
        _view.SelectLineSize(String.Format("{0} pt", _lineSizes[_lineSelection]));
    }

    private static Image LineImage(int width, Color colour, Size size)
    {
        // Draws a horizontal line of the given pen width in the colour, from x=2 to width-3 at the
        // vertical middle. For example, an 80 by 16 image gets a line from (2,8) to (77,8).
        var height = size.Height;
        var width1 = size.Width;
        var lineImage = new Bitmap(width1, height);
        Graphics graphicsContext = Graphics.FromImage(lineImage);
        graphicsContext.DrawLine(new Pen(colour, width), 2, height / 2, width1 - 3, height / 2);
        return lineImage;
    }

    private void UpdateLineSizeDdlContents()
    {
        List<string> itemsList = new List<string>();
        ImageList imageList = new ImageList();
        // Widened to 80 pixels so the line samples are visible. Every option is drawn in the
        // colour of the currently selected line type.
        imageList.ImageSize = new Size(80, imageList.ImageSize.Height);

        foreach (int lineSize in _lineSizeOptions)
        {
            string item = String.Format("{0} pt", lineSize);
            itemsList.Add(item);
            imageList.Images.Add(item, LineImage(lineSize, Colour(_lineSelection), imageList.ImageSize));
        }

        _view.SetLineSizeItems(itemsList.ToArray(), imageList);
    }

    private void UpdateColourDdlContents(ColourKey indexedColour, out List<string> itemsList, out ImageList imageList, out Color currentColour)
    {
        itemsList = new List<string>();
        imageList = new ImageList();
        // The list order is fixed: Default first, then each repertoire colour, then Custom only
        // when the current colour is neither the default (by ARGB) nor in the repertoire.
        Color defaultColour = _defaults.GetDefault(indexedColour.Preference, indexedColour.Index);
        itemsList.Add(_DEFAULT);
        imageList.Images.Add(_DEFAULT, _images.ColourChip(defaultColour, imageList.ImageSize));

        foreach (Color colour in _colourRepertoire)
        {
            itemsList.Add(colour.Name);
            imageList.Images.Add(colour.Name, _images.ColourChip(colour, imageList.ImageSize));
        }

        // Returns the current colour through the out parameter. Callers point it at their Custom
        // field, so that field follows what is shown.
        currentColour = _colours[indexedColour];

        if (_colours[indexedColour].ToArgb() != defaultColour.ToArgb() && _colourRepertoire.Contains(_colours[indexedColour]) == false)
        {
            itemsList.Add(_CUSTOM);
            imageList.Images.Add(_CUSTOM, _images.ColourChip(currentColour, imageList.ImageSize));
        }
    }

    private void UpdateColourDdlContents()
    {
        List<string> itemsList;
        ImageList imageList;

        // Persistence keys fill the hot, tepid and cool combos through SetDigitalItems,
        // SetMaskItems and SetMiscItems, then redraw the gradient. Other keys fill the single
        // channel combo.
        if (((int)_selectedColour.Preference & _PERSISTENCE_FLAG) > 0)
        {
            UpdateColourDdlContents(_selectedColour, out itemsList, out imageList, out _persistenceHotColour);
            _view.SetDigitalItems(itemsList.ToArray(), imageList);

            ColourKey tepidPreference = new ColourKey(ColourPreference.PersistenceTepid, _selectedColour.Index);
            ColourKey coolPreference = new ColourKey(ColourPreference.PersistenceCool, _selectedColour.Index);

            UpdateColourDdlContents(tepidPreference, out itemsList, out imageList, out _persistenceTepidColour);
            _view.SetMaskItems(itemsList.ToArray(), imageList);
            UpdateColourDdlContents(coolPreference, out itemsList, out imageList, out _persistenceCoolColour);
            _view.SetMiscItems(itemsList.ToArray(), imageList);

            UpdatePersistenceNodesColour(_selectedColour, tepidPreference, coolPreference);
        }
        else
        {
            UpdateColourDdlContents(_selectedColour, out itemsList, out imageList, out _customColour);
            _view.SetChannelItems(itemsList.ToArray(), imageList);
        }
    }

    #region colour gradient

    private void UpdatePersistenceNodesColour(ColourKey primaryPreference, ColourKey tepidPreference, ColourKey coolPreference)
    {
        // The selected key supplies the hot end of the gradient; the tepid and cool keys share its
        // index.
        Color primaryColour = _colours[primaryPreference];
        int primaryColourInt = primaryColour.ToArgb();

        Color tepidColour = _colours[tepidPreference];
        int tepidColourInt = tepidColour.ToArgb();

        int coolColourInt = _colours[coolPreference].ToArgb();

        Image image = _view.Image;
        Graphics graphicsContext = Graphics.FromImage(image);
        Size size = image.Size;

        // Rows run upward from col 0. The lower half blends cool into tepid and the upper half
        // blends tepid into hot. For example, with height 100, col 75 gives ratio 0.75 and
        // relativeRatio 0.5, so a hot byte of 200 and a tepid byte of 100 give 150.
        for (int col = 0; col < size.Height; col++)
        {
            float ratio = (float)col / size.Height;
            // Alpha is fixed at fully opaque; only the three low bytes are blended.
            int hotColour = unchecked((int)0xFF000000);

            for (int colour = 0; colour < 3; colour++)
            {
                // Each pass pulls out one byte: shifts of 0, 8 and 16 with masks 0xFF, 0xFF00 and
                // 0xFF0000.
                int shift = 8 * colour;
                int mask = 0xFF << shift;

                if (ratio > 0.5)
                {
                    float relativeRatio = 2 * ratio - 1;
                    hotColour |= ((int)(relativeRatio * ((primaryColourInt & mask) >> shift) + (1 - relativeRatio) * ((tepidColourInt & mask) >> shift))) << shift;
                }
                else
                {
                    float relativeRatio = 2 * ratio;
                    hotColour |= ((int)(relativeRatio * ((tepidColourInt & mask) >> shift) + (1 - relativeRatio) * ((coolColourInt & mask) >> shift))) << shift;
                }
            }

            // Row col is drawn at y = height - col - 1, which puts the cool end at the bottom of
            // the bar.
            graphicsContext.DrawLine(new Pen(Color.FromArgb(hotColour)), 0, size.Height - col - 1, size.Width, size.Height - col - 1);
        }

        _view.Image = image;
    }

    #endregion

    private void UpdateColourUI()
    {
        ImageList imageSrc = new ImageList();
        // The tree's image list is rebuilt each time. Each group records the current image count
        // before adding its chips, so AddGroup can number that group's nodes from there.
        imageSrc.ImageSize = new Size(20, imageSrc.ImageSize.Height);
        _view.ClearNodes();
        _view.SetImageList(imageSrc);

        int imageIndex = imageSrc.Images.Count;
        List<string> items = AddPreferenceItems(imageSrc, ColourPreference.Channel);
        _view.AddGroup(AppConfig.GetString("CustomColours.Channels"), items.ToArray(), imageIndex);

        // The digital group, holding per-bit channels and one group entry, appears only when there
        // is at least one digital group.
        if (_digitalGroupCount > 0)
        {
            imageIndex = imageSrc.Images.Count;
            items = AddPreferenceItems(imageSrc, ColourPreference.DigitalChannels);
            items.Add(AddPreferenceItem(imageSrc, ColourPreference.DigitalGroups));
            _view.AddGroup(AppConfig.GetString("CustomColours.DigitalChannels"), items.ToArray(), imageIndex);
        }

        imageIndex = imageSrc.Images.Count;
        items = AddPreferenceItems(imageSrc, ColourPreference.Mask);
        items.AddRange(AddPreferenceItems(imageSrc, ColourPreference.MaskFail));
        _view.AddGroup(AppConfig.GetString("CustomColours.Masks"), items.ToArray(), imageIndex);

        // Clearing after AddGroup is fine because the group received a copy through ToArray.
        items.Clear();
        imageIndex = imageSrc.Images.Count;
        items.Add(AddPreferenceItem(imageSrc, ColourPreference.GridLine));
        items.Add(AddPreferenceItem(imageSrc, ColourPreference.Background));
        items.Add(AddPreferenceItem(imageSrc, ColourPreference.LiveTrigger));
        items.Add(AddPreferenceItem(imageSrc, ColourPreference.Trigger));
        items.Add(AddPreferenceItem(imageSrc, ColourPreference.HorizontalAxis));
        items.Add(AddPreferenceItem(imageSrc, ColourPreference.Markers));
        items.Add(AddPreferenceItem(imageSrc, ColourPreference.DigitalAxis));
        _view.AddGroup(AppConfig.GetString("CustomColours.Misc"), items.ToArray(), imageIndex);

        items.Clear();
        imageIndex = imageSrc.Images.Count;

        // One persistence entry per channel. It is named from its hot key and shown as a chip that
        // blends the hot, tepid and cool colours.
        for (int index = 0; index < _channelCount; index++)
        {
            ColourKey hotPreference = new ColourKey(ColourPreference.PersistenceHot, index);
            ColourKey tepidPreference = new ColourKey(ColourPreference.PersistenceTepid, index);
            ColourKey coolPreference = new ColourKey(ColourPreference.PersistenceCool, index);
            string preferenceItem = ColourLookup(hotPreference);
            items.Add(preferenceItem);
            imageSrc.Images.Add(preferenceItem, PersistenceImages.GradientChip(_colours[hotPreference], _colours[tepidPreference], _colours[coolPreference], imageSrc.ImageSize));
        }

        _view.AddGroup(AppConfig.GetString("CustomColours.Persistence"), items.ToArray(), imageIndex);
    }

    private string AddPreferenceItem(ImageList imageSrc, ColourPreference preference)
    {
        // Preferences that have a single instance always use index 0.
        ColourKey indexedPreference = new ColourKey(preference, 0);
        String preferenceItem = ColourLookup(indexedPreference);
        imageSrc.Images.Add(preferenceItem, _images.ColourChip(_colours[indexedPreference], imageSrc.ImageSize));
        return preferenceItem;
    }

    private List<string> AddPreferenceItems(ImageList imageSrc, ColourPreference preference)
    {
        List<string> preferenceList = new List<string>();
        // Digital channels count eight per group, so 2 groups give indexes 0 to 15; all other
        // preferences count one per channel.
        int preferenceCount = preference == ColourPreference.DigitalChannels ? _digitalGroupCount * 8 : _channelCount;

        for (int index = 0; index < preferenceCount; index++)
        {
            ColourKey indexedPreference = new ColourKey(preference, index);
            Color colour;

            // A key with no stored colour is skipped for both its name and its image, which keeps
            // names and image indexes aligned.
            if (_colours.TryGetValue(indexedPreference, out colour))
            {
                String preferenceItem = ColourLookup(indexedPreference);
                preferenceList.Add(preferenceItem);
                imageSrc.Images.Add(preferenceItem, _images.ColourChip(_colours[indexedPreference], imageSrc.ImageSize));
            }
        }

        return preferenceList;
    }

    private void UpdateLineDdlContents()
    {
        List<string> itemsList = new List<string>();
        ImageList imageList = new ImageList();

        foreach (LineThicknessPreference preference in Enum.GetValues(typeof(LineThicknessPreference)))
        {
            itemsList.Add(_lineNameLookup.GetResourceString(preference));
            // Each line type is drawn at its current thickness in its matching colour.
            imageList.Images.Add(_lineNameLookup.GetResourceString(preference), LineImage(_lineSizes[preference], Colour(preference), imageList.ImageSize));
        }

        _view.SetLineItems(itemsList.ToArray(), imageList);
    }

    private Color Colour(LineThicknessPreference preference)
    {
        LineThicknessPreference lineThickness = preference;
        // Only the channel, grid line and marker thicknesses have a colour here, and any other
        // value throws. Every LineThicknessPreference that reaches this method must therefore be
        // one of those three.
        switch (lineThickness)
        {
            case LineThicknessPreference.Channel:
                return _colours[new ColourKey(ColourPreference.Channel, 0)];
            case LineThicknessPreference.GridLine:
                return _colours[new ColourKey(ColourPreference.GridLine, 0)];
            case LineThicknessPreference.Markers:
                return _colours[new ColourKey(ColourPreference.Markers, 0)];
            default:
                throw new NotImplementedException();
        }
    }

    public override void Apply()
    {
        // Every thickness and every colour key is written, whether changed or not, between
        // BeginBatch and EndBatch.
        _defaults.BeginBatch();

        foreach (LineThicknessPreference preference in _lineSizes.Keys)
        {
            _defaults.SetThickness(preference, _lineSizes[preference]);
        }

        foreach (ColourKey preference in _colours.Keys)
        {
            _defaults.SetColour(preference.Preference, preference.Index, _colours[preference]);
        }

        _defaults.EndBatch();
        HasChanged = false;
    }

    public override void Reset()
    {
        // Rebuilds both dictionaries from store defaults for the same keys but does not write the
        // store. HasChanged is set, so Apply persists the defaults.
        Dictionary<ColourKey, Color> colourDict = new Dictionary<ColourKey, Color>();

        foreach (ColourKey preference in _colours.Keys)
        {
            colourDict[preference] = _defaults.GetDefault(preference.Preference, preference.Index);
        }

        _colours = colourDict;

        Dictionary<LineThicknessPreference, int> lineDict = new Dictionary<LineThicknessPreference, int>();

        foreach (LineThicknessPreference preference in _lineSizes.Keys)
        {
            lineDict[preference] = _defaults.GetDefault(preference);
        }

        _lineSizes = lineDict;
        UpdateColourUI();
        UpdateColourDdlContents();
        SetSelectedPreference();
        UpdateLineDdlContents();
        UpdateLineSizeDdlContents();
        UpdateLineSelection();

        HasChanged = true;
    }

    /// <summary>
    /// Dictionary key that pairs a colour preference with an index such as a channel or mask
    /// number.
    /// </summary>
    public struct ColourKey
    {
        public readonly ColourPreference Preference;
        public readonly int Index;

        public ColourKey(ColourPreference colourPreference, int channelIndex)
        {
            Preference = colourPreference;
            Index = channelIndex;
        }

        /// <summary>
        /// Two keys are equal when both preference and index match; this equality drives the
        /// dictionary lookups and the selection comparisons.
        /// </summary>
        public static bool operator ==(ColourKey left, ColourKey right)
        {
            return left.MatchesKey(right);
        }

        public static bool operator !=(ColourKey left, ColourKey right)
        {
            return !left.MatchesKey(right);
        }

        public bool MatchesKey(ColourKey other)
        {
            return object.Equals(other.Preference, Preference) && other.Index == Index;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            // Any object that is not a boxed ColourKey is unequal.
            if (obj.GetType() != typeof(ColourKey))
            {
                return false;
            }

            return MatchesKey((ColourKey)obj);
        }

        public override int GetHashCode()
        {
            // Combines the preference hash with the index. Equal keys always hash alike because
            // both parts come from the fields that equality compares.
            return (Preference.GetHashCode() * 397) ^ Index;
        }
    }
}
