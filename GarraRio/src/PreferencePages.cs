/*
 * Groups preference pages so a settings dialog can apply, reset or mark them all at once, and
 * enables its Apply button when any page has changed. ChangeTrackedPage supplies the change flag
 * the pages share and raises Changed only when that flag flips.
 */
using System;
using System.Collections.Generic;

internal partial class SettingsPageGroup : IDisposable {
    private readonly IApplyable owner;
    private readonly List<IPreferenceController> pages;
    public bool restartRequired;

    public SettingsPageGroup(IApplyable gui) {
        owner = gui;
        pages = new List<IPreferenceController>();
    }

    public void SetAllChanged(bool value) {
        foreach (IPreferenceController page in pages) {
            page.HasChanged = value;
        }
    }

    public void ApplyAll() {
        foreach (IPreferenceController page in pages) {
            page.Apply();
        }
        // Runs after every page has applied, so a page can set Restart during Apply; one page
        // asking is enough.
        foreach (IPreferenceController page in pages) {
            if (page.Restart) {
                restartRequired = true;
                break;
            }
        }
        // Saved once, after all pages have applied.
        SettingsStore.Save();
    }

    public void ResetAll() {
        foreach (IPreferenceController page in pages) {
            page.Reset();
        }
    }

    private void UpdateApplyEnabled() {
        bool haschanged = false;
        foreach (IPreferenceController page in pages) {
            if (page.HasChanged) {
                haschanged = true;
                break;
            }
        }
        owner.ApplyEnabled = haschanged;
    }
}

internal abstract partial class ChangeTrackedPage : IPreferenceController {
    private bool hasChanged;
    private bool restart;

    public abstract void Apply();
    public abstract void Reset();

    public bool HasChanged {
        get {
            return hasChanged;
        }
        set {
            // Assigning the current value again does not raise Changed.
            if (hasChanged != value) {
                hasChanged = value;
                if (Changed != null) {
                    Changed.Invoke();
                }
            }
        }
    }

    public bool Restart {
        get {
            return restart;
        }
        protected set {
            restart = value;
        }
    }

    protected ChangeTrackedPage() {
    }
}
