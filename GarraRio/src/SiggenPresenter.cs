/*
 * Mirrors signal generator settings into the menus held by a SignalGenState and passes user
 * changes from those menus to the smart view. The constructor registers this object with the smart
 * view through SetInterface, after which the Populate and Enable methods push values and enabled
 * state into the menus. Any menu in the state may be null, so each method checks the menu it
 * touches and skips it when absent. Menu events go the other way: the check-box handlers and the
 * import and create commands log the action and call the matching setter on the smart view.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using Velbebex.Common.DalDefinitions;
using Velbebex.GarraRio.Properties;


/// <summary>
/// Presents the signal generator settings in its menus.
/// </summary>
partial class SiggenPresenter : ISignalGenView, IPopUpHost
{
    /// <summary>
    /// Owner for the import dialog, passed unchanged to FloatArrayFormatter.importArbWavePoints;
    /// may be null.
    /// </summary>
    private readonly IWin32Window mOwner;
    private readonly PopUpButtonGroup mPopUp;
    private readonly IParentHost mSigGenSmartView;
    private WaveformEditor mWaveformEditor;

    /// <summary>
    /// Constructs a new instance with the given smartView.
    /// </summary>
    /// <param name="smartView"></param>
    public SiggenPresenter(IParentHost smartView)
        :this(smartView, null, null)
    {
    }

    /// <summary>
    /// Constructs a new instance which uses the given <paramref name="smartView"/>.
    /// </summary>
    /// <param name="smartView">SmartView instance that this presenter registers with.</param>
    /// <param name="owner">Window that will 'own' Import Waveform File dialog. If null the active window will be used automatically.</param>
    /// <param name="siggen">Buttons that show the signal generator pop-up.</param>
    public SiggenPresenter(IParentHost smartView, IWin32Window owner, PopUpButtonGroup siggen)
    {
        // smartView must not be null, because SetInterface is called on it at once, and a null
        // value throws before mOwner and mPopUp are assigned.
        mSigGenSmartView = smartView;
        mSigGenSmartView.SetInterface(this);
        mOwner = owner;
        mPopUp = siggen;

        UpdateView();
    }

    /// <summary>
    /// Sets the state holding the signal generator menus.
    /// </summary>
    public void SetModel(SignalGenState model)
    {
        // The Populate and Enable methods dereference mContextMenu without a null check, so they
        // must not run while it is null; UpdateView then refreshes against the new state.
        mContextMenu = model;
        UpdateView();
    }

    /// <summary>
    /// <see cref="ISignalGenView.PopulateSiggenOn"/>.
    /// </summary>
    public void PopulateSiggenOn(bool on)
    {
        // Checked is written only when it differs, so repopulating with the current value leaves
        // the menu untouched; a missing On menu is skipped.
        VisualCheckBox siggenMenu = mContextMenu.SiggenOnMenu;
        if (siggenMenu != null && siggenMenu.Checked != on) 
            siggenMenu.Checked = on;
    }

    /// <summary>
    /// <see cref="ISignalGenView.PopulateWaveTypes"/>.
    /// </summary>
    public void PopulateWaveTypes(ReadOnlyCollection<WaveType> choices, int index)
    {
        // The plain wave type menu gets the choices and index exactly as given; the shifting below
        // applies only to the tool-strip menu.
        if (mContextMenu.WaveTypeMenu != null) 
        {
            mContextMenu.WaveTypeMenu.Populate(choices);
            mContextMenu.WaveTypeMenu.SelectIndex(index);
        }

        if(mContextMenu.WaveTypeToolStripMenu != null)
        {
            // A copy is taken so that the insertion leaves the read-only choices unchanged, and
            // the Contains check still sees only the original entries.
            List<WaveType> options = new List<WaveType>(choices);
            // offer ArbitraryWaveform as an option when there is no On menu.
            if (!choices.Contains(WaveType.ArbitraryWaveform) && (mContextMenu.SiggenOnMenu == null))
            {
                // Example: choices Sine and Square with index 1 become ArbitraryWaveform, Sine and
                // Square, and the index becomes 2 so that Square stays selected. If the smart view
                // is not attached to a scope, the index is reset to 0, which selects the inserted
                // ArbitraryWaveform.
                options.Insert(0, WaveType.ArbitraryWaveform);
                index++;
                if (!mSigGenSmartView.attachedToScope()) index = 0;
            }

            mContextMenu.WaveTypeToolStripMenu.Populate(options);
            mContextMenu.WaveTypeToolStripMenu.SelectIndex(index);

            // show the display name for the arbitrary waveform option.
            int awIndex=mContextMenu.WaveTypeToolStripMenu.Options.IndexOf(WaveType.ArbitraryWaveform);
            // The ArbitraryWaveform entry, whether it came from choices or was inserted above, is
            // replaced by its display string; IndexOf gives -1 when there is no such entry, and
            // nothing changes.
            if (awIndex > -1) mContextMenu.WaveTypeToolStripMenu.Options[awIndex] = Resources.ArbitraryWaveformDisplayName;
        }
    }

    /// <summary>
    /// <see cref="ISignalGenView.PopulateSweepModeOn"/>.
    /// </summary>
    public void PopulateSweepModeOn(bool on)
    {
        // Same rule as PopulateSiggenOn: the step is skipped when the sweep menu is absent, and
        // Checked is written only on a change.
        VisualCheckBox sweepMenu = mContextMenu.SweepOnMenu;
        if (sweepMenu != null && sweepMenu.Checked != on)
            sweepMenu.Checked = on;
    }

    /// <summary>
    /// <see cref="ISignalGenView.PopulateRepeatSignal"/>.
    /// </summary>
    public void PopulateRepeatSignal(bool on)
    {
        VisualCheckBox repeatMenu = mContextMenu.RepeatSignalMenu;
        if (repeatMenu != null && repeatMenu.Checked != on)
            repeatMenu.Checked = on;
    }

    /// <summary>
    /// <see cref="ISignalGenView.PopulateDualSlope"/>.
    /// </summary>
    public void PopulateDualSlope(bool on)
    {
        VisualCheckBox slopeMenu = mContextMenu.DualSlopeMenu;
        if (slopeMenu != null && slopeMenu.Checked != on)
            slopeMenu.Checked = on;
    }

    /// <summary>
    /// <see cref="ISignalGenView.SetEnabledTo"/>.
    /// </summary>
    public void SetEnabledTo(bool enabled)
    {
        // Enables the main settings only; the On check box and the sweep detail items are left
        // alone, and the detail items are handled by SetSweepModeOnEnabledTo. EnableWaveTypes
        // touches only WaveTypeMenu, so the tool-strip wave type menu keeps its state.
        EnableWaveTypes(enabled);
        EnableFrequency(enabled);
        EnableAmplitude(enabled);
        EnableOffset(enabled);
        EnableArbitraryWaveform(enabled);
        EnableSweepModes(enabled);
        EnableRepeatSignal(enabled);
    }

    /// <summary>
    /// <see cref="ISignalGenView.SetSweepModeOnEnabledTo"/>.
    /// </summary>
    public void SetSweepModeOnEnabledTo(bool enabled)
    {
        // The sweep On check box changes only when an On menu also exists; without one it keeps
        // its current state, while the sweep detail items below still follow enabled.
        if (mContextMenu.SweepOnMenu != null && mContextMenu.SiggenOnMenu != null)
            mContextMenu.SweepOnMenu.Enabled = enabled;
        EnableDualSlope(enabled);
        EnableStopFrequency(enabled);
        EnableFrequencyIncrement(enabled);
        EnableTimeIncrement(enabled);
        EnableSweepTypes(enabled);
    }

    /// <summary>
    /// <see cref="ISignalGenView.EnableSiggenOn"/>.
    /// </summary>
    public void EnableSiggenOn(bool enabled)
    {
        if (mContextMenu.SiggenOnMenu != null)
            mContextMenu.SiggenOnMenu.Enabled = enabled;
    }

    /// <summary>
    /// <see cref="ISignalGenView.EnableWaveTypes"/>.
    /// </summary>
    public void EnableWaveTypes(bool enabled)
    {
        if (mContextMenu.WaveTypeMenu != null)
            mContextMenu.WaveTypeMenu.Enabled = enabled;
    }

    /// <summary>
    /// <see cref="ISignalGenView.EnableFrequency"/>.
    /// </summary>
    public void EnableFrequency(bool enabled)
    {
        // The plain menu and the tool-strip variant are each updated when present; amplitude,
        // offset and import follow the same rule.
        if(mContextMenu.FrequencyMenu != null)
            mContextMenu.FrequencyMenu.Enabled = enabled;
        if (mContextMenu.FrequencyToolStripMenu != null)
            mContextMenu.FrequencyToolStripMenu.Enabled = enabled;
    }

    /// <summary>
    /// <see cref="ISignalGenView.EnableAmplitude"/>.
    /// </summary>
    public void EnableAmplitude(bool enabled)
    {
        if (mContextMenu.AmplitudeMenu != null)
            mContextMenu.AmplitudeMenu.Enabled = enabled;

        if (mContextMenu.AmplitudeToolStripMenu != null)
            mContextMenu.AmplitudeToolStripMenu.Enabled = enabled;
    }

    /// <summary>
    /// <see cref="ISignalGenView.EnableOffset"/>.
    /// </summary>
    public void EnableOffset(bool enabled)
    {
        if (mContextMenu.OffsetMenu != null)
            mContextMenu.OffsetMenu.Enabled = enabled;

        if (mContextMenu.OffsetToolStripMenu != null)
            mContextMenu.OffsetToolStripMenu.Enabled = enabled;
    }

    /// <summary>
    /// <see cref="ISignalGenView.EnableSweepTypes"/>.
    /// </summary>
    public void EnableSweepTypes(bool enabled)
    {
        if (mContextMenu.SweepTypeMenu != null)
            mContextMenu.SweepTypeMenu.Enabled = enabled;
    }

    /// <summary>
    /// <see cref="ISignalGenView.EnableRepeatSignal"/>.
    /// </summary>
    public void EnableRepeatSignal(bool enabled)
    {
        if (mContextMenu.RepeatSignalMenu != null)
            mContextMenu.RepeatSignalMenu.Enabled = enabled;
    }

    /// <summary>
    /// <see cref="ISignalGenView.EnableDualSlope"/>.
    /// </summary>
    public void EnableDualSlope(bool enabled)
    {
        if(mContextMenu.DualSlopeMenu != null)
            mContextMenu.DualSlopeMenu.Enabled = enabled;
    }

    /// <summary>
    /// <see cref="ISignalGenView.EnableStopFrequency"/>.
    /// </summary>
    public void EnableStopFrequency(bool enabled)
    {
        if(mContextMenu.StopFrequencyMenu != null)
            mContextMenu.StopFrequencyMenu.Enabled = enabled;
    }

    /// <summary>
    /// <see cref="ISignalGenView.EnableFrequencyIncrement"/>.
    /// </summary>
    public void EnableFrequencyIncrement(bool enabled)
    {
        if (mContextMenu.FrequencyIncrementMenu != null)
            mContextMenu.FrequencyIncrementMenu.Enabled = enabled;
    }

    /// <summary>
    /// <see cref="ISignalGenView.EnableTimeIncrement"/>.
    /// </summary>
    public void EnableTimeIncrement(bool enabled)
    {
        if (mContextMenu.TimeIncrementMenu != null)
            mContextMenu.TimeIncrementMenu.Enabled = enabled;
    }

    /// <summary>
    /// <see cref="ISignalGenView.EnableArbitraryWaveform"/>.
    /// </summary>
    public void EnableArbitraryWaveform(bool enabled)
    {
        if (mContextMenu.ImportMenu != null)
            mContextMenu.ImportMenu.Enabled = enabled;

        if (mContextMenu.ImportMenuToolStripMenu != null)
            mContextMenu.ImportMenuToolStripMenu.Enabled = enabled;
    }

    /// <summary>
    /// <see cref="ISignalGenView.EnableSweepModes"/>.
    /// </summary>
    public void EnableSweepModes(bool enabled)
    {
        if (mContextMenu.ModeMenu != null)
            mContextMenu.ModeMenu.Enabled = enabled;
    }

    /// <summary>
    /// value is ignored; each call re-attaches the current tool-strip wave type menu through
    /// attachWaveTypeMenu.
    /// </summary>
    private void waveTypeToolStripMenuChanged(bool value)
    {
        attachWaveTypeMenu(mContextMenu.WaveTypeToolStripMenu);
    }

    private void SiggenOnMenuItemHandler(object sender, EventArgs e) 
    {
        // The sender must be a VisualCheckBox; any other sender throws on the cast.
        bool isChecked = ((VisualCheckBox)sender).Checked;
        // The new state is logged and then passed to the smart view; the sweep, repeat and dual
        // slope handlers below use the same cast, log and forward steps.
        UiLog.Write("On Check changed to {0}", new object[] { isChecked });
        mSigGenSmartView.SetSiggenOn(isChecked);
    }

    private void SweepOnMenuItemHandler(object sender, EventArgs e)
    {
        bool isChecked = ((VisualCheckBox)sender).Checked;
        UiLog.Write("SweepOn Check changed to {0}", new object[] { isChecked });
        mSigGenSmartView.SetSweepOn(isChecked);
    }

    private void RepeatSignalMenuItemHandler(object sender, EventArgs e)
    {
        bool isChecked = ((VisualCheckBox)sender).Checked;
        UiLog.Write("RepeatSignal Check changed to {0}", new object[] { isChecked });
        mSigGenSmartView.SetRepeatSignalOn(isChecked);
    }

    private void DualSlopeMenuItemHandler(object sender, EventArgs e)
    {
        bool isChecked = ((VisualCheckBox)sender).Checked;
        UiLog.Write("DualSlope Check changed to {0}", new object[] { isChecked });
        mSigGenSmartView.SetDualSlopeOn(isChecked);
    }

    private void importWaveToolStripMenuItem_Click(object sender, EventArgs e)
    {
        UiLog.Write("Import ArbitraryWaveform Button Clicked", new object[0]);

        // Only a successful load switches the smart view to the arbitrary wave type; when nothing
        // is loaded, the menus and smart view are left as they were.
        if (importArbitraryWave())
        {
            // The switch comes before CurrentIndex is read, so both menus are then selected at the
            // index that the smart view reports after the switch.
            mSigGenSmartView.SwitchToWaveType(WaveType.Arbitrary);

            if (mContextMenu.WaveTypeMenu != null)
                mContextMenu.WaveTypeMenu.SelectIndex(mSigGenSmartView.CurrentIndex);

            if (mContextMenu.WaveTypeToolStripMenu != null)
                mContextMenu.WaveTypeToolStripMenu.SelectIndex(mSigGenSmartView.CurrentIndex);
        }
    }

    private void createWaveMenuItemPressed(object sender, EventArgs e)
    {
        UiLog.Write("Create ArbitraryWaveform Button Clicked", new object[0]);

        // Same flow as the import command, with createArbitraryWave deciding whether the switch
        // happens.
        if (createArbitraryWave())
        {
            mSigGenSmartView.SwitchToWaveType(WaveType.Arbitrary);

            if (mContextMenu.WaveTypeMenu != null)
                mContextMenu.WaveTypeMenu.SelectIndex(mSigGenSmartView.CurrentIndex);
            
            if (mContextMenu.WaveTypeToolStripMenu != null)
                mContextMenu.WaveTypeToolStripMenu.SelectIndex(mSigGenSmartView.CurrentIndex);
        }
    }

    private bool importArbitraryWave()
    {
        // importArbWavePoints receives the dialog owner and the smart view; a null result means
        // nothing was loaded.
        float[] arbWavePoints = FloatArrayFormatter.importArbWavePoints(mOwner, mSigGenSmartView);

        // Only null counts as failure, so an empty but non-null array is reported as loaded; the
        // points are not kept here, and only the flag is returned.
        bool loaded = arbWavePoints != null;
        UiLog.Write("ArbitraryWaveform {0} loaded.", new object[] { loaded ? "successfully" : "not" });

        return loaded ;
    }
}
