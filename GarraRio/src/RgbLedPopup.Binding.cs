/*
 * Keeps the LED binding, builds the controls, then routes enable and colour changes to handlers.
 */
using System.Windows.Forms;

internal partial class RgbLedPopup
{
    public RgbLedPopup(RgbLedBinding binding)
    {
        this.binding = binding;
        InitializeComponent();
        checkBoxEnable.CheckedChanged += OnEnableCheckedChanged;
        colourPickerPanel.ColourChanged += OnColourChanged;
    }
}
