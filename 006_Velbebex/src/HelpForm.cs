using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Forms;

/// <summary>
/// A window showing a page of the Help folder beside the program, as text.
/// </summary>
internal class HelpForm : Form
{
    private readonly string topic;
    private readonly TextBox content = new TextBox();

    public HelpForm(string topic)
    {
        this.topic = topic;
        content.Multiline = true;
        content.ReadOnly = true;
        content.ScrollBars = ScrollBars.Vertical;
        content.Dock = DockStyle.Fill;
        Controls.Add(content);
    }

    /// <summary> Reads the page again; a missing page leaves the window empty </summary>
    public void LoadContent()
    {
        string page = Path.Combine(Path.Combine(Application.StartupPath, "Help"), topic);
        content.Text = File.Exists(page) ? WebUtility.HtmlDecode(Regex.Replace(File.ReadAllText(page), "<[^>]*>", string.Empty)).Trim() : string.Empty;
    }
}
