/*
 * Reads a line-oriented text mask format. The first line must be the exact header, followed by a
 * quoted mask name, a bit-period setting and any number of region blocks. Each block is a region
 * number line, a type line, a vertex-count line and then coordinate lines, gathered per region and
 * vertex kind in a MaskRegion. After reading, each region's main-area points become a polygon with
 * X scaled by the bit period, in a Mask using seconds and volts. Name, bit period and regions live
 * in instance fields, so one reader instance keeps them across Parse calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;

/// <summary>
/// Parser for .mf files.
/// </summary>
internal partial class MaskFileReader : IMaskParser
{
    private string maskName;
    private float bitPeriod;

    public Mask Parse(string path)
    {
        using (TextReader reader = File.OpenText(path))
        {
            // A different first line returns null rather than throwing.
            if(reader.ReadLine()!="MASK_FILE_861XX")
            {
                return null;
            }
            string line;

            while ((line = reader.ReadLine()) != null)
            {
                Match match;

                // Until a name is known, the first quoted text on a line is taken as the name;
                // later quoted lines fall through to the other tests.
                if (string.IsNullOrEmpty(maskName))
                {
                    match = maskNameRegex.Match(line);
                    if (match.Success)
                    {
                        maskName = match.Groups["maskname"].Value;
                        continue;
                    }
                }

                // This test keeps running until a non-zero period is read, so a period of 0 lets
                // later lines match again.
                if (bitPeriod == 0f)
                {
                    match = bitPeriodRegex.Match(line);
                    if (match.Success)
                    {
                        bitPeriod = float.Parse(match.Groups["bitperiod"].Value);
                        continue;
                    }
                }

                match = regionNumberRegex.Match(line);
                if (match.Success)
                {
                    var number = int.Parse(match.Groups["regionnumber"].Value);
                    // The type and count lines must follow the number line directly; otherwise the
                    // file is rejected with FileLoadException, which TryParse turns into null.
                    match = regionTypeRegex.Match(reader.ReadLine());
                    if (!match.Success)
                    {
                        throw new FileLoadException("Invalid Format");
                    }
                    // An unrecognized type name leaves type at default(RegionType) instead of
                    // failing.
                    RegionType type = default(RegionType);
                    try
                    {
                        type = (RegionType)Enum.Parse(typeof(RegionType), match.Groups["regiontype"].Value);
                    }
                    catch (FormatException)
                    { }
                    catch (ArgumentException)
                    { }

                    line = reader.ReadLine();
                    match = vertexCountRegex.Match(line);
                    if (!match.Success)
                    {
                        throw new FileLoadException("Invalid Format");
                    }
                    int noOfVertices = int.Parse(match.Groups["noofvertices"].Value);

                    if (!regions.ContainsKey(number))
                        regions[number]= new MaskRegion(number);

                    // The count is a target total for this region and kind. Lines that do not
                    // match the vertex pattern are skipped, and a repeated block for the same
                    // number and kind reads only enough lines to reach the new count.
                    while (noOfVertices != regions[number].GetVertexCount(GetVertexKind(type)))
                    {
                        line = reader.ReadLine();

                        // Running out of lines before the count is met is a format error.
                        if (line == null)
                            throw new FileLoadException("Invalid Format");
                        match = vertexRegex.Match(line);
                        if (match.Success)
                        {
                            var x = match.Groups["x"].Value;
                            // "Max" and "Min" mark unbounded coordinates and become positive and
                            // negative infinity before parsing.
                            x = x.Replace("Max", float.PositiveInfinity.ToString());
                            x = x.Replace("Min", float.NegativeInfinity.ToString());

                            var y = match.Groups["y"].Value;
                            y = y.Replace("Max", float.PositiveInfinity.ToString());
                            y = y.Replace("Min", float.NegativeInfinity.ToString());

                            regions[number].AddVertex(float.Parse(x), float.Parse(y), GetVertexKind(type));
                        }
                    }

                }
            }
            // Outline and hatch vertices are not carried into the mask; only MaskRegion.Points
            // become polygons.
            var result = new Mask(maskName, EngineeringUnit.Seconds, EngineeringUnit.Volts);
            foreach (MaskRegion i in regions.Values)
            {
                var regionVertex = new Polyline(i.Points);
                var maskContour = new Polyline();
                for (int htmp = 0; htmp < regionVertex.Count; htmp++)
                {
                    // X is multiplied by the bit period and Y is kept, so x 0.25 with a bit period
                    // of 4 gives 1.
                    maskContour.AddPoint(new PointF(regionVertex[htmp].X * bitPeriod, regionVertex[htmp].Y));
                }
                // Added through Polygons, so the mask's ListChanged handler subscribes each
                // contour and updates the x range.
                result.Polygons.Add(maskContour);
            }
            return result;
        }
    }

    /// <summary>
    /// Maps region types to MaskRegion vertex kinds: Outline to 1, Hatch to 2, and everything else
    /// to 0.
    /// </summary>
    private static int GetVertexKind(RegionType type)
    {
        switch (type)
        {
            case RegionType.Outline:
                return 1;
            case RegionType.Hatch:
                return 2;
            default:
                return 0;
        }
    }

    public IEnumerable Regions
    {
        get
        {
            return regions.Values;
        }
    }

    private readonly Regex maskNameRegex = 
        new Regex("\"(?<maskname>.*)\"",
                  RegexOptions.Compiled);
    /// <summary>
    /// Captures the value after the XDEL setting keyword, allowing signs, dots, digits and letters.
    /// </summary>
    private readonly Regex bitPeriodRegex =
        new Regex(":MTES:SCAL:XDEL(\\s?)*(?<bitperiod>[\\-\\.\\d\\w]+)",
                  RegexOptions.Compiled);
    private readonly Regex regionNumberRegex =
        new Regex("/\\*(\\s*)?Region Number(\\s*)?\\*/(\\s*)?(?<regionnumber>\\d*)",
                  RegexOptions.Compiled);
    private readonly Regex regionTypeRegex = new Regex(
        @"/\*(\s*)?Region Type(\s*)?\*/(\s*)?(?<regiontype>\w+)",
                  RegexOptions.Compiled);
    private readonly Regex vertexCountRegex = new Regex(
        @"/\*(\s*)?Number of vertices(\s*)?\*/(\s*)?(?<noofvertices>\d*)",
                  RegexOptions.Compiled);
    /// <summary>
    /// Matches an x,y pair with an optional leading plus; word characters let Max and Min tokens
    /// through.
    /// </summary>
    private readonly Regex vertexRegex = new Regex(
        @"\+?(?<x>\-?[\.\w]*)(\s*)?,(\s*)?\+?(?<y>\-?[\.\w]*)",
                  RegexOptions.Compiled);

    private readonly Dictionary<int,MaskRegion> regions = new Dictionary<int,MaskRegion>();
}
