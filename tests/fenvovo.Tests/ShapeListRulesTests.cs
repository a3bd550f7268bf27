/*
 * Runs private shape-list methods of JGShapeMng through reflection, without its constructor.
 * ManagerWith builds a manager holding only a shape list and an UndoMng. Call invokes a private
 * method by name. Line makes line shapes whose ends the tests then mark as connected. The tests
 * check that mirrored ends are not joined, and how a chain ending at the last list entry is
 * handled.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using fenvovo;
using Xunit;

namespace fenvovo.Tests
{
    // Auto-connect, import auto-connect and tool offset walk JGShapeMng's shape list. Its
    // constructor needs WPF, so the manager is made without it and given only the list.
    public class ShapeListRulesTests
    {
        private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

        private static JGShapeMng ManagerWith(params JgShape[] shapes)
        {
            // GetUninitializedObject skips the constructor, so every field other than the two set
            // below keeps its default value.
            JGShapeMng mng = (JGShapeMng)RuntimeHelpers.GetUninitializedObject(typeof(JGShapeMng));
            typeof(JGShapeMng).GetField("jgShapeList", Private).SetValue(mng, new List<JgShape>(shapes));
            typeof(JGShapeMng).GetField("undoMng", Private).SetValue(mng, new UndoMng());
            return mng;
        }

        private static object Call(JGShapeMng mng, string name, params object[] args)
        {
            // GetMethod finds private instance methods only, and the name must not be overloaded.
            // Invoke returns null for a void method and wraps any exception in
            // TargetInvocationException.
            return typeof(JGShapeMng).GetMethod(name, Private).Invoke(mng, args);
        }

        private static JgShape Line(double x1, double y1, double x2, double y2)
        {
            JgShape shape = new JgShape();
            shape.ShapeType = ShapeType.line;
            shape.Pt1.X = x1;
            shape.Pt1.Y = y1;
            shape.Pt2.X = x2;
            shape.Pt2.Y = y2;
            return shape;
        }

        [Fact]
        public void EndsMirroredAcrossAnAxisAreNotJoined()
        {
            JgShape baseLine = Line(0, 3, 5, 3);
            JgShape mirrored = Line(-5, 3, -10, 3);
            JGShapeMng mng = ManagerWith(baseLine, mirrored);
            Assert.Null(Call(mng, "AutoConnectFuncSub", baseLine, new List<JgShape> { baseLine }));
            // (5,3) and (-5,3) match in Y and in the size of X but not in its sign, so the points
            // must count as different and no partner may be found.
            Assert.False((bool)Call(mng, "isEqualsPt", baseLine.Pt2, mirrored.Pt1));
        }

        [Fact]
        public void ChainJoinedThroughTheLastShapeEndsThere()
        {
            JgShape first = Line(0, 0, 10, 0);
            JgShape last = Line(10, 0, 20, 0);
            first.IsConnectEndSide = true;
            last.IsConnectStartSide = true;
            last.IsConnectEndSide = true;
            JGShapeMng mng = ManagerWith(first, last);
            // The chain runs from index 0 to the last shape, at index 1. The result is boxed, so
            // it must be an int to equal 1.
            Assert.Equal(1, Call(mng, "GetPathEndIndex", first));
            // Auto-connect puts the last shape behind another; there is no next shape to take along.
            object[] args = { last, first, null };
            // Invoke writes ref and out values back into the array, so args[2] holds what the
            // method left in its third parameter.
            Call(mng, "connectWithUpdateConnectInfo", args);
            Assert.Null(args[2]);
        }
    }
}
