using System.Windows.Forms;

internal partial class LanguagePage
{
    private readonly CustomListBox cultureList;

    public LanguagePage(CustomListBox cultureListBox, CheckBox showAll)
    {
        cultureList = cultureListBox;
        showAllCheckBox = showAll;
        cultureList.ValueChanged(delegate { MarkChanged(); });
        showAllCheckBox.CheckedChanged += delegate
        {
            ResetCultureFilter(showAllCheckBox.Checked);
            SelectCurrentCulture();
        };
        ResetCultureFilter(showAllCheckBox.Checked);
    }

    /// <summary>
    /// The stored culture is taken at the next start (GetCurrentCulture), so the change asks for a
    /// restart.
    /// </summary>
    private void ApplyCulture(string cultureName)
    {
        Restart = true;
    }
}
