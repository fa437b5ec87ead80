using Velbebex.GarraRio.Dialogs.Preferences;

internal partial class MeasurementSystemPage
{
    private readonly PreferencesDialog _view;

    public MeasurementSystemPage(PreferencesDialog view)
    {
        _view = view;
        _measurementSystemText = ChannelSettings.Create(typeof(MeasurementSystem));
    }

    /// <summary>
    /// The user's choice, by the name the list shows.
    /// </summary>
    public void SelectMeasurementSystem(string name)
    {
        SetMeasurementSystem((MeasurementSystem)_measurementSystemText.GetEnumValue(name));
    }
}
