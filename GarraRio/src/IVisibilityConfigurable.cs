/// <summary>
/// Stores a configured visibility, applies it on demand, and takes a ColourConfig.
/// </summary>
internal interface IVisibilityConfigurable
{
	bool ConfiguredVisibility { get; set; }

	void ApplyConfiguredVisibility();

	void SetColoursConfig(ColourConfig config);
}
