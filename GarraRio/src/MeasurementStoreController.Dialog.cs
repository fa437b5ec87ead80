internal partial class MeasurementStoreController
{
    /// <summary>
    /// The PreferencesDialog this part of the controller uses; readonly, so it is assigned only
    /// during construction.
    /// </summary>
    private readonly PreferencesDialog gvk;
}
