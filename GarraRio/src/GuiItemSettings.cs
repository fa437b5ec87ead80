class GuiItemSettings
{
    /// <summary> Constructor </summary>
    private GuiItemSettings() { }

    /// <summary>
    /// The private constructor means this is the only instance. All settings are read from and
    /// written to SettingsStore on each access, so no values are cached here.
    /// </summary>
    public readonly static GuiItemSettings Instance = new GuiItemSettings();

    /// <summary> Get whether or not auto size the columns </summary>
    public bool MeasurementsAutoSizeColumns
    {
        // If the setting is not stored, columns auto-size by default. The font size index defaults
        // to 0 and the properties box defaults to hidden.
        get { return SettingsStore.GetInstance().GetBool("guiitems", "measurementsautosizecolumns", true); }
        set { SettingsStore.GetInstance().SetValue("guiitems", "measurementsautosizecolumns", value); }
    }


    /// <summary> Get the font size index </summary>
    public int MeasurementsFontSizeIndex
    {
        get { return SettingsStore.GetInstance().GetInt("guiitems", "measurementsfontsizeindex", 0); }
        set { SettingsStore.GetInstance().SetValue("guiitems", "measurementsfontsizeindex", value); }
    }

    /// <summary> Get whether or not the view properties box is visible </summary>
    public bool ViewPropertiesVisible
    {
        get { return SettingsStore.GetInstance().GetBool("guiitems", "viewpropertiesvisible", false); }
        set
        {
            // The old value must be read before the write, so that the event fires only on a real
            // change and not on every assignment.
            bool isVisibleOld = this.ViewPropertiesVisible;

            SettingsStore.GetInstance().SetValue("guiitems", "viewpropertiesvisible", value);

            if (isVisibleOld != value && viewPropertiesVisibleChanged != null)
            {
                //inform of the change
                viewPropertiesVisibleChanged(value);
            }
        }
    }

    /// <summary> An event that indicates the view is visible/invisible </summary>
    ValueChangedHandler<bool> viewPropertiesVisibleChanged;
}
