/*
 * Builds WPF pack URIs for resource files compiled into this assembly, caching the assembly's
 * short name on first use.
 */
using System;
using System.Globalization;
using System.Windows.Interop;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Reflection;


namespace fenvovo
{
    static class Global
    {
        static string assemblyShortName;

        static string AssemblyShortName
        {
            get
            {
                if (Global.assemblyShortName == null)
                {
                    Assembly a = typeof(Global).Assembly;

                    // Pull out the short name.
                    Global.assemblyShortName = a.ToString().Split(',')[0];
                }

                return Global.assemblyShortName;
            }
        }

        public static Uri MakePackUri(string relativeFile)
        {
            // A relative file such as Images/a.png ends up after ";component/" in the resulting
            // URI.
            string uriString = "pack://application:,,,/" + AssemblyShortName + ";component/" + relativeFile;
            return new Uri(uriString);
        }
    }
}
