/*
 * Holds a fixed table, built once in the static constructor, that pairs each advanced trigger type
 * with the sources it requires. GetSupportedTypes checks that table against a device model. It
 * walks every entry lazily and drops types that need the main lookup table on devices without
 * logic analyser sources. It then keeps those types for which TriggerController.GetSources finds
 * enough channels.
 */
using System.Collections.Generic;
using Velbebex.GarraRio.DeviceConfiguration.Adapters.TriggerAdapters;

internal class AdvancedTriggerRegistry {
	/// <summary>
	/// Written only in the static constructor, and nothing else in the class writes it, so every
	/// call to GetSupportedTypes sees the same eleven entries.
	/// </summary>
	private static readonly Dictionary<AdvancedTriggerType, SourceRequirements> requirements;

	static AdvancedTriggerRegistry() {
		requirements = new Dictionary<AdvancedTriggerType, SourceRequirements>();
		requirements[AdvancedTriggerType.NonAdvancedEdge] = new SourceRequirements(1, 0, false);
		requirements[AdvancedTriggerType.Edge] = new SourceRequirements(1, (SourceCapabilities)32, false);
		requirements[AdvancedTriggerType.Window] = new SourceRequirements(1, (SourceCapabilities)41, false);
		requirements[AdvancedTriggerType.PulseWidth] = new SourceRequirements(1, (SourceCapabilities)42, false);
		requirements[AdvancedTriggerType.Interval] = new SourceRequirements(1, (SourceCapabilities)42, false);
		requirements[AdvancedTriggerType.WindowPulseWidth] = new SourceRequirements(1, (SourceCapabilities)43, false);
		requirements[AdvancedTriggerType.LevelDropout] = new SourceRequirements(1, (SourceCapabilities)42, false);
		requirements[AdvancedTriggerType.WindowDropout] = new SourceRequirements(1, (SourceCapabilities)43, false);
		requirements[AdvancedTriggerType.Runt] = new SourceRequirements(1, (SourceCapabilities)57, false);
		requirements[AdvancedTriggerType.Digital] = new SourceRequirements(1, (SourceCapabilities)4, true);
		requirements[AdvancedTriggerType.Logic] = new SourceRequirements(2, (SourceCapabilities)4, true);
	}

	/// <summary>
	/// The types whose requirements the device meets: enough sources with the capabilities the
	/// type needs, and a logic analyser where the type needs the main lookup table.
	/// </summary>
	public static IEnumerable<AdvancedTriggerType> GetSupportedTypes(IDeviceModel deviceModel) {
		foreach (KeyValuePair<AdvancedTriggerType, SourceRequirements> entry in requirements) {
			SourceRequirements requirement = entry.Value;
			// This is checked before the source query, so a type needing the main lookup table is
			// skipped without calling GetSources when the device reports zero logic analyser
			// sources.
			if (requirement.RequiresMainLut && deviceModel.TriggerConfig.NumLogicAnalyserSources == 0) {
				continue;
			}

			// The sources are copied into a list only to count them. For example, a requirement
			// with MinNumSources 2 is left out when GetSources yields one channel and returned
			// when it yields two or more.
			if (new List<int>(TriggerController.GetSources(deviceModel, requirement.Capabilities)).Count >= requirement.MinNumSources) {
				yield return entry.Key;
			}
		}
	}
}
