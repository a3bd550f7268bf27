using fenvovo;
using Xunit;

namespace fenvovo.Tests
{
    // While a shape is drawn the tool is in edit1/edit2: JgConnectMng.UpdateConnectShapes joins
    // the drawn end only when GetEditConnectSide names its side.
    public class ConnectSideTests
    {
        [Theory]
        [InlineData(EditStatus.edit1, ConnectSide.startSide)]
        [InlineData(EditStatus.edit2, ConnectSide.endSide)]
        public void DrawnLineReportsTheSideBeingDrawn(EditStatus status, ConnectSide expected)
        {
            JgShape shape = new JgShape { ShapeType = ShapeType.line, EditStatus = status };
            Assert.Equal(expected, shape.GetEditConnectSide());
        }
    }
}
