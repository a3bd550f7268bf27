/*
 * Stores a point's X, Y, Z and R, rounding X and Y to three decimals and R to two on each
 * assignment while Z is kept as given. A point can also carry an ExtendInfomation record, created
 * on request. The copy, clear and set helpers all go through these setters, so their values are
 * rounded the same way.
 */
using System;

namespace fenvovo
{
    /// <summary>
    /// XYZR座標を取り扱うクラス
    /// </summary>
    class JgPoint
    {
        /// <summary>
        /// X座標[mm]
        /// </summary>
        private double x;

        /// <summary>
        /// Y座標[mm]
        /// </summary>
        private double y;

        /// <summary>
        /// Z座標[mm]
        /// </summary>
        private double z;

        /// <summary>
        /// R座標[°]
        /// </summary>
        private double r;

        /// <summary>
        /// 拡張データ
        /// </summary>
        public ExtendInfomation Extend;

        public double X
        {
            get { return x; }
            // For example, 12.34567 is stored as 12.346.
            set { x = Math.Round(value, 3); }
        }

        public double Y
        {
            get { return y; }
            set { y = Math.Round(value, 3); }
        }

        public double Z
        {
            get { return z; }
            // Z has no rounding, so it keeps the full value it is given.
            set { z = value; }
        }

        public double R
        {
            get { return r; }
            // For example, 45.678 is stored as 45.68.
            set { r = Math.Round(value, 2); }
        }

        public JgPoint()
        {
        }

        /// <summary>
        /// XYZRデータをコピーする
        /// </summary>
        /// <param name="src"></param>
        public void CopyXYZR(JgPoint src)
        {
            // Only coordinates are copied; this point's Extend is left as it was.
            this.X = src.X;
            this.Y = src.Y;
            this.Z = src.Z;
            this.R = src.R;
        }

        /// <summary>
        /// XYZRデータを初期化する
        /// </summary>
        public void ClearXYZR()
        {
            this.X = 0.0d;
            this.Y = 0.0d;
            this.Z = 0.0d;
            this.R = 0.0d;
        }

        /// <summary>
        /// 開きにくる拡張データがオブジェクトを作れるようにしておく
        /// </summary>
        public void CreateExtendData()
        {
            // An existing Extend is kept, so repeated calls do not discard its data.
            if (this.Extend == null)
            {
                this.Extend = new ExtendInfomation();
            }
        }

        /// <summary>
        /// XY座標を設定する
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public void SetCoordinate(double x, double y)
        {
            this.X = x;
            this.Y = y;
        }

        /// <summary>
        /// XY座標を設定する
        /// </summary>
        /// <param name="pt">座標</param>
        public void SetCoordinate(System.Windows.Point pt)
        {
            this.X = pt.X;
            this.Y = pt.Y;
        }

        /// <summary>
        /// XYZR座標を得る
        /// </summary>
        /// <returns>"x,y,z,r"形式の座標表示文字列</returns>
        public string GetCoordinate()
        {
            // Uses default double formatting; for example X 1.5, Y 2, Z 0 and R 90 give
            // "1.5,2,0,90".
            return this.X + "," + this.Y + "," + this.Z + "," + this.R;
        }
    }
}
