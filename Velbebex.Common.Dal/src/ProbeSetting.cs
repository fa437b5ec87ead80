using System;
using System.Collections.Generic;
using System.Globalization;
using Velbebex.Common.DalDefinitions;

public partial class ProbeSetting : IComparable
{
  /// <summary>
  /// Flags enum: values are single bits so a probe can carry several categories combined with
  /// bitwise OR.
  /// </summary>
  [Flags]
  public enum ProbeCategories
  {
    Standard = 0x01,
    Automotive = 0x02,
    Sam = 0x04
  }

  private Guid _guid;
  private readonly ProbeTranslation _probeTranslation;
  private readonly ProbeTranslation _legacyProbeTranslation;
  private IValueScaler _scaling;
  private IValueScaler _legacyScaling;
  private bool _isActive;
  private readonly bool _isBuiltIn;
  private bool _isMinGarraRioVersionValid;
  private ProbeCategories _category;
  private float _holdOffLimit;
  private List<Coupling> _supportedCouplings;

  /// <summary>
  /// Gets the standard translation.
  /// </summary>
  public ProbeTranslation Translation
  {
    get { return _probeTranslation; }
  }

  /// <summary>
  /// Gets the legacy translation.
  /// </summary>
  public ProbeTranslation LegacyTranslation
  {
    get { return _legacyProbeTranslation; }
  }

  /// <summary>
  /// Gets the translation indicated by the current setting (legacy or not).
  /// </summary>
  private ProbeTranslation TranslationForCurrentSetting
  {
    get
    {
      // The legacy table is used only when standard calibration is off and a non-empty legacy
      // table exists; otherwise the standard table is returned.
      if (!ProbeRegistry.Instance.UseStandardCalibration && _legacyProbeTranslation != null && _legacyProbeTranslation.Count > 0)
      {
        return _legacyProbeTranslation;
      }
      return _probeTranslation;
    }
  }

  // Picks the range that covers more of the probe's scaled range, preferring the one
  // that reaches less beyond it when the coverage is equal.
  private ChannelConfig ChooseBetterRange(ChannelConfig current, ChannelConfig candidate,
      float scaledMin, float scaledMax)
  {
    ChannelConfig result = current;
    // A null mapped range leaves the current range selected unchanged.
    ChannelConfig probeRange = ScalingForCurrentLegacySetting.GetScaledRangeAsInputRange(scaledMin, scaledMax);
    if (probeRange != null)
    {
      float overlapMin = Math.Max(current.Min.Value, probeRange.Min.Value);
      float overlapMax = Math.Min(current.Max.Value, probeRange.Max.Value);
      if (overlapMin < overlapMax)
      {
        // Coverage is the share of the probe's span inside the overlap, e.g. overlap 0..5 over a
        // probe span of 0..10 gives 0.5.
        float span = probeRange.Max.Value - probeRange.Min.Value;
        float currentCoverage = (overlapMax - overlapMin) / span;
        float candidateCoverage = (Math.Min(candidate.Max.Value, probeRange.Max.Value) - Math.Max(candidate.Min.Value, probeRange.Min.Value)) / span;
        // Excess is how far a range reaches beyond the probe range on each side, e.g. 0..12
        // against a probe range of 0..10 gives 2.
        float excessAbove = Math.Max(0f, current.Max.Value - probeRange.Max.Value);
        float excessBelow = Math.Max(0f, probeRange.Min.Value - current.Min.Value);
        float currentExcess = excessAbove + excessBelow;
        excessAbove = Math.Max(0f, candidate.Max.Value - probeRange.Max.Value);
        excessBelow = Math.Max(0f, probeRange.Min.Value - candidate.Min.Value);
        float candidateExcess = excessAbove + excessBelow;
        // The candidate replaces the current range only on strictly higher coverage, or on equal
        // coverage with strictly less excess, so ties keep the current range.
        if (candidateCoverage > currentCoverage || candidateCoverage == currentCoverage && candidateExcess < currentExcess)
        {
          result = candidate;
        }
      }
    }
    return result;
  }

  /// <summary>
  /// Sets the probe name for the current UI culture.
  /// </summary>
  public void SetLocalizedName(string id)
  {
    SetLocalizedName(id, CultureInfo.CurrentUICulture);
  }

  public string GetLocalizedName()
  {
    // Returns the text of whichever name entry GetNameEntry resolves for the current UI culture.
    return GetNameEntry(CultureInfo.CurrentUICulture).Text;
  }

  public void SetLocalizedDescription(string id)
  {
    SetLocalizedDescription(id, CultureInfo.CurrentUICulture);
  }

  public string GetLocalizedDescription()
  {
    return GetDescriptionEntry(CultureInfo.CurrentUICulture).Text;
  }

  // Try to find culture that gives best match, first by name, then by 3 letter ISO language
  // code, lastly by 3 letter ISO language code with preferred culture.
  private static CultureInfo DeterminBestCulture(CultureInfo culture,
      IEnumerable<CultureInfo> cultures, CultureInfo preferedCulture)
  {
    // Returns null when neither the requested culture nor the preferred culture matches by name or
    // language code.
    CultureInfo foundCulture = null;
    foreach (CultureInfo probeCulture in cultures)
    {
      if (probeCulture.Name == culture.Name)
      {
        foundCulture = probeCulture;
        break;
      }
    }
    if (foundCulture == null)
    {
      foreach (CultureInfo probeCulture in cultures)
      {
        if (string.Compare(probeCulture.ThreeLetterISOLanguageName, culture.ThreeLetterISOLanguageName) == 0)
        {
          foundCulture = probeCulture;
          break;
        }
      }
      if (foundCulture == null)
      {
        CultureInfo isoLanguageCodeMatch = null;
        CultureInfo isoLanguageCodeWithPreferedCultureMatch = null;
        foreach (CultureInfo probeCulture in cultures)
        {
          // An exact name match with the preferred culture wins immediately, even if a
          // language-only match was seen earlier.
          if (probeCulture.Name == preferedCulture.Name)
          {
            isoLanguageCodeWithPreferedCultureMatch = probeCulture;
            break;
          }
          // Only the first language-only match is kept, so list order decides between several
          // candidates.
          if (isoLanguageCodeMatch == null && probeCulture.ThreeLetterISOLanguageName == preferedCulture.ThreeLetterISOLanguageName)
          {
            isoLanguageCodeMatch = probeCulture;
          }
        }
        if (isoLanguageCodeWithPreferedCultureMatch != null)
        {
          foundCulture = isoLanguageCodeWithPreferedCultureMatch;
        }
        else if (isoLanguageCodeMatch != null)
        {
          foundCulture = isoLanguageCodeMatch;
        }
      }
    }
    return foundCulture;
  }

  #region Properties

  /// <summary>
  /// Unique identifier of the probe.
  /// </summary>
  public Guid Guid
  {
    get { return _guid; }
    set
    {
      if (_guid != value)
      {
        _guid = value;
      }
    }
  }

  public bool IsActive
  {
    get { return _isActive; }
    set
    {
      if (_isActive != value)
      {
        _isActive = value;
      }
    }
  }

  public bool IsMinGarraRioVersionValid
  {
    get { return _isMinGarraRioVersionValid; }
    set
    {
      if (_isMinGarraRioVersionValid != value)
      {
        _isMinGarraRioVersionValid = value;
      }
    }
  }

  /// <summary>
  /// The scaling indicated by the current setting (legacy or not).
  /// </summary>
  public IValueScaler ScalingForCurrentLegacySetting
  {
    get
    {
      if (!ProbeRegistry.Instance.UseStandardCalibration && _legacyScaling != null)
      {
        return _legacyScaling;
      }
      return _scaling;
    }
  }

  /// <summary>
  /// Sets whether or not the passed scaling provider setting represents
  /// standard or legacy scaling.
  /// </summary>
  /// <param name="scalingProvider">
  /// The scaling provider to which to set the specified scaling setting
  /// (standard or legacy).
  /// </param>
  /// <param name="isStandard">
  /// A value indicating whether the specified scaling setting is standard
  /// or legacy (i.e. <c>true</c> for standard or <c>false</c> for legacy).
  /// </param>
  public void SetScaling(IValueScaler scalingProvider, bool isStandard)
  {
    if (isStandard && _scaling != scalingProvider)
    {
      _scaling = scalingProvider;
    }
    if (!isStandard && _legacyScaling != scalingProvider)
    {
      _legacyScaling = scalingProvider;
    }
  }

  public ProbeCategories Category
  {
    get { return _category; }
    set { if (_category != value) _category = value; }
  }

  public float HoldOffLimit
  {
    get { return _holdOffLimit; }
    set { _holdOffLimit = value; }
  }

  #endregion Properties

  public override string ToString()
  {
    return GetNameEntry(CultureInfo.CurrentUICulture).ToString();
  }

  public event EventHandler Changed;

  public ProbeRangeInfo RemapInputRange(ProbeRangeInfo range)
  {
    // Remapping relies on both tables being index-aligned, so it is skipped unless they have the
    // same non-zero count.
    if (LegacyTranslation != null && LegacyTranslation.Count > 0 && LegacyTranslation.Count == Translation.Count)
    {
      // The search runs in the table not currently selected and maps to the selected one, so a
      // range stored under the other setting is converted.
      ProbeTranslation rangesUsed = ProbeRegistry.Instance.UseStandardCalibration ? LegacyTranslation : Translation;
      ProbeTranslation rangesNotUsed = ProbeRegistry.Instance.UseStandardCalibration ? Translation : LegacyTranslation;
      for (int i = 0; i < rangesUsed.Count; i++)
      {
        // Matching uses exact float equality on both scaled limits; a range with no exact match is
        // returned unchanged.
        if (rangesUsed[i].ScaledMax == range.ScaledRange.Max.Value && rangesUsed[i].ScaledMin == range.ScaledRange.Min.Value)
        {
          List<ChannelConfig> inputRanges = new List<ChannelConfig>();
          inputRanges.Add(range.InputRange);
          return rangesNotUsed[i].CreateRange(inputRanges.AsReadOnly());
        }
      }
    }
    return range;
  }

  public bool SupportsCoupling(Coupling c)
  {
    // With no coupling list, every coupling except Low is treated as supported.
    return SupportedCouplings == null ? c != Coupling.Low : _supportedCouplings.Contains(c);
  }

  /// <summary>
  /// The probe Capabilities
  /// </summary>
  public IList<Coupling> SupportedCouplings
  {
    get { return _supportedCouplings == null ? null : _supportedCouplings; }
  }
}
