/*
 * Keeps a set of closed float ranges as one flat list of alternating starts and ends, which the
 * editing methods keep sorted by position and apart from each other. Adding, subtracting, clipping
 * and intersecting each walk that list a pair at a time and edit it in place by inserting or
 * removing single values, which is why loop indexes sometimes move by other than two. Queries such
 * as Contains and Overlaps rely on the sorted order to stop early. LoadFrom fills the list
 * directly, so it keeps whatever order and overlaps were stored.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

/// <summary>
/// Simple class that tracks a group of spans.
/// </summary>
[DebuggerDisplay("{DebuggerDisplay}")] 
public class SpanSet {
    /// <summary>
    /// Even-indexed entries are span starts and odd-indexed entries the matching ends; every method
    /// assumes an even count.
    /// </summary>
    private readonly List<float> values;

    /// <summary>
    /// Shows each value to two decimals, two spaces apart; for an empty set the empty builder is
    /// returned as is, otherwise the trailing separator is cut.
    /// </summary>
    private string DebuggerDisplay {
        get {
            StringBuilder sb = new StringBuilder();
            foreach (float f in this.values) {
                float v = (float)f;
                sb.Append(v.ToString("f2")).Append("  ");
            }
            if (sb.Length < 2) {
                return sb.ToString();
            }
            return sb.Remove(sb.Length-2, 2).ToString();
        }
    }

    /// <summary>
    /// The count of spans.
    /// </summary>
    public int Count => this.values.Count >> 1;

    /// <summary>
    /// Initializes a new instance of the <see cref="SpanSet"/> class.
    /// </summary>
    public SpanSet() {
        this.values = new List<float>();
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SpanSet"/> class.
    /// </summary>
    public SpanSet(IEnumerable<float> spans) {
        List<float> points = new List<float>(spans);
        this.values = new List<float>();
        // Each input pair is added as a span, so overlapping input spans are merged.
        if (points.Count % 2 != 0) {
            throw new ArgumentException("Must have even number of points");
        }
        for (int loop = 0; loop < points.Count; loop += 2) {
            this.AddSpan(points[loop], points[loop + 1]);
        }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SpanSet"/> class.
    /// </summary>
    public SpanSet(SpanSet copy) {
        // Copies the value list, so later edits to either set leave the other unchanged.
        this.values = new List<float>(copy.values);
    }

    /// <summary>
    /// Removes the given span from this span set.
    /// </summary>
    public void Subtract(float start, float end) {
        float low = Math.Min(start, end);
        float high = Math.Max(start, end);
        // Example: [0,10] minus (3,5) inserts 5 after 0 giving [0,5,10], then inserts 3 after 0
        // giving [0,3,5,10], that is spans [0,3] and [5,10]; the cut points stay in both pieces.
        for (int loop = 0; loop < this.values.Count - 1; loop += 2) {
            float currStart = this.values[loop];
            float currEnd = this.values[loop + 1];
            // Spans ending at or before low are untouched; the first span starting at or after
            // high ends the walk, since all later spans lie further on.
            if (low >= currEnd) {
                //skip
            } else {
                if (high <= currStart) {
                    break;
                } else if (high >= currEnd) {
                    // The removed range covers this span's end, so the end is dropped and the
                    // start waits for a new end.
                    this.values.RemoveAt(loop + 1);
                } else {
                    // Inserting high before the end makes high the start of the remaining right
                    // piece.
                    this.values.Insert(loop + 1, high);
                }
                // If low also covers the start, the start goes too; otherwise low is inserted to
                // end the left piece.
                if (low <= currStart) {
                    this.values.RemoveAt(loop);
                } else {
                    this.values.Insert(loop + 1, low);
                }

                // The whole span was removed, so step back and visit the pair that moved into this
                // index.
                if (high >= currEnd && low <= currStart) {
                    loop -= 2;
                }
                // A split left two pairs here; skip the right piece, which starts at high.
                if (high < currEnd && low > currStart) {
                    loop += 2;
                }
            }
        }
        if (this.values.Count % 2 != 0) {
            Debugger.Break();
        }
    }

    /// <summary>
    /// Extends the given span to this span set.
    /// </summary>
    public void AddSpan(float start, float end) {
        float low = Math.Min(start, end);
        float high = Math.Max(start, end);
        if (this.values.Count == 0) {
            this.values.Add(low);
            this.values.Add(high);
        } else {
            bool merging = false;
            // Normally loop points at a span's start; once merging begins, an unmatched merged
            // start sits just before loop and loop points at the next span's start.
            for (int loop = 0; loop < this.values.Count - 1; loop += 2) {
                float currStart = this.values[loop];
                float currEnd = this.values[loop + 1];
                if (!merging) {
                    // The new span lies wholly past this one; append it if this is the last span,
                    // else keep walking.
                    if (low > currEnd) {
                        if (loop + 2 >= this.values.Count) {
                            this.values.Add(low);
                            this.values.Add(high);
                            break;
                        } else {
                            continue;
                        }
                    } else if (high < currStart) {
                        // The new span fits in the gap before this span; high is inserted first so
                        // low ends up in front of it.
                        this.values.Insert(loop, high);
                        this.values.Insert(loop, low);
                        break;
                    } else {
                        // Overlapping or touching spans (equal ends count) merge: the start widens
                        // to low when lower.
                        if (low < currStart) {
                            this.values[loop] = low;
                        }

                        if (high > currEnd) {
                            // Dropping this span's end leaves its start open; loop-- makes the
                            // next step land on the following span's start.
                            this.values.RemoveAt(loop + 1);
                            loop--;
                            merging = true;
                            // No spans follow, so high closes the merged span.
                            if (loop + 2 >= this.values.Count) {
                                this.values.Add(high);
                                break;
                            }
                        } else {
                            break;
                        }
                    }
                } else {
                    // The following span lies wholly inside the merge; both its values go and the
                    // walk revisits the same index.
                    if (high > currEnd) {
                        this.values.RemoveRange(loop, 2);
                        loop -= 2;
                        if (loop + 2 >= this.values.Count) {
                            this.values.Add(high);
                            break;
                        } else {
                            continue;
                        }
                    } else if (high < currStart) {
                        // A gap remains before the next span, so high closes the merged span in
                        // front of it.
                        this.values.Insert(loop, high);
                        break;
                    } else {
                        // high falls within the next span; dropping its start joins it to the
                        // merged span. Example: [0,2,4,6,8,10] plus (1,5) removes 2, then 4,
                        // giving [0,6,8,10].
                        this.values.RemoveAt(loop);
                        break;
                    }
                }
            }
        }
        if (this.values.Count % 2 != 0) {
            Debugger.Break();
        }
    }

    /// <summary>
    /// Extends the given span set to this span set.
    /// </summary>
    public void UnionWith(SpanSet set) {
        // Each span of the other set goes through AddSpan, so overlaps with this set merge.
        List<float> spans = set.values;
        for (int loop = 0; loop < spans.Count; loop += 2) {
            this.AddSpan(spans[loop], spans[loop + 1]);
        }
    }

    /// <summary>
    /// Scans from the last span down and removes the first one meeting start..end, ends included,
    /// returning its bounds; reaching a span that ends before start stops the scan with false and
    /// NaN outputs. The arguments are not reordered.
    /// </summary>
    public bool TryPopSpanAt(float start, float end, out float start2, out float end2) {
        for (int loop = this.values.Count - 2; loop >= 0; loop -= 2) {
            end2 = this.values[loop + 1];
            start2 = this.values[loop];
            if (!(end < start2)) {
                if (start > end2) {
                    break;
                }
                this.values.RemoveRange(loop, 2);
                return true;
            }
        }
        start2 = end2 = float.NaN;
        return false;
    }

    /// <summary>
    /// Removes and returns the highest span; on an empty set both outputs are NaN.
    /// </summary>
    public bool TryPopLast(out float start, out float end) {
        start = end = float.NaN;
        if (this.values.Count < 2) {
            return false;
        } else {
            start = this.values[this.values.Count - 2];
            end = this.values[this.values.Count - 1];
            this.values.RemoveRange(this.values.Count - 2, 2);
            return true;
        }
    }

    /// <summary>
    /// Returns true if the provided position falls within the set.
    /// </summary>
    public bool Contains(float position) {
        // Ends are included; the walk stops once a span starts past position, since later spans
        // start later still.
        for (int loop = 0; loop < this.values.Count; loop += 2) {
            float start2 = this.values[loop];
            float end2 = this.values[loop + 1];
            if (position < start2) {
                return false;
            } else if (position <= end2) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Restricts this span set to the specified positions.
    /// </summary>
    public void Restrict(float start, float end) {
        float low = Math.Min(start, end);
        float high = Math.Max(start, end);
        // Trims every span to low..high; a span starting at or after high is dropped with all that
        // follow, and one ending at or before low is dropped too.
        for (int loop = 0; loop < this.values.Count; loop += 2) {
            float currStart = this.values[loop];
            float currEnd = this.values[loop + 1];
            if (currStart >= high) {
                this.values.RemoveRange(loop, this.values.Count - loop);
                break;
            }
            if (currEnd <= low) {
                this.values.RemoveRange(loop, 2);
                loop -= 2;
            } else {
                if (currStart < low) {
                    // Net effect replaces the start with low.
                    this.values.Insert(loop + 1, low);
                    this.values.RemoveAt(loop);
                }
                if (currEnd > high) {
                    this.values.RemoveAt(loop + 1);
                    this.values.Insert(loop + 1, high);
                }
            }
        }
    }

    /// <summary>
    /// Determines if the provided positions overlap.
    /// </summary>
    public bool Overlaps(float s, float e) {
        float start = Math.Min(s, e);
        float end = Math.Max(s, e);
        if (float.IsNaN(s) || float.IsNaN(e)) {
            return false;
        }
        // Only the first span ending at or after start decides: the range overlaps when end
        // reaches that span's start, touching included.
        for (int loop = 0; loop < this.values.Count; loop += 2) {
            float currStart = this.values[loop];
            float currEnd = this.values[loop + 1];
            if (!(start > currEnd)) {
                return end >= currStart;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the set of spans that exist in the provided area.
    /// </summary>
    public SpanSet Intersection(float start, float end) {
        SpanSet result = new SpanSet();
        if (float.IsNaN(start) || float.IsNaN(end)) {
            return result;
        }
        // The bounds are used as given, not reordered. Example: [0,5,8,12] with (4,9) gives [4,5]
        // and [8,9]; a span touching a bound adds a zero-length span.
        for (int loop = 0; loop < this.values.Count; loop += 2) {
            float currStart = this.values[loop];
            float currEnd = this.values[loop + 1];
            if (currStart > end) {
                break;
            }
            if (!(currEnd < start)) {
                if (start > currStart) {
                    currStart = start;
                }
                if (end < currEnd) {
                    currEnd = end;
                }
                result.AddSpan(currStart, currEnd);
            }
        }
        return result;
    }

    /// <summary>
    /// Removes any spans that do not contain the value.
    /// </summary>
    public void RemoveContaining(float value) {
        if (this.values.Count == 0) {
            return;
        }
        // Keeps only spans with start <= value <= end; each other pair is removed and loop stepped
        // back to revisit the index.
        for (int loop = 0; loop < this.values.Count; loop += 2) {
            float currStart = this.values[loop];
            float currEnd = this.values[loop + 1];
            if (currEnd < value || currStart > value) {
                this.values.RemoveRange(loop, 2);
                loop -= 2;
            }
        }
    }

    /// <summary>
    /// Gets the specified span.
    /// </summary>
    public void GetSpan(int index, out float start, out float end) {
        // index counts spans, not values; an index at or past Count makes the list indexer throw.
        start = this.values[index * 2];
        end = this.values[(index * 2) + 1];
    }

    public void SaveTo(IDataNode node) {
        // One Span child per pair, with S holding the start and E the end.
        IDataCollection children = node.CreateCollection("SpanCollection");
        for (int loop = 0; loop < this.values.Count; loop += 2) {
            IDataNode child = children.Add("Span");
            child.SetValue("S", this.values[loop]);
            child.SetValue("E", this.values[loop + 1]);
        }
    }

    public static SpanSet LoadFrom(IDataNode node) {
        IDataCollection children = node.GetCollection("SpanCollection");
        // A missing collection gives null rather than an empty set.
        if (children is null) {
            return null;
        }

        SpanSet set = new SpanSet();

        for (int loop = 0; loop < children.Count; loop++) {
            IDataNode child = children[loop];
            // Values are appended as stored, not through AddSpan, so order, overlaps and reversed
            // pairs are kept; a missing S or E becomes NaN.
            set.values.Add(child.GetFloat("S", float.NaN));
            set.values.Add(child.GetFloat("E", float.NaN));
        }
        return set;
    }
}
