/// <summary>
/// Which kept adapter of AdvancedTriggerAdapter a trigger type uses.
/// </summary>
internal enum AdapterType
{
    None,
    Logic,
    Digital
}
