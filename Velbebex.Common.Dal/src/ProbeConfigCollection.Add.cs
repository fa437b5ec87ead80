using System;
using System.Collections.Generic;

public sealed partial class ProbeConfigCollection
{
  /// <summary>
  /// Adds the probes, each given a category and a Guid unique in the collection, and tells
  /// listeners once.
  /// </summary>
  public void AddRange(IEnumerable<ProbeSetting> probes)
  {
    foreach (ProbeSetting probe in probes)
    {
      ProcessAddition(probe);
      Add(probe);
    }
    if (Changed != null)
    {
      Changed(this, EventArgs.Empty);
    }
  }
}
