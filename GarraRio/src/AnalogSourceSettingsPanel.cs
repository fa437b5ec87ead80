/// <summary>
/// Threshold settings of a trigger source that is not an input channel (aux, external).
/// </summary>
internal class AnalogSourceSettingsPanel : InputChannelSettingsPanel
{
	public AnalogSourceSettingsPanel(int source, IDeviceModelProvider modelProvider) : base(source, modelProvider)
	{
	}
}
