/// <summary>
/// How a zoom state was reached.
/// </summary>
internal enum ZoomSetting
{
	Default
}
