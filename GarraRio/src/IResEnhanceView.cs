/// <summary>
/// View showing sample interval, rate, count and resolution enhancement as strings.
/// </summary>
internal interface IResEnhanceView
{
	void SetSampleInterval(string interval);

	void SetSampleRate(string rate);

	void SetNumSamples(string samples);

	void SetResEnhance(string resEnhance);

	bool Visible { get; set; }

	void HideResEnhance();
}
