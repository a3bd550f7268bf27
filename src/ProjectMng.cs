/*
 * Keeps the project's settings in static fields shared across the program: page bounds and axis
 * flags, tool shape and display options, grid interval, and background-image placement.
 * OpenProjectData reads a project XML, overwrites these fields from its attributes and passes the
 * referenced layer files to JrmlParser or JcsReader to fill the given JGShapeMng. SaveProjectData
 * writes the layer files, copies or deletes the background image, then writes the XML. Two
 * line-based key,value texts, headed SysComData and ProgramData, come from the SaveXxxDataToString
 * methods and are read back by the matching Parse methods. openedPath links the calls: open and
 * save set it, ResetProjectData clears it, and CanOverride and a null-path save depend on it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using fenvovo.Properties;
using System.Windows;
using System.Linq;
using System.Text;

namespace fenvovo
{
    class ProjectMng //シーン・プロジェクトの管理
    {
        //デフォルト値　各変数の初期値または、データリセット時の値として扱う。
        private const double DefaultPageWidth = 200;
        private const double DefaultPageHeight = 200;
        private const double DefaultImageScale = 1;
        private const double DefaultImageOpacity = 0.8;
        private const double DefaultImageOffsetX = 0;
        private const double DefaultImageOffsetY = 0;
        private const double DefaultRotateCenterX = 0;
        private const double DefaultRotateCenterY = 0;
        private const double DefaultRotateAngle = 0;
        private const double DefaultGridInterval = 5;
        private const double DefaultToolSize = 1;
        private const int DefaultToolWarLvl = 0;
        private const bool DefaultToolIsShow = false;
        /// <summary>
        /// Saved as 1 by SaveSysComDataToString and as 0 when false. ParseSysComData maps any
        /// nonzero value back to true.
        /// </summary>
        private const bool DefaultToolOffsetType = true;
        private const int DefaultMargin = 100;
        /// <summary>
        /// Path of the open project file, where null means none is open. OpenProjectData sets it
        /// after loading, SaveProjectData after writing, and ResetProjectData clears it.
        /// </summary>
        private static String openedPath = null;//"キャンバス"の保存先

        private const ToolShapeType DefaultToolShape_Type = ToolShapeType.CIRCLE;
        private const double DefaultToolWidth = 10;
        private const double DefaultToolHeight = 20;
        private const double DefaultToolMountingAangle = 0;
        private const int DefaultToolViewLevel = 2;
        private const int DefaultEnableRAxis = 1;

        //滑走位置プロパティ
        public static String BkImagePath = null;
        /// <summary>
        /// Page bounds that PageWidth and PageHeight derive the extent from. OpenProjectData
        /// overwrites each one only when its attribute is present in the file.
        /// </summary>
        public static double PageMinPosX = 0;
        public static double PageMaxPosX = DefaultPageWidth;
        public static double PageMinPosY = 0;
        public static double PageMaxPosY = DefaultPageHeight;

        //工具関連プロパティ
        public static ToolShapeType ToolShape_Type = DefaultToolShape_Type;
        public static Double ToolWidth = DefaultToolWidth;
        public static Double ToolHeight = DefaultToolHeight;
        public static Double ToolMountingAangle = DefaultToolMountingAangle;
        public static int ToolViewLevel = DefaultToolViewLevel;
        /// <summary>
        /// An integer flag rather than a Boolean. When it is 0 after loading, OpenProjectData
        /// forces the R coordinate of every shape point to zero.
        /// </summary>
        public static int EnableRAxis = DefaultEnableRAxis;
        public static Double ToolSize = DefaultToolSize;
        public static Boolean ToolIsShow = DefaultToolIsShow;
        public static int ToolWarLvl = DefaultToolWarLvl;
        public static Boolean ToolOffsetType = DefaultToolOffsetType;

        //グリッド線間隔
        public static Double GridInterval = DefaultGridInterval;

        //滑走表示用余白ピクセル
        public static int PageMarginPixel = DefaultMargin;

        public static Boolean IsAxisHorizontalX = false;//水平軸（プレビュー領域のX軸/Y軸）
        /// <summary>
        /// No method here changes IsHomePointExist or IsAbleToShowGrid, ResetProjectData included.
        /// </summary>
        public static Boolean IsHomePointExist = true;
        public static Boolean IsAbleToShowGrid = true;//グリッド表示フラグ
        public static Boolean IsNeedReverseHorizontal = false;//水平軸（プレビュー領域のX軸）反転フラグ
        public static Boolean IsNeedReverseVertical = false;//垂直軸（プレビュー領域のY軸）反転フラグ

        //背景画像情報プロパティ
        public static Double ImageOpacity = DefaultImageOpacity;//背景画像不透明度
        public static Double ImageOffsetX = DefaultImageOffsetX;
        public static Double ImageOffsetY = DefaultImageOffsetY;
        public static Double RotateCenterX = DefaultRotateCenterX;
        public static Double RotateCenterY = DefaultRotateCenterY;
        public static Double RotateAngle = DefaultRotateAngle;
        public static Double ImageScale = DefaultImageScale;

        /// <summary>
        /// Returns the span between the X bounds. When both bounds share a strict sign it takes the
        /// difference; with a bound at or across zero it adds the absolute values, which gives the
        /// same span. Example: Min -50, Max 150 gives 50 + 150 = 200, and Min 0, Max 200 gives 0 +
        /// 200 = 200. The result is never negative, even when Min exceeds Max.
        /// </summary>
        public static Double PageWidth()//滑走領域の幅
        {
            if ((PageMinPosX < 0 && PageMaxPosX < 0) || (0 < PageMinPosX && 0 < PageMaxPosX))
            {
                return Math.Abs(PageMaxPosX - PageMinPosX);
            }
            else
            {
                return Math.Abs(PageMinPosX) + Math.Abs(PageMaxPosX);
            }
        }

        /// <summary>
        /// Applies the same rule as PageWidth to the Y bounds: Min 10, Max 60 gives 50, and Min
        /// -10, Max 40 gives 10 + 40 = 50.
        /// </summary>
        public static Double PageHeight()//滑走領域の高さ
        {
            if ((PageMinPosY < 0 && PageMaxPosY < 0) || (0 < PageMinPosY && 0 < PageMaxPosY))
            {
                return Math.Abs(PageMaxPosY - PageMinPosY);
            }
            else
            {
                return Math.Abs(PageMinPosY) + Math.Abs(PageMaxPosY);
            }
        }


        /// <summary>
        /// Returns true once a project has been opened or saved. Only then does SaveProjectData
        /// with a null path write anything.
        /// </summary>
        public static Boolean CanOverride() //"キャンバス"が開かれているかの判定
        {
            if (openedPath == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Restores every default listed here and forgets the open path. GridInterval,
        /// IsHomePointExist and IsAbleToShowGrid are not touched, so they carry over to the next
        /// project.
        /// </summary>
        public static void ResetProjectData()//projectをリセット
        {
            ProjectMng.openedPath = null;
            ProjectMng.BkImagePath = null;
            ProjectMng.PageMinPosX = 0;
            ProjectMng.PageMaxPosX = DefaultPageWidth;
            ProjectMng.PageMinPosY = 0;
            ProjectMng.PageMaxPosY = DefaultPageHeight;
            ProjectMng.IsAxisHorizontalX = false;
            ProjectMng.IsNeedReverseHorizontal = false;
            ProjectMng.IsNeedReverseVertical = false;

            ProjectMng.PageMarginPixel = DefaultMargin;

            ProjectMng.ToolSize = DefaultToolSize;
            ProjectMng.ToolIsShow = DefaultToolIsShow;
            ProjectMng.ToolWarLvl = DefaultToolWarLvl;
            ProjectMng.ToolOffsetType = DefaultToolOffsetType;

            ProjectMng.ImageOffsetX = DefaultImageOffsetX;
            ProjectMng.ImageOffsetY = DefaultImageOffsetY;
            ProjectMng.RotateCenterX = DefaultRotateCenterX;
            ProjectMng.RotateCenterY = DefaultRotateCenterY;
            ProjectMng.RotateAngle = DefaultRotateAngle;
            ProjectMng.ImageOpacity = DefaultImageOpacity;
            ProjectMng.ImageScale = DefaultImageScale;

            ProjectMng.ToolShape_Type = DefaultToolShape_Type;
            ProjectMng.ToolWidth = DefaultToolWidth;
            ProjectMng.ToolHeight = DefaultToolHeight;
            ProjectMng.ToolMountingAangle = DefaultToolMountingAangle;
            ProjectMng.ToolViewLevel = DefaultToolViewLevel;
            ProjectMng.EnableRAxis = DefaultEnableRAxis;

        }

        /// <summary>
        /// Clears only the background path and its placement values, leaving page and tool settings
        /// alone. ParseProgramData calls it when the image file is missing.
        /// </summary>
        public static void ResetBkImage()
        {
            BkImagePath = null;

            ImageOffsetX = DefaultImageOffsetX;
            ImageOffsetY = DefaultImageOffsetY;
            RotateCenterX = DefaultRotateCenterX;
            RotateCenterY = DefaultRotateCenterY;
            RotateAngle = DefaultRotateAngle;
            ImageOpacity = DefaultImageOpacity;
            ImageScale = DefaultImageScale;
        }

        //プロジェクトファイルを読み込む
        public static void OpenProjectData(String filePath, JGShapeMng shapeMng)
        {
            // Holds file names found in the XML, relative to the project directory. Each stays
            // null when its element is absent, and a repeated element leaves the last value.
            String main = null;//メイン
            String jrml = null;//メイン（旧・メインレイヤデータ）
            String sub = null;//補助
            String import = null;//メイン（インポート情報）
            String bkImageFileName = null;//背景画像
            int i, j, a;
            XmlDocument doc = new XmlDocument();
            // Keeps the loader from resolving external resources such as a referenced DTD, so only
            // the file itself is read.
            doc.XmlResolver = null;
            // A load or parse error propagates to the caller before any static field or openedPath
            // has changed.
            doc.Load(filePath);
            XmlNode root = doc.DocumentElement;//ドキュメントの要素を取得
            a = root.Attributes.Count;
            for (i = 0; i < a; i++)
            {
                if (root.Attributes[i].Name.CompareTo("name") == 0)
                {
                    String fileName = root.Attributes[i].Value;
                    break;
                }
            }
            XmlNodeList xmlNodes = root.ChildNodes;
            j = xmlNodes.Count;
            for (i = 0; i < j; i++)
            {
                XmlNode xmlNode = xmlNodes[i];
                // Only attributes that are present overwrite their fields; missing ones keep the
                // value held before the call, so callers who want defaults must reset first.
                // Boolean.Parse accepts True or False in any letter case and throws
                // FormatException on anything else.
                if (xmlNode.Name == "PageSize")//滑走領域のサイズ情報の取得
                {
                    a = xmlNode.Attributes.Count;
                    for (int f = 0; f < a; f++)
                    {
                        XmlAttribute atr = xmlNode.Attributes[f];
                        switch (atr.Name)
                        {
                            case "MinPosX":
                                ProjectMng.PageMinPosX = JgUtility.ParseStrToDouble(atr.Value);
                                break;
                            case "MaxPosX":
                                ProjectMng.PageMaxPosX = JgUtility.ParseStrToDouble(atr.Value);
                                break;
                            case "MinPosY":
                                ProjectMng.PageMinPosY = JgUtility.ParseStrToDouble(atr.Value);
                                break;
                            case "MaxPosY":
                                ProjectMng.PageMaxPosY = JgUtility.ParseStrToDouble(atr.Value);
                                break;
                            case "Margin":
                                ProjectMng.PageMarginPixel = JgUtility.ParseStrToInt(atr.Value);
                                break;
                            case "ReverseHorizontal":
                                ProjectMng.IsNeedReverseHorizontal = Boolean.Parse(atr.Value);
                                break;
                            case "ReverseVertical":
                                ProjectMng.IsNeedReverseVertical = Boolean.Parse(atr.Value);
                                break;
                            case "AxisHorizontalX":
                                ProjectMng.IsAxisHorizontalX = Boolean.Parse(atr.Value);
                                break;
                            case "EnableRAxis":
                                ProjectMng.EnableRAxis = JgUtility.ParseStrToInt(atr.Value);
                                break;
                        }
                    }
                }
                else if (xmlNode.Name == "jcsMain")
                {
                    a = xmlNode.Attributes.Count;
                    for (int f = 0; f < a; f++)
                    {
                        XmlAttribute atr = xmlNode.Attributes[f];
                        if (atr.Name == "file")
                        {
                            main = atr.Value;
                        }
                    }
                }
                else if (xmlNode.Name == "jrmlMain")
                {
                    a = xmlNode.Attributes.Count;
                    for (int f = 0; f < a; f++)
                    {
                        XmlAttribute atr = xmlNode.Attributes[f];
                        if (atr.Name == "file")
                        {
                            jrml = atr.Value;
                        }
                    }
                }
                else if (xmlNode.Name == "jcsSub")
                {
                    a = xmlNode.Attributes.Count;
                    for (int f = 0; f < a; f++)
                    {
                        XmlAttribute atr = xmlNode.Attributes[f];
                        if (atr.Name == "file")
                        {
                            sub = atr.Value;
                        }
                    }
                }
                else if (xmlNode.Name == "jcsImport")
                {
                    a = xmlNode.Attributes.Count;
                    for (int f = 0; f < a; f++)
                    {
                        XmlAttribute atr = xmlNode.Attributes[f];
                        if (atr.Name == "file")
                        {
                            import = atr.Value;
                        }
                    }
                }
                else if (xmlNode.Name == "BackGround")
                {
                    a = xmlNode.Attributes.Count;
                    for (int f = 0; f < a; f++)
                    {
                        XmlAttribute atr = xmlNode.Attributes[f];
                        switch (atr.Name)
                        {
                            case "file":
                                bkImageFileName = atr.Value;
                                break;
                            case "ImageOpacity":
                                ProjectMng.ImageOpacity = JgUtility.ParseStrToDouble(atr.Value);
                                break;
                            case "ImageOffsetX":
                                ProjectMng.ImageOffsetX = JgUtility.ParseStrToDouble(atr.Value);
                                break;
                            case "ImageOffsetY":
                                ProjectMng.ImageOffsetY = JgUtility.ParseStrToDouble(atr.Value);
                                break;
                            case "RotateCenterX":
                                RotateCenterX = JgUtility.ParseStrToDouble(atr.Value);
                                break;
                            case "RotateCenterY":
                                RotateCenterY = JgUtility.ParseStrToDouble(atr.Value);
                                break;
                            case "RotateAngle":
                                RotateAngle = JgUtility.ParseStrToDouble(atr.Value);
                                break;
                            case "ImageScale":
                                ProjectMng.ImageScale = JgUtility.ParseStrToDouble(atr.Value);
                                break;
                        }
                    }
                }
            }

            // Layer and image names are joined to this directory, so the project file and its
            // companion files must sit side by side.
            var dirName = Path.GetDirectoryName(filePath);

            // jrmlMain takes precedence over jcsMain: when both are named, the jcs main file is
            // ignored even if the jrml file is missing. Missing layer files are skipped without
            // error, and nothing is loaded for that layer.
            if (jrml != null)
            {
                var jrmPath = Path.Combine(dirName, jrml);

                if (File.Exists(jrmPath))
                {

                    var jrml_parser = new JrmlParser();

                    jrml_parser.ReadJrmlData(jrmPath, shapeMng, LayerType.main);

                }
            }
            else if (main != null)
            {
                var jcsMainPath = Path.Combine(dirName, main);

                if (File.Exists(jcsMainPath))
                {
                    var reader_main = new JcsReader();
                    reader_main.SetReadInfo(shapeMng);
                    reader_main.ReadFromFile(jcsMainPath, LayerType.main);
                }
            }

            if (sub != null)
            {
                var jcsSubPath = Path.Combine(dirName, sub);
                if (File.Exists(jcsSubPath))
                {
                    var reader_sub = new JcsReader();
                    reader_sub.SetReadInfo(shapeMng);
                    reader_sub.ReadFromFile(jcsSubPath, LayerType.support);
                }
            }
            if (import != null)
            {
                var jcsImportPath = Path.Combine(dirName, import);
                if (File.Exists(jcsImportPath))
                {
                    var reader_sub = new JcsReader();
                    reader_sub.SetReadInfo(shapeMng);
                    reader_sub.ReadFromFile(jcsImportPath, LayerType.import);
                }
            }
            // If the named image is absent, BkImagePath keeps its previous value instead of
            // becoming null.
            if (bkImageFileName != null)
            {
                var bkImagePath = Path.Combine(dirName, bkImageFileName);
                if (File.Exists(bkImagePath))
                {
                    BkImagePath = bkImagePath;
                }
            }
            // Set only after every layer is read, so an exception above leaves the earlier open
            // path in place.
            ProjectMng.openedPath = filePath;

            // With the R axis disabled, R on all three points of every loaded shape is forced to
            // 0. The shapes are processed in parallel, and each lambda writes only the points of
            // the shape it receives.
            if (EnableRAxis == 0)
            {

                shapeMng.JgShapeList.AsParallel().ForAll(shape =>
                {

                    shape.Pt1.R = shape.Pt2.R = shape.Pt3.R = 0.0;

                });
            }

        }
        /// <summary>
        /// Reads the SysComData text made by SaveSysComDataToString. Null or empty input returns
        /// with nothing changed. A first line other than SysComData, or any failure while parsing,
        /// is rethrown wrapped, with the cause kept as the inner exception.
        /// </summary>
        public static void ParseSysComData(String StringData, JGShapeMng shapeMng)//システム共通データの読み込み
        {
            int temp = 0;
            try
            {

                if (StringData == null || StringData.Length == 0)
                {
                    return;
                }
                // CRLF is listed first so String.Split treats it as one separator rather than
                // leaving an empty line between CR and LF. Empty lines are skipped below in any
                // case.
                var splitString = new String[] { "\r\n", "\n", "\r" };
                String[] datalines = StringData.Split(splitString, StringSplitOptions.None);

                if (datalines[0].CompareTo("SysComData") != 0)
                {
                    throw new Exception("err project format");
                }
                // Tool values are reset before parsing, so a tool key missing from the text falls
                // back to its default. Margin, GridInterval, IsSnapGrid and MakePointType are not
                // reset and keep their previous values when absent.
                ProjectMng.ToolSize = DefaultToolSize;
                ProjectMng.ToolIsShow = DefaultToolIsShow;
                ProjectMng.ToolWarLvl = DefaultToolWarLvl;
                ProjectMng.ToolOffsetType = DefaultToolOffsetType;

                ProjectMng.ToolShape_Type = DefaultToolShape_Type;
                ProjectMng.ToolWidth = DefaultToolWidth;
                ProjectMng.ToolHeight = DefaultToolHeight;
                ProjectMng.ToolMountingAangle = DefaultToolMountingAangle;
                ProjectMng.ToolViewLevel = DefaultToolViewLevel;

                for (int i = 1; i < datalines.Length; i++)
                {
                    // Each line is key,value. A known key without a comma has no words[1], which
                    // throws and is wrapped below. Unknown keys are ignored, and any text after a
                    // second comma is not read.
                    var words = datalines[i].Split(',');
                    if (datalines[i].Length == 0)
                    {
                        continue;
                    }
                    else if (words[0] == "Margin")
                    {
                        ProjectMng.PageMarginPixel = JgUtility.ParseStrToInt(words[1]);
                    }
                    else if (words[0] == "GridInterval")
                    {
                        ProjectMng.GridInterval = JgUtility.ParseStrToDouble(words[1]);
                    }
                    else if (words[0] == "IsSnapGrid")//グリッドスナップのON/OFF
                    {
                        fenvovo.Properties.Settings.Default.isSnapGrid = JgUtility.ParseStrToInt(words[1]);
                    }
                    else if (words[0] == "ToolShape_Type")
                    {

                        // Any unrecognised shape name falls back to CIRCLE, the same value
                        // SaveSysComDataToString writes for an unmapped type.
                        switch (words[1])
                        {
                            case "Circle":
                                {
                                    ToolShape_Type = ToolShapeType.CIRCLE;
                                    break;
                                }
                            case "RectAngle":
                                {
                                    ToolShape_Type = ToolShapeType.RECTANGLE;
                                    break;
                                }
                            case "Oval":
                                {
                                    ToolShape_Type = ToolShapeType.OVAL;
                                    break;
                                }
                            default:
                                {
                                    ToolShape_Type = ToolShapeType.CIRCLE;
                                    break;
                                }
                        }

                    }
                    else if (words[0] == "ToolWidth")
                    {
                        ProjectMng.ToolWidth = JgUtility.ParseStrToDouble(words[1]);
                    }
                    else if (words[0] == "ToolHeight")
                    {
                        ProjectMng.ToolHeight = JgUtility.ParseStrToDouble(words[1]);
                    }
                    else if (words[0] == "ToolMountingAangle")
                    {
                        ProjectMng.ToolMountingAangle = JgUtility.ParseStrToDouble(words[1]);
                    }
                    else if (words[0] == "ToolViewLevel")
                    {
                        ProjectMng.ToolViewLevel = JgUtility.ParseStrToInt(words[1]);
                    }
                    else if (words[0] == "ToolSize")
                    {
                        ProjectMng.ToolSize = JgUtility.ParseStrToDouble(words[1]);
                    }

                    else if (words[0] == "ToolIsShow")
                    {
                        // Any nonzero integer counts as shown, so 2 gives true and 0 gives false.
                        // The result is also copied straight to shapeMng.IsEnableExecImg.
                        temp = JgUtility.ParseStrToInt(words[1]);
                        if (temp != 0)
                        {
                            ProjectMng.ToolIsShow = true;
                        }
                        else
                        {
                            ProjectMng.ToolIsShow = false;
                        }
                        shapeMng.IsEnableExecImg = ProjectMng.ToolIsShow;
                    }
                    else if (words[0] == "ToolWarLvl")
                    {
                        ProjectMng.ToolWarLvl = JgUtility.ParseStrToInt(words[1]);
                    }
                    else if (words[0] == "ToolOffsetType")
                    {
                        temp = JgUtility.ParseStrToInt(words[1]);
                        if (temp != 0)
                        {
                            ProjectMng.ToolOffsetType = true;
                        }
                        else
                        {
                            ProjectMng.ToolOffsetType = false;
                        }
                    }
                    else if (words[0] == "MakePointType")
                    {
                        fenvovo.Properties.Settings.Default.MakePointType = JgUtility.ParseStrToInt(words[1]);
                    }

                }

                // Runs once after every line has been applied, so any tool values it reads are the
                // final ones.
                shapeMng.SetExecimgStroke();
            }
            catch (Exception e)
            {
                // Both the header check and any parsing failure end up here, and are rethrown with
                // the original exception as the inner exception.
                Console.WriteLine("err ProjectMng");
                throw new Exception("err ProjectMng", e);
            }
        }

        /// <summary>
        /// Reads the ProgramData text made by SaveProgramDataToString into the background-image
        /// fields. Unlike ParseSysComData, nothing is reset first, so keys missing from the text
        /// keep their current values.
        /// </summary>
        public static void ParseProgramData(String StringData, JGShapeMng shapeMng)//背景画像情報の読み込み
        {
            try
            {

                if (StringData == null || StringData.Length == 0)
                {
                    return;
                }
                var splitString = new String[] { "\r\n", "\n", "\r" };
                String[] datalines = StringData.Split(splitString, StringSplitOptions.None);

                if (datalines[0].CompareTo("ProgramData") != 0)
                {
                    throw new Exception("err project format");
                }

                for (int i = 1; i < datalines.Length; i++)
                {
                    var words = datalines[i].Split(',');
                    if (datalines[i].Length == 0)
                    {
                        continue;
                    }
                    else if (words[0] == "BackGround")//背景画像のパス
                    {
                        // An empty value leaves BkImagePath unchanged. A null path saved by
                        // SaveProgramDataToString produces the line BackGround, with nothing after
                        // the comma, so reading it back leaves the path as it was rather than
                        // nulling it.
                        if (0 < words[1].Count())
                        {
                            BkImagePath = words[1];
                        }
                    }
                    else if (words[0] == "ImageOpacity")//背景画像の不透明度
                    {
                        ImageOpacity = JgUtility.ParseStrToDouble(words[1]);
                    }
                    else if (words[0] == "ImageOffsetX")//背景画像X座標
                    {
                        ImageOffsetX = JgUtility.ParseStrToDouble(words[1]);
                    }
                    else if (words[0] == "ImageOffsetY")//背景画像Y座標
                    {
                        ImageOffsetY = JgUtility.ParseStrToDouble(words[1]);
                    }
                    else if (words[0] == "RotateCenterX")
                    {
                        RotateCenterX = JgUtility.ParseStrToDouble(words[1]);
                    }
                    else if (words[0] == "RotateCenterY")
                    {
                        RotateCenterY = JgUtility.ParseStrToDouble(words[1]);
                    }
                    else if (words[0] == "RotateAngle")
                    {
                        RotateAngle = JgUtility.ParseStrToDouble(words[1]);
                    }
                    else if (words[0] == "ImageScale")
                    {
                        ImageScale = JgUtility.ParseStrToDouble(words[1]);
                    }
                }
                // Checks whatever BkImagePath now holds, including a value set before this call.
                // If the file is missing, a warning is shown and ResetBkImage clears the path and
                // every placement value just parsed.
                if (BkImagePath != null)
                {
                    if (!File.Exists(BkImagePath))
                    {

                        var caption = Resources.GeneralTitle;
                        var messageBoxText = string.Format(Resources.ErrorBkImageExists, BkImagePath); ;
                        MessageBox.Show(messageBoxText, caption, MessageBoxButton.OK, MessageBoxImage.Warning);
                        ProjectMng.ResetBkImage();
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("err ProjectMng");
                throw new Exception("err ProjectMng", e);
            }
        }
        /// <summary>
        /// Writes to paramPath, or to openedPath when paramPath is null; if both are null nothing
        /// happens. The layer files and image are written before the XML, so an exception there
        /// leaves the XML and openedPath unchanged.
        /// </summary>
        public static void SaveProjectData(String paramPath, JGShapeMng shapeMng)//“projectファイル”の保存
        {

            string filePath;

            if (paramPath == null)
            {
                if (openedPath == null)
                {
                    return;
                }

                filePath = openedPath;
            }
            else
            {
                filePath = paramPath;
            }
            //保存処理
            var projDir = Path.GetDirectoryName(filePath);
            // Companion files are named from the project name. A project file demo.prj gives
            // demo_main.jrml, demo_sub.jcs, demo_import.jcs and demo_bkimage.jpg in the same
            // directory.
            var pjName = Path.GetFileNameWithoutExtension(filePath);

            //メイン(v2.0から変更)
            String jcsMainFileName = $"{pjName}_main.jrml";
            //補助
            String jcsSubFileName = $"{pjName}_sub.jcs";
            //補助（インポート情報）
            String jcsImportFileName = $"{pjName}_import.jcs";
            //背景画像
            String bkImageFileName = $"{pjName}_bkimage.jpg";

            // The main layer is always saved as jrml and recorded under jrmlMain, so reopening the
            // project takes the jrml branch of OpenProjectData.
            var jcsMainPath = Path.Combine(projDir, jcsMainFileName);
            var jrmlParser = new JrmlParser();
            jrmlParser.WriteJrmlData(jcsMainPath, shapeMng.JgShapeList, shapeMng.NameList);


            var writer = new JcsWriter();
            // jcsMainPath is reused for the sub and import layer paths. Both go through the same
            // JcsWriter with the current IsAxisHorizontalX value.
            jcsMainPath = Path.Combine(projDir, jcsSubFileName);
            writer.WriteToFile(jcsMainPath, IsAxisHorizontalX, shapeMng.JgSupportShapeList);//補助レイヤ
            jcsMainPath = Path.Combine(projDir, jcsImportFileName);
            writer.WriteToFile(jcsMainPath, IsAxisHorizontalX, shapeMng.JgImportShapeList);//補助レイヤ（インポート情報）

            var bkPath = Path.Combine(projDir, bkImageFileName);
            // Copies with overwrite only when the source path string differs from the target, so
            // an image already at the target path is not copied onto itself. BkImagePath itself is
            // not changed.
            if (BkImagePath != null)//背景画像設定が有ればコピー
            {
                if (BkImagePath.CompareTo(bkPath) != 0)
                {
                    System.IO.File.Copy(BkImagePath, bkPath, true);
                }
            }
            else//過去の背景画像が残っていれば削除（特に強制作成画像）
            {
                // With no image set, a leftover image from an earlier save is deleted. Otherwise
                // OpenProjectData would find it under the recorded name and load it.
                if (System.IO.File.Exists(bkPath))
                {
                    System.IO.File.Delete(bkPath);
                }
            }
            XmlDocument xmlDoc = new XmlDocument();
            XmlDeclaration decl = xmlDoc.CreateXmlDeclaration("1.0", "UTF-8", null);
            xmlDoc.AppendChild(decl);

            XmlElement rootElement = xmlDoc.CreateElement("Project");
            rootElement.SetAttribute("name", pjName);

            XmlElement pageSizeElement = xmlDoc.CreateElement("PageSize");
            // Numbers are formatted with ParseInfo.Culture instead of the current culture, so the
            // text does not depend on the machine's regional settings.
            pageSizeElement.SetAttribute("MinPosX", "" + PageMinPosX.ToString(ParseInfo.Culture));
            pageSizeElement.SetAttribute("MaxPosX", "" + PageMaxPosX.ToString(ParseInfo.Culture));
            pageSizeElement.SetAttribute("MinPosY", "" + PageMinPosY.ToString(ParseInfo.Culture));
            pageSizeElement.SetAttribute("MaxPosY", "" + PageMaxPosY.ToString(ParseInfo.Culture));
            pageSizeElement.SetAttribute("Margin", "" + PageMarginPixel.ToString(ParseInfo.Culture));
            // Boolean.ToString yields True or False, which Boolean.Parse in OpenProjectData reads
            // back.
            pageSizeElement.SetAttribute("ReverseHorizontal", IsNeedReverseHorizontal.ToString());
            pageSizeElement.SetAttribute("ReverseVertical", IsNeedReverseVertical.ToString());
            pageSizeElement.SetAttribute("AxisHorizontalX", IsAxisHorizontalX.ToString());
            pageSizeElement.SetAttribute("EnableRAxis", EnableRAxis.ToString());


            XmlElement jrmlMainElement = xmlDoc.CreateElement("jrmlMain");
            XmlElement jcsSubElement = xmlDoc.CreateElement("jcsSub");
            XmlElement jcsImportElement = xmlDoc.CreateElement("jcsImport");
            XmlElement bkElement = xmlDoc.CreateElement("BackGround");

            jrmlMainElement.SetAttribute("file", jcsMainFileName);
            jcsSubElement.SetAttribute("file", jcsSubFileName);
            jcsImportElement.SetAttribute("file", jcsImportFileName);
            // The image file name is written even when there is no image. OpenProjectData then
            // finds no file and leaves BkImagePath alone.
            bkElement.SetAttribute("file", bkImageFileName);
            bkElement.SetAttribute("ImageOpacity", "" + ImageOpacity.ToString(ParseInfo.Culture));
            bkElement.SetAttribute("ImageOffsetX", "" + ImageOffsetX.ToString(ParseInfo.Culture));
            bkElement.SetAttribute("ImageOffsetY", "" + ImageOffsetY.ToString(ParseInfo.Culture));
            bkElement.SetAttribute("RotateCenterX", "" + RotateCenterX.ToString(ParseInfo.Culture));
            bkElement.SetAttribute("RotateCenterY", "" + RotateCenterY.ToString(ParseInfo.Culture));
            bkElement.SetAttribute("RotateAngle", "" + RotateAngle.ToString(ParseInfo.Culture));
            bkElement.SetAttribute("ImageScale", "" + ImageScale.ToString(ParseInfo.Culture));

            rootElement.AppendChild(pageSizeElement);
            rootElement.AppendChild(jrmlMainElement);
            rootElement.AppendChild(jcsSubElement);
            rootElement.AppendChild(jcsImportElement);
            rootElement.AppendChild(bkElement);
            xmlDoc.AppendChild(rootElement);
            // Saving overwrites filePath. openedPath is updated only after this succeeds, so later
            // null-path saves target this file.
            xmlDoc.Save(filePath);

            ProjectMng.openedPath = filePath;

        }
        /// <summary>
        /// Builds the SysComData text that ParseSysComData reads: a header line, then one key,value
        /// line per setting. Lines are joined with Environment.NewLine, with no trailing newline,
        /// and every key written is one the parser accepts.
        /// </summary>
        public static String SaveSysComDataToString(JGShapeMng shapeMng)//システム共通データの文字列化
        {

            StringBuilder sb = new StringBuilder();
            sb.Append("SysComData");
            sb.Append(Environment.NewLine);
            sb.Append("Margin");
            sb.Append(",");
            sb.Append(ProjectMng.PageMarginPixel);
            sb.Append(Environment.NewLine);
            sb.Append("GridInterval");
            sb.Append(",");
            sb.Append(ProjectMng.GridInterval.ToString(ParseInfo.Culture));
            sb.Append(Environment.NewLine);
            sb.Append("IsSnapGrid");
            sb.Append(",");
            sb.Append(fenvovo.Properties.Settings.Default.isSnapGrid);

            var toolShapeType_strDict = new Dictionary<ToolShapeType, string>()
            {
                {ToolShapeType.CIRCLE,"Circle"},
                {ToolShapeType.RECTANGLE,"RectAngle"},
                {ToolShapeType.OVAL,"Oval"},
            };

            // A shape type missing from the map is written as Circle, the same fallback the parser
            // applies to unknown names.
            var toolShapeType_str = toolShapeType_strDict.ContainsKey(ProjectMng.ToolShape_Type) == true ? toolShapeType_strDict[ProjectMng.ToolShape_Type] : "Circle";

            sb.Append(Environment.NewLine);
            sb.Append("ToolShape_Type");
            sb.Append(",");
            sb.Append(toolShapeType_str);

            sb.Append(Environment.NewLine);
            sb.Append("ToolWidth");
            sb.Append(",");
            sb.Append(ProjectMng.ToolWidth.ToString(ParseInfo.Culture));

            sb.Append(Environment.NewLine);
            sb.Append("ToolHeight");
            sb.Append(",");
            sb.Append(ProjectMng.ToolHeight.ToString(ParseInfo.Culture));

            sb.Append(Environment.NewLine);
            sb.Append("ToolMountingAangle");
            sb.Append(",");
            sb.Append(ProjectMng.ToolMountingAangle.ToString(ParseInfo.Culture));

            sb.Append(Environment.NewLine);
            sb.Append("ToolViewLevel");
            sb.Append(",");
            sb.Append(ProjectMng.ToolViewLevel.ToString(ParseInfo.Culture));


            sb.Append(Environment.NewLine);
            sb.Append("ToolSize");
            sb.Append(",");
            sb.Append(ProjectMng.ToolSize.ToString(ParseInfo.Culture));
            sb.Append(Environment.NewLine);
            sb.Append("ToolIsShow");
            sb.Append(",");
            // Booleans are written as 0 or 1, and the parser maps any nonzero value back to true.
            if (ProjectMng.ToolIsShow == false)
            {
                sb.Append("0");
            }
            else
            {
                sb.Append("1");
            }

            sb.Append(Environment.NewLine);
            sb.Append("ToolWarLvl");
            sb.Append(",");
            sb.Append(ProjectMng.ToolWarLvl);
            sb.Append(Environment.NewLine);
            sb.Append("ToolOffsetType");
            sb.Append(",");
            if (ProjectMng.ToolOffsetType == false)
            {
                sb.Append("0");//RT5 Rが原点
            }
            else
            {
                sb.Append("1");//RT05 基準点が原点
            }

            sb.Append(Environment.NewLine);
            sb.Append("MakePointType");
            sb.Append(",");
            sb.Append(fenvovo.Properties.Settings.Default.MakePointType);


            return sb.ToString();
        }

        /// <summary>
        /// Builds the ProgramData text for ParseProgramData. A null BkImagePath appends nothing,
        /// giving a BackGround line with an empty value.
        /// </summary>
        public static String SaveProgramDataToString(JGShapeMng shapeMng)//背景画像の保存形式
        {

            StringBuilder sb = new StringBuilder();
            sb.Append("ProgramData");
            sb.Append(Environment.NewLine);
            sb.Append("BackGround");
            sb.Append(",");
            sb.Append(BkImagePath);
            sb.Append(Environment.NewLine);
            sb.Append("ImageOpacity");
            sb.Append(",");
            sb.Append(ImageOpacity.ToString(ParseInfo.Culture));
            sb.Append(Environment.NewLine);
            sb.Append("ImageOffsetX");
            sb.Append(",");
            sb.Append(ImageOffsetX.ToString(ParseInfo.Culture));
            sb.Append(Environment.NewLine);
            sb.Append("ImageOffsetY");
            sb.Append(",");
            sb.Append(ImageOffsetY.ToString(ParseInfo.Culture));
            sb.Append(Environment.NewLine);
            sb.Append("RotateCenterX");
            sb.Append(",");
            sb.Append(RotateCenterX.ToString(ParseInfo.Culture));
            sb.Append(Environment.NewLine);
            sb.Append("RotateCenterY");
            sb.Append(",");
            sb.Append(RotateCenterY.ToString(ParseInfo.Culture));
            sb.Append(Environment.NewLine);
            sb.Append("RotateAngle");
            sb.Append(",");
            sb.Append(RotateAngle.ToString(ParseInfo.Culture));
            sb.Append(Environment.NewLine);
            sb.Append("ImageScale");
            sb.Append(",");
            sb.Append(ImageScale.ToString(ParseInfo.Culture));

            return sb.ToString();
        }
    }
}
