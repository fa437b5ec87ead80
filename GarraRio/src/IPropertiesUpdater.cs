/// <summary>
/// Takes each acquisition shown in the grid for the window's properties boxes.
/// </summary>
internal interface IPropertiesUpdater
{
    void a(AcquisitionState state);

    /// <summary>
    /// Shows the last acquisition again.
    /// </summary>
    void lnm();
}
