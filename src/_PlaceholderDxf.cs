// TEMPORARY placeholder so the build compiles while the DXF issue is worked on; delete this file when the real DxfReader exists.
using System;
using System.Windows;
namespace fenvovo
{
    class DxfReader : PointConverter
    {
        public DxfReader(JGShapeMng shapeMng) { throw new NotImplementedException(); }
        public void ReadFromFile(string path) { throw new NotImplementedException(); }
        public static Rect GetDxfOffset(string path) { throw new NotImplementedException(); }
    }
}
