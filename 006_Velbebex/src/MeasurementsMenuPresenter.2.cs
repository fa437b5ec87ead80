partial class MeasurementsMenuPresenter
{
    /// <summary>
    /// Shows the measurements of a graph view; anything else leaves the menu without a model.
    /// </summary>
    public void SetModel(object model)
    {
        GraphView2 graph = model as GraphView2;
        this.model = graph == null ? null : graph.GetMeasurementsView;
        UpdateView();
    }
}
