/*
 * Pins down rules that path sorting, fillet geometry, converter output bounds, two-point fitting,
 * saved point and name lists, and program data rely on. Several tests reach private members
 * through reflection, so renaming those members breaks the tests at run time rather than at
 * compile time. Tests that change static state (the home point flag, the language setting, the
 * current culture, the image opacity) save it first and restore it in a finally block, and every
 * temp file is deleted the same way.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Xml;
using fenvovo;
using Xunit;

namespace fenvovo.Tests
{
    // The rules that sorting, auto arc, Gerber import, designating points and saving rest on.
    public class PathRulesTests
    {
        /// <summary>
        /// Only Pt1 is set, because the sort test orders shapes by their first point and leaves
        /// every other field at its default.
        /// </summary>
        private static JgShape ShapeAt(double x, double y)
        {
            JgShape shape = new JgShape();
            shape.Pt1.X = x;
            shape.Pt1.Y = y;
            return shape;
        }

        /// <summary>
        /// Each case names a private static comparer in OrderMng; a misspelt name makes GetMethod
        /// return null and CreateDelegate throw. Down and right give the reverse of up and left.
        /// </summary>
        [Theory]
        [InlineData(SortDirection.up, "listCompareToUp", "B,C,A")]
        [InlineData(SortDirection.down, "listCompareToDown", "A,C,B")]
        [InlineData(SortDirection.left, "listCompareToLeft", "C,A,B")]
        [InlineData(SortDirection.right, "listCompareToRight", "B,A,C")]
        public void SortByDirectionOrdersPathsByTheirFirstPoint(SortDirection direction, string comparerName, string expected)
        {
            // A (5,0), B (0,10), C (10,5): up takes the largest Y first, left the largest X first.
            Assert.True(Enum.IsDefined(typeof(SortDirection), direction));
            // The dictionary only maps each sorted shape back to its letter so the order can be
            // compared as one string.
            var names = new Dictionary<JgShape, string> { { ShapeAt(5, 0), "A" }, { ShapeAt(0, 10), "B" }, { ShapeAt(10, 5), "C" } };
            var list = new List<JgShape>(names.Keys);
            // The comparer must be a non-public static method taking two JgShape and returning
            // int, or it cannot be bound as a Comparison<JgShape>.
            MethodInfo comparer = typeof(OrderMng).GetMethod(comparerName, BindingFlags.NonPublic | BindingFlags.Static);
            list.Sort((Comparison<JgShape>)Delegate.CreateDelegate(typeof(Comparison<JgShape>), comparer));
            Assert.Equal(expected, string.Join(",", list.ConvertAll(s => names[s])));
        }

        [Fact]
        public void FilletOfARightAngleTouchesBothLines()
        {
            // The outputs are passed by ref, so they need a value before the call.
            Point central = new Point(), ab = new Point(), cb = new Point(), arc = new Point();
            // The arguments are the arm end A, the corner B, the arm end C and the radius; a right
            // angle at the origin with r = 2 puts the centre r from each arm, at (2,2).
            EnumAngleStatus status = new CulcFillet().GetCentralPointOfInscribedCircle(
                new Point(10, 0), new Point(0, 0), new Point(0, 10), 2, ref central, ref ab, ref cb, ref arc);
            Assert.Equal(EnumAngleStatus.Normal, status);
            AssertNear(new Point(2, 2), central);
            AssertNear(new Point(2, 0), ab);
            // Each contact point is the foot of the perpendicular from the centre, here 2 along
            // each arm from the corner.
            AssertNear(new Point(0, 2), cb);
            // The arc's middle point lies on the bisector, r away from the centre towards the corner.
            AssertNear(new Point(2 - Math.Sqrt(2), 2 - Math.Sqrt(2)), arc);
        }

        [Fact]
        public void FilletOfAnObtuseCornerAndOfATooLargeRadius()
        {
            Point central = new Point(), ab = new Point(), cb = new Point(), arc = new Point();
            // 135 degrees between (10,0) and (-10,10): the centre is r / sin(67.5) from the corner.
            EnumAngleStatus status = new CulcFillet().GetCentralPointOfInscribedCircle(
                new Point(10, 0), new Point(0, 0), new Point(-10, 10), 1, ref central, ref ab, ref cb, ref arc);
            Assert.Equal(EnumAngleStatus.Normal, status);
            // d is the corner-to-centre distance: 1 / sin 67.5 ≈ 1.082, which gives a centre near
            // (0.414, 1.0), one radius above AB.
            double d = 1 / Math.Sin(67.5 * Math.PI / 180);
            AssertNear(new Point(d * Math.Cos(67.5 * Math.PI / 180), d * Math.Sin(67.5 * Math.PI / 180)), central);
            // AB lies on the x axis, so its contact point sits straight below the centre.
            AssertNear(new Point(central.X, 0), ab);

            // A radius whose contact point falls beyond the segment AB is refused.
            status = new CulcFillet().GetCentralPointOfInscribedCircle(
                new Point(1, 0), new Point(0, 0), new Point(0, 10), 5, ref central, ref ab, ref cb, ref arc);
            // With r = 5 on a right angle the contact point would be (5,0), four units past A at
            // (1,0).
            Assert.Equal(EnumAngleStatus.ContactPoinNotExitOnABLine, status);

            // Points on one line, where rounding puts the cosine just past 1 or -1, are no corner.
            status = new CulcFillet().GetCentralPointOfInscribedCircle(
                new Point(1, 5), new Point(0, 0), new Point(2, 10), 1, ref central, ref ab, ref cb, ref arc);
            // (1,5) and (2,10) point the same way from the corner, so the angle is zero; (-1,-5)
            // points the opposite way, so the next case is a straight angle.
            Assert.Equal(EnumAngleStatus.ZeroAngle, status);
            status = new CulcFillet().GetCentralPointOfInscribedCircle(
                new Point(1, 5), new Point(0, 0), new Point(-1, -5), 1, ref central, ref ab, ref cb, ref arc);
            Assert.Equal(EnumAngleStatus.StraightAngle, status);
        }

        [Fact]
        public void ConverterOutputAreaSpansLinesArcsAndFlashes()
        {
            // The shape of what the Gerber converter writes: a run with an arc, and two flashes.
            string path = Path.GetTempFileName();
            // After the header line, each record is a type tag followed by X, Y and two more
            // fields. The arc runs from (10,0) through (12,2) to (10,4), so its centre is (10,2)
            // and its radius 2, reaching x = 12. The flashes give x = -1.5 and y = 6.25, hence a
            // width of 13.5.
            File.WriteAllText(path, "JR Points_CSV\r\nCP_S,0.000,0.000,0.000,0.00\r\nCP_P,10.000,0.000,0.000,0.00\r\n"
                + "ARC,12.000,2.000,0.000,0.00\r\nCP_E,10.000,4.000,0.000,0.00\r\nPTP,-1.500,0.500,0.000,0.00\r\nPTP,0.500,6.250,0.000,0.00\r\n");
            try
            {
                Rect area = JcsReader.GetObjectArea(path);
                Assert.Equal(new Rect(-1.5, 0, 13.5, 6.25), area);

                // An arc from 53 degrees round through 90, 180 and 270 to 37 spans the whole circle.
                File.WriteAllText(path, "JR Points_CSV\r\nCP_S,6.000,8.000,0.000,0.00\r\nARC,-10.000,0.000,0.000,0.00\r\nCP_E,8.000,6.000,0.000,0.00\r\n");
                // All three points lie on the circle of radius 10 about the origin, so the
                // expected area is that circle's square.
                area = JcsReader.GetObjectArea(path);
                // The area is rounded to 6 places because bounds taken from trigonometry carry
                // small floating-point errors.
                Assert.Equal(new Rect(-10, -10, 20, 20), new Rect(Math.Round(area.X, 6), Math.Round(area.Y, 6), Math.Round(area.Width, 6), Math.Round(area.Height, 6)));
            }
            finally { File.Delete(path); }
        }

        [Fact]
        public void TwoPointFitGivesMoveScaleAndAngle()
        {
            // The outputs are passed by ref and must be initialised before the call.
            double moveX = 0, moveY = 0, centerX = 0, centerY = 0, angle = 0, scale = 0;
            // (0,0)-(10,0) onto (5,5)-(5,25): moved by (5,5), doubled, turned 90 degrees counter-clockwise.
            JgMath.CulcTranslateInfo(0, 0, 10, 0, 5, 5, 5, 25, ref moveX, ref moveY, ref centerX, ref centerY, ref angle, ref scale);
            // The first source point (0,0) maps to (5,5), and the length grows from 10 to 20,
            // giving a scale of 2.
            Assert.Equal(5, moveX, 6);
            Assert.Equal(5, moveY, 6);
            Assert.Equal(2, scale, 6);
            // A 90-degree counter-clockwise turn comes back as 270 here, so the angle uses that
            // convention.
            Assert.Equal(270, angle, 6);
            // In this case the centre equals the first source point.
            Assert.Equal(0, centerX, 6);
            Assert.Equal(0, centerY, 6);
        }

        [Theory]
        [InlineData(true, "1")]
        [InlineData(false, "0")]
        public void SavedPointListWritesTheHomePointAsOneOrZero(bool homeExists, string expected)
        {
            string path = Path.GetTempFileName();
            // The flag is static and shared across tests, so its value is kept to be put back
            // afterwards.
            bool saved = ProjectMng.IsHomePointExist;
            try
            {
                ProjectMng.IsHomePointExist = homeExists;
                // Even with empty shape and name lists, the file must contain a PointList element
                // that carries the flag.
                new JrmlParser().WriteJrmlData(path, new List<JgShape>(), new List<_pointnamedata>());
                XmlDocument doc = new XmlDocument();
                doc.Load(path);
                XmlElement pointList = (XmlElement)doc.SelectSingleNode("//PointList");
                Assert.Equal(expected, pointList.GetAttribute("WHomeExist"));

            }
            finally
            {
                ProjectMng.IsHomePointExist = saved;
                File.Delete(path);
            }
        }

        [Fact]
        public void SavedNameWithoutTypeNameShowsItsLanguageNameWhenRead()
        {
            string path = Path.GetTempFileName();
            string language = Properties.Settings.Default.appLanguage;
            try
            {
                // Only the number and the two language names are filled in; no type name is set.
                var names = new List<_pointnamedata> { new _pointnamedata { No = 1, NameJp = "始点", NameEn = "Start" } };
                new JrmlParser().WriteJrmlData(path, new List<JgShape>(), names);
                XmlDocument doc = new XmlDocument();
                doc.Load(path);

                // GetUninitializedObject skips the constructor, so _nameList is null until it is
                // set by hand before ParseNameList adds to it.
                JGShapeMng mng = (JGShapeMng)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(JGShapeMng));
                typeof(JGShapeMng).GetField("_nameList", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(mng, new List<_pointnamedata>());
                JrmlParser parser = new JrmlParser();
                typeof(JrmlParser).GetField("m_shapeMng", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(parser, mng);
                // The NameList written above is read back into the manager that the parser now
                // points to.
                typeof(JrmlParser).GetMethod("ParseNameList", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(parser, new object[] { doc.SelectSingleNode("//NameList") });

                JgPoint point = new JgPoint();
                point.CreateExtendData();
                // TypeNo 1 matches the saved name's No, which links the point to that name.
                point.Extend.TypeNo = 1;
                Properties.Settings.Default.appLanguage = CultureString.EngString;
                // The parser and the manager must both resolve the English name for the same
                // point.
                Assert.Equal("Start", typeof(JrmlParser).GetMethod("getShapeTooltip", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(parser, new object[] { point }));
                Assert.Equal("Start", typeof(JGShapeMng).GetMethod("getTooltipName", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(mng, new object[] { point }));
            }
            finally
            {
                Properties.Settings.Default.appLanguage = language;
                File.Delete(path);
            }
        }

        [Fact]
        public void ProgramDataKeepsFractionsWhereTheLocaleWritesCommas()
        {
            CultureInfo saved = CultureInfo.CurrentCulture;
            double opacity = ProjectMng.ImageOpacity;
            try
            {
                // German formatting writes 0.8 as "0,8", so the round trip holds only if writing
                // and parsing agree whatever the culture.
                CultureInfo.CurrentCulture = CultureInfo.GetCultureInfo("de-DE");
                ProjectMng.ImageOpacity = 0.8;
                string text = ProjectMng.SaveProgramDataToString(null);
                // Resetting to 0 makes sure the final value can only have come from parsing.
                ProjectMng.ImageOpacity = 0;
                ProjectMng.ParseProgramData(text, null);
                Assert.Equal(0.8, ProjectMng.ImageOpacity);
            }
            finally
            {
                CultureInfo.CurrentCulture = saved;
                ProjectMng.ImageOpacity = opacity;
            }
        }

        /// <summary>
        /// Compares each coordinate to 6 decimal places, allowing for floating-point error in the
        /// geometry.
        /// </summary>
        private static void AssertNear(Point expected, Point actual)
        {
            Assert.Equal(expected.X, actual.X, 6);
            Assert.Equal(expected.Y, actual.Y, 6);
        }
    }
}
