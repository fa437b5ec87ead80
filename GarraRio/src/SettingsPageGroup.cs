internal partial class SettingsPageGroup
{
    /// <summary>
    /// The owner's Apply button follows the pages' changes from now on.
    /// </summary>
    public void Add(IPreferenceController page)
    {
        pages.Add(page);
        page.Changed += UpdateApplyEnabled;
        UpdateApplyEnabled();
    }

    public void Dispose()
    {
        foreach (IPreferenceController page in pages)
        {
            page.Changed -= UpdateApplyEnabled;
        }
        pages.Clear();
    }
}
