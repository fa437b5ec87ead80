/// <summary>
/// A control that a popup button group shows as its popup.
/// </summary>
internal interface IPopUpHost
{
}
