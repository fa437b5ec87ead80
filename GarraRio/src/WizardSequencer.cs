/*
 * Builds the steps of the custom probe wizard, registers them with the owning wizard by name and
 * links each step to its next and previous step names. The same string names are used for AddStep,
 * MoveTo and the NextStep and PreviousStep links. Whether probe.AutoManageRanges is set decides if
 * the manual range setup step sits between the auto ranges step and the filter step.
 * ApplyStepLinks re-links those two steps when that choice changes.
 */
using System;
using TSWizards;
using Velbebex.GarraRio;

internal partial class WizardSequencer
{
    #region Private members
    private readonly CustomProbesWizard owner;
    private readonly bool welcome;
    private readonly String key;
    private readonly Velbebex.Common.Dal.DeviceVariant scopeDevice;
    private BaseStep welcomeStep;
    private ProbeDescriptionStep probeDescriptionStep;
    private ProbeUnitsStep probeUnitsStep;
    private ProbeScalingStep probeScalingStep;
    private ProbeAutoRangesStep probeAutoRangesStep;
    private ManualRangesStep probeRangeSetupStep;
    private FilterStep probeFilterStep;
    private ProbeFinishStep finishStep;
    #endregion

    #region Public properties

    public Velbebex.Common.Dal.DeviceVariant ScopeDevice
    {
        get { return scopeDevice; }
    }

    public bool Welcome
    {
        get { return welcome; }
    }
    #endregion

    #region Public methods

    /// <summary>
    /// Null never matches, even when key is null; otherwise it is a case-sensitive equality.
    /// </summary>
    public bool MatchesProbeName(String name)
    {
        return (name != null && name == key);
    }

    #endregion

    #region Event Handlers

    public void ApplyStepLinks()
    {
        if (probe.AutoManageRanges)
        {
            SwitchStepProbeFilter();
            return;
        }
        StepToProbeRange();
    }

    /// <summary>
    /// Does nothing when ranges are managed automatically.
    /// </summary>
    public void GoBack()
    {
        if (!probe.AutoManageRanges)
            owner.MoveTo("ProbeRangeSetupStep");
    }

    public void GoToScalingStep()
    {
        owner.MoveTo("ProbeScalingStep");
    }
    #endregion
    #region Private setup steps
    private void InitialiseSteps()
    {
        EditProbeIntroStep editIntro = null;
        // A new probe starts with a plain intro step; editing uses an intro step that receives the
        // probe and this sequencer.
        if (welcome)
        {
            welcomeStep = new NewProbeIntroStep();
        }
        else
        {
            editIntro = new EditProbeIntroStep(probe, this);
            welcomeStep = editIntro;
        }
        probeUnitsStep = new ProbeUnitsStep(this);
        probeScalingStep = new ProbeScalingStep(this);
        probeAutoRangesStep = new ProbeAutoRangesStep(this);
        probeRangeSetupStep = new ManualRangesStep(this);
        probeFilterStep = new FilterStep(this);
        probeDescriptionStep = new ProbeDescriptionStep(this);
        finishStep = new ProbeFinishStep();

        // The jump button text is filled in here because it needs the title of the range setup
        // step, created above.
        if (null != editIntro)
        {
            editIntro.JumpButtonText = String.Format(Velbebex.GarraRio.Properties.Resources.CPWizardHelp,
                probeRangeSetupStep.StepTitle);
        }
    }

    private void StepToProbeRange()
    {
        probeAutoRangesStep.NextStep = "ProbeRangeSetupStep";
        probeFilterStep.PreviousStep = "ProbeRangeSetupStep";
    }

    private void SwitchStepProbeFilter()
    {
        probeAutoRangesStep.NextStep = "ProbeFilterStep";
        probeFilterStep.PreviousStep = "ProbeAutoRangesStep";
    }

    private void OnWizardFormLoad(Object sender, System.EventArgs e)
    {
        // Link the classes together
        owner.AddStep("NewProbeIntroStep", welcomeStep);
        welcomeStep.NextStep = "ProbeUnitsStep";

        // When welcome is set and the stored setting is true, the wizard opens on the units step;
        // the intro step is still added, but the units step gets no back link to it.
        bool skipOption = SettingsStore.GetInstance().GetBool("dontshow", "CustomProbeWizardIntro", false);

        if (welcome && skipOption != false)
        {
            owner.FirstStepName = "ProbeUnitsStep";
        }
        else
        {
            owner.FirstStepName = "NewProbeIntroStep";
            probeUnitsStep.PreviousStep = "NewProbeIntroStep";
        }

        owner.AddStep("ProbeUnitsStep", probeUnitsStep);
        probeUnitsStep.NextStep = "ProbeScalingStep";

        owner.AddStep("ProbeScalingStep", probeScalingStep);
        probeScalingStep.NextStep = "ProbeAutoRangesStep";
        probeScalingStep.PreviousStep = "ProbeUnitsStep";

        owner.AddStep("ProbeAutoRangesStep", probeAutoRangesStep);
        probeAutoRangesStep.NextStep = "ProbeRangeSetupStep";
        probeAutoRangesStep.PreviousStep = "ProbeScalingStep";

        owner.AddStep("ProbeRangeSetupStep", probeRangeSetupStep);
        probeRangeSetupStep.NextStep = "ProbeFilterStep";
        probeRangeSetupStep.PreviousStep = "ProbeAutoRangesStep";

        owner.AddStep("ProbeFilterStep", probeFilterStep);
        probeFilterStep.NextStep = "ProbeDescriptionStep";
        probeFilterStep.PreviousStep = "ProbeRangeSetupStep";

        owner.AddStep("ProbeDescriptionStep", probeDescriptionStep);
        probeDescriptionStep.NextStep = "ProbeFinishStep";
        probeDescriptionStep.PreviousStep = "ProbeFilterStep";

        owner.AddStep("ProbeFinishStep", finishStep);
        finishStep.NextStep = "FINISHED";
        finishStep.PreviousStep = "ProbeDescriptionStep";

        // Runs after the default links above, which route through the range setup step, so with
        // automatic ranges the auto ranges step leads straight to the filter step instead.
        if (probe.AutoManageRanges)
        {
            SwitchStepProbeFilter();
        }
    }
    #endregion
}
