/// <summary>
/// View showing channel and threshold text for two ports, with settable visibility.
/// </summary>
internal interface IPortStatsView
{
	void SetPort0Stats(string channels, string threshold);

	void SetPort1Stats(string channels, string threshold);

	bool Visible { get; set; }
}
