using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;

namespace fenvovo
{
    //DXFインポート用ファイルリーダー
    class DxfReader : PointConverter
    {
        /// <summary>
        /// One shape as RegistNewShapeByCoordinate takes it: a point uses Pt1, a line and a circle
        /// Pt1 and Pt2, an arc Pt1 start, Pt2 end and Pt3 middle. Area is its extent in file units.
        /// </summary>
        internal struct DxfShape
        {
            public ShapeType Type;
            public Point Pt1, Pt2, Pt3;
            public Rect Area;
        }

        /// <summary>
        /// Shapes are registered into this manager, on the import layer.
        /// </summary>
        JGShapeMng shapeMng = null;

        public DxfReader(JGShapeMng shapeMng)
        {
            this.shapeMng = shapeMng;
        }

        /// <summary>
        /// Adds the drawing to the import layer. The whole file is read before the first shape is
        /// registered, so a bad file adds nothing. Any failure comes back as an Exception with the
        /// message "err DxfReader" and the cause as its inner exception, as in JcsReader.
        /// </summary>
        public void ReadFromFile(string path)
        {
            try
            {
                foreach (DxfShape s in ReadShapes(path))
                {
                    // Z and R are 0, as JcsReader passes for values it has none for. DXF entities
                    // stand alone, like JCS shapes written with CP_S and CP_E, so no end is joined.
                    shapeMng.RegistNewShapeByCoordinate(
                    s.Type,
                    s.Pt1.X, s.Pt1.Y, 0, 0, null,
                    s.Pt2.X, s.Pt2.Y, 0, 0, null,
                    s.Pt3.X, s.Pt3.Y, 0, 0, null,
                    false, false, LayerType.import, -1, true);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("err DxfReader");
                throw new Exception("err DxfReader", e);
            }
        }

        /// <summary>
        /// The drawing's extent in file units, because ConvertValues is not applied here. Arcs and
        /// circles count by their curve. As in JcsReader.GetObjectArea, a file without shapes gives
        /// a zero-size Rect at (0,0) and any failure an Exception "err DxfReader".
        /// </summary>
        public static Rect GetDxfOffset(string path)
        {
            try
            {
                Rect area = Rect.Empty;
                foreach (DxfShape s in ReadEntities(path))
                {
                    area.Union(s.Area);
                }
                return area.IsEmpty ? new Rect(0, 0, 0, 0) : area;
            }
            catch (Exception e)
            {
                Console.WriteLine("err DxfReader");
                throw new Exception("err DxfReader", e);
            }
        }

        /// <summary>
        /// The shapes of the file with ConvertValues applied to the points each type uses. A circle
        /// is converted as JcsReader converts CP_CS and CP_CC: the point on it and the centre, then
        /// the centre is pushed out to the opposite end of the diameter.
        /// </summary>
        internal List<DxfShape> ReadShapes(string path)
        {
            List<DxfShape> shapes = ReadEntities(path);
            for (int i = 0; i < shapes.Count; i++)
            {
                DxfShape s = shapes[i];
                s.Pt1 = ConvertPoint(s.Pt1);
                if (s.Type != ShapeType.point) s.Pt2 = ConvertPoint(s.Pt2);
                if (s.Type == ShapeType.arc) s.Pt3 = ConvertPoint(s.Pt3);
                if (s.Type == ShapeType.ellipse) s.Pt2 = s.Pt1 + (s.Pt2 - s.Pt1) * 2;
                shapes[i] = s;
            }
            return shapes;
        }

        private Point ConvertPoint(Point point)
        {
            double x = point.X;
            double y = point.Y;
            ConvertValues(ref x, ref y);
            return new Point(x, y);
        }

        /// <summary>
        /// Reads the ENTITIES section of an ASCII DXF file, a group code line then a value line
        /// for each pair, into shapes in file units. POINT, LINE, CIRCLE, ARC and the segments of
        /// LWPOLYLINE are read, and other entities skipped. A file without an ENTITIES section, or
        /// one ending before its ENDSEC, is a format error.
        /// </summary>
        internal static List<DxfShape> ReadEntities(string path)
        {
            string[] lines = File.ReadAllLines(path);
            List<DxfShape> shapes = new List<DxfShape>();
            int i = 0;
            // The section opens with the pairs "0 SECTION" and "2 ENTITIES".
            while (i + 3 < lines.Length && !(lines[i].Trim() == "0" && lines[i + 1].Trim() == "SECTION"
                && lines[i + 2].Trim() == "2" && lines[i + 3].Trim() == "ENTITIES"))
            {
                i += 2;
            }
            string type = null;
            List<KeyValuePair<int, string>> pairs = new List<KeyValuePair<int, string>>();
            for (i += 4; i + 1 < lines.Length; i += 2)
            {
                int code = JgUtility.ParseStrToInt(lines[i]);
                string value = lines[i + 1].Trim();
                if (code != 0)
                {
                    pairs.Add(new KeyValuePair<int, string>(code, value));
                    continue;
                }
                // Group code 0 ends the entity before it and starts the next one.
                AddEntity(shapes, type, pairs);
                if (value == "ENDSEC")
                {
                    return shapes;
                }
                type = value;
                pairs.Clear();
            }
            throw new Exception("err dxf format");
        }

        /// <summary>
        /// Adds the shapes of one entity. Angles are degrees counter-clockwise from +X.
        /// </summary>
        private static void AddEntity(List<DxfShape> shapes, string type, List<KeyValuePair<int, string>> pairs)
        {
            int first = shapes.Count;
            switch (type)
            {
                case "POINT":
                    {
                        Point p = new Point(Number(pairs, 10), Number(pairs, 20));
                        shapes.Add(new DxfShape { Type = ShapeType.point, Pt1 = p, Area = new Rect(p, p) });
                        break;
                    }
                case "LINE":
                    AddLine(shapes, new Point(Number(pairs, 10), Number(pairs, 20)), new Point(Number(pairs, 11), Number(pairs, 21)));
                    break;
                case "CIRCLE":
                    {
                        // Kept as JCS gives a circle: Pt1 a point on it (at 0 degrees), Pt2 the centre.
                        Point c = new Point(Number(pairs, 10), Number(pairs, 20));
                        double r = Number(pairs, 40);
                        shapes.Add(new DxfShape { Type = ShapeType.ellipse, Pt1 = AtAngle(c, r, 0), Pt2 = c,
                            Area = new Rect(c.X - r, c.Y - r, r * 2, r * 2) });
                        break;
                    }
                case "ARC":
                    {
                        Point c = new Point(Number(pairs, 10), Number(pairs, 20));
                        double r = Number(pairs, 40);
                        double start = Number(pairs, 50);
                        // The arc runs counter-clockwise from 50 to 51, so 350 to 10 sweeps 20
                        // degrees and has its middle at 0.
                        double sweep = (Number(pairs, 51) - start) % 360;
                        if (sweep <= 0) sweep += 360;
                        AddArc(shapes, c, r, start, sweep);
                        break;
                    }
                case "LWPOLYLINE":
                    {
                        // Every 10 starts a vertex and the 20 and 42 (bulge) after it give its y and
                        // the bend of the segment from it to the next vertex.
                        List<Point> points = new List<Point>();
                        List<double> bulges = new List<double>();
                        foreach (KeyValuePair<int, string> pair in pairs)
                        {
                            if (pair.Key == 10)
                            {
                                points.Add(new Point(JgUtility.ParseStrToDouble(pair.Value), 0));
                                bulges.Add(0);
                            }
                            if (pair.Key == 20 && points.Count > 0)
                            {
                                points[points.Count - 1] = new Point(points[points.Count - 1].X, JgUtility.ParseStrToDouble(pair.Value));
                            }
                            if (pair.Key == 42 && points.Count > 0) bulges[points.Count - 1] = JgUtility.ParseStrToDouble(pair.Value);
                        }
                        for (int k = 1; k < points.Count; k++)
                        {
                            AddSegment(shapes, points[k - 1], points[k], bulges[k - 1]);
                        }
                        // Bit 1 of flag 70 closes the outline back to the first vertex.
                        if (((int)Number(pairs, 70) & 1) != 0 && points.Count > 2)
                        {
                            AddSegment(shapes, points[points.Count - 1], points[0], bulges[points.Count - 1]);
                        }
                        break;
                    }
            }
            // ARC, CIRCLE and LWPOLYLINE are given in their own coordinates, whose X is the negated
            // world X when the extrusion direction is (0,0,-1); so their arcs run clockwise.
            if (Number(pairs, 230) < 0 && type != "LINE" && type != "POINT")
            {
                for (int k = first; k < shapes.Count; k++)
                {
                    DxfShape s = shapes[k];
                    s.Pt1.X = -s.Pt1.X;
                    s.Pt2.X = -s.Pt2.X;
                    s.Pt3.X = -s.Pt3.X;
                    s.Area.X = -s.Area.Right;
                    shapes[k] = s;
                }
            }
        }

        /// <summary>
        /// A polyline segment: a line, or for a bulge b other than 0 the arc sweeping 4 * atan(b)
        /// radians, counter-clockwise when b is positive.
        /// </summary>
        private static void AddSegment(List<DxfShape> shapes, Point p1, Point p2, double bulge)
        {
            if (bulge == 0)
            {
                AddLine(shapes, p1, p2);
                return;
            }
            // The centre is off the chord's middle to its left by half the chord / tan(sweep / 2).
            Vector chord = p2 - p1;
            Point c = p1 + chord / 2 + new Vector(-chord.Y, chord.X) / (2 * Math.Tan(2 * Math.Atan(bulge)));
            AddArc(shapes, c, (p1 - c).Length, Math.Atan2(p1.Y - c.Y, p1.X - c.X) * 180 / Math.PI, Math.Atan(bulge) * 720 / Math.PI);
        }

        /// <summary>
        /// An arc from start sweeping the given degrees, counter-clockwise when positive.
        /// </summary>
        private static void AddArc(List<DxfShape> shapes, Point c, double r, double start, double sweep)
        {
            DxfShape s = new DxfShape { Type = ShapeType.arc, Pt1 = AtAngle(c, r, start),
                Pt2 = AtAngle(c, r, start + sweep), Pt3 = AtAngle(c, r, start + sweep / 2) };
            // The extent is the ends plus each of 0, 90, 180 and 270 degrees the sweep passes.
            s.Area = new Rect(s.Pt1, s.Pt2);
            double from = Math.Min(start, start + sweep);
            for (int k = 0; k < 360; k += 90)
            {
                if (((k - from) % 360 + 360) % 360 < Math.Abs(sweep)) s.Area.Union(AtAngle(c, r, k));
            }
            shapes.Add(s);
        }

        private static void AddLine(List<DxfShape> shapes, Point p1, Point p2)
        {
            shapes.Add(new DxfShape { Type = ShapeType.line, Pt1 = p1, Pt2 = p2, Area = new Rect(p1, p2) });
        }

        private static Point AtAngle(Point center, double radius, double degree)
        {
            double rad = degree * Math.PI / 180;
            return new Point(center.X + radius * Math.Cos(rad), center.Y + radius * Math.Sin(rad));
        }

        /// <summary>
        /// The value of the first pair with this group code, parsed with ParseInfo.Culture, or 0
        /// (the DXF default) when the entity has none.
        /// </summary>
        private static double Number(List<KeyValuePair<int, string>> pairs, int code)
        {
            foreach (KeyValuePair<int, string> pair in pairs)
            {
                if (pair.Key == code) return JgUtility.ParseStrToDouble(pair.Value);
            }
            return 0;
        }
    }
}
