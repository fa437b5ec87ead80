using System;
using System.Collections.Generic;
using System.Globalization;
using Velbebex.Common.DalDefinitions;

public partial class ProbeSetting
{
  private readonly float _factor;
  private readonly Dictionary<CultureInfo, TextEntry> _names = new Dictionary<CultureInfo, TextEntry>();
  private readonly Dictionary<CultureInfo, TextEntry> _descriptions = new Dictionary<CultureInfo, TextEntry>();

  /// <summary>
  /// A probe that multiplies the input by factor; its ranges are the given input ranges times
  /// factor.
  /// </summary>
  public ProbeSetting(Guid guid, string name, float factor, IEnumerable<float> inputRangeVolts, bool isBuiltIn)
  {
    _guid = guid;
    _factor = factor;
    _isBuiltIn = isBuiltIn;
    _isActive = true;
    _isMinGarraRioVersionValid = true;
    _category = ProbeCategories.Standard;
    _probeTranslation = new ProbeTranslation();
    foreach (float volts in inputRangeVolts)
    {
      _probeTranslation.Add(new ProbeTranslation.Entry(-volts * factor, volts * factor));
    }
    _scaling = new ScalingFactor(factor);
    SetLocalizedName(name, CultureInfo.InvariantCulture);
  }

  public float Factor
  {
    get { return _factor; }
  }

  /// <summary>
  /// The probe's range over a device input range: the input range scaled by the probe.
  /// </summary>
  public ProbeRangeInfo RangeFor(ChannelConfig inputRange)
  {
    float min, max;
    ScalingForCurrentLegacySetting.GetScaledLimits(inputRange, out min, out max);
    return new ProbeRangeInfo(inputRange, new ChannelConfig(min, max));
  }

  public bool IsBuiltIn
  {
    get { return _isBuiltIn; }
  }

  /// <summary>
  /// A text in one culture.
  /// </summary>
  public class TextEntry
  {
    public readonly string Text;

    public TextEntry(string text)
    {
      Text = text;
    }

    public override string ToString()
    {
      return Text;
    }
  }

  public void SetLocalizedName(string id, CultureInfo culture)
  {
    _names[culture] = new TextEntry(id);
  }

  public void SetLocalizedDescription(string id, CultureInfo culture)
  {
    _descriptions[culture] = new TextEntry(id);
  }

  private TextEntry GetNameEntry(CultureInfo culture)
  {
    return FindEntry(_names, culture);
  }

  private TextEntry GetDescriptionEntry(CultureInfo culture)
  {
    return FindEntry(_descriptions, culture);
  }

  private static TextEntry FindEntry(Dictionary<CultureInfo, TextEntry> entries, CultureInfo culture)
  {
    CultureInfo found = DeterminBestCulture(culture, entries.Keys, CultureInfo.InvariantCulture);
    if (found != null)
    {
      return entries[found];
    }
    foreach (TextEntry entry in entries.Values)
    {
      return entry;
    }
    return new TextEntry(string.Empty);
  }

  /// <summary>
  /// Probes sort by name.
  /// </summary>
  public int CompareTo(object obj)
  {
    ProbeSetting other = obj as ProbeSetting;
    return other == null ? 1 : string.Compare(GetLocalizedName(), other.GetLocalizedName(), StringComparison.CurrentCulture);
  }

  /// <summary>
  /// Whether the probe offers ranges to auto-range between.
  /// </summary>
  public bool b()
  {
    return TranslationForCurrentSetting.Count > 1;
  }

  /// <summary>
  /// Scaled volts per input volt of each range.
  /// </summary>
  public float[] GetSensitivities()
  {
    float[] sensitivities = new float[TranslationForCurrentSetting.Count];
    for (int i = 0; i < sensitivities.Length; i++)
    {
      sensitivities[i] = _factor;
    }
    return sensitivities;
  }
}
