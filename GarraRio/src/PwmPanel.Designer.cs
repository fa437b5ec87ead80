using System.Windows.Forms;

internal partial class PwmPanel
{
    private NumericUpDown dutyCycle;

    /// <summary>
    /// The duty cycle in percent that the user set.
    /// </summary>
    public event ValueChangedHandler<int> DutyCycleChanged;

    public void SetDutyCycle(int percent)
    {
        dutyCycle.Value = percent;
    }

    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        this.dutyCycle = new NumericUpDown();
        this.dutyCycle.Maximum = 100;
        this.dutyCycle.Dock = DockStyle.Top;
        this.dutyCycle.ValueChanged += delegate
        {
            if (DutyCycleChanged != null)
            {
                DutyCycleChanged((int)dutyCycle.Value);
            }
        };
        this.Controls.Add(this.dutyCycle);
        this.Name = "PwmPanel";
        this.Size = new System.Drawing.Size(150, 40);
    }
}
