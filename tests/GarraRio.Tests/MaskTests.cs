/*
 * Loads masks from .mf and common-text files, scaling X by the bit period, saves them as XML,
 * loads them back, and hit-tests points against the polygons.
 */
using System.Drawing;
using System.IO;
using Xunit;

public class MaskTests
{
    // A box region and a region unbounded above y = 1 (Min/Max are infinities); X in bits, XDEL 0.5.
    const string MfSample = @"MASK_FILE_861XX
:MTES:TITL ""Eye""
:MTES:SCAL:XDEL 0.5
/* Region Number */ 1
/* Region Type */ Polygon
/* Number of vertices */ 4
0.25, 0.25
0.25, 0.75
0.75, 0.75
0.75, 0.25
/* Region Number */ 2
/* Region Type */ Polygon
/* Number of vertices */ 4
Min, 1
Min, Max
Max, Max
Max, 1
";

    /// <summary>
    /// Writes the text to a random temporary file so that LoadFromFile can choose the parser from
    /// the extension.
    /// </summary>
    static string Write(string text, string ext)
    {
        var path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ext);
        File.WriteAllText(path, text);
        return path;
    }

    [Fact]
    public void LoadsMfFileScaledByBitPeriod()
    {
        var mask = Mask.LoadFromFile(Write(MfSample, ".mf"));

        Assert.Equal("Eye", mask.Name);
        Assert.Equal(2, mask.PolygonCount);
        // Vertex 2 (0.75, 0.75) has its X scaled by XDEL 0.5, giving (0.375, 0.75).
        Assert.Equal(new PointF(0.375f, 0.75f), mask.GetVertex(0, 2));
    }

    [Fact]
    public void LoadsCommonTextFileScaledByBitRate()
    {
        var mask = Mask.LoadFromFile(Write(@"[COMMON]
Mask Name = Eye
Bit Rate = 2 Mbps
Value by Division = 1
[Polygon 1]
Number of Vertex = 3
0, 0
1, 1
2, 0
", ".lds"));

        Assert.Equal("Eye", mask.Name);
        Assert.Equal(1, mask.PolygonCount);
        // 2 Mbps gives a 0.5 µs bit period, so X = 2 becomes 1 µs, while Y stays 1 at one value
        // per division.
        Assert.Equal(1e-6, mask.GetVertex(0, 2).X, 9);
        Assert.Equal(1f, mask.GetVertex(0, 1).Y);
    }

    [Fact]
    public void SavesXmlThatLoadsBackWithItsPolygonsBounds()
    {
        var mask = Mask.LoadFromFile(Write(MfSample, ".mf"));
        var path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xml");

        mask.SaveToFile(path);
        var loaded = Mask.LoadFromFile(path);

        Assert.StartsWith("<Mask", File.ReadAllText(path));
        Assert.True(mask.IsEqualTo(loaded));
        Polyline box = loaded.GetPolygon(0);
        // The box's scaled bounds are X 0.125 to 0.375 and Y 0.25 to 0.75.
        Assert.Equal(new[] { 0.125f, 0.25f, 0.375f, 0.75f }, new[] { box.MinX, box.MinY, box.MaxX, box.MaxY });
    }

    [Fact]
    public void HitTestFindsSampleInsideOrOutside()
    {
        var mask = Mask.LoadFromFile(Write(MfSample, ".mf"));

        // (0.2, 0.5) lies inside the box's bounds, so region index 0 is found.
        Assert.Equal(0, mask.FindPolygonAt(new PointF(0.2f, 0.5f)));
        // y = 5 is above y = 1, inside the region that has no upper bound.
        Assert.Equal(1, mask.FindPolygonAt(new PointF(0.2f, 5f)));
        // (0.2, 0.9) falls in the gap between the box and the unbounded region.
        Assert.Equal(-1, mask.FindPolygonAt(new PointF(0.2f, 0.9f)));
        // x = 0.5 lies right of the box's scaled maximum of 0.375, so no polygon is hit.
        Assert.Equal(-1, mask.FindPolygonAt(new PointF(0.5f, 0.5f)));
    }
}
