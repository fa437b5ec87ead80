/// <summary>
/// The edge a trigger adapter fires on, as TriggerController.ToTriggerMode reports it.
/// </summary>
internal enum TriggerModeCode
{
    None,
    Rising,
    Falling,
    Both
}
