using System.Collections.Generic;
using AdvancedTriggerType = Velbebex.GarraRio.DeviceConfiguration.Adapters.TriggerAdapters.AdvancedTriggerType;

internal partial class AdvancedTriggerPresenter
{
	private TriggerControl ipf;

	/// <summary>
	/// True when the types the device offers differ from the shown list.
	/// </summary>
	private static bool a(IEnumerable<AdvancedTriggerType> available, List<AdvancedTriggerType> shown)
	{
		return shown == null || UiLog.HasChanged(new List<AdvancedTriggerType>(available), shown);
	}

	/// <summary>
	/// Takes the flags over from the window's trigger: an advanced type is set, and a choice of
	/// types exists.
	/// </summary>
	private void d()
	{
		TriggerController controller = this.DeviceModelAdapters.GetTriggerController();
		this.showAdvanced = controller.HasAdvancedChoice();
		this.useSimpleMode = controller.GetAdvancedType() == AdvancedTriggerType.NonAdvancedEdge;
	}
}
