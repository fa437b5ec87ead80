using System.Collections.Generic;
using Velbebex.GarraRio.DeviceConfiguration.Adapters.TriggerAdapters;

internal class AdvancedTriggerRegistry {
	private static readonly Dictionary<AdvancedTriggerType, SourceRequirements> requirements;

	/// <summary>
	/// Each entry gives, in order, a source count, a second per-type value and a flag. Logic is the
	/// only type taking two sources; only Digital and Logic set the flag.
	/// </summary>
	static AdvancedTriggerRegistry() {
		requirements = new Dictionary<AdvancedTriggerType, SourceRequirements>();
		// NonAdvancedEdge is the fallback type used by TriggerController, so it needs an entry.
		requirements[AdvancedTriggerType.NonAdvancedEdge] = new SourceRequirements(1, 0, false);
		requirements[AdvancedTriggerType.Edge] = new SourceRequirements(1, 32, false);
		requirements[AdvancedTriggerType.Window] = new SourceRequirements(1, 41, false);
		requirements[AdvancedTriggerType.PulseWidth] = new SourceRequirements(1, 42, false);
		requirements[AdvancedTriggerType.Interval] = new SourceRequirements(1, 42, false);
		requirements[AdvancedTriggerType.WindowPulseWidth] = new SourceRequirements(1, 43, false);
		requirements[AdvancedTriggerType.LevelDropout] = new SourceRequirements(1, 42, false);
		requirements[AdvancedTriggerType.WindowDropout] = new SourceRequirements(1, 43, false);
		requirements[AdvancedTriggerType.Runt] = new SourceRequirements(1, 57, false);
		requirements[AdvancedTriggerType.Digital] = new SourceRequirements(1, 4, true);
		requirements[AdvancedTriggerType.Logic] = new SourceRequirements(2, 4, true);
	}
}
