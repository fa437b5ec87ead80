using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;

/// <summary>
/// Class that maintains a set of points.
/// </summary>
public class Polyline : IEnumerable<PointF> {
    /// <summary>
    /// Every edit goes through this list so its ListChanged event can forward to the changed
    /// handlers; bounds are kept beside it by hand.
    /// </summary>
    private readonly BindingList<PointF> points;
    /// <summary>
    /// The four bounds start at +/- infinity for an empty list, so MinX &gt; MaxX until a point is
    /// added.
    /// </summary>
    private float minX;
    private float minY;
    private float maxX;
    private float maxY;
    private ChangeHandler2<Polyline> changed;

    /// <summary>
    /// Initializes a new instance of the <see cref="Polyline"/> class.
    /// </summary>
    public Polyline() : this(new List<PointF>()) {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Polyline"/> class.
    /// </summary>
    public Polyline(IEnumerable<PointF> points) {
        // The input is copied into a new list, so later changes to the caller's sequence are not
        // seen.
        this.points = new BindingList<PointF>(new List<PointF>(points));
        // Bounds are computed before the handler is attached, so building a polyline never raises
        // a change.
        this.RecalculateBounds();
        this.points.RaiseListChangedEvents = true;
        this.points.ListChanged += this.OnListChanged;
    }

    /// <summary>
    /// Full rescan, needed whenever a point that sat on an edge may have moved inward; growing
    /// alone cannot shrink the box.
    /// </summary>
    private void RecalculateBounds() {
        this.minX = float.PositiveInfinity;
        this.maxX = float.NegativeInfinity;
        this.minY = float.PositiveInfinity;
        this.maxY = float.NegativeInfinity;
        foreach (PointF point in this.points) {
            this.ExpandBounds(point);
        }
    }

    private void OnListChanged(object sender, ListChangedEventArgs e) {
        if (this.changed != null) {
            this.changed(this);
        }
    }

    /// <summary>
    /// Writes out this <see cref="Polyline"/> to the provided node.
    /// </summary>
    public void SaveTo(IDataNode node) {
        IDataCollection children = node.CreateCollection("points");
        foreach (PointF point in this.points) {
            IDataNode child = children.Add("point");
            child.SetValue("x", point.X);
            child.SetValue("y", point.Y);
        }
    }

    /// <summary>
    /// Reads in a polygon.
    /// </summary>
    public void LoadFrom(IDataNode node) {
        // Clear raises a change before the load, and each Add below raises another; the bounds
        // start empty and grow with each point.
        this.points.Clear();
        this.RecalculateBounds();
        IDataCollection collection = node.GetCollection("points");
        // A missing or empty collection leaves the polyline empty rather than keeping the old
        // points.
        if (collection is null || collection.Count <= 0) {
            return;
        }

        foreach (IDataNode child in collection) {
            // Absent coordinates read as 0.
            float x = child.GetFloat("x", 0);
            float y = child.GetFloat("y", 0);
            this.AddPoint(new PointF(x, y));
        }
    }

    private void ExpandBounds(PointF point) {
        if (point.X < this.minX) {
            this.minX = point.X;
        }
        if (point.X > this.maxX) {
            this.maxX = point.X;
        }
        if (point.Y < this.minY) {
            this.minY = point.Y;
        }
        if (point.Y > this.maxY) {
            this.maxY = point.Y;
        }
    }

    /// <summary>
    /// Inserts the point
    /// </summary>
    public void InsertPoint(int index, PointF point) {
        // Adding a point can only grow the box, so expanding is enough and no rescan is needed.
        this.ExpandBounds(point);
        this.points.Insert(index, point);
    }

    /// <summary>
    /// Adds the point
    /// </summary>
    public void AddPoint(PointF point) {
        this.ExpandBounds(point);
        this.points.Add(point);
    }

    /// <summary>
    /// Removes the specified index.
    /// </summary>
    /// <param name="index">The index.</param>
    public void RemovePoint(int index) {
        PointF point = this.points[index];
        // Removing a point on the box edge may shrink the box, so the bounds are rescanned; events
        // are paused so listeners get one reset after the bounds are right, not a removal with
        // stale bounds.
        if (point.X == this.minX || point.X == this.maxX || point.Y == this.maxY || point.Y == this.minY) {
            this.points.RaiseListChangedEvents = false;
            this.points.RemoveAt(index);
            this.RecalculateBounds();
            this.points.RaiseListChangedEvents = true;
            this.points.ResetBindings();
        } else {
            this.points.RemoveAt(index);
        }
    }

    /// <summary>
    /// Returns the point at the specified index
    /// </summary>
    public PointF this[int index] => this.points[index];

    /// <summary>
    /// Gets the count.
    /// </summary>
    public int Count => this.points.Count;

    /// <summary>
    /// Gets the points.
    /// </summary>
    public BindingList<PointF> Points => this.points;

    /// <summary>
    /// Returns an enumerator that iterates through a collection.
    /// </summary>
    public IEnumerator<PointF> GetEnumerator() {
        return this.points.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator() {
        return this.GetEnumerator();
    }

    /// <summary>
    /// Moves the point at index in the given direction.
    /// </summary>
    public void OffsetPoint(int index, SizeF direction) {
        PointF point = this.points[index];
        // A point on an edge may move inward, so it takes the rescan path; an interior point can
        // only push the box outward.
        if (point.X == this.minX || point.X == this.maxX || point.Y == this.maxY || point.Y == this.minY) {
            this.points.RaiseListChangedEvents = false;
            this.points[index] += direction;
            this.RecalculateBounds();
            this.points.RaiseListChangedEvents = true;
            this.points.ResetBindings();
        } else {
            this.ExpandBounds(this.points[index] + direction);
            this.points[index] += direction;
        }
    }

    /// <summary>
    /// Sets the point.
    /// </summary>
    public void SetPoint(int index, PointF point) {
        PointF current = this.points[index];
        // Same rule as OffsetPoint: the test uses the old value, since that is the one that may
        // have held an edge.
        if (current.X == this.minX || current.X == this.maxX || current.Y == this.maxY || current.Y == this.minY) {
            this.points.RaiseListChangedEvents = false;
            this.points[index] = point;
            this.RecalculateBounds();
            this.points.RaiseListChangedEvents = true;
            this.points.ResetBindings();
        } else {
            this.ExpandBounds(point);
            this.points[index] = point;
        }
    }


    /// <summary>
    /// Moves all the points in the given direction.
    /// </summary>
    public void Offset(SizeF direction) {
        // Events are paused during the loop so listeners see a single reset rather than one change
        // per point.
        this.points.RaiseListChangedEvents = false;
        for (int loop = 0; loop < this.points.Count; loop++) {
            this.points[loop] += direction;
        }
        this.RecalculateBounds();
        this.points.RaiseListChangedEvents = true;
        this.points.ResetBindings();
    }


    /// <summary>
    /// Reduces the number of points in this instance based on the 
    /// Ramer-Douglas-Peucker algorithm.  This is in general a better
    /// way to reduce points than removing similiar points that are
    /// within some distance as it has the effect of reducing more 
    /// in areas where there is less curvature.
    /// </summary>
    /// <param name="distanceThreshold">The distance threshold.</param>
    /// <param name="densityPlanePoint">The coordinate of the density plane.</param>
    /// <remarks>
    /// The algorithm is:
    /// Let 
    ///  points := the points that make up this polygon (p[0]..p[n]
    ///  d := distanceThreshold.
    /// Then:
    ///  1) Link p[0]->p[n] to form a line.
    ///  2) Find the point, p[i], with the max distance from line p[0]->p[n]
    ///  3) if (distance > d) break the list into p[0]...p[i] and p[i]..p[n]
    ///  4) Repeat steps 1..3 for both new lists.
    /// </remarks>
    public bool Simplify(float distanceThreshold, double densityPlanePoint) {
        // Two or fewer points cannot be reduced; false means nothing changed.
        if (this.points.Count < 3) {
            return false;
        }

        this.points.RaiseListChangedEvents = false;
        int last = this.points.Count - 1;

        List<int> keepIndexes = new List<int>();

        keepIndexes.Add(0);
        // Both ends are always kept, including the original last index even when the trailing
        // repeats are skipped below.
        keepIndexes.Add(last);

        //skip trailing points that repeat the first point
        while (last > 0 && this.points[0].Equals(this.points[last])) {
            last--;
        }

        Polyline.SimplifySection(this.points, 0, last, distanceThreshold, ref keepIndexes, densityPlanePoint);

        //now go through and keep all the points that need keeping
        List<PointF> keep = new List<PointF>();
        // Split indexes are added in recursion order, so they are sorted to keep the points in
        // their first order.
        keepIndexes.Sort();
        foreach (int index in keepIndexes) {
            keep.Add(this.points[index]);
        }

        this.points.Clear();
        foreach (PointF point in keep) {
            this.points.Add(point);
        }

        this.RecalculateBounds();
        this.points.RaiseListChangedEvents = true;
        this.points.ResetBindings();

        // True only when enough points remain to outline an area.
        return (this.points.Count > 2);
    }


    /// <summary>
    /// The recursive function to perform the RD-Peucker split.
    /// </summary>
    /// <param name="densityPlanePoint">The coordinate of the density plane.</param>
    private static void SimplifySection(IList<PointF> points, int first, int last, double distanceThreshold, ref List<int> keepIndexes, double densityPlanePoint) {
        // Points at or under the threshold add nothing; a split happens only when some point lies
        // strictly beyond it.
        double maxd = 0;
        int keep = 0;

        //find the point with max distance
        for (int loop = first; loop < last; loop++) {
            double d = Polyline.DistanceToLine(points[first], points[last], points[loop], densityPlanePoint);
            if (d > maxd) {
                maxd = d;
                keep = loop;
            }
        }

        //if above threshold, break into two sub lists
        if (maxd > distanceThreshold && keep != 0) {
            keepIndexes.Add(keep);
            Polyline.SimplifySection(points, first, keep, distanceThreshold, ref keepIndexes, densityPlanePoint);
            Polyline.SimplifySection(points, keep, last, distanceThreshold, ref keepIndexes, densityPlanePoint);
        }
    }
    

    /// <summary>
    /// Retrieves the shortest distance from p3 to the line p1-p2.
    /// </summary>
    private static double DistanceToLine(PointF point1, PointF point2, PointF point3, double densityPlanePoint) {
        // X differences are scaled by densityPlanePoint before the perpendicular distance, so the
        // X and Y axes are weighted differently. With densityPlanePoint 1, line (0,0)-(10,0) and
        // point (5,3): a=0, b=-10, c=-5, d=-3, giving |30|/10 = 3.
        double a = point2.Y - point1.Y;
        double b = -(point2.X - point1.X) * densityPlanePoint;
        double c = (point1.X - point3.X) * densityPlanePoint;
        double d = point1.Y - point3.Y;
        double top = Math.Abs(b * d + c * a);
        // If both line ends are the same point, bottom is 0 and the result is NaN or infinity.
        double bottom = Math.Sqrt(a * a + b * b);
        return top / bottom;
    }

    /// <summary>
    /// Determines if this instance is equal to another.
    /// </summary>
    public bool IsEqualTo(Polyline other) {
        if (ReferenceEquals(null, other)) {
            return false;
        }
        if (ReferenceEquals(this, other)) {
            return true;
        }
        if (this.points.Count != other.points.Count) {
            return false;
        }

        for (int loop = 0; loop < this.points.Count; loop++) {
            // Points are compared in order, so the same points in a different order are not equal.
            if (this.points[loop] != other.points[loop]) {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Determines if this instance is equal to another.
    /// </summary>
    public override bool Equals(object obj) {
        if (ReferenceEquals(null, obj)) {
            return false;
        }
        if (ReferenceEquals(this, obj)) {
            return true;
        }
        // The exact type must match, so a subclass instance never equals a Polyline.
        if (obj.GetType() != typeof(Polyline)) {
            return false;
        }
        return this.IsEqualTo((Polyline)obj);
    }

    /// <summary>
    /// Gets the hash code.
    /// </summary>
    public override int GetHashCode() {
        if (this.points is null) {
            return 0;
        }

        return this.points.Count;
    }

    /// <summary>
    /// Tests for equality.
    /// </summary>
    public static bool operator==(Polyline left, Polyline right) {
        return object.Equals(left, right);
    }
    /// <summary>
    /// Tests for inequality.
    /// </summary>
    public static bool operator!=(Polyline left, Polyline right) {
        return !object.Equals(left, right);
    }

    /// <summary>
    /// Adds the listener.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddChangedHandler(ChangeHandler2<Polyline> callback) {
        this.changed += callback;
    }

    /// <summary>
    /// Removes the listener.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveChangedHandler(ChangeHandler2<Polyline> callback) {
        this.changed -= callback;
    }

    /// <summary>
    /// Clips this instance by the specified rectangle.
    /// </summary>
    /// <param name="rectangle">The rectangle.</param>
    public Polyline Clip(RectangleF rectangle) {
        // Clips the polygon against one rectangle edge per pass (top, right, bottom, left), with
        // the output of each pass feeding the next.
        List<PointF> newPoints = new List<PointF>(this.points);
        for (int loop = 0; loop < 4; loop++) {
            if (newPoints.Count == 0) {
                // Null, not an empty polyline, when every point is clipped away.
                return null;
            }

            List<PointF> oldPoints = new List<PointF>(newPoints);
            newPoints.Clear();
            // Starts from the last point so the edge that closes the polygon is tested too.
            PointF s = oldPoints[oldPoints.Count - 1];
            bool sIsInside = IsInside(loop, rectangle, s);

            foreach (PointF e in oldPoints) {
                bool eIsInside = IsInside(loop, rectangle, e);
                // A crossing edge adds the point where it meets the clip line, then the inside end
                // point if there is one.
                if (eIsInside != sIsInside) {
                    newPoints.Add(Intersect(e, s, loop, rectangle));
                }
                if (eIsInside) {
                    newPoints.Add(e);
                }

                sIsInside = eIsInside;
                s = e;
            }
        }
        return new Polyline(newPoints);
    }

    private static PointF Intersect(PointF start, PointF end, int pass, RectangleF rect) {
        double dx = end.X - start.X;
        double dy = end.Y - start.Y;

        // A NaN difference comes from subtracting matched infinities; clamping them to the float
        // range gives a finite span.
        if (double.IsNaN(dx)) {
            end.X = Polyline.ClampInfinity(end.X);
            start.X = Polyline.ClampInfinity(start.X);
            dx = end.X - start.X;
        }

        if (double.IsNaN(dy)) {
            end.Y = Polyline.ClampInfinity(end.Y);
            start.Y = Polyline.ClampInfinity(start.Y);
            dy = end.Y - start.Y;
        }

        PointF point;
        switch (pass) {
            case 0:
                point = new PointF((float)(start.X + dx * (rect.Top - start.Y) / dy), rect.Top);
                break;

            case 1:
                point = new PointF(rect.Right, (float)(start.Y + dy * (rect.Right - start.X) / dx));
                break;

            case 2:
                point = new PointF((float)(start.X + dx * (rect.Bottom - start.Y) / dy), rect.Bottom);
                break;

            default:
                point = new PointF(rect.Left, (float)(start.Y + dy * (rect.Left - start.X) / dx));
                break;
        }

        // A zero-length or parallel edge makes the division NaN; the start coordinate is used
        // instead.
        if (float.IsNaN(point.X)) {
            point.X = start.X;
        }
        if (float.IsNaN(point.Y)) {
            point.Y = start.Y;
        }

        return point;
    }

    private static float ClampInfinity(float val) {
        if (float.IsPositiveInfinity(val)) {
            return float.MaxValue;
        }
        if (float.IsNegativeInfinity(val)) {
            return float.MinValue;
        }
        return val;
    }

    /// <summary>
    /// Inside means on the kept side of this pass's edge: Y &lt;= Top, X &lt;= Right, Y &gt;=
    /// Bottom, X &gt;= Left. The Y tests match a box whose Top is the larger Y.
    /// </summary>
    private static bool IsInside(int pass, RectangleF rect, PointF pt) {
        switch (pass) {
            case 0:
                return pt.Y <= rect.Top;
            case 1:
                return pt.X <= rect.Right;
            case 2:
                return pt.Y >= rect.Bottom;
            default:
                return pt.X >= rect.Left;
        }
    }

    /// <summary>
    /// Gets the min X.
    /// </summary>
    public float MinX => this.minX;

    /// <summary>
    /// Gets the max X.
    /// </summary>
    public float MaxX => this.maxX;

    /// <summary>
    /// Gets the min Y.
    /// </summary>
    public float MinY => this.minY;

    /// <summary>
    /// Gets the max Y.
    /// </summary>
    public float MaxY => this.maxY;

    /// <summary>
    /// Multiplies all the points by the provided size.
    /// </summary>
    public Polyline Scale(SizeF size) {
        List<PointF> points = new List<PointF>(this.points.Count);

        for (int loop = 0; loop < this.points.Count; loop++) {
            points.Add(new PointF(this.points[loop].X * size.Width, this.points[loop].Y * size.Height));
        }

        return new Polyline(points);
    }
}
