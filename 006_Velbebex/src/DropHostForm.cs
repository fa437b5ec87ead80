using System;
using System.Drawing;
using System.Windows.Forms;
using Velbebex.GarraRio.Properties;

/// <summary>
/// The main window: the menu, the document area that holds the capture windows, and the status bar.
/// </summary>
internal class DropHostForm : Form
{
    private readonly MenuStrip menu;
    private readonly ToolStripMenuItem exitItem;
    private readonly Panel documentArea;
    private readonly StatusStrip statusBar;
    private readonly ToolStripStatusLabel statusLabel;
    private readonly Interactor interactor;

    public DropHostForm()
    {
        menu = new MenuStrip();
        ToolStripMenuItem fileMenu = new ToolStripMenuItem("&File");
        exitItem = new ToolStripMenuItem("E&xit", null, delegate { Close(); });
        exitItem.Name = "Exit";
        fileMenu.DropDownItems.Add(exitItem);
        menu.Items.Add(fileMenu);

        documentArea = new Panel();
        documentArea.Dock = DockStyle.Fill;
        documentArea.BackColor = SystemColors.AppWorkspace;

        statusBar = new StatusStrip();
        statusLabel = new ToolStripStatusLabel();
        statusBar.Items.Add(statusLabel);

        Controls.Add(documentArea);
        Controls.Add(statusBar);
        Controls.Add(menu);
        MainMenuStrip = menu;
        Icon = Resources.VelbebexIcon;
        Size = new Size(1024, 768);
        SetTitle(null);

        interactor = new Interactor("MainWindow");
        interactor.AddAction(exitItem.Name, exitItem.PerformClick);
        interactor.AddInput("Title", SetTitle);
        interactor.AddOutput("Title", () => Text);
    }

    /// <summary>
    /// Seconds during which a lost device is not reconnected, set by dialogs that keep the device
    /// busy.
    /// </summary>
    public int BlockReconnect { get; set; }

    /// <summary>
    /// Shows the brand name, followed by the title when there is one.
    /// </summary>
    public void SetTitle(string title)
    {
        string brand = AppInfo2.GetApplicationBrandName();
        Text = string.IsNullOrEmpty(title) ? brand : brand + " - " + title;
    }

    /// <summary>
    /// Registers the window's actionable controls with the automation, its own and those of the
    /// views in it.
    /// </summary>
    protected override void OnLoad(EventArgs e)
    {
        base.OnLoad(e);
        InteractionRegistry.Instance.Register(interactor, interactor.Id);
        RegisterInteractions(this);
    }

    protected override void OnFormClosed(FormClosedEventArgs e)
    {
        InteractionRegistry.Instance.RemoveByPrefix(interactor.Id);
        base.OnFormClosed(e);
    }

    private static void RegisterInteractions(Control parent)
    {
        foreach (Control control in parent.Controls)
        {
            IInteraction interaction = control as IInteraction;
            if (interaction != null && !string.IsNullOrEmpty(interaction.Id))
            {
                InteractionRegistry.Instance.Register(interaction, interaction.Id);
            }
            RegisterInteractions(control);
        }
    }
}
