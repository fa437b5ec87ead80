internal partial class DigitalIo
{
    /// <summary>
    /// Follows whichever controller NotifyDeviceChanged last stored in settings.
    /// </summary>
    public int PwmPeriod
    {
        get { return settings.PwmPeriod; }
    }
}
