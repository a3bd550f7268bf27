// A stand-in for the Gerber-to-JCS converter that fenvovo ships at ruby\bin (ConvertGbrToJcs.exe).
// Usage: ConvertGbrToJcs <gerber file> <jcs file> [-xNM] [-yNM]
// Reads RS-274X (%FS, %MO, G01/G02/G03, G74/G75, D01/D02/D03, M02) and writes "JR Points_CSV" as
// JcsReader reads it: each drawn run as CP_S, CP_P ..., CP_E with an ARC record through the middle
// of each arc, and each flash as PTP. Coordinates stay in the file's units. -xNM/-yNM give the
// integer and decimal digits for a file without %FS, which then omits leading zeros.
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

class Program
{
    static int xInt = 2, xDec = 4, yInt = 2, yDec = 4;
    static bool trailingZerosOmitted = false;
    static readonly StringBuilder output = new StringBuilder("JR Points_CSV\r\n");
    static readonly List<(string Tag, double X, double Y)> run = new List<(string, double, double)>();

    static int Main(string[] args)
    {
        try
        {
            if (args.Length < 2)
                throw new ArgumentException("usage: ConvertGbrToJcs <gerber file> <jcs file> [-xNM] [-yNM]");
            foreach (string option in args.Skip(2))
            {
                Match m = Regex.Match(option, @"^-([xy])([0-9])([0-9])$");
                if (!m.Success)
                    throw new ArgumentException("unknown option " + option);
                if (m.Groups[1].Value == "x")
                    (xInt, xDec) = (m.Groups[2].Value[0] - '0', m.Groups[3].Value[0] - '0');
                else
                    (yInt, yDec) = (m.Groups[2].Value[0] - '0', m.Groups[3].Value[0] - '0');
            }
            Convert(File.ReadAllText(args[0]));
            File.WriteAllText(args[1], output.ToString());
            return 0;
        }
        catch (Exception e)
        {
            Console.Error.WriteLine("ConvertGbrToJcs: " + e.Message);
            return 1;
        }
    }

    static void Convert(string gerber)
    {
        double x = 0, y = 0;
        int interpolation = 1, operation = 2;
        bool multiQuadrant = false;
        // Extended commands are %...%, word commands end with '*'. Line breaks carry no meaning.
        MatchCollection blocks = Regex.Matches(gerber.Replace("\r", "").Replace("\n", ""), @"%([^%]*)%|([^%*]*)\*");
        if (blocks.Count == 0)
            throw new FormatException("no Gerber data");
        foreach (Match block in blocks)
        {
            if (block.Groups[1].Success)
            {
                foreach (string command in block.Groups[1].Value.Split('*'))
                    ReadExtended(command);
                continue;
            }
            string words = block.Groups[2].Value.Trim();
            if (words.StartsWith("G04") || words.Length == 0)
                continue;
            if (!Regex.IsMatch(words, @"^([A-Z][+-]?[0-9]+)+$"))
                throw new FormatException("bad block " + words);
            double? newX = null, newY = null;
            double i = 0, j = 0;
            bool hasOperation = false;
            foreach (Match word in Regex.Matches(words, @"([A-Z])([+-]?[0-9]+)"))
            {
                string value = word.Groups[2].Value;
                switch (word.Groups[1].Value)
                {
                    case "G":
                        int g = int.Parse(value);
                        if (g >= 1 && g <= 3) interpolation = g;
                        else if (g == 74) multiQuadrant = false;
                        else if (g == 75) multiQuadrant = true;
                        break;
                    case "X": newX = Coordinate(value, xInt, xDec); break;
                    case "Y": newY = Coordinate(value, yInt, yDec); break;
                    case "I": i = Coordinate(value, xInt, xDec); break;
                    case "J": j = Coordinate(value, yInt, yDec); break;
                    case "D":
                        int d = int.Parse(value);
                        if (d <= 3) { operation = d; hasOperation = true; }
                        break;
                    case "M":
                        if (int.Parse(value) == 2) { FlushRun(); return; }
                        break;
                    default:
                        throw new FormatException("unknown word " + word.Value);
                }
            }
            // A block without D code or coordinates only sets modes; coordinates without a D code
            // repeat the last operation (a deprecated form).
            if (!hasOperation && newX == null && newY == null)
                continue;
            double toX = newX ?? x, toY = newY ?? y;
            if (operation == 1)
            {
                if (run.Count == 0)
                    run.Add(("CP_S", x, y));
                if (interpolation == 1 && (toX != x || toY != y))
                    run.Add(("CP_P", toX, toY));
                else if (interpolation != 1)
                    AddArc(x, y, toX, toY, i, j, interpolation == 3, multiQuadrant);
            }
            else
            {
                FlushRun();
                if (operation == 3)
                    output.Append(Record("PTP", toX, toY));
            }
            (x, y) = (toX, toY);
        }
        FlushRun();
    }

    static void ReadExtended(string command)
    {
        if (command.StartsWith("FS"))
        {
            Match m = Regex.Match(command, @"^FS([LT]?)([AI])X([0-9])([0-9])Y([0-9])([0-9])$");
            if (!m.Success || m.Groups[2].Value == "I")
                throw new FormatException("unsupported format " + command);
            trailingZerosOmitted = m.Groups[1].Value == "T";
            xInt = m.Groups[3].Value[0] - '0'; xDec = m.Groups[4].Value[0] - '0';
            yInt = m.Groups[5].Value[0] - '0'; yDec = m.Groups[6].Value[0] - '0';
        }
        else if (command.StartsWith("MO") && command != "MOIN" && command != "MOMM")
            throw new FormatException("unknown unit " + command);
    }

    static double Coordinate(string value, int integerDigits, int decimalDigits)
    {
        bool negative = value.StartsWith("-");
        string digits = value.TrimStart('+', '-');
        if (trailingZerosOmitted)
            digits = digits.PadRight(integerDigits + decimalDigits, '0');
        double result = long.Parse(digits, CultureInfo.InvariantCulture) / Math.Pow(10, decimalDigits);
        return negative ? -result : result;
    }

    // Adds an arc from (x0,y0) to (x1,y1) as its middle point (ARC) and end point (CP_P). A full
    // circle is split in two halves, since three points cannot tell it apart from a dot.
    static void AddArc(double x0, double y0, double x1, double y1, double i, double j, bool counterClockwise, bool multiQuadrant)
    {
        double centerX = x0 + i, centerY = y0 + j;
        if (!multiQuadrant)
        {
            // Single quadrant: I and J are unsigned, the centre is the candidate whose arc spans at
            // most 90 degrees and whose radius fits both ends best.
            double best = double.MaxValue;
            foreach (double ci in new[] { Math.Abs(i), -Math.Abs(i) })
                foreach (double cj in new[] { Math.Abs(j), -Math.Abs(j) })
                {
                    double cx = x0 + ci, cy = y0 + cj;
                    double span = Sweep(x0 - cx, y0 - cy, x1 - cx, y1 - cy, counterClockwise, false);
                    double misfit = Math.Abs(Math.Sqrt(i * i + j * j) - Math.Sqrt((x1 - cx) * (x1 - cx) + (y1 - cy) * (y1 - cy)));
                    if (span <= Math.PI / 2 + 1e-9 && misfit < best)
                        (best, centerX, centerY) = (misfit, cx, cy);
                }
            if (best == double.MaxValue)
                throw new FormatException("no single quadrant arc fits " + x1 + "," + y1);
        }
        double radius = Math.Sqrt((x0 - centerX) * (x0 - centerX) + (y0 - centerY) * (y0 - centerY));
        double start = Math.Atan2(y0 - centerY, x0 - centerX);
        double sweep = Sweep(x0 - centerX, y0 - centerY, x1 - centerX, y1 - centerY, counterClockwise, multiQuadrant);
        if (sweep == 0)
            return;
        double direction = counterClockwise ? 1 : -1;
        int parts = sweep >= 2 * Math.PI ? 2 : 1;
        for (int k = 0; k < parts; k++)
        {
            double middle = start + direction * sweep * (2 * k + 1) / (2 * parts);
            run.Add(("ARC", centerX + radius * Math.Cos(middle), centerY + radius * Math.Sin(middle)));
            if (k < parts - 1)
            {
                double end = start + direction * sweep * (k + 1) / parts;
                run.Add(("CP_P", centerX + radius * Math.Cos(end), centerY + radius * Math.Sin(end)));
            }
        }
        run.Add(("CP_P", x1, y1));
    }

    // The angle swept from the start vector to the end vector in the given direction, in (0, 2pi];
    // equal ends give a full circle in multi quadrant mode and nothing in single quadrant mode.
    static double Sweep(double startX, double startY, double endX, double endY, bool counterClockwise, bool multiQuadrant)
    {
        if (startX == endX && startY == endY)
            return multiQuadrant ? 2 * Math.PI : 0;
        double sweep = Math.Atan2(endY, endX) - Math.Atan2(startY, startX);
        if (!counterClockwise)
            sweep = -sweep;
        while (sweep <= 0)
            sweep += 2 * Math.PI;
        return sweep;
    }

    // Writes the pending run; its last point ends the path.
    static void FlushRun()
    {
        if (run.Count > 1)
        {
            run[^1] = ("CP_E", run[^1].X, run[^1].Y);
            foreach (var point in run)
                output.Append(Record(point.Tag, point.X, point.Y));
        }
        run.Clear();
    }

    static string Record(string tag, double x, double y)
    {
        return string.Format(CultureInfo.InvariantCulture, "{0},{1:0.000###},{2:0.000###},0.000,0.00\r\n", tag, x, y);
    }
}
