/*
 * Keeps the marker pairs of one graph view: a primary pair and one pair per series, each holding
 * two markers that act as editors on the view's surface. Markers go on the surface only while the
 * group is active. Otherwise they wait in pendingMarkers until Activate, and Deactivate moves
 * series markers back there. ReloadAxisMarkers compares the series list with the existing pairs,
 * creating, keeping or disposing pairs, and always raises the changed event that listeners use to
 * refresh. The group also supplies tooltip text for the reference marker and a formatted delta
 * between the primary markers, and hands each series pair to an IMarkerPairTarget.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Threading;
using Velbebex.GarraRio.Properties;

internal partial class MarkerGroup : IToolTipLocatable{
    /// <summary>
    /// Pair not tied to any series. Activate and Deactivate add and remove its markers directly
    /// instead of through pendingMarkers.
    /// </summary>
    private MarkerPair primaryPair;
    private readonly GraphView graphView;
    private bool enabled;
    /// <summary>
    /// Series pairs; ReloadAxisMarkers replaces the whole dictionary rather than editing it in
    /// place.
    /// </summary>
    private IDictionary<Series, MarkerPair> axisPairs;
    /// <summary>
    /// Marker whose name and value the tooltip shows. It is set by SetReferenceMarker and must be
    /// set before Location is read.
    /// </summary>
    private AxisSample referenceMarker;
    private ChangeWatcher watcher;
    private Hashtable markerTable;
    /// <summary>
    /// Snapshot of the view's series taken by InitialiseAxisList; later series changes are seen
    /// only after it runs again.
    /// </summary>
    private List<Series> axisList;
    private bool active;
    /// <summary>
    /// Markers created or removed from the surface while inactive, added to the surface when
    /// Activate runs.
    /// </summary>
    private List<AxisSample> pendingMarkers;
    private bool watcherAttached;
    private EventHandler changed;

    public MarkerGroup CreateLinked(GraphView view){
        return new MarkerGroup(this, view);
    }
    public GraphView GetGraphView(){
        return graphView;
    }
    /// <summary>
    /// Mode 0 sets Line1's title from Line1's value. Mode 1 sets the second title, also held on
    /// Line1, from Line2's value. Other modes change nothing. A NaN value leaves the title end
    /// unchanged, and a marker with no value unlocks its title rectangle.
    /// </summary>
    public void UpdateMarkerTracking(MarkerPair dimMarkerPair, int mode){
        if (dimMarkerPair != null && dimMarkerPair.Line1() != null){
            if (mode == 0){
                if (!double.IsNaN(dimMarkerPair.Line1().Data())){
                    dimMarkerPair.Line1().Title().SetEndProperties(dimMarkerPair.Line1().Data());
                }
                if (!dimMarkerPair.Line1().IsFloatValueSet()){
                    dimMarkerPair.Line1().Title().UnlockRectangle();
                }
            } else if (mode == 1){
                if (!double.IsNaN(dimMarkerPair.Line2().Data())){
                    dimMarkerPair.Line1().SecondTitle().SetEndProperties(dimMarkerPair.Line2().Data());
                }
                if (!dimMarkerPair.Line2().IsFloatValueSet()){
                    dimMarkerPair.Line1().SecondTitle().UnlockRectangle();
                }
            }
        }
    }
    public void RaiseChanged(){
        OnChanged(EventArgs.Empty);
    }
    /// <summary>
    /// Add and remove run under the instance lock, so subscription changes do not interleave.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddChangedHandler(EventHandler handler){
        changed += handler;
    }
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveChangedHandler(EventHandler handler){
        changed -= handler;
    }
    private void OnChanged(EventArgs e){
        if (changed != null){
            changed(this, e);
        }
    }
    /// <summary>
    /// Disposes every pair the group still holds; pairs dropped by ReloadAxisMarkers were already
    /// disposed there.
    /// </summary>
    private void Dispose(){
        if (primaryPair != null){
            primaryPair.Dispose();
        }
        if (axisPairs != null){
            foreach (MarkerPair markerPair in axisPairs.Values){
                markerPair.Dispose();
            }
        }
    }
    private void InitialiseAxisList(){
        axisList = new List<Series>(graphView.GetSeries());
    }
    private AxisLayout Layout(){
        return graphView.GetAxisLayout();
    }
    private GraphSurface Canvas(){
        return graphView.GetSurface();
    }
    private IGraphHost Frame(){
        return graphView.GetHost();
    }
    private bool RefreshForBounds(RectangleF boundary){
        // An empty boundary returns false, and && stops before ReloadAxisMarkers runs.
        return !boundary.IsEmpty && ReloadAxisMarkers();
    }
    private void Initmarkerpairs(MarkerPair markerPair, bool isPertAxis, int count, Series cs){
        for (int i = 0; i < count; i++){
            AxisSample o;
            // Series-bound markers use the overload that takes the series; otherwise the marker
            // knows only its pair.
            if (isPertAxis){
                o = AxisSample.Create(Frame(), this, cs, markerPair);
            } else{
                o = AxisSample.Create(Frame(), this, markerPair);
            }
            // Hover and click are routed back through findMarkerParent to update the owning pair's
            // hover and selection state.
            o.SetHoverHandler(new AxisSample.MarkerCallback(OnMarkerHover));
            o.SetClickHandler(new AxisSample.MarkerCallback(OnMarkerClick));
            markerPair.AddMarker(o);
            o.SetGroup(this);
        }
    }
    private void Addmarker(AxisSample marker){
        // While active, the marker goes on the surface at once; otherwise it waits for Activate.
        if (active){
            Canvas().AddEditor(marker);
            return;
        }
        pendingMarkers.Add(marker);
    }
    private void LoadMouseInfoLabel(){
        // AttachWatcher adds this watcher to the surface, and this is the only place it is
        // assigned, so this must run first.
        watcher = new ChangeWatcher(Layout(), Canvas(), this);
    }
    private void Initializecontrols(MarkerGroup rhs, IGraphHost parametersFrame){
        // Each copied pair's markers get their axes and host set, then go on the surface straight
        // away, whether or not the group is active.
        primaryPair = new MarkerPair(rhs.primaryPair, this);
        primaryPair.Line1().InitializeAxes();
        primaryPair.Line2().InitializeAxes();
        primaryPair.Line1().SetHost(parametersFrame);
        primaryPair.Line2().SetHost(parametersFrame);
        Canvas().AddEditor(primaryPair.Line1());
        Canvas().AddEditor(primaryPair.Line2());
        foreach (KeyValuePair<Series, MarkerPair> markerPair in rhs.axisPairs){
            MarkerPair copy = new MarkerPair(markerPair.Value, this);
            copy.Line1().InitializeAxes();
            copy.Line2().InitializeAxes();
            copy.Line1().SetHost(parametersFrame);
            copy.Line2().SetHost(parametersFrame);
            Canvas().AddEditor(copy.Line1());
            Canvas().AddEditor(copy.Line2());
            axisPairs[markerPair.Key] = copy;
        }
    }
    private void OnMarkerHover(AxisSample drawingObject){
        MarkerPair item = findMarkerParent(drawingObject);
        item.SetHovered(drawingObject);
    }
    private void OnMarkerClick(AxisSample drawingObject){
        MarkerPair item = findMarkerParent(drawingObject);
        item.SetSelected(drawingObject);
    }
    private MarkerPair findMarkerParent(AxisSample drawingObject){
        MarkerPair owner = null;
        // The primary pair is checked first. Among series pairs the last one containing the marker
        // wins, and null is returned when none does.
        if (primaryPair.Contains(drawingObject)){
            owner = primaryPair;
        } else{
            foreach (MarkerPair item in axisPairs.Values){
                if (item.Contains(drawingObject)){
                    owner = item;
                }
            }
        }
        return owner;
    }
    /// <summary>
    /// Determines whether the markers need to be reloaded, 
    /// by doing a diff between the current list of channels 
    /// with the last list of active channels.
    /// </summary>
    /// <returns><code>true</code> if markers were reloaded, otherwise <code>false</code>.</returns>
    private bool ReloadAxisMarkers(){
        bool hasReloadedMarkers = false;
        IDictionary<Series, MarkerPair> updatedPairs = new Dictionary<Series, MarkerPair>();
        MarkerPair currentRangeFrame;
        foreach (Series axisData in axisList){

            // The check is on the view, not the series. For a time-axis view every series is
            // skipped, and all existing series pairs fall through to removal below.
            if (graphView.IsTimeAxisInstance()){
                continue;
            }

            // Wanted pairs are taken out of axisPairs, so whatever is left after the loop belongs
            // to series that are gone. Example: pairs for A and B with series B and C create C,
            // keep B and remove A, giving B and C and a true result.
            if (!axisPairs.TryGetValue(axisData, out currentRangeFrame)){
                hasReloadedMarkers = true;
                currentRangeFrame = new MarkerPair();
                Initmarkerpairs(currentRangeFrame, true, 2, axisData);
                Addmarker(currentRangeFrame.Line1());
                Addmarker(currentRangeFrame.Line2());
            } else{
                axisPairs.Remove(axisData);
            }
           
            updatedPairs[axisData] = currentRangeFrame;

        }

        // Leftover pairs have their markers removed from the surface or the pending list before
        // being disposed.
        foreach (MarkerPair range in axisPairs.Values){
            hasReloadedMarkers = true;
            RemoveMarker(range.Line1());
            RemoveMarker(range.Line2());
            range.Dispose();
        }
        axisPairs = updatedPairs;
        RefreshMarkers();
        // Listeners are notified even when nothing was reloaded.
        RaiseChanged();
        return hasReloadedMarkers;
    }

    private void RemoveMarker(AxisSample drawingObject){
        // Mirrors Addmarker: active markers are on the surface, inactive ones only in
        // pendingMarkers.
        if (active){
            Canvas().RemoveEditor(drawingObject);
        } else{
            pendingMarkers.Remove(drawingObject);
        }
    }

    public string GetToolTip(){
        // The primary pair is tried first, then series pairs in dictionary order until one
        // contains the reference marker; empty text means none did.
        string toolTip = GetPairToolTip(primaryPair);
        if (toolTip == string.Empty){
            foreach (MarkerPair rangeFrame in axisPairs.Values){
                toolTip = GetPairToolTip(rangeFrame);
                if (toolTip != string.Empty){
                    break;
                }
            }
        }
        return toolTip;
    }

	public ILocationProvider Location{
		get{
            return referenceMarker.GetToolTipLocation();
		}
	}

    private string GetPairToolTip(MarkerPair markerPair){
        string toolTip = string.Empty;
        if (markerPair.Contains(referenceMarker)){
            // Produces the marker's name, then " : ", then its value, formatted with the current
            // thread's culture.
            toolTip = string.Format(Thread.CurrentThread.CurrentCulture, "{0} : {1}", markerPair.GetMarkerName(referenceMarker), FormatData());
        }
        return toolTip;
    }

	private string FormatData(){
		string v1;
		// Without a value, the text comes from Resources.kd instead.
		if (referenceMarker.IsFloatValueSet()){
            v1 = referenceMarker.FormatBestPrecision();
		} else {
			v1 = Resources.kd;
		}

		return v1;
	}

    internal void SetReferenceMarker(AxisSample lineF)
    {
        referenceMarker = lineF;
    }

    /// <summary>
    /// Lazy sequence keyed by series name rather than by the series object; axisPairs is walked
    /// when enumerated, not when this is called.
    /// </summary>
    public IEnumerable<KeyValuePair<string, MarkerPair>> GetPairs(){
        foreach (KeyValuePair<Series, MarkerPair> item in axisPairs){
            yield return new KeyValuePair<string, MarkerPair>(item.Key.Name(), item.Value);
        }
    }

    public MarkerPair GetPairByAxis(Series axisData){

        MarkerPair res;
        // A series with no pair gives null, not an exception.
        if (axisPairs.TryGetValue(axisData, out res)){
            return res;
        }
        return null;
    }

    public MarkerPair PrimaryPair{
        get{
            return primaryPair;
        }
    }

    public string GetDeltaLabel(){
        
		// Both primary markers need values, and equal values give no delta.
		bool flag = primaryPair.Line1().IsFloatValueSet() && primaryPair.Line2().IsFloatValueSet();
        double d1 = primaryPair.Line1().Data();
		double d2 = primaryPair.Line2().Data();

        if (!flag || d1 == d2){
			return "--.--";
        }

        // The pair's time difference is multiplied by 60; for example 0.5 becomes 30, which lies
        // in the accepted range and is formatted.
        float dif = primaryPair.GetTimeDifference() * 60;
        
        const float minDelta = 0.1f;
        const float maxDelta = 99999f;
		// Values below 0.1, including negative ones, or above 99999 give the placeholder text.
		if (dif >= minDelta && dif <= maxDelta) {

			AxisFactoriser factoriser = new LinearAxisFactoriser();
			AxisFormatter formatter = new AxisFormatter(factoriser, 5, new HashPatternFormatter());

            // The number is followed by a space and the unit text from Resources.sj.
            return formatter.FormatWithStrategy(dif, 1, 5) + " " + Resources.sj;
        }

        return "--.--";
    }

    public bool IsActive(){
        return primaryPair.Line1().IsFloatValueSet() || primaryPair.Line2().IsFloatValueSet();
    }

	public bool SetActiveMarkers(IMarkerPairTarget exportTable){
		bool f = false;

        foreach (KeyValuePair<Series, MarkerPair> rangeEntry in axisPairs){
            // |= evaluates every callback, so each pair is offered even after one reports a
            // change. The primary pair is not offered.
            f |= exportTable.SetActiveMarkerPair(rangeEntry.Key, rangeEntry.Value);
		}
		return f;
	}

    public void Activate(){
        // Repeated calls do nothing until Deactivate runs.
        if (active){
            return;
        }

        foreach (AxisSample item in pendingMarkers){
            Canvas().AddEditor(item);
        }
        pendingMarkers.Clear();

        Canvas().AddEditor(primaryPair.Line1());
        Canvas().AddEditor(primaryPair.Line2());

        active = true;
    }

    public void Deactivate(){
        if (!active){
            return;
        }

        foreach (KeyValuePair<Series, MarkerPair> markerPair in axisPairs){
            Canvas().RemoveEditor(markerPair.Value.Line1());
            Canvas().RemoveEditor(markerPair.Value.Line2());

            // Series markers go back to pending so the next Activate restores them. Primary
            // markers are not queued, because Activate adds them itself.
            pendingMarkers.Add(markerPair.Value.Line1());
            pendingMarkers.Add(markerPair.Value.Line2());
        }

        Canvas().RemoveEditor(primaryPair.Line1());
        Canvas().RemoveEditor(primaryPair.Line2());

        active = false;
    }

    public void AttachWatcher(){
        // The watcher is added at most once per group.
        if (watcherAttached){
            return;
        }
        Canvas().AddEditor(watcher);
        watcherAttached = true;
    }

    public void ResetPairs(){
        // Resets the positions of both primary markers and every series marker.
        primaryPair.Line1().ResetPosition();
        primaryPair.Line2().ResetPosition();

        foreach (MarkerPair pair in axisPairs.Values){
            pair.Line1().ResetPosition();
            pair.Line2().ResetPosition();
        }
    }
}
