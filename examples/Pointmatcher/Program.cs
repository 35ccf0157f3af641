/*
 * Reads a points file of bracketed sections into coordinate lists and gives the "measured" and
 * "control" sections to a PointMatcher. It then prints the match result and the control index for
 * each measured index. A "[name]" line starts a section, and each later line until the next header
 * holds X Y Z; blank and # lines are skipped. The exit code is 0 only when the result is OK.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Brimeto.TSC.Pointmatcher;

// Matches measured points to control points with the Pointmatcher library.
// Usage: Pointmatcher.Example [points file] [2d|3d] [distance precision in m]
class ConsoleLog : ILogListener
{
    public void OnLog(LogType type, string message)
    {
        Console.WriteLine("log " + type + ": " + message);
    }
}

static class Program
{
    static int Main(string[] args)
    {
        string file = args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "points.txt");
        bool mode3D = args.Length > 1 && args[1].Equals("3d", StringComparison.OrdinalIgnoreCase);
        double precision = args.Length > 2 ? double.Parse(args[2], CultureInfo.InvariantCulture) : 0.01;

        var sets = new Dictionary<string, List<CartesianCoordinates>>();
        List<CartesianCoordinates> current = null;
        foreach (string raw in File.ReadAllLines(file))
        {
            string line = raw.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
                continue;
            if (line.StartsWith("["))
            {
                // A repeated section name replaces the earlier list with a new empty one.
                sets[line.Trim('[', ']')] = current = new List<CartesianCoordinates>();
                continue;
            }
            // Split with a null separator splits on any whitespace. Columns after the third are
            // ignored, and a point line must follow a header, since current starts null.
            double[] v = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries)
                .Select(s => double.Parse(s, CultureInfo.InvariantCulture)).ToArray();
            current.Add(new CartesianCoordinates { X = v[0], Y = v[1], Z = v[2] });
        }

        var matcher = new PointMatcher();
        matcher.SetLogListener(new ConsoleLog());
        Console.WriteLine("measured points: " + matcher.SetMeasuredPoints(sets["measured"]));
        Console.WriteLine("control points:  " + matcher.SetControlPoints(sets["control"]));
        List<int> matched;
        PointMatcherResult result = matcher.MatchPoints(mode3D, precision, out matched);
        Console.WriteLine("result: " + result);
        for (int i = 0; i < matched.Count; i++)
            Console.WriteLine("measured " + i + " -> control " + matched[i]);
        return result == PointMatcherResult.OK ? 0 : 1;
    }
}
