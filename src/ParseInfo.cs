/*
 * Holds one shared read-only en-US culture that stays fixed whatever the interface culture is.
 */
using System.Globalization;

namespace fenvovo
{
    internal static class ParseInfo
    {
        public static readonly CultureInfo Culture = CultureInfo.GetCultureInfo(CultureString.EngString);
    }
}
