/*
 * Holds one shared registry with two built-in probes made at start-up and a library list read from
 * and written to an XML probe file. SaveLibrary writes each probe's attributes, scaling table
 * points and translation ranges with the invariant culture, and ReadProbes reads the same layout
 * back. LoadProbes turns parse failures into a logged warning and an empty list. LoadLibrary
 * clears the library before loading, so a bad file leaves it empty.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Xml;
using Velbebex.Common.DalDefinitions;

/// <summary>
/// The probes the program offers: the built-in x1 and x10 probes, and those of the probe library.
/// </summary>
public class ProbeRegistry
{
    /// <summary>
    /// Same values as the device range table; handed to the built-in probes and copied out by
    /// InputRangeVolts.
    /// </summary>
    private static readonly float[] inputRangeVolts = { 0.01f, 0.02f, 0.05f, 0.1f, 0.2f, 0.5f, 1f, 2f, 5f, 10f, 20f, 50f };
    /// <summary>
    /// Created when the type is first used; the private constructor allows no other instance.
    /// </summary>
    private static readonly ProbeRegistry instance = new ProbeRegistry();

    private readonly List<ProbeSetting> builtIn = new List<ProbeSetting>();
    private readonly List<ProbeSetting> library = new List<ProbeSetting>();
    private readonly List<ProbeSetting> loaded = new List<ProbeSetting>();

    private ProbeRegistry()
    {
        UseStandardCalibration = true;
        // Fixed GUIDs give the built-in probes the same identity on every run.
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
        // The x1 probe, the first one added.
        get { return builtIn[0]; }
    }

    public List<ProbeSetting> BuiltInProbes
    {
        // These lists are returned as they are, so callers that change them change the registry.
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
        // Only a prefix test that ignores case: "AUTO probe" and "Autoscale" both count as
        // automotive, and null counts as standard.
        return name != null && name.StartsWith("Auto", StringComparison.OrdinalIgnoreCase) ? ProbeSetting.ProbeCategories.Automotive : ProbeSetting.ProbeCategories.Standard;
    }

    /// <summary>
    /// The device input ranges in volts (each from -v to +v) that a probe scales.
    /// </summary>
    public static float[] InputRangeVolts
    {
        // Returns a copy, so callers cannot change the shared table.
        get { return (float[])inputRangeVolts.Clone(); }
    }

    /// <summary>
    /// Writes the library probes to a probe file (the user library, UserLibrary.psprobe).
    /// </summary>
    public void SaveLibrary(string path)
    {
        XmlDocument doc = new XmlDocument();
        XmlElement root = doc.CreateElement("probes");
        doc.AppendChild(root);
        foreach (ProbeSetting probe in library)
        {
            XmlElement e = doc.CreateElement("probe");
            e.SetAttribute("guid", probe.Guid.ToString());
            e.SetAttribute("name", probe.GetLocalizedName());
            e.SetAttribute("description", probe.GetLocalizedDescription());
            e.SetAttribute("category", probe.Category.ToString());
            // bool.ToString writes True or False, which bool.Parse accepts when reading.
            e.SetAttribute("autoManageRanges", probe.AutoManageRanges.ToString());
            e.SetAttribute("autoRanging", probe.AutoRanging.ToString());
            // The round-trip format with the invariant culture lets float.Parse give back exactly
            // the same factor whatever the machine's locale.
            e.SetAttribute("factor", probe.Factor.ToString("R", CultureInfo.InvariantCulture));
            // The two unit attributes are only ever written together, and reading tests only for
            // unit.
            if (probe.CustomUnit != null)
            {
                e.SetAttribute("unit", probe.CustomUnit);
                e.SetAttribute("timeUnit", probe.CustomTimeUnit);
            }
            // Only a ScalingTable scaling is saved; any other kind of scaling is left out of the
            // file.
            ScalingTable table = probe.ScalingForCurrentLegacySetting as ScalingTable;
            if (table != null)
            {
                XmlElement t = doc.CreateElement("table");
                t.SetAttribute("inputExponent", table.InputExponent.ToString(CultureInfo.InvariantCulture));
                t.SetAttribute("scaledExponent", table.ScaledExponent.ToString(CultureInfo.InvariantCulture));
                for (int i = 0; i < table.Input.Length; i++)
                {
                    XmlElement point = doc.CreateElement("point");
                    // GetValue boxes each element and the cast unboxes it, so the arrays must hold
                    // decimals, as ReadProbes builds them.
                    point.SetAttribute("input", ((decimal)table.Input.GetValue(i)).ToString(CultureInfo.InvariantCulture));
                    point.SetAttribute("scaled", ((decimal)table.Scaled.GetValue(i)).ToString(CultureInfo.InvariantCulture));
                    t.AppendChild(point);
                }
                e.AppendChild(t);
            }
            foreach (ProbeTranslation.Entry entry in probe.Translation)
            {
                XmlElement range = doc.CreateElement("range");
                range.SetAttribute("min", entry.ScaledMin.ToString("R", CultureInfo.InvariantCulture));
                range.SetAttribute("max", entry.ScaledMax.ToString("R", CultureInfo.InvariantCulture));
                e.AppendChild(range);
            }
            root.AppendChild(e);
        }
        // Overwrites any existing file at path.
        doc.Save(path);
    }

    /// <summary>
    /// Reads the probes of a probe file; a file that is not one gives none, as its callers handle
    /// no error.
    /// </summary>
    public static List<ProbeSetting> LoadProbes(string path)
    {
        try
        {
            return ReadProbes(path);
        }
        catch (Exception e) when (e is XmlException || e is FormatException || e is ArgumentException || e is OverflowException)
        {
            Log2.WriteException(TraceLevel.Warning, "Probe file " + path + " not read", e);
            return new List<ProbeSetting>();
        }
    }

    private static List<ProbeSetting> ReadProbes(string path)
    {
        List<ProbeSetting> probes = new List<ProbeSetting>();
        XmlDocument doc = new XmlDocument();
        doc.Load(path);
        // Searches all descendants, so probe elements nested at any depth are read.
        foreach (XmlElement e in doc.DocumentElement.GetElementsByTagName("probe"))
        {
            float factor = float.Parse(e.GetAttribute("factor"), CultureInfo.InvariantCulture);
            // A loaded probe starts with no input ranges and passes false where the built-ins pass
            // true.
            ProbeSetting probe = new ProbeSetting(new Guid(e.GetAttribute("guid")), e.GetAttribute("name"), factor, new float[0], false);
            probe.SetLocalizedDescription(e.GetAttribute("description"), CultureInfo.InvariantCulture);
            // Enum.Parse and bool.Parse throw ArgumentException or FormatException on bad text,
            // which LoadProbes catches and turns into an empty result.
            probe.Category = (ProbeSetting.ProbeCategories)Enum.Parse(typeof(ProbeSetting.ProbeCategories), e.GetAttribute("category"));
            probe.AutoManageRanges = bool.Parse(e.GetAttribute("autoManageRanges"));
            probe.AutoRanging = bool.Parse(e.GetAttribute("autoRanging"));
            if (e.HasAttribute("unit"))
            {
                probe.CustomUnit = e.GetAttribute("unit");
                probe.CustomTimeUnit = e.GetAttribute("timeUnit");
            }
            // Each table calls SetScaling, so with several tables the last one read is set last.
            foreach (XmlElement t in e.GetElementsByTagName("table"))
            {
                XmlNodeList points = t.GetElementsByTagName("point");
                // A table without points gives zero-length arrays.
                decimal[] input = new decimal[points.Count];
                decimal[] scaled = new decimal[points.Count];
                for (int i = 0; i < points.Count; i++)
                {
                    input[i] = decimal.Parse(((XmlElement)points[i]).GetAttribute("input"), CultureInfo.InvariantCulture);
                    scaled[i] = decimal.Parse(((XmlElement)points[i]).GetAttribute("scaled"), CultureInfo.InvariantCulture);
                }
                probe.SetScaling(new ScalingTable(input, scaled, int.Parse(t.GetAttribute("inputExponent"), CultureInfo.InvariantCulture), int.Parse(t.GetAttribute("scaledExponent"), CultureInfo.InvariantCulture)), true);
            }
            foreach (XmlElement range in e.GetElementsByTagName("range"))
            {
                probe.Translation.Add(new ProbeTranslation.Entry(float.Parse(range.GetAttribute("min"), CultureInfo.InvariantCulture), float.Parse(range.GetAttribute("max"), CultureInfo.InvariantCulture)));
            }
            probes.Add(probe);
        }
        return probes;
    }

    /// <summary>
    /// Replaces the library probes with those of the user library file.
    /// </summary>
    public void LoadLibrary(string path)
    {
        // Cleared first, so if LoadProbes returns nothing or throws, the library stays empty.
        library.Clear();
        library.AddRange(LoadProbes(path));
    }
}
