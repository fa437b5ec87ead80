/*
 * Holds a named mask as an editable list of polygons, together with an x range, a sample count and
 * x/y units, and keeps a modified flag and change notifications in step with edits. Polygons come
 * from sample arrays or grids, from an XML data node, or from one of three file parsers tried in
 * turn. Sample arrays and grids are built into a SpanSet2, which ApplySpans traces back into
 * polylines. Changes to the list itself reach OnPolygonsChanged, and point edits reach
 * OnPolylineChanged; both set modified, recompute the x range and invoke the change listeners. Any
 * code that swaps the polygon list has to move these handlers to the new list and its items.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using Velbebex.Common;

/// <summary>
/// A mask that is composed by A set of polygons. 
/// </summary>
public class Mask
{
    /// <summary>
    /// Multicast listener list, invoked with no arguments after list, vertex, size or span-based
    /// changes.
    /// </summary>
    private ChangeHandler changed;

    /// <summary>
    /// Polygons in order; FindPolygonAt tests index 0 first, and AddRectangle inserts there.
    /// </summary>
    private BindingList<Polyline> polygons;
    /// <summary>
    /// Number of columns used when building a SpanSet2. It is 2000 for named masks and is taken
    /// from the grid width in SetFromBytes.
    /// </summary>
    private uint maskSize;
    /// <summary>
    /// X extent of the mask, either recomputed from polygon MinX/MaxX or set directly from a
    /// caller's xRange.
    /// </summary>
    private Range<double> rangeX;
    private EngineeringUnit unitX;
    private EngineeringUnit unitY;
    private string maskName;
    /// <summary>
    /// Set by any edit or range change; only ClearModified and the copy constructor reset it to
    /// false.
    /// </summary>
    private bool modified;

    /// <summary>
    /// Synchronized locks on this instance, so concurrent subscribe and unsubscribe calls through
    /// these two methods do not lose handlers.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddChangeListener(ChangeHandler handler)
    {
        changed += handler;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveChangeListener(ChangeHandler handler)
    {
        changed -= handler;
    }

    public string Name
    {
        get
        {
            return maskName;
        }
    }

    public void SetName(string value)
    {
        maskName = value;
    }

    /// <summary>
    /// Creates an empty mask; the private constructor first sets up the polygon list and its
    /// ListChanged hook.
    /// </summary>
    public Mask(string name, EngineeringUnit xUnit, EngineeringUnit yUnit)
        : this()
    {
        maskSize = 2000; // default
        maskName = name;

        unitX = xUnit;
        unitY = yUnit;
    }

    /// <summary>
    /// Shared setup: an empty BindingList wired to OnPolygonsChanged. DeserializeFrom later
    /// replaces this list with its own.
    /// </summary>
    private Mask()
    {
        polygons = new BindingList<Polyline>(new List<Polyline>());
        polygons.ListChanged += OnPolygonsChanged;
        if (changed != null) changed();
    }

    /// <summary>
    /// Copies the mask using the source's sample count.
    /// </summary>
    public Mask(Mask copy)
        : this(copy, copy.maskSize)
    {
    }

    /// <summary>
    /// Builds a new Polyline from each source polygon's points and subscribes this mask to each
    /// one; units, range and name are taken from the source.
    /// </summary>
    public Mask(Mask copy, uint maskSize)
    {
        polygons = new BindingList<Polyline>(new List<Polyline>());
        foreach (var i in copy.polygons)
        {
            var polygon = new Polyline(i.Points);
            polygons.Add(polygon);
            polygon.AddChangedHandler(OnPolylineChanged);
        }
        this.maskSize = maskSize;
        unitX = copy.unitX;
        unitY = copy.unitY;
        rangeX = copy.rangeX;
        maskName = copy.maskName;
        modified = false;
        // Hooked only after the copy loop and after modified is cleared, so the copied polygons
        // neither mark the copy modified nor get a second OnPolylineChanged subscription.
        polygons.ListChanged += OnPolygonsChanged;
    }

    /// <summary>
    /// Reacts only to removals and additions; other ListChanged kinds, such as item changes or
    /// resets, are ignored. An added polygon is subscribed here, so callers that add through
    /// Polygons, as MaskFileReader does, get vertex-change tracking automatically.
    /// </summary>
    private void OnPolygonsChanged(object sender, ListChangedEventArgs e)
    {
        if (e.ListChangedType == ListChangedType.ItemDeleted)
        {
            modified = true;

            if (changed != null) changed();

            // The range is recomputed after listeners run, so a listener that reads XRange during
            // the call still sees the old extent.
            UpdateRange();
        }
        else if (e.ListChangedType == ListChangedType.ItemAdded)
        {
            modified = true;


            // Subscribes the newly added polygon so its point edits reach OnPolylineChanged.
            polygons[e.NewIndex].AddChangedHandler(OnPolylineChanged);
            if (changed != null) changed();

            UpdateRange();
        }
    }

    public int PolygonCount
    {
        get
        {
            return polygons.Count;
        }
    }

    /// <summary>
    /// Writes nothing at all when there are no polygons; DeserializeFrom treats a zero masksize or
    /// a missing polygons collection as no mask.
    /// </summary>
    public void SerializeTo(IDataNode element)
    {
        if (polygons == null || polygons.Count == 0)
            return;
        var polyElementSet = element.CreateCollection("polygons");
        foreach (var i in polygons)
        {
            i.SaveTo(polyElementSet.Add("polygon"));
        }
        // These keys must match the ones DeserializeFrom reads: masksize, minx, maxx, name, unitx,
        // unity and the polygons collection.
        element.SetValue("masksize", (long)maskSize);
        element.SetValue("minx", rangeX.Min);
        element.SetValue("maxx", rangeX.Max);
        element.SetValue("name", maskName);
        unitX.SaveTo(element.CreateItem("unitx"));
        unitY.SaveTo(element.CreateItem("unity"));
    }

    /// <summary>
    /// Order-sensitive: polygons are compared pairwise by index, so the same shapes in another
    /// order are unequal. maskSize is not part of equality.
    /// </summary>
    public bool IsEqualTo(Mask other)
    {
        if (ReferenceEquals(null, other)) return false;
        if (ReferenceEquals(this, other)) return true;

        if (Equals(other.rangeX, rangeX) && Equals(other.maskName, maskName)
                             && Equals(other.unitX, unitX) && Equals(other.unitY, unitY))
        {
            if (polygons.Count != other.polygons.Count) return false;
            for (var i = 0; i < polygons.Count; i++)
            {
                if (!polygons[i].IsEqualTo(other.polygons[i])) return false;
            }
            return true;
        }
        return false;
    }

    public override bool Equals(object obj)
    {
        if (ReferenceEquals(null, obj)) return false;
        if (ReferenceEquals(this, obj)) return true;
        // Requires the exact type Mask, so an instance of a subclass never equals a Mask.
        if (obj.GetType() != typeof(Mask)) return false;
        return IsEqualTo((Mask)obj);
    }

    /// <summary>
    /// Hashes the polygon count rather than polygon contents. This still agrees with IsEqualTo,
    /// because equal masks have equal counts, but the value changes whenever polygons are added or
    /// removed.
    /// </summary>
    public override int GetHashCode()
    {
        unchecked
        {
            int hash = (polygons != null ? polygons.Count : 0);
            hash = (hash * 397) ^ (rangeX != null ? rangeX.GetHashCode() : 0);
            hash = (hash * 397) ^ (maskName != null ? maskName.GetHashCode() : 0);
            hash = (hash * 397) ^ (unitX != null ? unitX.GetHashCode() : 0);
            hash = (hash * 397) ^ (unitY != null ? unitY.GetHashCode() : 0);
            return hash;
        }
    }

    public static bool operator ==(Mask left, Mask right)
    {
        // object.Equals handles null on either side before calling the Equals override.
        return Equals(left, right);
    }

    public static bool operator !=(Mask left, Mask right)
    {
        return !Equals(left, right);
    }

    /// <summary>
    /// Write failures for bad paths or permissions are passed on to the caller.
    /// </summary>
    public void SaveToFile(string fileName)
    {
        // Builds a document with a single Mask root element and serializes into it through the
        // SettingsItem wrapper.
        var doc = new System.Xml.XmlDocument();
        var root = doc.CreateElement("Mask");
        doc.AppendChild(root);

        IDataNode element = new SettingsItem(doc.DocumentElement, null);
        SerializeTo(element);

        // Each catch clause rethrows with its original stack, so every exception from Save still
        // reaches the caller.
        try
        {
            doc.Save(fileName);
        }
        catch (ArgumentException)
        {
            throw;
        }
        catch (System.IO.PathTooLongException)
        {
            throw;
        }
        catch (NotSupportedException)
        {
            throw;
        }
        catch (UnauthorizedAccessException)
        {
            throw;
        }
        catch (System.Security.SecurityException)
        {
            throw;
        }
    }

    /// <summary>
    /// Loads mask from the given file path.
    /// Note that if an error occures a null value is rewturned rahter than exception.
    /// </summary>
    /// <param name="filePath">file path to load</param>
    /// <returns>loaded mask</returns>
    public static Mask LoadFromFile(string filePath)
    {
        // Tries the XML reader, then MaskFileParser, then the .mf text reader. The first non-null
        // result wins; otherwise the last parser's result is returned, null included.
        IMaskParser mf = new XmlShapeReader();
        var mask = TryParse(mf, filePath);
        if (mask != null)
        {
            return mask;
        }

        mf = new MaskFileParser();
        mask = TryParse(mf, filePath);
        if (mask != null)
        {
            return mask;
        }

        mf = new MaskFileReader();
        mask = TryParse(mf, filePath);

        return mask;

    }

    /// <summary>
    /// Turns any exception from a parser into null so LoadFromFile can fall through to the next
    /// format.
    /// </summary>
    private static Mask TryParse(IMaskParser parser, string path)
    {
        try
        {
            return parser.Parse(path);
        }
        catch (Exception)
        {

        }
        return null;
    }

    /// <summary>
    /// Reads a mask written by SerializeTo and returns null when the polygons collection is missing
    /// or masksize is 0. An absent name, range or units fall back to "Mask", 0..0, Seconds and
    /// Volts.
    /// </summary>
    public static Mask DeserializeFrom(IDataNode element)
    {
        var mask = new Mask();
        var polygonSet = element.GetCollection("polygons");
        mask.maskSize = (uint)element.GetInt("masksize", 0);
        if (polygonSet == null || mask.maskSize <= 0)
            return null;
        // Replaces the list made by the private constructor with one sized for the stored
        // polygons.
        mask.polygons = new BindingList<Polyline>(new List<Polyline>(polygonSet.Count));
        mask.polygons.ListChanged += mask.OnPolygonsChanged;
        mask.maskName = element.GetString("name", "Mask");
        foreach (IDataNode poly in polygonSet)
        {
            var polygon = new Polyline();
            polygon.LoadFrom(poly);
            mask.polygons.Add(polygon);
            polygon.AddChangedHandler(mask.OnPolylineChanged);
        }

        // The stored range is set after the polygons are added, so it overrides whatever
        // UpdateRange computed during the adds.
        var minX = element.GetDouble("minx", 0);
        var maxX = element.GetDouble("maxx", 0);
        mask.rangeX = new Range<double>(minX, maxX);
        var unitXElement = element.GetItem("unitx");
        mask.unitX = unitXElement != null ? EngineeringUnit.Load(unitXElement) : EngineeringUnit.Seconds;
        unitXElement = element.GetItem("unity");
        mask.unitY = unitXElement != null ? EngineeringUnit.Load(unitXElement) : EngineeringUnit.Volts;
        return mask;
    }

    public override string ToString()
    {
        if (!string.IsNullOrEmpty(maskName))
            return maskName;
        return ("Mask");
    }

    /// <summary>
    /// Builds spans from paired lower and upper bound arrays at the current maskSize, then replaces
    /// the polygons through ApplySpans, with sourceRange setting the value-to-x ratio.
    /// </summary>
    public void SetFromSamples(float[] lowerBounds, float[] upperBounds, float scale, float resolution, float level, float threshold, bool shiftSpans, Range<float> valueRange, Range<double> xRange,
                  Range<double> sourceRange)
    {
        var spans = new SpanSet2(maskSize);
        spans.ExpandFromBounds(new[] { lowerBounds, upperBounds }, (int)resolution, level,valueRange);
        ApplySpans(spans, threshold, shiftSpans,valueRange, xRange, sourceRange);
    }

    public void SetFromData(float[] data, Range<double> dataRange, float resolution, float level, float threshold, bool shiftSpans, Range<float> valueRange,
                 Range<double> xRange)
    {
        var spans = new SpanSet2(maskSize);
        // Chooses a path by comparing the data length with maskSize. Equal lengths are used
        // directly, longer data is reduced to per-column min/max bands, and shorter data is
        // spline-resampled upward. For maskSize 2000, 5000 samples take the min/max path and 800
        // take the resample path.
        if (data.Length == maskSize)
        {
            spans.ExpandFromSamples(data, (int)resolution, level,valueRange);
        }
        else if (data.Length > maskSize)
        {
            spans.ExpandFromBounds(MinMaxDownsample(data,dataRange,xRange,maskSize),(int)resolution,level,valueRange);
        }
        else if( data.Length < maskSize)
        {
            spans.ExpandFromSamples(Resample(data,dataRange,maskSize),(int)resolution,level,valueRange);
        }
        ApplySpans(spans, threshold, shiftSpans, valueRange, xRange, dataRange);
    }

    /// <summary>
    /// Updates this mask from multi contour matrix.
    /// </summary>
    public void SetFromArrays(float[] lowerBounds,float[] upperBounds, float resolution, float level, float threshold, bool shiftSpans, Range<float> valueRange, 
                    Range<double> xRange,Range<double> sourceRange)
    {
        var spans = new SpanSet2(maskSize);
        spans.ApplyEnvelope(lowerBounds,upperBounds, (int)resolution, level,xRange,valueRange);
        ApplySpans(spans, threshold, shiftSpans, valueRange, xRange, sourceRange);
    }

    /// <summary>
    /// Updates this mask by the given distances.
    /// </summary>
    public void SetFromBytes(byte[,] grid, Range<double> xRange, float resolution, float level, float threshold, bool shiftSpans, Range<float> valueRange,
                 Range<double> sourceRange)
    {
        // The grid's second dimension sets the sample count, so a [256, 1000] grid gives maskSize
        // 1000, which persists for later SetFrom calls.
        maskSize = (uint)grid.GetLength(1);
        rangeX = new Range<double>(xRange.Min, xRange.Max);
        var spans = new SpanSet2(maskSize);
        spans.FillFromGrid(grid, (int)resolution, level, valueRange);
        ApplySpans(spans, threshold, shiftSpans, valueRange, xRange, sourceRange);
    }

    /// <summary>
    /// Takes the union of all polygon x extents; with no polygons the range becomes
    /// (double.MaxValue, double.MinValue). Only an actual change of range marks the mask modified.
    /// </summary>
    private void UpdateRange()
    {
        double min = double.MaxValue;
        double max = double.MinValue;
        foreach (Polyline i in polygons)
        {
            if (i.MinX < min)
            {
                min = i.MinX;
            }
            if (i.MaxX > max)
            {
                max = i.MaxX;
            }
        }
        if (rangeX == null || rangeX.Min != min || rangeX.Max != max)
        {
            rangeX = new Range<double>(min, max);
            modified = true;
        }
    }

    /// <summary>
    /// Resample the given data using linear interpolation algorithm based on the given ranges.
    /// </summary>
    /// <param name="data">given data</param>
    /// <param name="dataRange">given data interpolation range</param>
    /// <param name="points">given point count</param>
    /// <param name="dataReloadRange">load range for the given data</param>
    /// <returns>resampled data based on the given points count</returns>
    public static float[][] MinMaxDownsample(float[] data, Range<double> dataRange, Range<double> dataReloadRange, uint points)
    {
        // Two output rows, minimum then maximum, pre-filled with NaN so that columns no sample
        // maps to stay NaN.
        var result = new float[2][];
        result[0] = new float[points];
        result[1] = new float[points];
        uint i;
        for (i = 0; i < points; i++)
        {
            result[0][i] = float.NaN;
            result[1][i] = float.NaN;
        }
        // Clamps the window of source indices that fall inside dataReloadRange to the array
        // bounds.
        var indexRange = IndexRange(data.Length, dataRange, dataReloadRange);
        var zeroIndex = Math.Max(0, indexRange.Min);
        var noOfPoints = Math.Min(data.Length - 1, indexRange.Max);

        // adjustedUnits is the number of output columns per source sample step, and zeroOffset is
        // the column where dataRange.Min lands. Example: 5 samples over 0..4, reload range 0..4
        // and 2 points give adjustedUnits 0.5, offset 0, validStart 0 and validEnd 1.
        var adjustedUnits = points * (dataRange.Max - dataRange.Min)
                                    / ((dataReloadRange.Max - dataReloadRange.Min) * (data.Length - 1));
        var zeroOffset = points * (dataRange.Min - dataReloadRange.Min)
                             / (dataReloadRange.Max - dataReloadRange.Min);
        var validStart = (int)Math.Max(0, zeroIndex * adjustedUnits + zeroOffset);
        var validEnd = (int)Math.Min(points - 1, noOfPoints * adjustedUnits + zeroOffset);
        // Each output column takes the min and max of source indices floor to ceil-1. In the
        // example above, column 0 covers data[0] and data[1], and column 1 covers data[2] and
        // data[3].
        for (int i2 = 0; i2 <= validEnd - validStart; i2++)
        {
            int floor = (int)Math.Max((i2 / adjustedUnits + zeroIndex), 0);
            int ceil = (int)Math.Min(Math.Ceiling((i2 + 1) / adjustedUnits) + zeroIndex, data.Length-1);
            var min = float.PositiveInfinity;
            var max = float.NegativeInfinity;
            for (int j = floor; j < ceil; j++)
            {
                if (data[j] > max)
                    max = data[j];
                if (data[j] < min)
                    min = data[j];
            }

            // An infinity here means no sample fell in this column, so the NaN fill is kept.
            if (!float.IsInfinity(min))
                result[0][i2 + validStart] = min;
            if (!float.IsInfinity(max))
                result[1][i2 + validStart] = max;
        }

        return result;
    }
    
    /// <summary>
    /// Resample the data using the given function and sampling values
    /// </summary>
    /// <param name="data">the original data</param>
    /// <param name="dataRange">the range that is covered d by the data values</param>
    /// <param name="points">number of sampling points to resample the data with</param>
    public static float[] Resample(float[] data, Range<double> dataRange, uint points)
    {
        // Returns the input array itself when it is null or already has the requested length.
        if (data == null || points == data.LongLength)
            return data;
        var result = new float[points];
        var values = new double[data.Length];
        Array.Copy(data, values, data.Length);
        // Source samples are placed at even steps of width/(n-1) starting at dataRange.Min, so the
        // first and last samples sit on the ends of the range.
        var axis = new EquidistantNumberArray(dataRange.Min, (float)(Range<double>.Width(dataRange) / (data.Length-1)), data.Length, EngineeringUnit.Seconds);
        var positions = new double[data.Length];
        Array.Copy(axis.GetValues, positions, data.Length);
        var interpolator = new SplineInterpolator(positions, values);
        for (int i = 0; i < result.Length; i++)
        {
            // Output positions step by width/points, so the last one stops one step short of
            // dataRange.Max; for 0..4 with 4 points they are 0, 1, 2 and 3.
            result[i] = (float)interpolator.Interpolate(i * ((dataRange.Max - dataRange.Min) / result.Length) + dataRange.Min);
        }
        return result;
    }

    
    /// <summary>
    /// Interpolates an array of values one one range and gets the index of the items that corresponds
    /// to the minimum and maximum values of the target range.
    /// </summary>
    public static Range<int> IndexRange(int count, Range<double> dataRange, Range<double> targetRange)
    {
        // Example: 5 samples over 0..4 give a step of 1, and target 1..2.5 maps to start 1
        // (truncated) and end 3 (rounded up). Results can fall outside 0..count-1, and
        // MinMaxDownsample clamps them.
        var adjustedUnits = Range<double>.Width(dataRange) / (count - 1);
        var start = (int)((targetRange.Min - dataRange.Min) / adjustedUnits);
        var min = (int)Math.Ceiling((targetRange.Max - dataRange.Min) / adjustedUnits);

        return new Range<int>(start, min);
    }

    private void ApplySpans(SpanSet2 spans, float threshold, bool shiftSpans, Range<float> valueRange, Range<double> xRange, Range<double> sourceRange)
    {
        // ratio converts values to x units; a value range of 0..2 over a source width of 4 gives
        // 0.5.
        double ratio = Range<float>.Width(valueRange)/Range<double>.Width(sourceRange);
        rangeX = xRange;
        //	unsubscribe the events if we have an old mask collection
        if (polygons != null)
        {
            polygons.ListChanged -= OnPolygonsChanged;
            foreach (var i in polygons)
                i.RemoveChangedHandler(OnPolylineChanged);
        }
        // The offset by valueRange.Max is applied before polygon extraction, so the traced
        // polygons carry the shift.
        if (shiftSpans)
            spans.OffsetSpans(valueRange.Max);
        // The new list is hooked only after it is built, so this replacement bypasses
        // OnPolygonsChanged and UpdateRange, and rangeX stays equal to xRange.
        polygons = new BindingList<Polyline>(spans.ExtractPolygons(threshold, xRange, ratio));
        polygons.ListChanged += OnPolygonsChanged;
        foreach (var i in polygons)
            i.AddChangedHandler(OnPolylineChanged);
        // Sends one notification for the whole replacement.
        if (changed != null) changed();
    }

    public void OffsetPolygon(int index, PointF from, PointF to)
    {
        // The drag vector is to minus from; a drag from (1,1) to (3,2) shifts the polygon by
        // (2,1).
        var delta = new SizeF(to.X - from.X, to.Y - from.Y);
        polygons[index].Offset(delta);
    }

    /// <summary>
    /// Drops the whole polygon when fewer than three vertices remain, and returns true only in that
    /// case.
    /// </summary>
    public bool RemoveVertex(int index, int vertex)
    {
        polygons[index].RemovePoint(vertex);
        if (polygons[index].Count < 3)
        {
            RemovePolygon(index);
            return true;
        }
        return false;
    }

    public void RemovePolygon(int index)
    {
        polygons.RemoveAt(index);

        if (changed != null) changed();
    }

    public Polyline GetPolygon(int index)
    {
        return polygons[index];
    }
    /// <summary>
    /// Exposes the live list; additions and removals made through it are tracked by
    /// OnPolygonsChanged.
    /// </summary>
    public BindingList<Polyline> Polygons
    {
        get
        {
            return polygons;
        }
    }

    public bool PolygonContains(PointF p, int index)
    {
        return PolygonGeometry.ContainsPoint(p, polygons[index]);
    }

    /// <summary>
    /// Returns the first polygon in list order that contains the point, or -1. Because AddRectangle
    /// inserts at index 0, a newly added rectangle wins over overlapping polygons.
    /// </summary>
    public int FindPolygonAt(PointF point)
    {
        for (int i = 0; i < polygons.Count; i++)
        {
            if (PolygonGeometry.ContainsPoint(point, polygons[i]))
                return i;
        }

        return -1;
    }
    public int HitTestVertex(PointF point, double maxDistance, double margin, int contour)
    {
        double dist;
        // NearestVertex returns a squared distance, so maxDistance is compared in squared units,
        // meaning a radius of 5 is passed as 25. margin is used as the x scale factor.
        var indx = PolygonGeometry.NearestVertex(point, polygons[contour], out dist, margin);
        if (dist < maxDistance)
            return indx;
        else return -1;
    }

    public PointF? HitTestEdge(PointF point, int contour, double margin, double ppum, out int vertexPosition)
    {
        double distanceOnSegment;
        // ppum is the x scale factor, and margin is compared against a squared distance. On a
        // miss, vertexPosition is forced to -1.
        var found = PolygonGeometry.NearestEdgePoint(point, polygons[contour], out vertexPosition, ppum, out distanceOnSegment);
        if (found.HasValue && distanceOnSegment < margin)
            return found;
        vertexPosition = -1;
        return null;
    }

    public PointF GetVertex(int index,int vertex)
    {
        return polygons[index][vertex];
    }

    public void SetVertex(int index, int vertex, PointF point)
    {
        // Goes through Polyline.InsertPoint, whereas ReplaceVertex uses SetPoint.
        polygons[index].InsertPoint(vertex, point);
    }

    public void MoveVertex(int index, int vertex, PointF from, PointF to)
    {
        var delta = new SizeF(to.X - from.X, to.Y - from.Y);
        polygons[index].OffsetPoint(vertex, delta);
    }

    public void ReplaceVertex(int index, int vertex, PointF point)
    {
        polygons[index].SetPoint(vertex, point);
    }

    /// <summary>
    /// Shared handler for point-level edits on any polygon; unlike the list handler, it recomputes
    /// the range before notifying listeners.
    /// </summary>
    private void OnPolylineChanged(Polyline polyline)
    {
        modified = true;
        UpdateRange();
        if (changed != null) changed();
    }

    /// <summary>
    /// Creates a squared contour.
    /// </summary>
    /// <param name="above">The above.</param>
    /// <param name="below">The below.</param>
    public void AddRectangle(Range<double> above, Range<double> below)
    {
        // Insets 25% of each range width from both sides, leaving the middle half. Above 0..8 and
        // below 0..4 give corners (2,1), (2,3), (6,3) and (6,1).
        var xMargin = Range<double>.Width(above) * .25;
        var yMargin = Range<double>.Width(below) * .25;

        PointF[] corners =
            { new PointF((float) (above.Min + xMargin), (float) (below.Min + yMargin)), 
                            new PointF((float)(above.Min + xMargin),(float)(below.Max - yMargin)),
                            new PointF((float)(above.Max - xMargin),(float)(below.Max-yMargin)),
                            new PointF((float)(above.Max - xMargin),(float)(below.Min + yMargin)) };
        var rectangle = new Polyline(corners);
        rectangle.AddChangedHandler(OnPolylineChanged);
        modified = true;
        // Inserted at index 0, so it becomes the first polygon hit-tested, and the ListChanged
        // handler runs for it.
        polygons.Insert(0, rectangle);

        if (changed != null) changed();
    }


    public uint MaskSize
    {
        get
        {
            return maskSize;
        }
    }

    public void SetMaskSize(uint value)
    {
        // Listeners are notified only when the size actually changes.
        if (maskSize == value)
            return;
        maskSize = value;
        if (changed != null) changed();
    }
    public bool IsModified
    {
        get
        {
            return modified;
        }
    }
    public EngineeringUnit XUnit
    {
        get
        {
            return unitX;
        }
    }

    public EngineeringUnit YUnit
    {
        get
        {
            return unitY;
        }
    }

    public Range<double> XRange
    {
        get
        {
            return rangeX;
        }
    }

    public void ClearModified()
    {
        modified = false;
    }

    /// <summary>
    /// Instantiate a multicontour matrix based on the data we have and 
    /// apply that on a given mask
    /// </summary>
    public SpanSet2 ToGrid(Range<double> range)
    {
        var grid = new SpanSet2(maskSize);
        polygons.RaiseListChangedEvents = false;
        // Iterates over a copy, so the loop works on a fixed list of polygons.
        var snapshot = new List<Polyline>(polygons);
        polygons.RaiseListChangedEvents = true;
        foreach(var i in snapshot)
        {
            // Each polygon is rasterized into its own SpanSet2 at maskSize over the given range,
            // then merged into one grid with UnionWith.
            grid.UnionWith(new SpanSet2(maskSize, i, range));
        }
        return grid;
    }
}
