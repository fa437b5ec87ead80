internal partial class PwmPanel
{
    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        this.Name = "PwmPanel";
        this.Size = new System.Drawing.Size(150, 40);
    }
}
