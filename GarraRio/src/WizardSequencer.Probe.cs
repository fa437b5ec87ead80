using System;
using Velbebex.Common.Dal;
using Velbebex.Common.DalDefinitions;

/// <summary>
/// The probe that the custom probe wizard makes or edits, and the wizard's steps around it.
/// </summary>
internal partial class WizardSequencer
{
    private readonly ProbeSetting probe;
    private ScalingTable lookUpTable;

    /// <summary>
    /// With no probe the wizard makes a new one: a unity probe over the device's input ranges.
    /// </summary>
    public WizardSequencer(CustomProbesWizard owner, ProbeSetting probe, DeviceVariant scopeDevice)
    {
        this.owner = owner;
        this.scopeDevice = scopeDevice;
        welcome = probe == null;
        if (probe == null)
        {
            probe = new ProbeSetting(Guid.NewGuid(), string.Empty, 1f, ProbeRegistry.InputRangeVolts, false);
            probe.AutoManageRanges = true;
            probe.AutoRanging = true;
        }
        else
        {
            key = probe.GetLocalizedName();
        }
        this.probe = probe;
        lookUpTable = probe.ScalingForCurrentLegacySetting as ScalingTable;
        InitialiseSteps();
        owner.Load += OnWizardFormLoad;
    }

    public ProbeSetting a()
    {
        return probe;
    }

    public DeviceVariant CurrentVariant()
    {
        return scopeDevice;
    }

    public ProbeTranslation CurrentRanges()
    {
        return probe.Translation;
    }

    public ScalingTable CurrentLookUpTable()
    {
        return lookUpTable;
    }

    public void SetCurrentLookUpTable(ScalingTable table)
    {
        lookUpTable = table;
    }

    /// <summary>
    /// Makes the probe's ranges the device's input ranges under its scaling.
    /// </summary>
    public void ScaleRanges()
    {
        probe.Translation.Clear();
        foreach (float volts in ProbeRegistry.InputRangeVolts)
        {
            float min, max;
            probe.ScalingForCurrentLegacySetting.GetScaledLimits(new ChannelConfig(-volts, volts), out min, out max);
            if (!float.IsNaN(min) && !float.IsNaN(max))
            {
                probe.Translation.Add(new ProbeTranslation.Entry(min, max));
            }
        }
    }

    /// <summary>
    /// The name with its runs of white space made single, numbered when another library probe
    /// already has it.
    /// </summary>
    public string FormatProbeName(string name)
    {
        string formatted = System.Text.RegularExpressions.Regex.Replace(name.Trim(), @"\s+", " ");
        string candidate = formatted;
        for (int n = 2; NameTaken(candidate); n++)
        {
            candidate = String.Format("{0} ({1})", formatted, n);
        }
        return candidate;
    }

    private bool NameTaken(string name)
    {
        foreach (ProbeSetting other in ProbeRegistry.Instance.LibraryProbes)
        {
            if (other.Guid != probe.Guid && String.Equals(other.GetLocalizedName(), name, StringComparison.CurrentCultureIgnoreCase))
            {
                return true;
            }
        }
        return false;
    }
}
