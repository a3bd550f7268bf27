/*
 * Static helpers used by dialogs and geometry code. They check input text with regular
 * expressions, parse numbers under ParseInfo.Culture, truncate decimals, convert between degrees
 * and radians, wrap angles into fixed ranges, and rotate 2-D points about the origin.
 */
using System;
using System.Windows;
using System.Text.RegularExpressions;

namespace fenvovo
{
    class JgUtility
    {
        /// <summary>
        /// 入力文字チェック
        /// </summary>
        /// <param name="data"></param>
        /// <param name="isDot">【.】入力を特別に許可</param>
        /// <param name="isMinus">【-】入力を特別に許可</param>
        /// <returns></returns>
        public static bool isRegalInputData(string data, bool isDot, bool isMinus)
        {
            string check;

            // Each pattern accepts one or more allowed characters in any order, so "1-2.3." passes
            // while the empty string fails. A null data throws from Regex.IsMatch.
            if (isDot == true && isMinus == true)
                check = @"^[0-9.-]+$";
            else if (isDot == true && isMinus == false)
                check = @"^[0-9.]+$";
            else if (isDot == false && isMinus == true)
                check = @"^[0-9-]+$";
            else
                check = @"^[0-9]+$";

            if (Regex.IsMatch(data, check) == false)
                return false;

            return true;
        }

        /// <summary>
        /// 入力文字チェック
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static bool isRegalInputDataEx(string data)
        {
            // The pattern accepts an optional minus, at most two integer digits, then either a dot
            // with one to five digits or an optional bare dot. So "-12.34567" and "12." pass,
            // "123" fails, and "-" alone also passes.
            string check = @"(^-?\d{0,2}[.]\d{1,5}$|^-?\d{0,2}[.]?$)";

            if (Regex.IsMatch(data, check) == false)
                return false;

            return true;
        }

        /// <summary>
        /// 値を、有効ビット数を残して、他を切り捨てする。
        /// </summary>
        public static double OmitDecimals(double targetValue, uint effectiveBeam)
        {
            double set2;

            // The int cast truncates toward zero. With 2 digits, 3.14159 becomes 314 and then
            // 3.14, and -3.14159 becomes -3.14. The scaled value must fit in an int.
            int variable = (int)(targetValue * Math.Pow(10.0, effectiveBeam));
            set2 = variable / Math.Pow(10.0, effectiveBeam);

            return set2;
        }

        /// <summary>
        /// 文字列を、double型に変換
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static double ParseStrToDouble(string str)
        {
            // Commas become periods before parsing, so "1,5" reads as 1.5 when the culture uses a
            // period. A null str reaches double.Parse, which throws.
            if (str != null)
                str = str.Replace(",", ".");

            return double.Parse(str, ParseInfo.Culture);
        }

        /// <summary>
        /// 文字列を、int型に変換
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static int ParseStrToInt(string str)
        {
            if (str != null)
                str.Replace(",", ".");

            // int.Parse rejects fractional text such as "1.5" with a FormatException.
            return int.Parse(str, ParseInfo.Culture);
        }

        /// <summary>
        /// 文字列を、int型に変換
        /// </summary>
        /// <param name="str"></param>
        /// <param name="style"></param>
        /// <returns></returns>
        public static int ParseStrToInt(string str, System.Globalization.NumberStyles style)
        {
            if (str != null)
                str.Replace(",", ".");

            return int.Parse(str, style, ParseInfo.Culture);
        }

        /// <summary>
        /// 角度(Deg)→角度(Rad)
        /// </summary>
        /// <param name="deg"></param>
        /// <returns></returns>
        public static double Deg_to_Rad(double deg)
        {
            return (deg * Math.PI) / 180;
        }

        /// <summary>
        /// 角度(Rad)→角度(Deg)
        /// </summary>
        /// <param name="rad"></param>
        /// <returns></returns>
        public static double Rad_to_Deg(double rad)
        {
            return (rad * 180) / Math.PI;
        }

        /// <summary>
        /// 角度を「-720.0～720.0」に丸める。
        /// </summary>
        public static double DoubleRoundDeg(double deg, bool enableMinus = true)
        {
            var pt = new JgPoint();
            // C# % keeps the dividend's sign, so -800 gives -80. With enableMinus false that
            // becomes 640, keeping results in [0, 720).
            pt.R = deg % 720;

            if (!enableMinus)
            {
                if (pt.R < 0)
                    pt.R += 720;
            }

            return pt.R;
        }

        /// <summary>
        /// 角度を「-360.0～360.0」に丸める。
        /// </summary>
        public static double RoundDeg(double deg, bool enableMinus = true)
        {
            var pt = new JgPoint();
            // For example, -90 stays -90 when negatives are allowed and becomes 270 otherwise. The
            // result lies in (-360, 360) or [0, 360).
            pt.R = deg % 360;

            if (!enableMinus)
            {
                if (pt.R < 0)
                    pt.R += 360;
            }

            return pt.R;
        }

        /// <summary>
        /// 角度を「-180.0～180.0」に丸める。
        /// </summary>
        public static double HalfRoundDeg(double deg)
        {
            var pt = new JgPoint();
            // Wrapping to [0, 360) first and then subtracting 360 from 180 upward gives [-180,
            // 180). So 190 becomes -170 and 180 becomes -180.
            pt.R = RoundDeg(deg,false);
            if (pt.R >= 180)
                pt.R -= 360;

            return pt.R;
        }

        /// <summary>
        /// 指定位置から指定角度の回転を求める。
        /// </summary>
        /// <param name="srcP"></param>
        /// <param name="angleDeg"></param>
        /// <returns></returns>
        public static System.Windows.Point RotatePos(System.Windows.Point srcP, double angleDeg)
        {
            double angleRad = JgUtility.Deg_to_Rad(angleDeg);
            double sin = Math.Sin(angleRad);
            double cos = Math.Cos(angleRad);
            // This is the standard rotation about the origin: (1, 0) at 90 degrees gives about (0,
            // 1). In WPF coordinates, where Y grows downward, positive angles turn clockwise on
            // screen.
            double x = cos * srcP.X - sin * srcP.Y;
            double y = cos * srcP.Y + sin * srcP.X;
            System.Windows.Point resultP = new System.Windows.Point(x, y);
            return resultP;
        }
    }
}
