using System;
using System.ComponentModel;

/// <summary>
/// What a print of a capture window is given: notes, graphs, markers and measurements.
/// </summary>
internal interface DisplaySettings
{
    void SetNotes(string notes);

    void SetMarkers(MarkerGroup markers);

    void SetGraphFacade(GraphView2 graph);

    void SetTimeStamp(DateTime timeStamp);

    void SetMeasurements(BindingList<Measurement> measurements);

    void SetGraph(GraphView graph);

    void SetSiblingGraphFacade(GraphView2 siblingGraph);

    void SetSiblingMarkers(MarkerGroup markers);

    void SetSiblingGraph(GraphView siblingGraph);
}
