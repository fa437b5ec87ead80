/*
 * Connects a waveform-editor toolbar to the current document's editor, its undo history and its
 * drawing canvas. The constructor takes the tool set into ikt, shows the status prefix and
 * attaches every click handler. SetDocument then fills settings and the active tool ikv, which all
 * the handlers read. Most handlers change the waveform or its settings first, then redraw the
 * canvas and add a history entry, so each entry holds the finished result.
 */
using System;
using System.Windows.Forms;
using AWGWaveType = Velbebex.GarraRio.Toolbars.Siggen.ArbitraryWaveformGenerator.AWGWaveType;

internal partial class AwgToolbarController
{
    /// <summary>
    /// Only SetDocument assigns this field, and the handlers use it without a null check, so a
    /// document must be set before any toolbar click is handled.
    /// </summary>
    private WaveformSettings settings;

    public AwgToolbarController(AwgToolbarController.AwgToolSet toolSet)
    {
        this.ikt = toolSet;
        this.ikt.ikx.Text = Velbebex.GarraRio.Properties.Resources.aY();
        this.WireEvents();
    }

    public void ShowStatus(string text, string detail)
    {
        // The status line is the same resource prefix that the constructor shows, followed by
        // text, then " , ", then detail.
        this.ikt.ikx.Text = Velbebex.GarraRio.Properties.Resources.aY() + text + " " + ',' + " " + detail;
    }

    public void SetDocument(WaveformSettings document)
    {
        // A null document is ignored, so the previous document, its active tool and its view all
        // stay in place.
        if (document != null)
        {
            this.settings = document;
            // The link goes both ways, because the document gets a reference back to this
            // controller.
            this.settings.Waveform = this;
            this.ikv = this.settings.Editor.ActiveTool;
            this.InitializeView();
        }
    }

    public void SetPrimaryEnabled(bool enabled)
    {
        // WireEvents attaches control i to OnUndoClick, so this turns the undo control on or off
        // and keeps IsPending set to the same value.
        this.ikt.i.Enabled = enabled;
        this.settings.IsPending = enabled;
    }

    public void SetSecondaryEnabled(bool enabled)
    {
        // Control j is attached to OnRedoClick, and IsActive always matches its enabled state.
        this.ikt.j.Enabled = enabled;
        this.settings.IsActive = enabled;
    }

    public void SetOptionEnabled(bool enabled)
    {
        this.ikt.h.Enabled = enabled;
    }

    public void ResetState()
    {
        this.ikt.d.b(false);
        this.ikt.e.b(false);
        this.settings.Editor.Waveform.DataSettings.AreControlsEnabled = true;
        this.b();
        this.RefreshView();
    }

    private void OnUndoClick(object sender, EventArgs e)
    {
        // Undo runs only when the history index is above zero. After a successful undo, redo
        // becomes available again.
        if (this.settings.Editor.History.Index > 0)
        {
            this.settings.Editor.History.Undo();
            this.SetSecondaryEnabled(true);
            ikv.b().b();
            this.ikv.c().Redraw();
            // The undo control is turned off once the index has fallen to zero or below after the
            // step.
            if (this.settings.Editor.History.Index <= 0)
            {
                this.SetPrimaryEnabled(false);
            }
        }
    }

    private void OnRedoClick(object sender, EventArgs e)
    {
        // With five entries, redo runs only while Index is below 5. If Index is then 4 or more,
        // the redo control is turned off.
        if (this.settings.Editor.History.Index < this.settings.Editor.History.Entries.Count)
        {
            this.settings.Editor.History.Redo();
            this.SetPrimaryEnabled(true);
            ikv.b().b();
            this.ikv.c().Redraw();
            if (this.settings.Editor.History.Index >= this.settings.Editor.History.Entries.Count - 1)
            {
                this.SetSecondaryEnabled(false);
            }
        }
    }

    private void OnNormalizeClick(object sender, EventArgs e)
    {
        float[] array = WaveformMath.Normalize(this.settings.Editor.Waveform.DataPoints.Voltages, true);
        // A null result from Normalize leaves the samples, the canvas and the history unchanged.
        if (array != null)
        {
            this.settings.Editor.SetSamples(array);
            this.b();
            this.ikv.c().Redraw();
            this.settings.Editor.History.Record();
        }
    }

    private void OnClearClick(object sender, EventArgs e)
    {
        ikv.f();
        if (ikv.b() != null)
        {
            ikv.b().c(false);
        }
        ikv.e();
        // Clearing starts the history over instead of adding an entry to it.
        this.settings.Editor.History.Initialize();
    }

    private void OnFirstModeClick(object sender, EventArgs e)
    {
        this.ikv.a(0);
        this.PrepareModeChange();
    }

    private void OnSecondModeClick(object sender, EventArgs e)
    {
        this.ikv.a(1);
        this.PrepareModeChange();
    }

    private void OnThirdModeClick(object sender, EventArgs e)
    {
        this.ikv.f();
        this.ikv.a(2);
        this.PrepareModeChange();
        // Only the third mode also refreshes the zoom and scroll size after the change.
        this.RefreshView();
    }

    private void OnExportClick(object sender, EventArgs e)
    {
        FloatArrayFormatter.a(this.ikv.c(), this.settings.Editor.Waveform.DataPoints.Voltages);
    }

    private void OnWaveTypeClick(object sender, EventArgs e)
    {
        this.ikv.f();
        if (this.ikv.b() != null)
        {
            this.ikv.b().c(true);
        }
        // A sender that matches none of the six wave controls leaves NONE. WireEvents attaches
        // this handler only to controls n through s.
        AWGWaveType awgwaveType = AWGWaveType.NONE;
        if (sender == this.ikt.n)
        {
            awgwaveType = AWGWaveType.SQUARE;
        }
        else if (sender == this.ikt.o)
        {
            awgwaveType = AWGWaveType.SINE;
        }
        else if (sender == this.ikt.s)
        {
            awgwaveType = AWGWaveType.EXPONENTIAL;
        }
        else if (sender == this.ikt.p)
        {
            awgwaveType = AWGWaveType.TRIANGLE;
        }
        else if (sender == this.ikt.q)
        {
            awgwaveType = AWGWaveType.RAMPUP;
        }
        else if (sender == this.ikt.r)
        {
            awgwaveType = AWGWaveType.RAMPDOWN;
        }
        this.settings.Editor.Waveform.DataSettings.WaveType = awgwaveType;
        // The wave type is stored before DrawWaveType is called, so the editor reads back the
        // value it was just given.
        this.settings.Editor.DrawWaveType(this.settings.Editor.Waveform.DataSettings.WaveType);
        this.ResetDrawTools();
        // The history entry is added last, after the drawing tools and the canvas have been reset,
        // so it holds the newly drawn wave.
        this.settings.Editor.History.Record();
    }

    private void WireEvents()
    {
        this.ikt.a.a(this.k);
        this.ikt.b.a(this.l);
        this.ikt.c.a(this.OnExportClick);
        this.ikt.d.a(this.a);
        this.ikt.e.a(this.b);
        this.ikt.f.a(this.c);
        this.ikt.g.a(this.OnClearClick);
        this.ikt.h.a(this.OnNormalizeClick);
        this.ikt.i.a(this.OnUndoClick);
        this.ikt.j.a(this.OnRedoClick);
        this.ikt.k.a(this.OnFirstModeClick);
        this.ikt.l.a(this.OnSecondModeClick);
        this.ikt.m.a(this.OnThirdModeClick);
        this.ikt.n.a(this.OnWaveTypeClick);
        this.ikt.o.a(this.OnWaveTypeClick);
        this.ikt.p.a(this.OnWaveTypeClick);
        this.ikt.q.a(this.OnWaveTypeClick);
        this.ikt.r.a(this.OnWaveTypeClick);
        this.ikt.s.a(this.OnWaveTypeClick);
    }

    private void ResetDrawTools()
    {
        this.ikt.e.b(false);
        this.ikt.d.b(false);
        ikv.c().Canvas.Cursor = Cursors.Default;
        // Setting AreControlsEnabled back to true happens before b() and the redraw, the same
        // order that ResetState uses.
        this.settings.Editor.Waveform.DataSettings.AreControlsEnabled = true;
        this.b();
        this.ikv.c().Redraw();
    }

    private void PrepareModeChange()
    {
        this.ikv.f();
        // Leaving manual drawing sets the wave type to UNKNOWN and ManualDrawType to 0.
        // UpdateControlStates then turns off iky, ikz and ila.
        if (this.settings.Editor.Waveform.DataSettings.WaveType == AWGWaveType.MANUALDRAW)
        {
            this.settings.Editor.Waveform.DataSettings.WaveType = AWGWaveType.UNKNOWN;
            this.settings.Editor.Waveform.DataSettings.ManualDrawType = 0;
        }
        if (this.ikt.d.c())
        {
            this.ikt.d.b(false);
        }
        if (this.ikt.e.c())
        {
            this.ikt.e.b(false);
        }
        this.d(false);
    }

    private void CancelDrawing()
    {
        this.ikv.c().Canvas.Cursor = Cursors.Default;
        this.ikv.f();
        this.ikt.d.b(false);
        this.ikt.e.b(false);
        this.RefreshView();
    }

    private void InitializeView()
    {
        // This matches RefreshView, except that it ends with CaptureSize instead of
        // UpdateScrollSize.
        this.ikv.c().ResetZoom();
        this.d(true);
        this.ikv.c().CaptureSize();
    }

    private void RefreshView()
    {
        this.ikv.c().ResetZoom();
        this.d(true);
        this.ikv.c().UpdateScrollSize();
    }

    private void RestoreSavedWaveform(bool redraw)
    {
        // With a backup, the backup is applied and redrawn. Without one, ikv.e() runs instead.
        // Both paths add exactly one history entry.
        if (this.settings.Editor.BackupWaveform != null)
        {
            this.settings.Editor.SetWaveform(this.settings.Editor.BackupWaveform);
            this.b();
            this.ikv.c().Redraw();
            this.settings.Editor.History.Record();
            return;
        }
        this.ikv.e();
        this.settings.Editor.History.Record();
    }

    private void UpdateControlStates()
    {
        bool enabled = this.settings.Editor.Waveform.DataSettings.AreControlsEnabled;
        // When the wave type is UNKNOWN, these three controls stay off even if AreControlsEnabled
        // is true.
        if (this.settings.Editor.Waveform.DataSettings.WaveType == AWGWaveType.UNKNOWN)
        {
            this.ikt.iky.Enabled = false;
            this.ikt.ikz.Enabled = false;
            this.ikt.ila.Enabled = false;
        }
        else
        {
            this.ikt.iky.Enabled = enabled;
            this.ikt.ikz.Enabled = enabled;
            this.ikt.ila.Enabled = enabled;
        }
        // ilb is on only for SQUARE, TRIANGLE, EXPONENTIAL or the enum's default value. Every
        // other type, including MANUALDRAW, turns it off.
        if (this.settings.Editor.Waveform.DataSettings.WaveType == AWGWaveType.SQUARE || this.settings.Editor.Waveform.DataSettings.WaveType == AWGWaveType.TRIANGLE || this.settings.Editor.Waveform.DataSettings.WaveType == AWGWaveType.EXPONENTIAL || this.settings.Editor.Waveform.DataSettings.WaveType == default(AWGWaveType))
        {
            this.ikt.ilb.Enabled = true;
            return;
        }
        this.ikt.ilb.Enabled = false;
    }
}
