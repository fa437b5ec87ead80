/*
 * Bundles the scope adapter, spectrum adapter and trigger controller that drive one capture window
 * over a device model, and hands out the sample settings that the window type selects. A clone
 * copies the device model under its lock, as a read-only or writable copy, and rebuilds each
 * component on that copy; only writable clones of an attached window are reattached. Changing the
 * window type detaches the components, switches the type and the scope sample limit, then attaches
 * them again.
 */
using System;
using System.Collections.Generic;
using Velbebex.GarraRio.Gui;

internal partial class CaptureWindow2 : IDisposable {
    private SampleLimitAdapter scopeAdapter;

    private TriggerController triggerController;

    private SpectrumSampleAdapter spectrumAdapter;

    private List<DeviceComponent> components;

    private bool isAttached;

    private bool isVisible;

    private bool disposed;

    private CaptureWindowType windowType;

    /// <summary>
    /// The source model's lock is held for the model copy and all component clones, so they are
    /// taken from one state of the source as far as other writers take the same lock.
    /// </summary>
    private CaptureWindow2(CaptureWindow2 copySource, bool isReadonly) {
        lock (copySource.deviceModel.Lock) {
            if (isReadonly) {
                this.deviceModel = copySource.deviceModel.ReadOnlyCopy();
            }
            else {
                this.deviceModel = copySource.deviceModel.Copy();
            }

            this.disposed = false;
            // Must be set before CopyComponents, which reads windowType to choose the trigger
            // controller's configuration source.
            this.windowType = copySource.windowType;
            this.CopyComponents(copySource);
            // Read-only clones are never attached, even when the source window is.
            if (!isReadonly && copySource.isAttached) {
                this.AttachComponents();
            }
        }
    }

    private void CopyComponents(CaptureWindow2 source) {
        this.components = new List<DeviceComponent>();
        this.scopeAdapter = source.scopeAdapter.CloneFor(this.deviceModel);
        this.components.Add(this.scopeAdapter);
        this.spectrumAdapter = source.spectrumAdapter.CloneFor(this.deviceModel);
        this.components.Add(this.spectrumAdapter);
        IConfigurationSource configurationSource;
        CaptureWindowType type = this.windowType;
        // Spectrum windows configure the trigger from the spectrum adapter, and every other type,
        // Persistence included, uses the scope adapter; the scope adapter is passed to the trigger
        // controller as its third argument in both cases.
        if (type == CaptureWindowType.Spectrum) {
            configurationSource = this.spectrumAdapter;
        }
        else {
            configurationSource = this.scopeAdapter;
        }

        this.triggerController = source.triggerController.CloneFor(this.deviceModel, configurationSource, this.scopeAdapter);
        this.components.Add(this.triggerController);
    }

    ~CaptureWindow2() {
        this.Dispose(false);
    }

    public CaptureWindow2 CloneWritable() {
        return new CaptureWindow2(this, false);
    }

    public CaptureWindow2 CloneReadOnly() {
        return new CaptureWindow2(this, true);
    }

    public void Dispose() {
        this.Dispose(true);
    }

    /// <summary>
    /// The disposed flag makes repeat calls do nothing. From the finalizer, where disposing is
    /// false, components are not detached and only the flag is set.
    /// </summary>
    private void Dispose(bool disposing) {
        if (!this.disposed) {
            if (disposing) {
                this.DetachComponents();
            }

            this.disposed = true;
        }
    }

    private void SetComponents(SampleLimitAdapter scope, TriggerController trigger, SpectrumSampleAdapter spectrum) {
        this.components = new List<DeviceComponent>();
        this.scopeAdapter = scope;
        this.components.Add(this.scopeAdapter);
        this.triggerController = trigger;
        this.components.Add(this.triggerController);
        this.spectrumAdapter = spectrum;
        this.components.Add(this.spectrumAdapter);
    }

    public bool GetIsAttached() {
        return this.isAttached;
    }

    public bool GetIsVisible() {
        return this.isVisible;
    }

    public ISampleSettings GetActiveSampleSettings() {
        switch (this.windowType) {
            case CaptureWindowType.Scope:
            // Scope and Persistence share the scope adapter; any type not listed here throws.
            case CaptureWindowType.Persistence:
                return this.scopeAdapter;
            case CaptureWindowType.Spectrum:
                return this.spectrumAdapter;
            default:
                throw new NotImplementedException(this.windowType + " is not yet supported");
        }
    }

    public TriggerController GetTriggerController() {
        return this.triggerController;
    }

    public CaptureWindowType GetWindowType() {
        return this.windowType;
    }

    public void SetWindowType(CaptureWindowType type) {
        // Components detach while the old type is still in force and reattach under the new one.
        this.DetachComponents();
        this.windowType = type;
        // The scope adapter's sample limit is switched on only for Persistence windows.
        this.scopeAdapter.SetLimitEnabled(this.windowType == CaptureWindowType.Persistence);
        this.AttachComponents();
    }

    public void SetSpectrumSettings(SpectrumSettings settings) {
        this.spectrumAdapter.SetSpectrumSettings(settings);
    }

    public void SetScopeSettings(PersistanceConfig settings) {
        this.scopeAdapter.SetSamplingSettings(settings);
    }
}
