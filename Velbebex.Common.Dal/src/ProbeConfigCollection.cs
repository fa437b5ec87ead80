/*
 * Holds probe settings; before a probe is stored, its category is looked up from the registry by
 * its localized name, and its Guid is replaced with a new one if a stored probe already has it.
 */
using System;
using System.Collections.ObjectModel;

/// <summary>
/// Collection / container object for probe settings
/// </summary>
public sealed partial class ProbeConfigCollection : Collection<ProbeSetting>
{
  private void ProcessAddition(ProbeSetting probeModel)
  {
    probeModel.Category = ProbeRegistry.GetCategory(probeModel.GetLocalizedName());
    if (ContainsGuid(probeModel.Guid))
    {
      probeModel.Guid = Guid.NewGuid();
    }
  }

  private bool ContainsGuid(Guid id)
  {
    bool contained = false;
    // Scans all items without stopping early and returns true if any of them has the id.
    foreach (ProbeSetting probeModel in Items)
    {
      if (probeModel.Guid == id)
      {
        contained = true;
      }
    }
    return contained;
  }

  public void AddProbe(ProbeSetting probeModel)
  {
    AddRange(new[] { probeModel });
  }

  public ProbeSetting[] ToArray()
  {
    ProbeSetting[] copy = new ProbeSetting[Count];
    for (int i = 0; i < copy.Length; i++)
    {
      copy[i] = this[i];
    }
    return copy;
  }

  public event EventHandler Changed;
}
