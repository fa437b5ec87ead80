using System;
using System.IO;
using System.Windows.Forms;

/// <summary>
/// A help page of the Help folder beside the program (see HelpService), shown in a dialog.
/// </summary>
internal class HelpForm : Form
{
    private readonly string page;
    private readonly WebBrowser browser = new WebBrowser();

    public HelpForm(string page)
    {
        this.page = page;
        browser.Dock = DockStyle.Fill;
        Controls.Add(browser);
        StartPosition = FormStartPosition.CenterParent;
    }

    /// <summary>(Re)loads the page, so an open shows the file as it is now.</summary>
    public void LoadContent()
    {
        browser.Navigate(new Uri(Path.Combine(Path.Combine(Application.StartupPath, "Help"), page)));
    }
}
