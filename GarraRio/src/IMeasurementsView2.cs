/// <summary>
/// The measurements menu: add, edit, delete, font size and column auto-width.
/// </summary>
internal interface IMeasurementsView2
{
	bool Visible { get; set; }

	void PopulateFontSizes(float[] sizes, int selectedIndex);

	void SetAutoWidthToggle(bool auto);

	void EnableMenu(bool enabled, bool visible);

	void EnableAdd(bool enabled);

	void EnableEdit(bool enabled);

	void EnableDelete(bool enabled);

	void EnableFontSizes(bool enabled);

	void EnableAutoWidth(bool enabled);
}
