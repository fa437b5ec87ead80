using System.Collections.Generic;
using System;
using System.Text.RegularExpressions;
using System.IO;
using System.Drawing;

/// <summary>
/// Parses a LDS file into a mask.
/// </summary>
class MaskFileParser : IMaskParser
{
    /// <summary>
    /// Contains the mask name if this is a .profile.ini file.
    /// </summary>
    private String maskName;
    
    /// <summary>
    /// Contains the time scale derived from the bit rate.
    /// </summary>
    private float third;

    /// <summary>
    /// Contains the scale derived from the value by division.
    /// </summary>
    private float second;
    /// <summary>
    /// Only the first match of each header line is used, so later repeats are ignored.
    /// </summary>
    private readonly Regex maskReg = new Regex(@"Mask Name (\s*)?=(\s*)?(?<maskname>[\s\w]*)", RegexOptions.Compiled);

    private readonly Regex firstReg = new Regex(@"\[Polygon(\s?)*(?<regionnumber>\d*)\]", RegexOptions.Compiled);
    private readonly Regex nvertReg = new Regex(@"Number of Vertex(\s?)*=(\s?)*(?<noofvertices>\d+)", RegexOptions.Compiled);
    private readonly Regex bitrateReg = new Regex(@"Bit Rate(\s?)*=(\s?)*(?<bitrate>[\-\.\d\w]+)(\s?)*Mbps", RegexOptions.Compiled);
    private readonly Regex divisionReg = new Regex(@"Value by Division(\s?)*=(\s?)*(?<voltsdiv>[\-\d\w]+)", RegexOptions.Compiled);
    private readonly Regex valuesReg = new Regex(@"\+?(?<x>\-?[\.\w]*)(\s*)?,(\s*)?\+?(?<y>\-?[\.\w]*)", RegexOptions.Compiled);

    private readonly Dictionary<int, MaskRegion> regions = new Dictionary<int, MaskRegion>();

    /// <summary>
    /// Parses the specified .LDS file.
    /// </summary>
    /// <param name="path">The path.</param>
    /// <returns>The parsed mask, or null if the file is not recognised.</returns>
    public Mask Parse(String path) {
        using (TextReader reader = File.OpenText(path)) {
            String line = reader.ReadLine();
            // The file must begin with a [COMMON] line; any other file gives null without being
            // read further.
            if (line != "[COMMON]") {
                return null;
            }
            while ((line = reader.ReadLine()) != null) {
                // Try and load the mask name.
                if (String.IsNullOrEmpty(maskName)) {
                    Match match1 = maskReg.Match(line);
                    if (match1.Success) {
                        maskName = match1.Groups["maskname"].Value;
                        continue;
                    }
                }

                // A value of zero means not read yet, so a bit rate of exactly zero would be
                // matched again on each later line.
                if (third == 0) {
                    Match match2 = bitrateReg.Match(line);
                    if (match2.Success) {
                        // third is the time taken by one bit in seconds. For example, Bit Rate = 2
                        // Mbps gives 5e-7 s, and X values are multiplied by it.
                        third = (1f / 1000000) / float.Parse(match2.Groups["bitrate"].Value);
                        continue;
                    }
                }

                if (second == 0) {
                    Match match2 = divisionReg.Match(line);
                    if (match2.Success) {
                        // second is computed but the region Y values are not scaled by it.
                        second = ((10 * float.Parse(match2.Groups["voltsdiv"].Value) / 2));
                        continue;
                    }
                }

                Match first = firstReg.Match(line);
                if (first.Success) {
                    // An empty region number fails int.Parse and throws FormatException.
                    int id = int.Parse(first.Groups["regionnumber"].Value);

                    // Get the number of vertices.
                    line = reader.ReadLine();
                    Match polyMatch = nvertReg.Match(line);
                    if (!polyMatch.Success) {
                        throw new FileLoadException("Invalid Format");
                    }
                    int vertices = int.Parse(polyMatch.Groups["noofvertices"].Value);

                    // Add a new region.
                    if (!regions.ContainsKey(id)) {
                        regions[id] = new MaskRegion(id);
                    }

                    // Now we know how many vertices to look for, so strip those off.
                    while (vertices != regions[id].GetVertexCount(0)) {
                        line = reader.ReadLine();
                        if (line == null) {
                            throw new FileLoadException("Invalid Format");
                        }

                        // Parse the next value.
                        Match valueMatch = valuesReg.Match(line);
                        if (valueMatch.Success) {
                            // Parse the x and y values.
                            String x = valueMatch.Groups["x"].Value;
                            // MAX and MIN become infinities written in the current culture so that
                            // float.Parse, which also uses the current culture, can read them
                            // back.
                            x = x.Replace("MAX", float.PositiveInfinity.ToString());
                            x = x.Replace("MIN", float.NegativeInfinity.ToString());

                            String y = valueMatch.Groups["y"].Value;
                            y = y.Replace("MAX", float.PositiveInfinity.ToString());
                            y = y.Replace("MIN", float.NegativeInfinity.ToString());

                            // Add the point.
                            regions[id].AddVertex(
                                float.Parse(x),
                                float.Parse(y),
                                0);
                        }
                    }
                }
            }

            Mask profile = new Mask(maskName, EngineeringUnit.Seconds, EngineeringUnit.Volts);

            // Create the scaled polygons.
            foreach (MaskRegion region in regions.Values) {
                // Create the initial polygon.
                Polyline source = new Polyline(region.Points);

                // Create the scaled polygon.
                Polyline scaled = new Polyline();

                for (int i = 0; i < source.Count; i++) {
                    scaled.AddPoint(new PointF(source[i].X * third, source[i].Y));
                }

                profile.Polygons.Add(scaled);
            }

            return profile;
        }
    }
}
