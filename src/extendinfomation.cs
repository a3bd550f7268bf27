/*
 * Holds one point's extra settings: a set of numbers, five user data slots and an edited flag,
 * with Hand defaulting to 1 and Speed to 10. It can overwrite itself field by field from another
 * instance, so a snapshot can be taken without sharing the object.
 */
namespace fenvovo
{
    class ExtendInfomation
    {
        public string PointNo = "";
        public int SpecialPoint;
        public int TypeNo;
        public string TypeJcs = "";
        public int Hand = 1;
        public double MT1;
        public double MT2;
        public double Speed = 10;
        public int CondNo;
        public int BeforeJobNo;
        public int MoveJobNo;
        public int JobNo;
        public int CPJobNo;
        public int PTPNo;
        public int CPNo;
        public int TolNo;
        public int PalNo;
        public int WorkNo;
        public int ExeNo;
        public int TagCode;
        public int UserData1;
        public int UserData2;
        public int UserData3;
        public int UserData4;
        public int UserData5;
        public bool IsEdited;

        /// <summary>
        /// 拡張データスロットに、さらにデータを保存した時はこれに渡してやる
        /// </summary>
        /// <param name="src"></param>
        public void CopyData(ExtendInfomation src)
        {
            // A null source leaves every field unchanged, so callers may pass a point's optional
            // data without checking it first.
            if (src == null)
            {
                return;
            }
            // Strings are assigned by reference, which acts as a copy because .NET strings cannot
            // be changed in place.
            this.PointNo = src.PointNo;
            this.SpecialPoint = src.SpecialPoint;
            this.TypeNo = src.TypeNo;
            this.TypeJcs = src.TypeJcs;
            this.Hand = src.Hand;
            this.MT1 = src.MT1;
            this.MT2 = src.MT2;
            this.Speed = src.Speed;
            this.CondNo = src.CondNo;
            this.BeforeJobNo = src.BeforeJobNo;
            this.MoveJobNo = src.MoveJobNo;
            this.JobNo = src.JobNo;
            this.CPJobNo = src.CPJobNo;
            this.PTPNo = src.PTPNo;
            this.CPNo = src.CPNo;
            this.TolNo = src.TolNo;
            this.PalNo = src.PalNo;
            this.WorkNo = src.WorkNo;
            this.ExeNo = src.ExeNo;
            this.TagCode = src.TagCode;
            this.UserData1 = src.UserData1;
            this.UserData2 = src.UserData2;
            this.UserData3 = src.UserData3;
            this.UserData4 = src.UserData4;
            this.UserData5 = src.UserData5;
            // The edited flag is copied too, so the target reports the same edited state as the
            // source.
            this.IsEdited = src.IsEdited;
        }
    }
}
