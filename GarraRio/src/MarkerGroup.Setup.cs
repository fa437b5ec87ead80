using System.Collections;
using System.Collections.Generic;

/// <summary>
/// MarkerGroup's construction: the primary (time) pair, then a pair per vertical axis of the graph.
/// </summary>
internal partial class MarkerGroup
{
    public MarkerGroup(GraphView view)
    {
        graphView = view;
        axisPairs = new Dictionary<Series, MarkerPair>();
        pendingMarkers = new List<AxisSample>();
        markerTable = new Hashtable();
        primaryPair = new MarkerPair();
        Initmarkerpairs(primaryPair, false, 2, null);
        LoadMouseInfoLabel();
        InitialiseAxisList();
        ReloadAxisMarkers();
    }

    private MarkerGroup(MarkerGroup rhs, GraphView view)
    {
        graphView = view;
        axisPairs = new Dictionary<Series, MarkerPair>();
        pendingMarkers = new List<AxisSample>();
        markerTable = new Hashtable();
        Initializecontrols(rhs, Frame());
        LoadMouseInfoLabel();
        InitialiseAxisList();
    }

    /// <summary>
    /// Puts every ruler that is not placed back at its indicator and repaints.
    /// </summary>
    private void RefreshMarkers()
    {
        primaryPair.Line1().InitializeAxes();
        primaryPair.Line2().InitializeAxes();
        foreach (MarkerPair pair in axisPairs.Values)
        {
            pair.Line1().InitializeAxes();
            pair.Line2().InitializeAxes();
        }
        Canvas().Repaint();
    }
}
