/*
 * Holds editor-wide state in public static fields that any code can read or change: the active
 * layer, the edit mode, and flags for point changing and designated-point setting.
 */
using System;
using System.Windows;

namespace fenvovo
{
    internal class AppSettings
    {
        public static LayerType ActiveLayer = LayerType.main;

        public static EditMode ActiveEditMode = EditMode.edit;

        public static Boolean IsPointChanging = false;
        public static Boolean IsDesignatePointSetting = false;

        /// <summary>
        /// AppSettingsを初期化する。
        /// </summary>
        public static void Initialize()
        {
        }

        public static void Terminate()
        {
        }

        public static void Load()
        {
        }

        public static void Save()
        {
        }
    }
}
