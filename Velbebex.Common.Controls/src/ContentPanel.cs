using System.Windows.Forms;

/// <summary>
/// The plain panel that holds a dialog's content, on the highlight background.
/// </summary>
public class ContentPanel : Panel
{
    public ContentPanel()
    {
        BackColor = Theme.HighlightBackground;
    }
}
