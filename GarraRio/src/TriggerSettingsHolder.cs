/// <summary>
/// Empty internal class with no fields or members to hold state.
/// </summary>
internal class TriggerSettingsHolder
{
}
