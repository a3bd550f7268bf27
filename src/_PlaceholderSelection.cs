// TEMPORARY placeholder so the build compiles while the selection issue is worked on; delete this file when the real methods exist.
using System;
namespace fenvovo
{
    internal partial class JGShapeMng
    {
        public void SetSelectAllShapes(bool isSelect, LayerType layerType) { throw new NotImplementedException(); }
        public void SetSelect(JgShape shape, bool isSelect, bool isKeyShift, bool isKeyCtrl) { throw new NotImplementedException(); }
        public void SetSelectRange(double left, double top, double right, double bottom, LayerType layerType) { throw new NotImplementedException(); }
        public void SetSelectPrev() { throw new NotImplementedException(); }
        public void SetSelectNext() { throw new NotImplementedException(); }
    }
}
