using System;

partial class MeasurementsMenuPresenter
{
    private GraphView2 graph;

    /// <summary>
    /// Shows the measurements of a graph view, and follows its channel changes; anything else
    /// leaves the menu without a model.
    /// </summary>
    public void SetModel(object model)
    {
        if (graph != null)
            graph.RemoveDataChanged(OnGraphDataChanged);
        graph = model as GraphView2;
        if (graph != null)
            graph.AddDataChanged(OnGraphDataChanged);
        this.model = graph == null ? null : graph.GetMeasurementsView;
        UpdateView();
    }

    private void OnGraphDataChanged(object sender, EventArgs e)
    {
        UpdateView();
    }
}
