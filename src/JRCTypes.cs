/*
 * Holds the point and shape type code strings used across the program, plus a helper that picks
 * the code for newly made points from a saved user setting.
 */
namespace fenvovo
{
    public static class JRCTypes
    {
        public const string PTP = "PTP";
        public const string CP_S = "CP_S";
        public const string CP_P = "CP_P";
        public const string CP_SP = "CP_SP";
        public const string CP_E = "CP_E";
        public const string ARC = "ARC";
        public const string CP_CS = "CP_CS";
        public const string CP_CC = "CP_CC";
        public const string ZA_S = "ZA_S";
        public const string RA_S = "RA_S";
        public const string AREA_E = "AREA_E";
        public const string CA_S = "CA_S";
        public const string CA_P1 = "CA_P1";
        public const string CA_P2 = "CA_P2";

        public static string makePointType()
        {
            // A MakePointType setting of 1 gives CP_SP; any other value gives CP_P.
            if (Properties.Settings.Default.MakePointType == 1)
            {
                return CP_SP;
            }
            return CP_P;
        }

    }
}
