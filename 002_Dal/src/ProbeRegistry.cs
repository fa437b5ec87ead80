using System;
using System.Collections.Generic;

/// <summary>
/// The probes the program offers: the built-in x1 and x10 probes, and those of the probe library.
/// </summary>
public class ProbeRegistry
{
    private static readonly float[] inputRangeVolts = { 0.01f, 0.02f, 0.05f, 0.1f, 0.2f, 0.5f, 1f, 2f, 5f, 10f, 20f, 50f };
    private static readonly ProbeRegistry instance = new ProbeRegistry();

    private readonly List<ProbeSetting> builtIn = new List<ProbeSetting>();
    private readonly List<ProbeSetting> library = new List<ProbeSetting>();
    private readonly List<ProbeSetting> loaded = new List<ProbeSetting>();

    private ProbeRegistry()
    {
        UseStandardCalibration = true;
        builtIn.Add(new ProbeSetting(new Guid("7a3e2d41-0c55-4e8f-9b1d-3f6a5c2e8d01"), "x1", 1f, inputRangeVolts, true));
        builtIn.Add(new ProbeSetting(new Guid("7a3e2d41-0c55-4e8f-9b1d-3f6a5c2e8d10"), "x10", 10f, inputRangeVolts, true));
    }

    public static ProbeRegistry Instance
    {
        get { return instance; }
    }

    public bool UseStandardCalibration { get; set; }

    public ProbeSetting DefaultProbe
    {
        get { return builtIn[0]; }
    }

    public List<ProbeSetting> BuiltInProbes
    {
        get { return builtIn; }
    }

    public List<ProbeSetting> LibraryProbes
    {
        get { return library; }
    }

    public List<ProbeSetting> LoadedProbes
    {
        get { return loaded; }
    }

    /// <summary>
    /// Probes named for the automotive kit (their names start with "Auto") are automotive.
    /// </summary>
    public static ProbeSetting.ProbeCategories GetCategory(string name)
    {
        return name != null && name.StartsWith("Auto", StringComparison.OrdinalIgnoreCase) ? ProbeSetting.ProbeCategories.Automotive : ProbeSetting.ProbeCategories.Standard;
    }
}
