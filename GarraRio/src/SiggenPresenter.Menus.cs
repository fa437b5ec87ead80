using System;
using System.Windows.Forms;
using Velbebex.Common.DalDefinitions;

/// <summary>
/// The menus' half of SiggenPresenter: wiring each menu to its handler and the generator.
/// </summary>
partial class SiggenPresenter
{
    private SignalGenState mContextMenu;

    /// <summary>
    /// Wires the model's menus (each handler removed first, so a second call does not add it twice)
    /// and has the controller fill them. Does nothing while no model is set.
    /// </summary>
    private void UpdateView()
    {
        if (mContextMenu == null)
            return;

        Wire(mContextMenu.SiggenOnMenu, SiggenOnMenuItemHandler);
        Wire(mContextMenu.SweepOnMenu, SweepOnMenuItemHandler);
        Wire(mContextMenu.RepeatSignalMenu, RepeatSignalMenuItemHandler);
        Wire(mContextMenu.DualSlopeMenu, DualSlopeMenuItemHandler);
        if (mContextMenu.WaveTypeMenu != null)
        {
            mContextMenu.WaveTypeMenu.SelectedIndexChanged -= WaveTypeMenuChanged;
            mContextMenu.WaveTypeMenu.SelectedIndexChanged += WaveTypeMenuChanged;
        }
        if (mContextMenu.WaveTypeToolStripMenu != null)
        {
            mContextMenu.WaveTypeToolStripMenu.SelectedIndexChanged -= WaveTypeToolStripMenuChanged;
            mContextMenu.WaveTypeToolStripMenu.SelectedIndexChanged += WaveTypeToolStripMenuChanged;
        }
        Wire(mContextMenu.FrequencyMenu, FrequencyChanged);
        Wire(mContextMenu.AmplitudeMenu, AmplitudeChanged);
        Wire(mContextMenu.OffsetMenu, OffsetChanged);
        if (mContextMenu.ImportMenu != null)
        {
            mContextMenu.ImportMenu.Click -= importWaveToolStripMenuItem_Click;
            mContextMenu.ImportMenu.Click += importWaveToolStripMenuItem_Click;
        }
        if (mContextMenu.ImportMenuToolStripMenu != null)
        {
            mContextMenu.ImportMenuToolStripMenu.Click -= importWaveToolStripMenuItem_Click;
            mContextMenu.ImportMenuToolStripMenu.Click += importWaveToolStripMenuItem_Click;
        }

        mSigGenSmartView.SetInterface(this);
    }

    private static void Wire(CheckBox menu, EventHandler handler)
    {
        if (menu != null)
        {
            menu.CheckedChanged -= handler;
            menu.CheckedChanged += handler;
        }
    }

    private static void Wire(NumericUpDown menu, EventHandler handler)
    {
        if (menu != null)
        {
            menu.ValueChanged -= handler;
            menu.ValueChanged += handler;
        }
    }

    private void WaveTypeMenuChanged(object sender, EventArgs e)
    {
        attachWaveTypeMenu(mContextMenu.WaveTypeMenu);
    }

    private void WaveTypeToolStripMenuChanged(object sender, EventArgs e)
    {
        waveTypeToolStripMenuChanged(true);
    }

    private void FrequencyChanged(object sender, EventArgs e)
    {
        mSigGenSmartView.SetFrequency((float)mContextMenu.FrequencyMenu.Value);
    }

    private void AmplitudeChanged(object sender, EventArgs e)
    {
        mSigGenSmartView.SetAmplitude((float)mContextMenu.AmplitudeMenu.Value);
    }

    private void OffsetChanged(object sender, EventArgs e)
    {
        mSigGenSmartView.SetOffset((float)mContextMenu.OffsetMenu.Value);
    }

    /// <summary>
    /// Applies the menu's chosen wave type; the arbitrary waveform entry (shown by its display
    /// name) opens the waveform editor instead.
    /// </summary>
    private void attachWaveTypeMenu(SignalGenState.ChoiceMenu menu)
    {
        if (menu == null || menu.SelectedIndex < 0)
            return;

        object choice = menu.Options[menu.SelectedIndex];
        if (choice is WaveType && (WaveType)choice != WaveType.ArbitraryWaveform)
            mSigGenSmartView.SwitchToWaveType((WaveType)choice);
        else
        {
            createWaveMenuItemPressed(menu, EventArgs.Empty);
            // A cancelled editor leaves the generator as it was: show its wave type again.
            menu.SelectIndex(mSigGenSmartView.CurrentIndex);
        }
    }

    /// <summary>
    /// Opens the waveform editor on the generator and sends the waveform drawn in it; false when
    /// the editor is cancelled or holds no samples.
    /// </summary>
    private bool createArbitraryWave()
    {
        using (AwgEditorForm form = new AwgEditorForm(WaveformEditor))
        {
            if (form.ShowDialog(mOwner) != DialogResult.OK)
                return false;
        }
        return sendArbitraryWave();
    }

    /// <summary>
    /// The waveform editor on the generator, made when it is first opened.
    /// </summary>
    internal WaveformEditor WaveformEditor
    {
        get
        {
            if (mWaveformEditor == null)
            {
                DropHostForm host = (mOwner ?? Form.ActiveForm) as DropHostForm;
                mWaveformEditor = new WaveformEditor(mSigGenSmartView, 0, host == null ? null : host.InterfaceManager);
            }
            return mWaveformEditor;
        }
    }

    /// <summary>
    /// Sends the editor's waveform to the generator once the editor closed with OK; false when it
    /// holds no samples.
    /// </summary>
    internal bool sendArbitraryWave()
    {
        if (mWaveformEditor.Waveform.DataPoints.Voltages.Length == 0)
            return false;
        mSigGenSmartView.SetArbitraryWaveform(mWaveformEditor.Waveform.DataPoints.Voltages);
        return true;
    }
}
