/*
 * Keeps the fixed list of cultures the interface can switch to and changes the culture of the
 * generated resource class at run time. ChangeCulture sets the new culture and then refreshes the
 * ObjectDataProvider stored under the application resource key "resources", so bindings through
 * that provider read their strings again in the new language.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;

namespace fenvovo
{
    internal class CultureResources
    {
        private static readonly List<CultureInfo> cultures;
        private static ObjectDataProvider provider;

        /// <summary>
        /// Cultures hands out this same list, not a copy, in the order the entries are added here.
        /// </summary>
        static CultureResources()
        {
            cultures = new List<CultureInfo>();
            cultures.Add(CultureInfo.GetCultureInfo(CultureString.JPNString));
            cultures.Add(CultureInfo.GetCultureInfo(CultureString.EngString));
            cultures.Add(CultureInfo.GetCultureInfo(CultureString.ChnString));
            cultures.Add(CultureInfo.GetCultureInfo(CultureString.TwnString));
            cultures.Add(CultureInfo.GetCultureInfo(CultureString.GmnString));
        }

        public static IList<CultureInfo> Cultures
        {
            get { return cultures; }
        }

        public static void ChangeCulture(CultureInfo culture)
        {
            // The culture must be set before Refresh, so the re-created resource object reads
            // strings in the new language.
            Properties.Resources.Culture = culture;
            ResourceProvider.Refresh();
        }

        public Properties.Resources GetResourceInstance()
        {
            return new Properties.Resources();
        }

        public static ObjectDataProvider ResourceProvider
        {
            get
            {
                // The provider is looked up lazily and cached once found; while no Application
                // exists this returns null and the lookup is tried again on the next call.
                if (provider == null && System.Windows.Application.Current != null)
                    provider = (ObjectDataProvider)System.Windows.Application.Current.FindResource("resources");
                return provider;
            }
        }
    }

    // Class that holds a language name
    internal class CultureString
    {
        public CultureString() { }
        public static readonly string JPNString = "ja-JP";
        public static readonly string EngString = "en-US";
        public static readonly string ChnString = "zh-CN";
        public static readonly string TwnString = "zh-TW";
        public static readonly string GmnString = "de-DE";
    }
}
