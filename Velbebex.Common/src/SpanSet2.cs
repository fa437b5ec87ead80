using System;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Describes a series of spans (lines) in the XY plane.
/// </summary>
public class SpanSet2 {
    /// <summary>
    /// spanCount is fixed at construction and always equals spanArray.Length; every per-column loop
    /// and clamp relies on that.
    /// </summary>
    private readonly uint spanCount;
    private readonly SpanSet[] spanArray;

    /// <summary>
    /// Initializes an instance of the <see cref="SpanSet2"/> class.
    /// </summary>
    /// <param name="spanCount">The number of spans.</param>
    public SpanSet2(uint spanCount) {
        this.spanCount = spanCount;
        // Columns start as null, meaning no span data yet; each reader and merge treats null
        // differently from an empty SpanSet.
        this.spanArray = new SpanSet[spanCount];
    }

    /// <summary>
    /// Initializes an instance of the <see cref="SpanSet2"/> class.
    /// </summary>
    /// <param name="spanCount">The number of spans.</param>
    /// <param name="polygon">The polygon to convert to spans.</param>
    /// <param name="xRange">The range of x values.</param>
    public SpanSet2(uint spanCount, Polyline polygon, Range<double> xRange)
        : this(spanCount) {
        this.SetFromPolygon(polygon, xRange);
    }

    /// <summary>
    /// Initializes an instance of the <see cref="SpanSet2"/> class.
    /// </summary>
    /// <remarks>
    /// This performs a deep copy of the spans.
    /// </remarks>
    /// <param name="spans">The spans to copy.</param>
    public SpanSet2(SpanSet2 spans) {
        this.spanCount = spans.spanCount;
        this.spanArray = new SpanSet[this.spanCount];
        // Null columns stay null in the copy, so the copy keeps the same "no data" columns as the
        // source.
        for (int i = 0; i < this.spanArray.Length; i++) {
            if (spans.spanArray[i] != null) {
                this.spanArray[i] = new SpanSet(spans.spanArray[i]);
            }
        }
    }

    /// <summary>
    /// Gets the spans enumerator.
    /// </summary>
    /// <value>The spans enumerator.</value>
    public IEnumerable<SpanSet> Spans {
        get {
            // The live array is handed out, not a copy, so callers see null columns and can change
            // the SpanSet objects inside it.
            return this.spanArray;
        }
    }

    /// <summary>
    /// Gets the span count.
    /// </summary>
    /// <value>The span count.</value>
    public int Count {
        get {
            return this.spanArray.Length;
        }
    }

    #region Create From A Function

    /// <summary>
    /// Sets the spans to the result of the given isolines.
    /// </summary>
    /// <param name="values">The function result values.</param>
    /// <param name="interpolationRange">Give some inteporlation range for the error bars.</param>
    /// <param name="error">The error amount.</param>
    /// <param name="xRange">The X range.</param>
    public void ExpandFromSamples(float[] values, int interpolationRange, float error, Range<float> xRange) {
        // Create the collection of top and bottom values.
        float[] bottoms = new float[this.spanCount], tops = new float[this.spanCount];
        // Each bottom starts at the top of the range and each top at the bottom, so the first
        // Min/Max taken below always replaces them.
        for (int i = 0; i < this.spanCount; i++) {
            bottoms[i] = xRange.Max;
            tops[i] = xRange.Min;
        }

        // For each span, find the bottom and top edges.
        float last2_bottom, last2_top;
        // The two previous edges start at the float extremes so that they lose every Min/Max until
        // real samples have been seen.
        float last_bottom = last2_bottom = float.MaxValue, last_top = last2_top = float.MinValue;
        for (int s = 0; s < this.spanCount; s++) {
            // Get the real x value for this span.
            float x = SpanSet2.Interpolate(values, s / (float)this.spanCount);

            // A NaN sample breaks the curve, so the history is reset and the error band does not
            // bridge the gap.
            if (float.IsNaN(x)) {
                last_bottom = last2_bottom = float.MaxValue;
                last_top = last2_top = float.MinValue;
                continue;
            }

            // Calculate the bounding box across surrounding spans.
            int left = Math.Max(s - interpolationRange - 1, 0);
            // The window runs from s - range - 1 up to s + range, because the loop below
            // excludes right; with range 0 it still covers the current column.
            int right = (int) Math.Min(s + interpolationRange + 1, this.spanCount);

            // Get the error bounds for this span.
            float current_bottom = s < this.spanCount ? x - error : xRange.Max;
            // Taking the extreme over the current sample and the two before it widens the band
            // across steep steps between columns.
            float bottom = Math.Min(last_bottom, current_bottom);
            if (last2_bottom < bottom) {
                bottom = last2_bottom;
            }

            float current_top = s < this.spanCount ? x + error : xRange.Min;
            float top = Math.Max(last_top, current_top);
            if (last2_top > top) {
                top = last2_top;
            }

            // Ensure the error covers the surrounding spans.
            for (int i = left; i < right; i++) {
                if (bottoms[i] > bottom) {
                    bottoms[i] = bottom;
                }
                if (tops[i] < top) {
                    tops[i] = top;
                }
            }

            // Move accross x.
            last2_bottom = last_bottom;
            last_bottom = current_bottom;
            last2_top = last_top;
            last_top = current_top;
        }

        // Set the spans.
        this.SetFromIsolines(bottoms, tops, xRange);
    }

    /// <summary>
    /// Sets the spans to the result of the given isolines.
    /// </summary>
    /// <param name="tops">The top isolines to use.</param>
    /// <param name="bottoms">The bottom isolines to use.</param>
    /// <param name="xRange">The x range.</param>
    private void SetFromIsolines(float[] bottoms, float[] tops, Range<float> xRange) {
        // A column that has no span yet gets the area outside [bottom, top]; a column that already
        // has spans has that band removed instead.
        for (int s = 0; s < this.spanCount; s++) {
            float bottom = bottoms[s];
            float top = tops[s];
            if (this.spanArray[s] == null) {
                this.spanArray[s] = new SpanSet();
                // Nothing is added when the band reaches the range edge. For example, with bottom
                // at or below xRange.Min no lower span is created.
                if (bottom > xRange.Min) {
                    this.spanArray[s].AddSpan(xRange.Min, bottom);
                }
                if (top < xRange.Max) {
                    this.spanArray[s].AddSpan(top, xRange.Max);
                }
            } else {
                this.spanArray[s].Subtract(bottom, top);
            }
        }
    }

    /// <summary>
    /// Sets the spans to the result of the given isolines.
    /// </summary>
    /// <param name="values">The function result values.</param>
    /// <param name="interpolationRange">Give some inteporlation range for the error bars.</param>
    /// <param name="error">The error amount.</param>
    /// <param name="xRange">The X range.</param>
    public void ExpandFromBounds(float[][] values, int interpolationRange, float error, Range<float> xRange) {
        // Create the collection of top and bottom values.
        float[] bottoms = new float[this.spanCount], tops = new float[this.spanCount];
        for (int i = 0; i < this.spanCount; i++) {
            bottoms[i] = xRange.Max;
            tops[i] = xRange.Min;
        }

        // For each span, find the bottom and top edges.
        float last2_bottom, last2_top;
        // values[0] holds the lower curve and values[1] the upper one; both must be non-empty, and
        // both are seeded from column 0, which the loop then skips.
        float last_bottom = last2_bottom = SpanSet2.Interpolate(values[0], 0) - error, last_top = last2_top = SpanSet2.Interpolate(values[1], 0) + error;
        for (int s = 1; s < this.spanCount; s++) {
            // Calculate the bounding box across surrounding spans.
            int left = Math.Max(s - interpolationRange - 1, 0);
            // Unlike ExpandFromSamples, right is inclusive here and capped at the last column, and
            // the sample position is divided by spanCount - 1 so the final column reaches the last
            // value.
            int right = (int) Math.Min(s + interpolationRange - 1, this.spanCount - 1);

            // Get the real x values for this span.
            float x_bottom = s < this.spanCount ? SpanSet2.Interpolate(values[0], s / (float)(this.spanCount - 1)) - error : xRange.Max,
                x_top = s < this.spanCount ? SpanSet2.Interpolate(values[1], s / (float)(this.spanCount - 1)) + error : xRange.Min;

            // Get the error bounds for this span.
            float bottom = Math.Min(last2_bottom, Math.Min(last_bottom, x_bottom));
            float top = Math.Max(last2_top, Math.Max(last_top, x_top));

            // Ensure the error covers the spans in the neighbouring spans.
            for (int i = left; i <= right; i++) {
                if (bottoms[i] > bottom) {
                    bottoms[i] = bottom;
                }
                if (tops[i] < top) {
                    tops[i] = top;
                }
            }

            // Move across x.
            last2_bottom = last_bottom;
            last_bottom = x_bottom;
            last2_top = last_top;
            last_top = x_top;
        }

        // Set the spans.
        this.SetFromIsolines(bottoms, tops, xRange);
    }

    /// <summary>
    /// Sets the spans to the result of the given isolines.
    /// </summary>
    /// <param name="values">The function result values.</param>
    /// <param name="interpolationRange">Give some inteporlation range for the error bars.</param>
    /// <param name="error">The error amount.</param>
    /// <param name="xRange">The X range.</param>
    public void FillFromGrid(byte[,] values, int interpolationRange, float error, Range<float> xRange) {
        // Set up the spans.
        int yLimit = values.GetLength(1), xLimit = values.GetLength(0);
        int s;
        for (s = 0; s < this.spanCount; s++) {
            // Every column starts as fully open across xRange, so any earlier contents are
            // replaced.
            this.spanArray[s] = new SpanSet(new float[] {xRange.Min, xRange.Max});
        }

        // Iterate through the values
        float height = Range<float>.Width(xRange);
        // heightDivisor is the height of one grid row; dimension 0 holds the rows and is read in
        // reverse, so row 0 of the flipped grid sits at xRange.Min.
        double heightDivisor = height / xLimit;
        // The outer index walks dimension 1 of the grid, which is treated as the span index; the
        // grid must not have more columns than spanCount.
        for (int x = 0; x < yLimit; x++) {
            // Go through every value.
            for (int y = 0; y < xLimit; y++) {
                // Access the values in the reverse direction.
                if (values[xLimit - 1 - y, x] != 0) {
                    // Get the bounding box.
                    int left = Math.Max(0, x - interpolationRange);
                    int right = (int) Math.Min(x + interpolationRange, this.spanCount - 1);

                    // Set the minimum and maximum.
                    float min = Math.Min((float) (y * heightDivisor + xRange.Min - error), xRange.Max);
                    float max = Math.Max((float) ((y + 1) * heightDivisor + xRange.Min + error), xRange.Min);

                    // Modify the span.
                    for (int i = left; i <= right; i++) {
                        this.spanArray[i].Subtract(min, max);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Converts the values of the specified isolines
    /// to spans.
    /// </summary>
    /// <param name="firstAbscissa">The first abscissa.</param>
    /// <param name="secondAbscissa">The second abscissa.</param>
    /// <param name="interpolationRange">The interpolation range.</param>
    /// <param name="error">The error amount.</param>
    /// <param name="domain">The X domain of the spans.</param>
    /// <param name="xRange">The Y range of the spans.</param>
    public void ApplyEnvelope(float[] firstAbscissa, float[] secondAbscissa, int interpolationRange, float error, Range<double> domain, Range<float> xRange) {
        // Create an accumulative error array.
        SpanSet[] actualError = new SpanSet[this.spanCount];
        int i;
        for (i = 0; i < this.spanCount; i++) {
            actualError[i] = new SpanSet(new float[] {xRange.Min, xRange.Max});
        }

        // Get the zoom of the error array on the span array.
        double zoom = this.spanCount / Range<float>.Width(domain);

        // Get the first value.
        int lastSpan = (int) ((firstAbscissa[0] - domain.Min) * zoom);
        if (lastSpan < 0) {
            lastSpan = 0;
        }

        if (lastSpan >= this.spanCount) {
            lastSpan = (int) this.spanCount - 1;
        }

        // Set the values.
        float lastX = firstAbscissa[0], lastY = secondAbscissa[0];

        // Iterate through the isolines.
        for (int z = 1; z < firstAbscissa.Length; z++) {
            // Get the next point.
            int span = (int) ((firstAbscissa[z] - domain.Min) * zoom);
            if (span < 0) {
                span = 0;
            }

            if (span >= this.spanCount) {
                span = (int) this.spanCount - 1;
            }

            // Interpolate the points.
            float x = firstAbscissa[z], y = secondAbscissa[z];

            // Find the span dimensions.
            double xDiff = x - lastX;
            double yDiff = y - lastY;

            // Ensure it is not a horizontal or vertical line.
            if (lastSpan != span && xDiff != 0) {
                // Go through each span.
                double lastBottom = lastSpan < span ? lastY : y;
                int min = Math.Min(lastSpan, span);
                int max = Math.Max(lastSpan, span);
                double gradient = yDiff / xDiff;

                double xMin = Math.Min(lastX, x);
                double xMax = Math.Max(lastX, x);

                for (int s = min; s <= max; s++) {
                    // Get the next bottom.
                    double nextX = s / zoom + domain.Min;

                    if (nextX > xMax) {
                        nextX = xMax;
                    }

                    if (nextX < xMin) {
                        nextX = xMin;
                    }

                    double nextBottom = (nextX - lastX) * gradient + lastY;
                    float bottom = (float) (Math.Min(lastBottom, nextBottom) - error);
                    float top = (float) (Math.Max(lastBottom, nextBottom) + error);

                    // Find the minimum and maximum spans.
                    int left = Math.Max(s - interpolationRange, 0);
                    int right = (int) Math.Min(s + interpolationRange, this.spanCount - 1);

                    SpanSet2.SetErrorRange(actualError, left, right, bottom, top);

                    lastBottom = nextBottom;
                }
            }
            else {
                // Set it along the span.
                float bottom = Math.Min(lastY, y) - error;
                float top = Math.Max(lastY, y) + error;

                // Set it to the min and max.
                int left = Math.Max(lastSpan - interpolationRange, 0);
                int right = (int) Math.Min(lastSpan + interpolationRange, this.spanCount - 1);

                SpanSet2.SetErrorRange(actualError, left, right, bottom, top);
            }

            // Move isoline - ugh.
            lastSpan = span;
            lastX = x;
            lastY = y;
        }

        // Now have calculated where the error is.  Move the spans by this error.
        for (int bottom = 0; bottom < this.spanCount; bottom++) {
            if (this.spanArray[bottom] == null) {
                this.spanArray[bottom] = actualError[bottom];
            }
            else {
                this.spanArray[bottom].UnionWith(actualError[bottom]);
            }
        }
    }

    /// <summary>
    /// Sets the given range of error to the values provided.
    /// </summary>
    /// <param name="errors">The error range to set.</param>
    /// <param name="lowIndex">Low index for the error range.</param>
    /// <param name="highIndex">High index for the error range.</param>
    /// <param name="bottom">The bottom edge position.</param>
    /// <param name="top">The top edge position.</param>
    private static void SetErrorRange(SpanSet[] errors, int lowIndex, int highIndex, float bottom, float top) {
        for (int i = lowIndex; i <= highIndex; i++) {
            errors[i].Subtract(bottom, top);
        }
    }
    #endregion

    /// <summary>
    /// Merges the specified spans into these spans.
    /// </summary>
    /// <param name="spans">The spans to merge with.</param>
    public void UnionWith(SpanSet2 spans) {
        // spans must hold at least spanCount columns; null columns in spans are left untouched
        // here.
        for (int i = 0; i < this.spanCount; i++) {
            if (spans.spanArray[i] != null) {
                if (this.spanArray[i] == null) {
                    this.spanArray[i] = new SpanSet(spans.spanArray[i]);
                }
                else {
                    this.spanArray[i].UnionWith(spans.spanArray[i]);
                }
            }
        }
    }

    /// <summary>
    /// Determines whether the given point is in the spans.
    /// </summary>
    /// <param name="x">The x position.</param>
    /// <param name="y">The Y position.</param>
    /// <returns>
    /// 	<c>true</c> if the specified point is in; otherwise, <c>false</c>.
    /// </returns>
    public bool ContainsAt(float x, float y) {
        // x is already a column index, not a domain value; truncating toward zero means -0.5 maps
        // to 0 and is still accepted.
        int xSpanIndex = (int) x;
        if (xSpanIndex < 0 || xSpanIndex >= this.spanCount) {
            return false;
        }

        SpanSet span = this.spanArray[xSpanIndex];
        if (span == null) {
            return false;
        }

        return span.Contains(y);
    }

    /// <summary>
    /// Determines whether the specified point is in the spans.
    /// </summary>
    /// <param name="location">The location.</param>
    /// <returns>
    /// 	<c>true</c> if the specified location is in; otherwise, <c>false</c>.
    /// </returns>
    public bool ContainsPoint(PointF location) {
        return this.ContainsAt(location.X, location.Y);
    }

    #region Create From Polygon
    /// <summary>
    /// Sets the spans to be a representation of the polygon provided.
    /// </summary>
    /// <param name="polygon">The polygon to create from.</param>
    /// <param name="xRange">X range of the polygon.</param>
    private void SetFromPolygon(Polyline polygon, Range<double> xRange) {
        // Create the new bottom and top arrays.
        List<float>[] bottoms = new List<float>[this.spanCount];
        int i;
        for (i = 0; i < this.spanCount; i++) {
            bottoms[i] = new List<float>();
        }

        SpanSet[] tops = new SpanSet[this.spanCount];

        // Figure out the scale change from the polygon x range to the span range.
        double scale = Range<float>.Width(xRange) / this.spanCount;

        // Normalize the two last points, which come before the first vertex.
        PointF prev2Vertex = SpanSet2.Normalize(polygon[polygon.Count - 2], xRange.Min, scale);
        PointF prevVertex = SpanSet2.Normalize(polygon[polygon.Count - 1], xRange.Min, scale);

        // Go through the polygon.
        List<PointF> vertices = new List<PointF>(polygon);
        foreach (PointF vertex in vertices) {
            // Normalize the current vertex.
            PointF currentVertex = SpanSet2.Normalize(vertex, xRange.Min, scale);

            // Find the start and end span.
            int start = (int) Math.Floor(prevVertex.X);
            int end = (int) Math.Floor(currentVertex.X);

            // Find the vector in the X direction.
            float xDiff = currentVertex.X - prevVertex.X;
            float yDiff = currentVertex.Y - prevVertex.Y;

            // Determine if this line can actually be counted
            // for bottoms.
            int max = Math.Max(start, end);
            int min = Math.Min(start, end);
            // An edge that lies wholly to the left of column 0 or to the right of the last column
            // adds no crossings.
            if (max < 0 || min >= this.spanCount) {
                // Either the start or end is out of bounds.
                prev2Vertex = prevVertex;
                prevVertex = currentVertex;
                continue;
            }

            int rangeDiff = Math.Abs(end - start);

            // Check to see if the previous positioning should be excluded
            // from the count of simularly positioned handles.
            float startVector = prevVertex.X - prev2Vertex.X;
            int startVecDomain = start - (int) Math.Floor(prev2Vertex.X);
            // A vertex that continues in the same x direction after crossing a column boundary is
            // counted once, not twice, so each column keeps an even number of crossings.
            int startIndex = Math.Sign(xDiff) == Math.Sign(startVector) && startVecDomain != 0 ? 0 : 1;

            // If this is a vertical line, simply treat it as a top vertex.
            if (rangeDiff != 0) {
                // Run along the spans.
                if (xDiff < 0) {
                    // Negative progression.
                    for (int i2 = startIndex; i2 < rangeDiff; i2++) {
                        // Find the y position.
                        float vertical = prevVertex.Y - yDiff * i2 / xDiff;

                        // Set it on the span.
                        int spanValue = start - i2;
                        if (spanValue < 0) {
                            break;
                        }
                        if (spanValue < this.spanCount) {
                            bottoms[spanValue].Add(vertical);
                        }
                    }
                }
                else {
                    // Positive progression.
                    for (int i2 = startIndex; i2 < rangeDiff; i2++) {
                        // Find the y position.
                        float vertical = yDiff * i2 / xDiff + prevVertex.Y;

                        // Set it on the span.
                        int spanValue = start + i2;
                        if (spanValue >= this.spanCount) {
                            break;
                        }
                        if (spanValue >= 0) {
                            bottoms[spanValue].Add(vertical);
                        }
                    }
                }
            }
            else {
                if (start >= 0 && start < this.spanCount) {
                    // Find the minimum and maximum spans.
                    float min1 = Math.Min(prevVertex.Y, currentVertex.Y);
                    float max1 = Math.Max(prevVertex.Y, currentVertex.Y);

                    // Track the top.
                    if (tops[start] == null) {
                        tops[start] = new SpanSet(new float[] {min1, max1});
                    }
                    else {
                        tops[start].AddSpan(min1, max1);
                    }
                }
            }

            // Move the polygon.
            prev2Vertex = prevVertex;
            prevVertex = currentVertex;
        }

        // Now process all the bottom arrays, ensuring they have
        // at least one pair of edges.
        for (i = 0; i < (int) this.spanCount; i++) {
            List<float> edges = bottoms[i];
            if (edges != null) {
                if (edges.Count == 0 && tops[i] != null) {
                    // Only one top was found - use that.
                    this.spanArray[i] = new SpanSet(tops[i]);
                }
                else {
                    // Fix up any unpaired edges, as we can't handle spans
                    // with unpaired edges (it means we have cut-off into the
                    // polygon somewhere).
                    if (edges.Count % 2 == 1 && tops[i] != null) {
                        SpanSet topSpan = new SpanSet(tops[i]);
                        edges.Sort();

                        float topBottom, topTop;
                        if (topSpan.TryPopLast(out topBottom, out topTop)) {
                            int insertAt = 0;
                            while (insertAt < edges.Count && edges[insertAt] < topBottom) {
                                insertAt++;
                            }
                            edges.Insert(insertAt, topBottom);
                        }
                    }

                    // Copy the values across.
                    this.spanArray[i] = new SpanSet(bottoms[i]);
                    if (tops[i] != null) {
                        this.spanArray[i].UnionWith(tops[i]);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Normalizes the specified vertex.  Normalization means to translate
    /// and scale the point as specified so the coordinate exists
    /// just between 0 and <see cref="spanCount"/>.
    /// </summary>
    /// <param name="location">The location to normalize.</param>
    /// <param name="min">The minimum value of the domain for scaling.</param>
    /// <param name="scale">The scaling factor.</param>
    /// <returns>A normalized point.</returns>
    private static PointF Normalize(PointF location, double min, double scale) {
        // Infinite coordinates, such as the MAX and MIN entries in mask files, are clamped to the
        // float limits so the arithmetic stays finite.
        float xNormal = SpanSet2.ClampInfinity((float) ((location.X - min) / scale));
        float yNormal = SpanSet2.ClampInfinity(location.Y);
        return new PointF(xNormal, yNormal);
    }

    /// <summary>
    /// Replaces infinite values by the float limits.
    /// </summary>
    /// <param name="from">The value to clamp.</param>
    /// <returns>A finite value.</returns>
    private static float ClampInfinity(float from) {
        if (float.IsPositiveInfinity(from)) {
            return float.MaxValue;
        }
        if (float.IsNegativeInfinity(from)) {
            return float.MinValue;
        }

        return from;
    }

    /// <summary>
    /// Scales the specified involve.
    /// </summary>
    /// <param name="involve">The value to scale.</param>
    /// <param name="scale">The scaling.</param>
    /// <param name="trans">The translation.</param>
    /// <returns>A normalized, transformed value.</returns>
    private static double ScaleValue(double involve, double scale, double trans) {
        return involve * scale + trans;
    }
    #endregion

    #region Spans to polygon
    /// <summary>
    /// Creates polygons from a set of spans.
    /// </summary>
    /// <param name="scaledError">The scale for the spans in the range 0 to the number of spans.</param>
    /// <param name="domain">The x domain in data space.</param>
    /// <param name="error">The error in data space.</param>
    /// <returns>A set of polygons.</returns>
    public List<Polyline> ExtractPolygons(float scaledError, Range<double> domain, double error) {
        // Create the list of polygons to store.
        List<Polyline> polygons = new List<Polyline>();

        // Go through the spans, until we find one that exists.
        int s = 0;
        // The last column never starts a polygon. A set with one column or none gives no polygons,
        // or never finishes the loop.
        int max = (int) this.spanCount - 1;
        double zoom = Range<float>.Width(domain) / this.spanCount;

        while (s != max) {
            // Get the current span.
            SpanSet span = this.spanArray[s];
            float bottom, top;
            // TryPopLast consumes spans, so this pass empties the set. Each column is revisited
            // until it has no spans left.
            if (span == null || !span.TryPopLast(out bottom, out top)) {
                // Not an available span.
                s++;
                continue;
            }

            // Create the initial polygon.
            float x = (float) SpanSet2.ScaleValue(s, zoom, domain.Min);
            Polyline poly = new Polyline(new PointF[] {
                new PointF(x, top), new PointF(x, bottom)
            });

            // Move to the next span - we have one to start the polygon.
            int test = s + 1;
            int prevTest = s;
            SpanSet prevSpan = span;

            // Store the position of the vertex on the span.
            float prevPosition = x;

            // Keep going until we sort the direction of the rest of the
            // polygon out.
            while (test <= max && prevTest != test) {
                SpanSet testSpan = this.spanArray[test];
                prevTest = test;

                // Determine if we have something to test with.
                float testBottom, testTop;
                // TryPopSpanAt takes a span that overlaps the current bottom and top, so each span
                // becomes part of exactly one polygon.
                if (testSpan == null || !testSpan.TryPopSpanAt(bottom, top, out testBottom, out testTop)) {
                    // Nothing connects to this span, so the polygon ends here.
                    continue;
                }

                // We have an edge to test - this edge (defined by the top and bottom)
                // tells us about the direction of the polygon.

                // Determine which direction the polygon should go - if one span mirrors the other,
                // it will have the same value
                bool sameSpan = object.ReferenceEquals(prevSpan, testSpan);
                bool bottomMirror = testSpan.Overlaps(bottom, top);
                bool topMirror = !sameSpan && prevSpan.Overlaps(testBottom, testTop);

                // At the last column the vertex x is pushed one column further, so the polygon
                // covers the full width of that column.
                if (test == max) {
                    // This is the last span - we run off the end of the array here.  We ensure
                    // that we hit the end of the polygon by moving the test span over.
                    test++;
                }

                // Get the X vertex position, in final axis space.
                float vertX = (float) SpanSet2.ScaleValue(test, zoom, domain.Min);

                // Create vertices as required.
                if (topMirror) {
                    poly.InsertPoint(0, new PointF(prevPosition, testTop));
                }
                if (bottomMirror) {
                    poly.InsertPoint(0, new PointF(vertX, top));
                }
                poly.InsertPoint(0, new PointF(vertX, testTop));

                if (topMirror) {
                    poly.AddPoint(new PointF(prevPosition, testBottom));
                }
                if (bottomMirror) {
                    poly.AddPoint(new PointF(vertX, bottom));
                }
                poly.AddPoint(new PointF(vertX, testBottom));

                // Advance along the set of spans we've gathered.
                top = testTop;
                bottom = testBottom;
                prevSpan = testSpan;
                prevPosition = vertX;
                test++;
            }

            // If the polygon satisfies the conditions of the error, record it.
            if (poly.Simplify(scaledError, error)) {
                // Store the polygon.
                polygons.Add(poly);
            }
        }

        return polygons;
    }
    #endregion

    /// <summary>
    /// Interpolates over the array, converting the
    /// specified value into the correct span.
    /// </summary>
    /// <param name="span">An array of spans.</param>
    /// <param name="value">The value to interpolate.</param>
    /// <returns>An interpolated span.</returns>
    private static float Interpolate(float[] span, float value) {
        // value is a fraction from 0 to 1. For example, 0.5 across 5 samples gives a position of
        // 2, which reads sample 2 exactly.
        float real = value * (span.Length - 1);
        int lower = (int) Math.Floor(real);
        int upper = (int) Math.Ceiling(real);

        float ff = real - lower;

        return span[lower] * (1 - ff) + span[upper] * ff;
    }

    /// <summary>
    /// Returns a copy of the span at the specified index, restricted
    /// to the upper and lower extents given.
    /// </summary>
    /// <param name="index">The index of the span to restrict.</param>
    /// <param name="lower">The lower extent.</param>
    /// <param name="upper">The upper extent.</param>
    /// <returns>The restricted span.</returns>
    public SpanSet SliceSpan(int index, float lower, float upper) {
        if (this.spanArray[index] == null) {
            return null;
        }

        SpanSet span = new SpanSet(this.spanArray[index]);
        span.Restrict(lower, upper);

        return span;
    }

    /// <summary>
    /// Determines whether the span at the given index contains the specified
    /// upper and lower extents.
    /// </summary>
    /// <param name="index">The index.</param>
    /// <param name="lower">The lower extent.</param>
    /// <param name="upper">The upper extent.</param>
    /// <returns>
    /// 	<c>true</c> if the specified index is in; otherwise, <c>false</c>.
    /// </returns>
    public bool IsSpanInRange(int index, float lower, float upper) {
        if (index < 0 || index >= this.spanArray.Length || this.spanArray[index] == null) {
            return false;
        }

        return this.spanArray[index].Overlaps(lower, upper);
    }

    /// <summary>
    /// Applies the extent given to each span.
    /// </summary>
    /// <param name="extent">The extent.</param>
    public void OffsetSpans(float extent) {
        foreach (SpanSet span in this.spanArray) {
            if (span != null) {
                span.RemoveContaining(extent);
            }
        }
    }

    /// <summary>
    /// Selects the span at the given index that lies between
    /// the region provided.
    /// </summary>
    /// <param name="index">The index of the span to intersect.</param>
    /// <param name="lower">The lower extent.</param>
    /// <param name="upper">The upper extent.</param>
    /// <returns>The intersected span.</returns>
    public SpanSet IntersectSpan(int index, float lower, float upper) {
        if (this.spanArray[index] == null) {
            return null;
        }

        return this.spanArray[index].Intersection(lower, upper);
    }

    /// <summary>
    /// Sets the specified index.
    /// </summary>
    /// <param name="index">The index.</param>
    /// <param name="span">The span to set.</param>
    public void SetSpan(int index, SpanSet span) {
        if (this.spanArray[index] != null) {
            this.spanArray[index].UnionWith(span);
        }
        else {
            this.spanArray[index] = new SpanSet(span);
        }
    }

    /// <summary>
    /// Saves the spans to the specified script writer.
    /// </summary>
    /// <param name="writer">The writer to save to.</param>
    public void Save(IDataNode writer) {
        // SpansCount is written first; one SpanItem is written per column, and it is left empty
        // when the column is null.
        writer.SetValue("SpansCount", this.spanCount);

        // Save the spans.
        IDataCollection spanCollection = writer.CreateCollection("SpansCollection");
        IDataNode spanWriter;
        foreach (SpanSet span in this.spanArray) {
            spanWriter = spanCollection.Add("SpanItem");
            if (span != null) {
                span.SaveTo(spanWriter);
            }
        }
    }

    /// <summary>
    /// Creates spans from the data in the specified script reader.
    /// </summary>
    /// <param name="dr">The reader to load from.</param>
    /// <returns>The spans, or null if this is impossible.</returns>
    public static SpanSet2 Load(IDataNode dr) {
        uint count;
        count = (uint) dr.GetInt("SpansCount", 0);

        SpanSet2 spans = new SpanSet2(count);
        // The count is checked after construction; a missing or zero count gives null rather than
        // an empty set.
        if (count == 0) {
            return null;
        }

        // Load the spans.
        IDataCollection spanCollection = dr.GetCollection("SpansCollection");
        for (int pos = 0; pos < spanCollection.Count; pos++) {
            // The collection must not hold more items than SpansCount.
            spans.spanArray[pos] = SpanSet.LoadFrom(spanCollection[pos]);
        }

        return spans;
    }
}
