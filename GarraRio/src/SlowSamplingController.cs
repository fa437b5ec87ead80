/*
 * Connects a slow sampling preferences view with a StateNotifier. Load copies the notifier's a()
 * result into gwi and its Flag into displayEnabled. It then fills the view's choices, device
 * transitions and checkbox, and subscribes to time unit changes so that such a change reloads the
 * page. Apply writes both values back to the notifier, and Reset clears the notifier and shows its
 * values again.
 */
using Velbebex;
using Velbebex.Common;
using System;
using System.Diagnostics;

internal partial class SlowSamplingController : ChangeTrackedPage
{
    private readonly StateNotifier slowSamplingManager;
    private readonly ISlowSamplingView view;
    private bool displayEnabled;

    public SlowSamplingController(ISlowSamplingView gui, StateNotifier slowSamplingManager)
    {
        this.view = gui;
        this.slowSamplingManager = slowSamplingManager;
    }

    private void OnTimeUnitChanged(object sender, EventArgs e)
    {
        // A time unit change reloads everything, which also discards unapplied edits on this page.
        this.Load();
    }

    public void Load()
    {
        this.gwi = this.slowSamplingManager.a();
        this.displayEnabled = this.slowSamplingManager.Flag;
        this.PopulateTransitionChoices();
        this.PopulateDeviceTransitions();
        this.UpdateDisplay();
        base.HasChanged = false;
        // Removing before adding keeps one subscription over repeated Load calls. A new delegate
        // for the same instance and method equals the earlier one, so the removal works.
        CollectionTimeUnitController.RemoveTimeUnitChanged(new EventHandler(this.OnTimeUnitChanged));
        CollectionTimeUnitController.AddTimeUnitChanged(new EventHandler(this.OnTimeUnitChanged));
    }

    public override void Apply()
    {
        // gwi goes back through SetProvider and displayEnabled through SetFlag.
        this.slowSamplingManager.SetProvider(this.gwi);
        this.slowSamplingManager.SetFlag(this.displayEnabled);
        base.HasChanged = false;
        Log.Write(TraceLevel.Info, "Slow Sampling set to " + this.gwi);
    }

    public override void Reset()
    {
        this.slowSamplingManager.Clear();
        this.gwi = this.slowSamplingManager.a();
        this.displayEnabled = this.slowSamplingManager.Flag;
        // Reset updates only the selected transition; unlike Load, it doesn't rebuild the list of
        // choices.
        this.UpdateTransition();
        this.PopulateDeviceTransitions();
        this.UpdateDisplay();
        base.HasChanged = false;
    }

    private void UpdateTransition()
    {
        this.view.SetSlowSamplingTransition(this.gwi);
    }

    private void PopulateTransitionChoices()
    {
        this.view.PopulateSlowSampTransChoices(this.slowSamplingManager.lui());
        this.UpdateTransition();
    }

    private void PopulateDeviceTransitions()
    {
        this.view.PopulateSlowSampTransForCurrentDevice(this.gwj);
    }

    private void UpdateDisplay()
    {
        this.view.SetSlowSamplingDisplay(this.displayEnabled);
    }

    public void SetSlowSamplingDisplayEnabled(bool enabled)
    {
        // Marked changed even when the value equals the current one.
        base.HasChanged = true;
        this.displayEnabled = enabled;
        this.view.SetSlowSamplingDisplay(enabled);
    }
}
