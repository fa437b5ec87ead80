/// <summary>
/// A view's input/output adornment (its viewport state).
/// </summary>
internal interface IIoControl
{
}
