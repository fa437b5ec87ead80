/// <summary>
/// Builds a controller from the trigger data and a dialog linked to a presenter, then joins both in
/// a control that becomes the presenter's adapter source and is added to the toolbar.
/// </summary>
internal class TriggerPresenterBuilder
{
	public void BuildPresenter(ToolbarSet toolbarSet, TriggerController2.TriggerData triggerData, InterfaceManager interfaceManager)
	{
		TriggerController2 controller = new TriggerController2(triggerData);
		TriggerDialog dialog = new TriggerDialog(triggerData.d);
		AdvancedTriggerPresenter presenter = new AdvancedTriggerPresenter(dialog, interfaceManager);
		dialog.a(presenter);
		TriggerControl control = new TriggerControl(controller, presenter, interfaceManager);
		controller.a(control);
		presenter.AdapterSource = control;
		toolbarSet.a(control);
	}
}
