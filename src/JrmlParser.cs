/*
 * Reads and writes JRML, an XML document rooted at SendData, and turns its point records into
 * shapes registered with a JGShapeMng. On read, readXmlDoc walks the root's children in document
 * order and hands each known section to its parser. ParsePointList feeds each Point to
 * CheckCreateShape, which buffers up to three points in instance fields and calls CreateShape once
 * the buffered tags form a point, line, arc or ellipse. Settings read from the file go to the
 * shape manager, the static ProjectMng and the application settings. On write, WriteXml rebuilds
 * the same sections from a shape list and emits the Point tag sequence that CheckCreateShape
 * expects to read back.
 */
using System; 
using System.Collections.Generic;
using System.Windows; 
using System.Xml;
using fenvovo.Properties;

namespace fenvovo
{
    /// <summary>
    /// JRMLファイルの読み書き、JgShapeの作成を行うクラス
    /// </summary>
    class JrmlParser : PointConverter
    {
        // for build file and read
        private const string Tag_SendData                           = "SendData";
        /// <summary>
        /// The reader and the writer share the tag and attribute names below. Changing a value here
        /// changes both what is written and what is recognised, so files that use the old name are
        /// no longer read for that item.
        /// </summary>
        private const string Tag_ConfigData                         = "ConfigData";
        private const string Tag_LangInfo                            = "LangInfo";
        private const string Atr_LangCode                           = "LangCode";
        private const string Tag_GridInfo                           = "GridInfo";
        private const string Atr_GridCode                           = "GridCode";
        private const string Tag_PageInfo                           = "PageInfo";
        private const string Atr_SizeMinX                           = "SizeMinX";
        private const string Atr_SizeMinY                           = "SizeMinY";
        private const string Atr_SizeMaxX                           = "SizeMaxX";
        private const string Atr_SizeMaxY                           = "SizeMaxY";
        private const string Atr_ReverseHoriz                       = "ReverseHoriz";
        private const string Atr_ReverseVert                        = "ReverseVert";
        private const string Atr_AxisDir                            = "AxisDir";
        private const string Atr_EnableRAxis                        = "EnableRAxis";
        private const string Tag_NameList                           = "NameList";
        private const string Tag_Name                               = "Name";
        private const string Atr_PointNo                            = "PointNo";
        private const string Atr_SpecialPoint                       = "SpecialPoint";
        private const string Atr_TypeNo                             = "TypeNo";
        private const string Atr_TypeName                           = "TypeName";
        private const string Tag_NameData                           = "NameData";
        private const string Atr_Language                           = "Language";
        private const string Val_LangEn                             = "English";
        private const string Val_LangJp                             = "Japanese";
        private const string Tag_CustomList                         = "CustomList";
        private const string Tag_Custom                             = "Custom";
        private const string Tag_EditCustomList                     = "EditCustomList";
        private const string Tag_EditCustom                         = "EditCustom";
        private const string Tag_PointList                          = "PointList";
        private const string Atr_HomeExist                          = "WHomeExist";
        private const string Atr_PointNumView                       = "PointNumViewStatus";
        private const string Tag_Point                              = "Point";
        private const string Atr_TypeJcs                            = "TypeJcs";
        private const string Atr_Hand                               = "Hand";
        private const string Atr_X                                  = "X";
        private const string Atr_Y                                  = "Y";
        private const string Atr_Z                                  = "Z";
        private const string Atr_R                                  = "R";
        private const string Atr_MT1                                = "MT1";
        private const string Atr_MT2                                = "MT2";
        private const string Atr_Speed                              = "Speed";
        private const string Atr_CondNo                             = "CondNo";
        private const string Atr_BeforeJobNo                        = "BeforeJobNo";
        private const string Atr_MoveJobNo                          = "MoveJobNo";
        private const string Atr_JobNo                              = "JobNo";
        private const string Atr_CPJobNo                            = "CPJobNo";
        private const string Atr_PTPNo                              = "PTPNo";
        private const string Atr_CPNo                               = "CPNo";
        private const string Atr_TolNo                              = "TolNo";
        private const string Atr_PalNo                              = "PalNo";
        private const string Atr_WorkNo                             = "WorkNo";
        private const string Atr_ExeNo                              = "ExeNo";
        private const string Atr_TagCode                            = "TagCode";
        private const string Atr_UserData1                          = "UserData1";
        private const string Atr_UserData2                          = "UserData2";
        private const string Atr_UserData3                          = "UserData3";
        private const string Atr_UserData4                          = "UserData4";
        private const string Atr_UserData5                          = "UserData5";
        private const string Tag_JGData                             = "JGData";
        private const string Tag_JGProject                          = "JGProject";
        private const string Atr_JGSysComData                       = "SysComData";
        private const string Atr_JGProgData                         = "ProgData";
        private const string Tag_JGImport                           = "JGImport";
        private const string Tag_JGSub                              = "JGSub";
        private const string Atr_JGStringData                       = "Data";
        private const string Atr_IsEdited                           = "IsEdited";
        /// <summary>
        /// Longest Data value put into one JGImport element. WriteXml splits longer import text
        /// across several such elements, and ParseJGData joins them again.
        /// </summary>
        private const int Element_MaxLen                         = 100000;
        // JgShape生成用メンバ変数
        private JGShapeMng m_shapeMng;
        /// <summary>
        /// Layer passed to RegistNewShapeByCoordinate for every point-list shape made during a
        /// read. This field and the shape-building fields below are not reset when a read starts,
        /// so anything still buffered from an earlier read on the same instance is still held.
        /// </summary>
        private LayerType layerType;
        /// <summary>
        /// Kind flags that CheckCreateShape sets from the TypeJcs of each incoming point and clears
        /// after each shape is made. CreateShape chooses the shape type from these flags together
        /// with pointNum.
        /// </summary>
        private Boolean isPoint = false;
        private Boolean isArc = false;
        private Boolean isEllipse = false;
        /// <summary>
        /// Set when a CP_P or CP_SP arrives while a point is already held. After the shape is made,
        /// its end point (kept in ptSave) becomes pt1 of the next shape, so connected segments
        /// share that point.
        /// </summary>
        private Boolean isConnect = false;
        /// <summary>
        /// Number of points buffered in pt1 to pt3, from 0 to 3. If a fourth point arrives while
        /// three are held, CheckCreateShape throws "err jrml format".
        /// </summary>
        private Int32 pointNum = 0;
        /// <summary>
        /// Buffers for the points of the shape being built, filled in order by pointNum. For an
        /// arc, pt2 holds the ARC point and pt3 the end point.
        /// </summary>
        JgPoint pt1 = new JgPoint();
        JgPoint pt2 = new JgPoint();
        JgPoint pt3 = new JgPoint();
        /// <summary>
        /// End point of the last line or arc, kept so that a connected next segment can start from
        /// it.
        /// </summary>
        JgPoint ptSave = new JgPoint();
        /// <summary>
        /// CP_S clears isStartConnect and CP_E clears isEndConnect; both are passed to
        /// RegistNewShapeByCoordinate for lines and arcs. Both return to true after every shape, so
        /// a segment counts as connected on a side unless one of its own tags says otherwise.
        /// </summary>
        private bool isStartConnect = true;
        private bool isEndConnect = true;
        /// <summary>
        /// Tooltip name of the last line or arc end that had one. A following line or arc whose
        /// start has no name borrows it, and a point or ellipse clears it.
        /// </summary>
        private string m_preShapeEndName = string.Empty;

        #region method

        /// <summary>
        /// constractor
        /// </summary>
        public JrmlParser()
        {
            // CreateShape copies pt2 or pt3 extend data into ptSave.Extend without a null check,
            // so it must exist before the first shape. Nothing in this class sets it back to null
            // afterwards.
            if (ptSave.Extend == null)
                ptSave.CreateExtendData();
        }

        /// <summary>
        /// 指定したパスにあるJRMLファイルを読み、PointList作成を実行します
        /// </summary>
        /// <param name="filePath">JRMLファイルパス</param>
        /// <param name="shapemng">JgShape管理クラス</param>
        /// <param name="layer">登録先レイヤー</param>
        public void ReadJrmlData(String filePath, JGShapeMng shapemng, LayerType layer)
        {
            // Any failure, in loading or in any parser called from here, is written to the console
            // and rethrown as a plain Exception with the cause as its inner exception. Nothing
            // here removes shapes that were registered before the failure.
            try
            {
                // The manager and layer are stored before parsing because every Parse method and
                // CreateShape read them from these fields.
                m_shapeMng = shapemng;
                layerType = layer;

                XmlDocument xmlDoc = new XmlDocument();
                // With no resolver set, Load fetches no external DTDs or entities that the file
                // refers to.
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(filePath);
                readXmlDoc(xmlDoc);
            }
            catch (Exception e)
            {
                Console.WriteLine("err ReadJrmlData");
                throw new Exception("err ReadJrmlData", e);
            }
        }

        /// <summary>
        /// Works like ReadJrmlData but parses XML text. A null string returns at once without
        /// setting m_shapeMng or layerType. An empty or malformed string fails in LoadXml and is
        /// rethrown wrapped.
        /// </summary>
        public void ReadJrmlDataFromString(string jrmlData, JGShapeMng shapemng, LayerType layer)
        {
            try
            {
                if (jrmlData == null)
                    return;
                m_shapeMng = shapemng;
                layerType = layer;

                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.LoadXml(jrmlData);
                readXmlDoc(xmlDoc);
            }
            catch (Exception e)
            {
                Console.WriteLine("err ReadJrmlDataFromString");
                throw new Exception("err ReadJrmlDataFromString", e);
            }
        }


        /// <summary>
        /// Dispatches each child of the root element in document order, skipping names it does not
        /// know, then aligns the application language and grid settings with what was read. Order
        /// matters: CreateShape looks up tooltip names in NameList while PointList is parsed, so
        /// names resolve only if NameList comes before PointList in the file, as WriteXml writes
        /// it.
        /// </summary>
        private void readXmlDoc(XmlDocument xmlDoc)
        {
            int cnt1, num1;
            XmlNode xn = xmlDoc.DocumentElement;
            XmlNodeList nodelist1 = xn.ChildNodes;

            // ※これを変更したらReadFromString_JC1も同じく変更すること※
            for (num1 = nodelist1.Count, cnt1 = 0; cnt1 < num1; cnt1++)
            {
                if (nodelist1[cnt1].Name == Tag_NameList)
                {
                    ParseNameList(nodelist1[cnt1]);
                }
                else if (nodelist1[cnt1].Name == Tag_PointList)
                {
                    ParsePointList(nodelist1[cnt1]);
                }
                else if (nodelist1[cnt1].Name == Tag_ConfigData)
                {
                    ParseConfigData(nodelist1[cnt1]);
                }
                else if (nodelist1[cnt1].Name == Tag_CustomList)
                {
                    ParseCustomList(nodelist1[cnt1]);
                }
                else if (nodelist1[cnt1].Name == Tag_EditCustomList)
                {
                    ParseEditCustomList(nodelist1[cnt1]);
                }
                // JG情報反映
                else if (nodelist1[cnt1].Name == Tag_JGData)
                {
                    ParseJGData(nodelist1[cnt1]);
                }

            }
            // 言語が異なる場合は変更する
            string change_cultu = string.Empty;
            // LangCode values 0 to 4 map in order to EngString, JPNString, GmnString, ChnString
            // and TwnString. A code that already matches the setting, or any other code, leaves
            // change_cultu empty and the culture unchanged. If the file had no LangInfo, LangCode
            // is whatever the manager already held.
            if (m_shapeMng.LangCode == 0 && Settings.Default.appLanguage != CultureString.EngString)
            {
                change_cultu = CultureString.EngString;
            }
            else if (m_shapeMng.LangCode == 1 && Settings.Default.appLanguage != CultureString.JPNString)
            {
                change_cultu = CultureString.JPNString;
            }
            else if (m_shapeMng.LangCode == 2 && Settings.Default.appLanguage != CultureString.GmnString)
            {
                change_cultu = CultureString.GmnString;
            }
            else if (m_shapeMng.LangCode == 3 && Settings.Default.appLanguage != CultureString.ChnString)
            {
                change_cultu = CultureString.ChnString;
            }
            else if (m_shapeMng.LangCode == 4 && Settings.Default.appLanguage != CultureString.TwnString)
            {
                change_cultu = CultureString.TwnString;
            }

            // The new language is saved to the settings before the culture is switched, so the
            // choice persists beyond this run.
            if (change_cultu != string.Empty)
            {
                Settings.Default.appLanguage = change_cultu;
                Settings.Default.Save();
                System.Globalization.CultureInfo ci = System.Globalization.CultureInfo.GetCultureInfo(change_cultu);
                CultureResources.ChangeCulture(ci);
            }
            // GridCodeはデフォルトから変更していたら保存しておく
            if (m_shapeMng.GridCode != Settings.Default.gridCode)
            {
                // Save runs only when the grid code differs, so reading a file that uses the
                // current grid code writes nothing to the settings.
                Settings.Default.gridCode = m_shapeMng.GridCode;
                Settings.Default.Save();
            }
        }

        /// <summary>
        /// NameList情報のパースを実行します
        /// </summary>
        private void ParseNameList(XmlNode node)
        {
            // Each Name element becomes one _pointnamedata appended to the manager's NameList. The
            // list is not cleared here, so reading into a manager that already holds names adds to
            // them. getShapeTooltip then uses the first entry with a matching number.
            int cnt1, cnt2;
            XmlNodeList arraydatnodelist;
            int attcnt, num, s, n;

            for (num = node.ChildNodes.Count, cnt1 = 0; cnt1 < num; cnt1++)
            {
                if (node.ChildNodes[cnt1].Name != Tag_Name)
                    continue;

                _pointnamedata wkNameData = new _pointnamedata();
                for (attcnt = node.ChildNodes[cnt1].Attributes.Count, s = 0; s < attcnt; s++)
                {
                    // TypeNo is hexadecimal, as WriteXml writes it with X8, so "000000FF" reads as
                    // 255.
                    if (node.ChildNodes[cnt1].Attributes[s].Name == Atr_TypeNo)
                        wkNameData.No = JgUtility.ParseStrToInt(node.ChildNodes[cnt1].Attributes[s].Value, System.Globalization.NumberStyles.HexNumber);
                    else if (node.ChildNodes[cnt1].Attributes[s].Name == Atr_TypeName)
                        wkNameData.TypeName = node.ChildNodes[cnt1].Attributes[s].InnerText;
                }
                arraydatnodelist = node.ChildNodes[cnt1].ChildNodes;
                // Only NameData children whose Language is exactly Japanese or English are kept,
                // and other languages are ignored. If a language appears twice, the later entry
                // overwrites the earlier one.
                for (n = arraydatnodelist.Count, s = 0; s < n; s++)
                {
                    if (arraydatnodelist[s].Name == Tag_NameData)
                    {
                        for (attcnt = arraydatnodelist[s].Attributes.Count, cnt2 = 0; cnt2 < attcnt; cnt2++)
                        {
                            if (arraydatnodelist[s].Attributes[cnt2].Name == Atr_Language)
                            {
                                if (arraydatnodelist[s].Attributes[cnt2].Value == Val_LangJp)
                                {
                                    wkNameData.NameJp = arraydatnodelist[s].InnerText;
                                }
                                else if (arraydatnodelist[s].Attributes[cnt2].Value == Val_LangEn)
                                {
                                    wkNameData.NameEn = arraydatnodelist[s].InnerText;
                                }
                            }
                        }
                    }
                }
                // The entry is added even when it had no TypeNo or names, so such an entry stays
                // in the list with its initial values.
                m_shapeMng.NameList.Add(wkNameData);
            }
        }

        /// <summary>
        /// PointList情報のパースを実行します
        /// </summary>
        private void ParsePointList(XmlNode node)
        {
            // The list's own attributes set global flags first. Then each Point child is parsed
            // into a new JgPoint and passed to CheckCreateShape in document order, which is what
            // lets consecutive points combine into lines, arcs and ellipses.
            int cnt1, num;
            XmlNodeList nodelist;
            JgPoint currentpoint = null;
            num = node.Attributes.Count;
            for (int cnt2 = 0; cnt2 < num; cnt2++)
            {
                XmlAttribute xmlAtt = node.Attributes[cnt2];
                switch (xmlAtt.Name)
                {
                    case Atr_HomeExist:
                        // Only the exact string "1" sets the flag; any other value clears it. If
                        // the attribute is absent, IsHomePointExist keeps its previous value.
                        ProjectMng.IsHomePointExist = xmlAtt.Value == "1";
                        break;
                    case Atr_PointNumView:
                        // The sense is inverted: "0" means a mismatch. This matches WriteXml,
                        // which writes "0" when IsMisMatchWithCPoints is true.
                        m_shapeMng.IsMisMatchWithCPoints = xmlAtt.Value == "0";
                        break;
                }
            }
            nodelist = node.ChildNodes;
            for (num = nodelist.Count, cnt1 = 0; cnt1 < num; cnt1++)
            {
                XmlNode xmlNode = nodelist[cnt1];
                if (xmlNode.Name != Tag_Point)
                    continue;

                // CreateExtendData runs before the attribute loop because most attributes write
                // into Extend. Attributes that are absent leave the values it started with.
                currentpoint = new JgPoint();
                currentpoint.CreateExtendData();
                int attcnt = xmlNode.Attributes.Count;
                for (int cnt2 = 0; cnt2 < attcnt; cnt2++)
                {
                    XmlAttribute xmlAtt = xmlNode.Attributes[cnt2];
                    switch (xmlAtt.Name)
                    {
                        case Atr_PointNo:
                            currentpoint.Extend.PointNo = xmlAtt.Value;
                            break;
                        case Atr_SpecialPoint:
                            currentpoint.Extend.SpecialPoint = JgUtility.ParseStrToInt(xmlAtt.Value);
                            break;
                        case Atr_TypeNo:
                            // TypeNo is parsed as hexadecimal, matching the X8 format used in
                            // CreateOnePointElement. Every other integer attribute uses the
                            // default parse.
                            currentpoint.Extend.TypeNo = JgUtility.ParseStrToInt(xmlAtt.Value, System.Globalization.NumberStyles.HexNumber);
                            break;
                        case Atr_TypeJcs:
                            currentpoint.Extend.TypeJcs = xmlAtt.Value;
                            break;
                        case Atr_Hand:
                            currentpoint.Extend.Hand = JgUtility.ParseStrToInt(xmlAtt.Value);
                            break;
                        case Atr_X:
                            currentpoint.X = JgUtility.ParseStrToDouble(xmlAtt.Value);
                            break;
                        case Atr_Y:
                            currentpoint.Y = JgUtility.ParseStrToDouble(xmlAtt.Value);
                            break;
                        case Atr_Z:
                            currentpoint.Z = JgUtility.ParseStrToDouble(xmlAtt.Value);
                            break;
                        case Atr_R:
                            currentpoint.R = JgUtility.ParseStrToDouble(xmlAtt.Value);
                            break;
                        case Atr_MT1:
                            currentpoint.Extend.MT1 = JgUtility.ParseStrToDouble(xmlAtt.Value);
                            break;
                        case Atr_MT2:
                            currentpoint.Extend.MT2 = JgUtility.ParseStrToDouble(xmlAtt.Value);
                            break;
                        case Atr_Speed:
                            currentpoint.Extend.Speed = JgUtility.ParseStrToDouble(xmlAtt.Value);
                            break;
                        case Atr_CondNo:
                            currentpoint.Extend.CondNo = JgUtility.ParseStrToInt(xmlAtt.Value);
                            break;
                        case Atr_BeforeJobNo:
                            currentpoint.Extend.BeforeJobNo = JgUtility.ParseStrToInt(xmlAtt.Value);
                            break;
                        case Atr_MoveJobNo:
                            currentpoint.Extend.MoveJobNo = JgUtility.ParseStrToInt(xmlAtt.Value);
                            break;
                        case Atr_JobNo:
                            currentpoint.Extend.JobNo = JgUtility.ParseStrToInt(xmlAtt.Value);
                            break;
                        case Atr_CPJobNo:
                            currentpoint.Extend.CPJobNo = JgUtility.ParseStrToInt(xmlAtt.Value);
                            break;
                        case Atr_PTPNo:
                            currentpoint.Extend.PTPNo = JgUtility.ParseStrToInt(xmlAtt.Value);
                            break;
                        case Atr_CPNo:
                            currentpoint.Extend.CPNo = JgUtility.ParseStrToInt(xmlAtt.Value);
                            break;
                        case Atr_TolNo:
                            currentpoint.Extend.TolNo = JgUtility.ParseStrToInt(xmlAtt.Value);
                            break;
                        case Atr_PalNo:
                            currentpoint.Extend.PalNo = JgUtility.ParseStrToInt(xmlAtt.Value);
                            break;
                        case Atr_WorkNo:
                            currentpoint.Extend.WorkNo = JgUtility.ParseStrToInt(xmlAtt.Value);
                            break;
                        case Atr_ExeNo:
                            currentpoint.Extend.ExeNo = JgUtility.ParseStrToInt(xmlAtt.Value);
                            break;
                        case Atr_TagCode:
                            currentpoint.Extend.TagCode = JgUtility.ParseStrToInt(xmlAtt.Value);
                            break;
                        case Atr_UserData1:
                            currentpoint.Extend.UserData1 = JgUtility.ParseStrToInt(xmlAtt.Value);
                            break;
                        case Atr_UserData2:
                            currentpoint.Extend.UserData2 = JgUtility.ParseStrToInt(xmlAtt.Value);
                            break;
                        case Atr_UserData3:
                            currentpoint.Extend.UserData3 = JgUtility.ParseStrToInt(xmlAtt.Value);
                            break;
                        case Atr_UserData4:
                            currentpoint.Extend.UserData4 = JgUtility.ParseStrToInt(xmlAtt.Value);
                            break;
                        case Atr_UserData5:
                            currentpoint.Extend.UserData5 = JgUtility.ParseStrToInt(xmlAtt.Value);
                            break;
                        case Atr_IsEdited:
                            // Only the value 1 marks the point as edited; any other value clears
                            // the flag.
                            Int32 edit = JgUtility.ParseStrToInt(xmlAtt.Value);
                            if (edit == 1)
                                currentpoint.Extend.IsEdited = true;
                            else
                                currentpoint.Extend.IsEdited = false;
                            break;
                    }
                }
                // Every Point is passed on, including those whose TypeJcs sets no flag in
                // CheckCreateShape. Such a point still takes a buffer slot.
                CheckCreateShape(currentpoint);
            }
        }

        /// <summary>
        /// ConfigData情報のパースを実行します
        /// </summary>
        private void ParseConfigData(XmlNode node)
        {
            // Sets values on the manager and on ProjectMng from the LangInfo, GridInfo and
            // PageInfo elements. Attributes are applied in the order they appear, and a missing
            // attribute leaves the earlier value unchanged.
            int cnt1;
            XmlNodeList nodelist = node.ChildNodes;
            int num = nodelist.Count;
            for (int cnt2 = 0; cnt2 < num; cnt2++)
            {
                if (nodelist[cnt2].Name == Tag_LangInfo)
                {
                    int attcnt = nodelist[cnt2].Attributes.Count;
                    for (cnt1 = 0; cnt1 < attcnt; cnt1++)
                    {
                        if (nodelist[cnt2].Attributes[cnt1].Name == Atr_LangCode)
                        {
                            m_shapeMng.LangCode = JgUtility.ParseStrToInt(nodelist[cnt2].Attributes[cnt1].Value);
                        }
                    }
                }
                else if (nodelist[cnt2].Name == Tag_GridInfo)
                {
                    int attcnt = nodelist[cnt2].Attributes.Count;
                    for (cnt1 = 0; cnt1 < attcnt; cnt1++)
                    {
                        if (nodelist[cnt2].Attributes[cnt1].Name == Atr_GridCode)
                        {
                            m_shapeMng.GridCode = JgUtility.ParseStrToInt(nodelist[cnt2].Attributes[cnt1].Value);
                        }
                    }
                }
                else if (nodelist[cnt2].Name == Tag_PageInfo)
                {
                    int attcnt = nodelist[cnt2].Attributes.Count;
                    for (cnt1 = 0; cnt1 < attcnt; cnt1++)
                    {
                        if (nodelist[cnt2].Attributes[cnt1].Name == Atr_SizeMinX)
                        {
                            ProjectMng.PageMinPosX = JgUtility.ParseStrToDouble(nodelist[cnt2].Attributes[cnt1].Value);
                        }
                        else if (nodelist[cnt2].Attributes[cnt1].Name == Atr_SizeMinY)
                        {
                            ProjectMng.PageMinPosY = JgUtility.ParseStrToDouble(nodelist[cnt2].Attributes[cnt1].Value);
                        }
                        else if (nodelist[cnt2].Attributes[cnt1].Name == Atr_SizeMaxX)
                        {
                            ProjectMng.PageMaxPosX = JgUtility.ParseStrToDouble(nodelist[cnt2].Attributes[cnt1].Value);
                        }
                        else if (nodelist[cnt2].Attributes[cnt1].Name == Atr_SizeMaxY)
                        {
                            ProjectMng.PageMaxPosY = JgUtility.ParseStrToDouble(nodelist[cnt2].Attributes[cnt1].Value);
                        }
                        else if (nodelist[cnt2].Attributes[cnt1].Name == Atr_ReverseHoriz)
                        {
                            // Any nonzero value, not only 1, turns horizontal reversal on. The
                            // vertical flag below follows the same rule.
                            if (JgUtility.ParseStrToInt(nodelist[cnt2].Attributes[cnt1].Value) == 0)
                            {
                                ProjectMng.IsNeedReverseHorizontal = false;
                            }
                            else
                            {
                                ProjectMng.IsNeedReverseHorizontal = true;
                            }
                        }
                        else if (nodelist[cnt2].Attributes[cnt1].Name == Atr_ReverseVert)
                        {
                            if (JgUtility.ParseStrToInt(nodelist[cnt2].Attributes[cnt1].Value) == 0)
                            {
                                ProjectMng.IsNeedReverseVertical = false;
                            }
                            else
                            {
                                ProjectMng.IsNeedReverseVertical = true;
                            }
                        }
                        else if (nodelist[cnt2].Attributes[cnt1].Name == Atr_AxisDir)
                        {
                            // AxisDir has the opposite sense: 0 sets IsAxisHorizontalX to true and
                            // any other value sets it to false. This matches the "0" and "1" that
                            // WriteXml writes.
                            if (JgUtility.ParseStrToInt(nodelist[cnt2].Attributes[cnt1].Value) == 0)
                            {
                                ProjectMng.IsAxisHorizontalX = true;
                            }
                            else
                            {
                                ProjectMng.IsAxisHorizontalX = false;
                            }
                        }
                        else if (nodelist[cnt2].Attributes[cnt1].Name == Atr_EnableRAxis)
                        {
                            int enableRAxis = JgUtility.ParseStrToInt(nodelist[cnt2].Attributes[cnt1].Value);
                            // The value is collapsed to 0 or 1, so a stored 5 becomes 1.
                            ProjectMng.EnableRAxis = enableRAxis == 0 ? 0 : 1;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 動作履歴情報のパースを実行します
        /// </summary>
        private void ParseCustomList(XmlNode node)
        {
            // Replaces the manager's CustomList by clearing it first, so a section with no Custom
            // children leaves the list empty. Each Custom element yields one ExtendInfomation with
            // TypeJcs, a hexadecimal TypeNo and the five user values. Other attributes are
            // ignored, and absent ones keep the new object's initial values.
            int cnt1;
            int num;
            XmlNodeList nodelist;
            ExtendInfomation customInfo = null;

            m_shapeMng.CustomList.Clear();
            nodelist = node.ChildNodes;
            for (num = nodelist.Count, cnt1 = 0; cnt1 < num; cnt1++)
            {
                if (nodelist[cnt1].Name != Tag_Custom)
                    continue;

                customInfo = new ExtendInfomation();

                for (int attcnt = nodelist[cnt1].Attributes.Count, s = 0; s < attcnt; s++)
                {
                    if (nodelist[cnt1].Attributes[s].Name == Atr_TypeJcs)
                        customInfo.TypeJcs = nodelist[cnt1].Attributes[s].Value;
                    else if (nodelist[cnt1].Attributes[s].Name == Atr_TypeNo)
                        customInfo.TypeNo = JgUtility.ParseStrToInt(nodelist[cnt1].Attributes[s].Value, System.Globalization.NumberStyles.HexNumber);
                    else if (nodelist[cnt1].Attributes[s].Name == Atr_UserData1)
                        customInfo.UserData1 = JgUtility.ParseStrToInt(nodelist[cnt1].Attributes[s].Value);
                    else if (nodelist[cnt1].Attributes[s].Name == Atr_UserData2)
                        customInfo.UserData2 = JgUtility.ParseStrToInt(nodelist[cnt1].Attributes[s].Value);
                    else if (nodelist[cnt1].Attributes[s].Name == Atr_UserData3)
                        customInfo.UserData3 = JgUtility.ParseStrToInt(nodelist[cnt1].Attributes[s].Value);
                    else if (nodelist[cnt1].Attributes[s].Name == Atr_UserData4)
                        customInfo.UserData4 = JgUtility.ParseStrToInt(nodelist[cnt1].Attributes[s].Value);
                    else if (nodelist[cnt1].Attributes[s].Name == Atr_UserData5)
                        customInfo.UserData5 = JgUtility.ParseStrToInt(nodelist[cnt1].Attributes[s].Value);
                }
                // Entries keep the order of their elements in the file, which is the order
                // WriteXml writes them from the list.
                m_shapeMng.CustomList.Add(customInfo);
            }
        }

        /// <summary>
        /// 編集モード用動作履歴情報のパースを実行します
        /// </summary>
        private void ParseEditCustomList(XmlNode node)
        {
            // Works like ParseCustomList but reads EditCustom elements into EditCustomList, which
            // is also cleared first. The two lists are filled independently.
            int cnt1;
            int num;
            XmlNodeList nodelist;
            ExtendInfomation customInfo = null;

            m_shapeMng.EditCustomList.Clear();
            nodelist = node.ChildNodes;
            for (num = nodelist.Count, cnt1 = 0; cnt1 < num; cnt1++)
            {
                if (nodelist[cnt1].Name != Tag_EditCustom)
                    continue;

                customInfo = new ExtendInfomation();

                for (int attcnt = nodelist[cnt1].Attributes.Count, s = 0; s < attcnt; s++)
                {
                    if (nodelist[cnt1].Attributes[s].Name == Atr_TypeJcs)
                        customInfo.TypeJcs = nodelist[cnt1].Attributes[s].Value;
                    else if (nodelist[cnt1].Attributes[s].Name == Atr_TypeNo)
                        customInfo.TypeNo = JgUtility.ParseStrToInt(nodelist[cnt1].Attributes[s].Value, System.Globalization.NumberStyles.HexNumber);
                    else if (nodelist[cnt1].Attributes[s].Name == Atr_UserData1)
                        customInfo.UserData1 = JgUtility.ParseStrToInt(nodelist[cnt1].Attributes[s].Value);
                    else if (nodelist[cnt1].Attributes[s].Name == Atr_UserData2)
                        customInfo.UserData2 = JgUtility.ParseStrToInt(nodelist[cnt1].Attributes[s].Value);
                    else if (nodelist[cnt1].Attributes[s].Name == Atr_UserData3)
                        customInfo.UserData3 = JgUtility.ParseStrToInt(nodelist[cnt1].Attributes[s].Value);
                    else if (nodelist[cnt1].Attributes[s].Name == Atr_UserData4)
                        customInfo.UserData4 = JgUtility.ParseStrToInt(nodelist[cnt1].Attributes[s].Value);
                    else if (nodelist[cnt1].Attributes[s].Name == Atr_UserData5)
                        customInfo.UserData5 = JgUtility.ParseStrToInt(nodelist[cnt1].Attributes[s].Value);
                }
                m_shapeMng.EditCustomList.Add(customInfo);   
            }
        }

        /// <summary>
        /// JGData情報のパースを実行します
        /// </summary>
        private void ParseJGData(XmlNode node)
        {
            // JGProject attributes go to the ProjectMng parsers immediately. Each JGSub Data value
            // is read into the support layer by its own JcsReader as soon as it is found. JGImport
            // Data chunks are only collected during the loop.
            int cnt1;
            XmlNodeList nodelist = node.ChildNodes;
            int num = nodelist.Count;
            string impData = string.Empty;
            for (int cnt2 = 0; cnt2 < num; cnt2++)
            {
                if (nodelist[cnt2].Name == Tag_JGProject)
                {
                    int attcnt = nodelist[cnt2].Attributes.Count;
                    for (cnt1 = 0; cnt1 < attcnt; cnt1++)
                    {
                        if (nodelist[cnt2].Attributes[cnt1].Name == Atr_JGSysComData)
                        {
                            // SysComData and ProgData are handled in the order their attributes
                            // appear; WriteXml sets SysComData first.
                            ProjectMng.ParseSysComData(nodelist[cnt2].Attributes[cnt1].Value, m_shapeMng);
                        }
                        else if (nodelist[cnt2].Attributes[cnt1].Name == Atr_JGProgData)
                        {
                            ProjectMng.ParseProgramData(nodelist[cnt2].Attributes[cnt1].Value, m_shapeMng);
                        }
                    }
                }
                else if (nodelist[cnt2].Name == Tag_JGImport)
                {
                    int attcnt = nodelist[cnt2].Attributes.Count;
                    for (cnt1 = 0; cnt1 < attcnt; cnt1++)
                    {
                        if (nodelist[cnt2].Attributes[cnt1].Name == Atr_JGStringData)
                        {
                            // WriteXml cuts the import data into chunks at any character, and only
                            // the first holds the header, so the chunks are joined in document
                            // order and read once below.
                            impData += nodelist[cnt2].Attributes[cnt1].Value;
                        }
                    }
                }
                else if (nodelist[cnt2].Name == Tag_JGSub)
                {
                    int attcnt = nodelist[cnt2].Attributes.Count;
                    for (cnt1 = 0; cnt1 < attcnt; cnt1++)
                    {
                        if (nodelist[cnt2].Attributes[cnt1].Name == Atr_JGStringData)
                        {
                            // Each new reader is given the same manager through SetReadInfo before
                            // ReadFromString, so support shapes are read into the manager that
                            // this read is filling.
                            JcsReader jcsReader = new JcsReader();
                            jcsReader.SetReadInfo(m_shapeMng);
                            jcsReader.ReadFromString(nodelist[cnt2].Attributes[cnt1].Value, LayerType.support);
                        }
                    }
                }
            }
            // The import text is read once, after all children have been seen, so chunks spread
            // over several JGImport elements arrive as one string. This also runs when the section
            // had no JGImport element, in which case the string is empty.
            JcsReader impReader = new JcsReader();
            impReader.SetReadInfo(m_shapeMng);
            impReader.ReadFromString(impData, LayerType.import);
        }

        /// <summary>
        /// 取り出したデータを元にJgShapeを作成するかを判定するメソッド
        /// </summary>
        /// <param name="currentpoint">取り出したデータ</param>
        private void CheckCreateShape(JgPoint currentpoint)
        {
            // Each point goes through two steps. First its TypeJcs sets a flag, then it goes into
            // the next free buffer, and CreateShape decides whether the buffer now forms a shape.
            // The checks are an else-if chain, so SpecialPoint 1 takes precedence over any
            // TypeJcs.
            ExtendInfomation extendData = currentpoint.Extend;
            //
            // 特殊
            //
            if (extendData.SpecialPoint == 1)
            {
                isPoint = true;
            }
            else if (extendData.TypeJcs == "PTP")
            {
                isPoint = true;
            }
            else if (extendData.TypeJcs == "ZA_S" ||
                extendData.TypeJcs == "RA_S" ||
                extendData.TypeJcs == "AREA_E" ||
                extendData.TypeJcs == "CA_S" || extendData.TypeJcs == "CA_P1"
                || extendData.TypeJcs == "CA_P2")
            {
                isPoint = true;
            }

            //
            // 2計測点以上の動作
            //
            else if (extendData.TypeJcs == "CP_S")
            {
                // Example, points CP_S a, CP_P b, CP_E c. a clears isStartConnect and sits in pt1.
                // b sets isConnect and fills pt2, so CreateShape makes line a-b with its start
                // unconnected, and b is carried into pt1. c clears isEndConnect and fills pt2,
                // which gives line b-c with its end unconnected, and the buffer empties.
                isStartConnect = false;
            }
            else if ((extendData.TypeJcs == "CP_P" || extendData.TypeJcs == "CP_SP")
                && pointNum > 0)
            {
                // The pointNum > 0 test means a CP_P or CP_SP that arrives with nothing held sets
                // no flag. It simply becomes pt1, the start of a segment.
                isConnect = true;
            }
            else if (extendData.TypeJcs == "ARC")
            {
                // Example, points CP_S a, ARC m, CP_E e. m sets isArc and fills pt2, but no shape
                // forms at two points because the line case needs isArc to be false. e fills pt3,
                // and the arc branch runs with a, e and m.
                isArc = true;
            }
            else if (extendData.TypeJcs == "CP_E")
            {
                isEndConnect = false;
            }
            else if ((extendData.TypeJcs == "CP_CS" || extendData.TypeJcs == "CP_CC"))
            {
                // CP_CS and CP_CC both set isEllipse, so after the second of them CreateShape
                // builds the ellipse from the two buffered points.
                isEllipse = true;
            }
            // [NOTE]ユーザー動作や追記ポイントは無視

            // 測定点数計測
            switch (pointNum)
            {
                case 0:
                    pt1.CopyXYZR(currentpoint);
                    pt1.CreateExtendData();
                    pt1.Extend.CopyData(extendData);
                    // Extend情報もコピー
                    ++pointNum;
                    break;
                case 1:
                    pt2.CopyXYZR(currentpoint);
                    pt2.CreateExtendData();
                    pt2.Extend.CopyData(extendData);
                    ++pointNum;
                    break;
                case 2:
                    pt3.CopyXYZR(currentpoint);
                    pt3.CreateExtendData();
                    pt3.Extend.CopyData(extendData);
                    ++pointNum;
                    break;
                default:
                    // A fourth point can only arrive while three points are held and no shape has
                    // been made. Such a tag sequence is rejected here, and the public read methods
                    // wrap the exception again.
                    throw new Exception("err jrml format");
            }

            // When no shape forms, the flags and buffers are kept so that later points can
            // complete it.
            if (!CreateShape())
                return;


            // Clear
            pt1.ClearXYZR();
            pt2.ClearXYZR();
            pt3.ClearXYZR();
            // pt1 and pt3 lose their Extend here while pt2 keeps its own. Each buffer gets a new
            // Extend from CreateExtendData when it is filled again.
            pt1.Extend = null;
            pt3.Extend = null;
            pointNum = 0;
            this.isStartConnect = true;
            this.isEndConnect = true;
            this.isPoint = false;
            this.isArc = false;
            this.isEllipse = false;
            // The carried point is rebuilt from ptSave, which CreateShape set to the end of the
            // line or arc just made. Its IsEdited value comes from the point that completed that
            // shape. pointNum becomes 1, so the next point fills pt2.
            if (isConnect)
            {
                pt1.CopyXYZR(ptSave);
                if (pt1.Extend == null)
                    pt1.CreateExtendData();
                pt1.Extend.CopyData(ptSave.Extend);
                pt1.Extend.IsEdited = currentpoint.Extend.IsEdited;
                ++pointNum;
            }
            isConnect = false;
            ptSave.ClearXYZR();
        }

        /// <summary>
        /// 取り出したデータを元にJgShapeを作成するメソッド
        /// </summary>
        private Boolean CreateShape()
        {
            // Returns true after registering a shape with the manager and setting its tooltips.
            // The cases are tried in order: a point needs isPoint and one point, an arc needs
            // isArc and three, an ellipse needs isEllipse and two, and a line needs two points
            // with no kind flag set. Anything else returns false so CheckCreateShape keeps
            // buffering.
            JgShape shape;
            if (isPoint && pointNum == 1)
            {
                ConvertValuesByJgPoint(pt1);
                shape = m_shapeMng.RegistNewShapeByCoordinate(ShapeType.point, pt1.X, pt1.Y, pt1.Z, pt1.R, pt1.Extend, 0, 0, 0, 0, null, 0, 0, 0, 0, null, false, false, this.layerType, -1, true);
                string tip = this.getShapeTooltip(pt1);
                // A point shape's name goes into the fourth tooltip slot, while lines, arcs and
                // ellipses use the earlier slots.
                shape.SetTooltipData(null, null, null, tip);
                this.m_preShapeEndName = string.Empty;
            }
            else if (isArc && pointNum == 3)
            {
                // ptSave takes the arc end before ConvertValuesByJgPoint runs. The point carried
                // into the next segment therefore holds the values as read from the file and is
                // converted once, when that segment is made.
                this.ptSave.CopyXYZR(pt3);
                this.ptSave.Extend.CopyData(pt3.Extend);
                ConvertValuesByJgPoint(pt1);
                ConvertValuesByJgPoint(pt2);
                ConvertValuesByJgPoint(pt3);
                // The points are passed in the order start, end, then the ARC point. WriteXml
                // writes an arc back as Pt1, then Pt3 tagged ARC, then Pt2 as CP_P or CP_E.
                shape = this.m_shapeMng.RegistNewShapeByCoordinate(ShapeType.arc, pt1.X, pt1.Y, pt1.Z, pt1.R, pt1.Extend, pt3.X, pt3.Y, pt3.Z, pt3.R, pt3.Extend, pt2.X, pt2.Y, pt2.Z, pt2.R, pt2.Extend, this.isStartConnect, this.isEndConnect, this.layerType, -1, true);

                string p1Tip = this.getShapeTooltip(pt1);
                string endTip = this.getShapeTooltip(pt3);
                string p2Tip = this.getShapeTooltip(pt2);
                // An unnamed start inherits the previous segment's end name, and a named end is
                // remembered for the next segment. Example: if the previous line ended at a point
                // named Home and this arc's start has no name entry, the arc's start tooltip
                // becomes Home.
                if (String.IsNullOrEmpty(p1Tip) && !String.IsNullOrEmpty(this.m_preShapeEndName))
                {
                    p1Tip = this.m_preShapeEndName;
                }

                if (!String.IsNullOrEmpty(endTip))
                {
                    this.m_preShapeEndName = endTip;
                }

                shape.SetTooltipData(p1Tip, endTip, p2Tip, null);
            }
            else if (isEllipse && pointNum == 2)
            {
                ConvertValuesByJgPoint(pt1);
                ConvertValuesByJgPoint(pt2);
                // The file holds CP_CC as the midpoint of the two defining points, so the second
                // point is recovered by doubling its offset from pt1 and rounding to three places.
                // Example: CP_CS at (10, 20) and CP_CC at (15, 25) give pt2 = (10 + 5*2, 20 + 5*2)
                // = (20, 30). WriteXml halves this back to (15, 25). Z and R of pt2 are left as
                // read.
                pt2.X = System.Math.Round(pt1.X + (pt2.X - pt1.X) * 2, 3);
                pt2.Y = System.Math.Round(pt1.Y + (pt2.Y - pt1.Y) * 2, 3);
                shape = m_shapeMng.RegistNewShapeByCoordinate(ShapeType.ellipse, pt1.X, pt1.Y, pt1.Z, pt1.R, pt1.Extend, pt2.X, pt2.Y, pt2.Z, pt2.R, pt2.Extend, 0, 0, 0, 0, null, false, false, this.layerType, -1, true);
                shape.Pt1.CreateExtendData();
                shape.Pt2.CreateExtendData();
                shape.Pt1.Extend.CopyData(pt1.Extend);
                shape.Pt2.Extend.CopyData(pt2.Extend);

                // An ellipse takes its tooltip from its first point only and clears the chain, so
                // a following line does not inherit a name across it.
                string tip = this.getShapeTooltip(pt1);
                shape.SetTooltipData(tip, null, null, null);
                this.m_preShapeEndName = string.Empty;
            }
            else if (!isPoint && !isArc && !isEllipse && pointNum == 2)
            {
                // A two-point line ends at pt2, so ptSave takes pt2 here. ptSave is only used if
                // that end was a CP_P or CP_SP, which set isConnect.
                this.ptSave.CopyXYZR(pt2);
                this.ptSave.Extend.CopyData(pt2.Extend);
                ConvertValuesByJgPoint(pt1);
                ConvertValuesByJgPoint(pt2);
                shape = m_shapeMng.RegistNewShapeByCoordinate(ShapeType.line, pt1.X, pt1.Y, pt1.Z, pt1.R, pt1.Extend, pt2.X, pt2.Y, pt2.Z, pt2.R, pt2.Extend, 0, 0, 0, 0, null, this.isStartConnect, this.isEndConnect, this.layerType, -1, true);
                shape.Pt1.CreateExtendData();
                shape.Pt2.CreateExtendData();
                shape.Pt1.Extend.CopyData(pt1.Extend);
                shape.Pt2.Extend.CopyData(pt2.Extend);

                string p1Tip = this.getShapeTooltip(pt1);
                string p2Tip = this.getShapeTooltip(pt2);

                // Uses the same name chaining as the arc branch: an unnamed start borrows the
                // previous end name, and a named end replaces it.
                if (String.IsNullOrEmpty(p1Tip) && !String.IsNullOrEmpty(this.m_preShapeEndName))
                {
                    p1Tip = this.m_preShapeEndName;
                }

                if (!String.IsNullOrEmpty(p2Tip))
                {
                    this.m_preShapeEndName = p2Tip;
                }

                shape.SetTooltipData(p1Tip, p2Tip, null, null);
            }
            else
            {
                // Returning false leaves the flags, buffers and pointNum as they are.
                return false;
            }
            return true;
        }

        /// <summary>
        /// 画面表示にあるように、ToolTip用の文字列を作成する
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        private string getShapeTooltip(JgPoint point)
        {
            // Returns the display name for the point's TypeNo from the manager's NameList. It
            // returns an empty string when the point has no Extend or when no entry matches, and
            // the first matching entry wins.
            if (point.Extend == null)
                return string.Empty;
            int typeNo = point.Extend.TypeNo;
            for (int count = m_shapeMng.NameList.Count, i = 0; i < count; i++)
            {
                _pointnamedata nameData = m_shapeMng.NameList[i];
                if (typeNo == nameData.No)
                {
                    // A TypeName is returned before the language names. An empty one, as a saved
                    // entry without a TypeName reads back, counts as none. NameJp is used only when
                    // the app language is Japanese; every other language gets NameEn.
                    if (!String.IsNullOrEmpty(nameData.TypeName))
                        return nameData.TypeName;
                    else if (Settings.Default.appLanguage == CultureString.JPNString)
                        return nameData.NameJp;
                    else
                        return nameData.NameEn;
                }
            }
            return string.Empty;
        }


        /// <summary>
        /// 図形情報から指定したパスにJRMLファイルを作成します
        /// </summary>
        /// <param name="filePath">JRMLファイルパス</param>
        /// <param name="shapeList">図形リスト</param>
        /// <param name="nameList">名称リスト</param>
        public void WriteJrmlData(String filePath, List<JgShape> shapeList, List<_pointnamedata> nameList)
        {
            // Passes no manager, so the file holds only NameList and PointList, without
            // ConfigData, custom lists, JGData or PointNumViewStatus. Save overwrites any existing
            // file at the path.
            XmlDocument xmlDoc = WriteXml(shapeList, nameList, null);
            xmlDoc.Save(filePath);

        }
        
        /// <summary>
        /// 図形情報からJRMLデータを作成しStringで返却します
        /// </summary>
        /// <param name="shapeList">図形リスト</param>
        /// <param name="nameList">名称リスト</param>
        /// <param name="shapemng">JgShape管理クラス</param>
        public String WriteJrmlDataToString(List<JgShape> shapeList, List<_pointnamedata> nameList, JGShapeMng shapemng)
        {
            // With the manager given, every section is written, so ReadJrmlDataFromString can
            // restore settings, custom lists and JG data from the string. OuterXml includes the
            // XML declaration.
            XmlDocument xmlDoc = WriteXml(shapeList, nameList, shapemng);
            return xmlDoc.OuterXml;
        }

        /// <summary>
        /// 図形情報からJRMLのXmlDocumentを作成します
        /// </summary>
        /// <param name="shapeList">図形リスト</param>
        /// <param name="nameList">名称リスト</param>
        /// <param name="shapemng">JgShape管理クラス</param>
        private XmlDocument WriteXml(List<JgShape> shapeList, List<_pointnamedata> nameList, JGShapeMng shapemng)
        {
            // Elements are built first and appended to SendData at the end in a fixed order:
            // ConfigData, NameList, CustomList, EditCustomList, PointList, JGData. Sections that
            // need shapemng are left out when it is null. The order matters because readXmlDoc
            // works in document order and needs NameList before PointList for tooltips.
            XmlDocument xmlDoc = new XmlDocument();
            XmlDeclaration declaration = xmlDoc.CreateXmlDeclaration("1.0", "UTF-8", null);
            xmlDoc.AppendChild(declaration);

            // SendData
            XmlElement sendDataElem = xmlDoc.CreateElement(Tag_SendData);

            // ConfigData
            XmlElement configDataElem = null;
            if (shapemng != null)
            {
                configDataElem = xmlDoc.CreateElement(Tag_ConfigData);
                XmlElement langCodeElem = xmlDoc.CreateElement(Tag_LangInfo);
                langCodeElem.SetAttribute(Atr_LangCode, shapemng.LangCode.ToString(ParseInfo.Culture));
                configDataElem.AppendChild(langCodeElem);
                XmlElement gridCodeElem = xmlDoc.CreateElement(Tag_GridInfo);
                gridCodeElem.SetAttribute(Atr_GridCode, shapemng.GridCode.ToString(ParseInfo.Culture));
                configDataElem.AppendChild(gridCodeElem);
                XmlElement pageInfoElem = xmlDoc.CreateElement(Tag_PageInfo);
                // When IsAxisHorizontalX is false, the X and Y bounds are written swapped, the
                // same swap applied to point coordinates below.
                if (ProjectMng.IsAxisHorizontalX)
                {
                    pageInfoElem.SetAttribute(Atr_SizeMinX, ProjectMng.PageMinPosX.ToString(ParseInfo.Culture));
                    pageInfoElem.SetAttribute(Atr_SizeMinY, ProjectMng.PageMinPosY.ToString(ParseInfo.Culture));
                    pageInfoElem.SetAttribute(Atr_SizeMaxX, ProjectMng.PageMaxPosX.ToString(ParseInfo.Culture));
                    pageInfoElem.SetAttribute(Atr_SizeMaxY, ProjectMng.PageMaxPosY.ToString(ParseInfo.Culture));
                }
                else
                {
                    pageInfoElem.SetAttribute(Atr_SizeMinX, ProjectMng.PageMinPosY.ToString(ParseInfo.Culture));
                    pageInfoElem.SetAttribute(Atr_SizeMinY, ProjectMng.PageMinPosX.ToString(ParseInfo.Culture));
                    pageInfoElem.SetAttribute(Atr_SizeMaxX, ProjectMng.PageMaxPosY.ToString(ParseInfo.Culture));
                    pageInfoElem.SetAttribute(Atr_SizeMaxY, ProjectMng.PageMaxPosX.ToString(ParseInfo.Culture));
                }
                if (ProjectMng.IsNeedReverseHorizontal)
                {
                    pageInfoElem.SetAttribute(Atr_ReverseHoriz, "1");
                }
                else
                {
                    pageInfoElem.SetAttribute(Atr_ReverseHoriz, "0");
                }
                if (ProjectMng.IsNeedReverseVertical)
                {
                    pageInfoElem.SetAttribute(Atr_ReverseVert, "1");
                }
                else
                {
                    pageInfoElem.SetAttribute(Atr_ReverseVert, "0");
                }
                if (ProjectMng.IsAxisHorizontalX)
                {
                    pageInfoElem.SetAttribute(Atr_AxisDir, "0");
                }
                else
                {
                    pageInfoElem.SetAttribute(Atr_AxisDir, "1");
                }
                configDataElem.AppendChild(pageInfoElem);
            }


            // NameList
            XmlElement nameListElement = xmlDoc.CreateElement(Tag_NameList);
            // A null nameList still produces an empty NameList element.
            if (nameList != null) {
                //write NameList
                for (int count = nameList.Count, cnt = 0; cnt < count; cnt++)
                {
                    XmlElement nameElement = xmlDoc.CreateElement(Tag_Name);
                    // TypeNo is written as eight uppercase hexadecimal digits, for example 255 as
                    // "000000FF", which the parsers read back with HexNumber.
                    nameElement.SetAttribute(Atr_TypeNo, nameList[cnt].No.ToString("X8", ParseInfo.Culture));
                    nameElement.SetAttribute(Atr_TypeName, nameList[cnt].TypeName);
                    // An empty language name is left out, so nothing is read back for that
                    // language.
                    if (!String.IsNullOrEmpty(nameList[cnt].NameJp))
                    {
                        XmlElement dataElement = xmlDoc.CreateElement(Tag_NameData);
                        dataElement.SetAttribute(Atr_Language, Val_LangJp);
                        dataElement.InnerText = nameList[cnt].NameJp;
                        nameElement.AppendChild(dataElement);
                    }
                    if (!String.IsNullOrEmpty(nameList[cnt].NameEn))
                    {
                        XmlElement dataElement = xmlDoc.CreateElement(Tag_NameData);
                        dataElement.SetAttribute(Atr_Language, Val_LangEn);
                        dataElement.InnerText = nameList[cnt].NameEn;
                        nameElement.AppendChild(dataElement);
                    }
                    nameListElement.AppendChild(nameElement);
                }
            }

            //write CustomList
            XmlElement customListElement = xmlDoc.CreateElement(Tag_CustomList);
            XmlElement editCustomListElement = xmlDoc.CreateElement(Tag_EditCustomList);
            if (shapemng != null)
            {
                // Each entry writes all seven attributes, zeros included, unlike the point
                // attributes in CreateOnePointElement, which leave default values out.
                foreach (ExtendInfomation customInfo in shapemng.CustomList)
                {
                    XmlElement customElement = xmlDoc.CreateElement(Tag_Custom);
                    customElement.SetAttribute(Atr_TypeJcs, customInfo.TypeJcs);
                    customElement.SetAttribute(Atr_TypeNo, customInfo.TypeNo.ToString("X8", ParseInfo.Culture));
                    customElement.SetAttribute(Atr_UserData1, customInfo.UserData1.ToString(ParseInfo.Culture));
                    customElement.SetAttribute(Atr_UserData2, customInfo.UserData2.ToString(ParseInfo.Culture));
                    customElement.SetAttribute(Atr_UserData3, customInfo.UserData3.ToString(ParseInfo.Culture));
                    customElement.SetAttribute(Atr_UserData4, customInfo.UserData4.ToString(ParseInfo.Culture));
                    customElement.SetAttribute(Atr_UserData5, customInfo.UserData5.ToString(ParseInfo.Culture));
                    customListElement.AppendChild(customElement);
                }
                //write EditCustomList
                foreach (ExtendInfomation customInfo in shapemng.EditCustomList)
                {
                    XmlElement editCustomElement = xmlDoc.CreateElement(Tag_EditCustom);
                    editCustomElement.SetAttribute(Atr_TypeJcs, customInfo.TypeJcs);
                    editCustomElement.SetAttribute(Atr_TypeNo, customInfo.TypeNo.ToString("X8", ParseInfo.Culture));
                    editCustomElement.SetAttribute(Atr_UserData1, customInfo.UserData1.ToString(ParseInfo.Culture));
                    editCustomElement.SetAttribute(Atr_UserData2, customInfo.UserData2.ToString(ParseInfo.Culture));
                    editCustomElement.SetAttribute(Atr_UserData3, customInfo.UserData3.ToString(ParseInfo.Culture));
                    editCustomElement.SetAttribute(Atr_UserData4, customInfo.UserData4.ToString(ParseInfo.Culture));
                    editCustomElement.SetAttribute(Atr_UserData5, customInfo.UserData5.ToString(ParseInfo.Culture));
                    editCustomListElement.AppendChild(editCustomElement);
                }
            }

            // PointList
            XmlElement pointlist = xmlDoc.CreateElement(Tag_PointList);
            // The home flag is written whether or not shapemng is given, since it comes from the
            // static ProjectMng.
            if (ProjectMng.IsHomePointExist)
            {
                pointlist.SetAttribute(Atr_HomeExist, "1");
            }
            else
            {
                pointlist.SetAttribute(Atr_HomeExist, "0");
            }
            if (shapemng != null)
            {
                // "0" marks a mismatch, which is the sense ParsePointList reads.
                if (shapemng.IsMisMatchWithCPoints)
                {
                    pointlist.SetAttribute(Atr_PointNumView, "0");
                }
                else
                {
                    pointlist.SetAttribute(Atr_PointNumView, "1");
                }
            }

            // Each shape becomes one to three Point elements, written in list order.
            // CheckCreateShape rebuilds the shapes from this tag sequence, so the tags written
            // here and the flags checked there must stay in step.
            foreach (JgShape shape in shapeList)
            {
                double x1_tmp, y1_tmp, x2_tmp, y2_tmp, x3_tmp, y3_tmp;
                // With IsAxisHorizontalX false, X and Y are swapped for all three points before
                // writing. Z and R are taken from the point itself in CreateOnePointElement.
                if (ProjectMng.IsAxisHorizontalX)
                {
                    x1_tmp = shape.Pt1.X;
                    y1_tmp = shape.Pt1.Y;
                    x2_tmp = shape.Pt2.X;
                    y2_tmp = shape.Pt2.Y;
                    x3_tmp = shape.Pt3.X;
                    y3_tmp = shape.Pt3.Y;
                }
                else
                {
                    x1_tmp = shape.Pt1.Y;
                    y1_tmp = shape.Pt1.X;
                    x2_tmp = shape.Pt2.Y;
                    y2_tmp = shape.Pt2.X;
                    x3_tmp = shape.Pt3.Y;
                    y3_tmp = shape.Pt3.X;
                }

                switch (shape.ShapeType)
                {
                    case ShapeType.point:
                        {
                            // A point whose TypeJcs is not one of the six listed tags is written
                            // as PTP, and so is a point with no Extend.
                            string tag = "PTP";
                            if (shape.Pt1.Extend != null)
                            {
                                if (shape.Pt1.Extend.TypeJcs == "RA_S" ||
                                    shape.Pt1.Extend.TypeJcs == "ZA_S" ||
                                    shape.Pt1.Extend.TypeJcs == "AREA_E" ||
                                    shape.Pt1.Extend.TypeJcs == "CA_S" ||
                                    shape.Pt1.Extend.TypeJcs == "CA_P1" ||
                                    shape.Pt1.Extend.TypeJcs == "CA_P2")
                                {
                                    tag = shape.Pt1.Extend.TypeJcs;
                                }
                            }

                            pointlist.AppendChild(CreateOnePointElement(tag, x1_tmp, y1_tmp, shape.Pt1, xmlDoc));
                            break;
                        }
                    case ShapeType.line:
                        {
                            // A start connected to the previous segment is not written, because
                            // the previous segment's CP_P end stands for it. The reader carries
                            // that end over as this segment's start.
                            if (!shape.IsConnectStartSide)
                                pointlist.AppendChild(CreateOnePointElement("CP_S", x1_tmp, y1_tmp, shape.Pt1, xmlDoc));
                            // CP_P tells the reader that the next segment continues from this
                            // point, while CP_E ends the chain.
                            if (shape.IsConnectEndSide)
                                pointlist.AppendChild(CreateOnePointElement("CP_P", x2_tmp, y2_tmp, shape.Pt2, xmlDoc));
                            else
                                pointlist.AppendChild(CreateOnePointElement("CP_E", x2_tmp, y2_tmp, shape.Pt2, xmlDoc));
                            break;
                        }
                    case ShapeType.ellipse:
                        {
                            pointlist.AppendChild(CreateOnePointElement("CP_CS", x1_tmp, y1_tmp, shape.Pt1, xmlDoc));
                            // The second point is written as the midpoint of Pt1 and Pt2, and
                            // CreateShape doubles it back on read. Pt2's own Z, R and Extend are
                            // written with it.
                            pointlist.AppendChild(CreateOnePointElement("CP_CC", (x1_tmp + x2_tmp) / 2, (y1_tmp + y2_tmp) / 2, shape.Pt2, xmlDoc));
                            break;
                        }
                    case ShapeType.arc:
                        {
                            if (!shape.IsConnectStartSide)
                                pointlist.AppendChild(CreateOnePointElement("CP_S", x1_tmp, y1_tmp, shape.Pt1, xmlDoc));
                            // The ARC point, Pt3, is written between the start and the end, which
                            // is where CheckCreateShape expects it as pt2.
                            pointlist.AppendChild(CreateOnePointElement("ARC", x3_tmp, y3_tmp, shape.Pt3, xmlDoc));
                            if (shape.IsConnectEndSide)
                                pointlist.AppendChild(CreateOnePointElement("CP_P", x2_tmp, y2_tmp, shape.Pt2, xmlDoc));
                            else
                                pointlist.AppendChild(CreateOnePointElement("CP_E", x2_tmp, y2_tmp, shape.Pt2, xmlDoc));
                            break;
                        }
                }
            }

            // JGData
            XmlElement jgDataElement = null;
            if (shapemng != null)
            {
                jgDataElement = xmlDoc.CreateElement(Tag_JGData);
                XmlElement jgProjElement = xmlDoc.CreateElement(Tag_JGProject);
                string sysComData = ProjectMng.SaveSysComDataToString(shapemng);
                jgProjElement.SetAttribute(Atr_JGSysComData, sysComData);
                string prgData = ProjectMng.SaveProgramDataToString(shapemng);
                jgProjElement.SetAttribute(Atr_JGProgData, prgData);
                jgDataElement.AppendChild(jgProjElement);

                JcsWriter jcsWriter = new JcsWriter();
                // Import
                string impData = jcsWriter.WriteToString(ProjectMng.IsAxisHorizontalX, shapemng.JgImportShapeList);
                // Import text is cut into pieces of at most Element_MaxLen characters, one
                // JGImport element each. For example, 250000 characters give three pieces of
                // 100000, 100000 and 50000. An exact multiple such as 200000 also gives three
                // pieces, the last one empty, and an empty string gives a single empty element.
                // Joining the pieces on read restores the text.
                int times = impData.Length / Element_MaxLen + 1;
                for (int count = 0; count < times; count++)
                {
                    string tag = Tag_JGImport;
                    XmlElement jgImpElement = xmlDoc.CreateElement(tag);
                    // The comparison is strict, so a piece that ends exactly at the end of the
                    // text takes the open-ended Substring form; both forms yield the same
                    // characters.
                    if (impData.Length > (count + 1) * Element_MaxLen)
				        jgImpElement.SetAttribute(Atr_JGStringData, impData.Substring(count * Element_MaxLen, Element_MaxLen) );
			        else
                        jgImpElement.SetAttribute(Atr_JGStringData, impData.Substring(count * Element_MaxLen) );
                    jgDataElement.AppendChild(jgImpElement);
                   
                }
                // Support
                string subData = jcsWriter.WriteToString(ProjectMng.IsAxisHorizontalX, shapemng.JgSupportShapeList);
                // Support data goes into a single JGSub element however long it is, and
                // ParseJGData reads each JGSub on its own.
                XmlElement jgSubElement = xmlDoc.CreateElement(Tag_JGSub);
                jgSubElement.SetAttribute(Atr_JGStringData, subData);
                jgDataElement.AppendChild(jgSubElement);
            }

            // append
            if (shapemng != null)
            {
                // ConfigData
                sendDataElem.AppendChild(configDataElem);
            }
            // NameList
            sendDataElem.AppendChild(nameListElement);
            if (shapemng != null)
            {
                // CustomList
                sendDataElem.AppendChild(customListElement);
                // EditCustomList
                sendDataElem.AppendChild(editCustomListElement);
            }
            // PointList
            sendDataElem.AppendChild(pointlist);

            // JgDef
            if (shapemng != null)
            {
                // JGData comes after PointList, so on read the point-list shapes are registered
                // before the import and support shapes.
                sendDataElem.AppendChild(jgDataElement);
            }

            // append
            xmlDoc.AppendChild(sendDataElem);

            return xmlDoc;
        }

        /// <summary>
        /// Builds one Point element. The tag and X/Y come from the caller, already swapped for the
        /// axis direction, and Z and R come from the point. Coordinates are written with three
        /// decimals and R with two, so an X of 12.34567 is written as "12.346". When Extend is
        /// null, only these five attributes are written.
        /// </summary>
        private XmlElement CreateOnePointElement(string jcsTag, double x, double y, JgPoint point, XmlDocument xmlDoc)
        {
            XmlElement pointElem = xmlDoc.CreateElement(Tag_Point);

            pointElem.SetAttribute(Atr_TypeJcs, jcsTag);
            pointElem.SetAttribute(Atr_X, x.ToString("F3", ParseInfo.Culture));
            pointElem.SetAttribute(Atr_Y, y.ToString("F3", ParseInfo.Culture));
            pointElem.SetAttribute(Atr_Z, point.Z.ToString("F3", ParseInfo.Culture));
            pointElem.SetAttribute(Atr_R, point.R.ToString("F2", ParseInfo.Culture));

            ExtendInfomation extend = point.Extend;
            if (extend == null)
                return pointElem;

            // PointNo and SpecialPoint are always written. The rest are written only when they
            // differ from a default: 1 for Hand, 10 for Speed, false for IsEdited and 0 for all
            // others. On read, an absent attribute leaves the value that CreateExtendData set.
            pointElem.SetAttribute(Atr_PointNo, extend.PointNo);
            pointElem.SetAttribute(Atr_SpecialPoint, extend.SpecialPoint.ToString(ParseInfo.Culture));
            if (extend.TypeNo != 0)
                pointElem.SetAttribute(Atr_TypeNo, extend.TypeNo.ToString("X8", ParseInfo.Culture));
            if (extend.Hand != 1)
                pointElem.SetAttribute(Atr_Hand, extend.Hand.ToString(ParseInfo.Culture));
            if (extend.MT1 != 0)
                pointElem.SetAttribute(Atr_MT1, extend.MT1.ToString("F3", ParseInfo.Culture));
            if (extend.MT2 != 0)
                pointElem.SetAttribute(Atr_MT2, extend.MT2.ToString("F3", ParseInfo.Culture));
            if (extend.Speed != 10)
                pointElem.SetAttribute(Atr_Speed, extend.Speed.ToString("F3", ParseInfo.Culture));
            if (extend.CondNo != 0)
                pointElem.SetAttribute(Atr_CondNo, extend.CondNo.ToString(ParseInfo.Culture));
            if (extend.BeforeJobNo != 0)
                pointElem.SetAttribute(Atr_BeforeJobNo, extend.BeforeJobNo.ToString(ParseInfo.Culture));
            if (extend.MoveJobNo != 0)
                pointElem.SetAttribute(Atr_MoveJobNo, extend.MoveJobNo.ToString(ParseInfo.Culture));
            if (extend.JobNo != 0)
                pointElem.SetAttribute(Atr_JobNo, extend.JobNo.ToString(ParseInfo.Culture));
            if (extend.CPJobNo != 0)
                pointElem.SetAttribute(Atr_CPJobNo, extend.CPJobNo.ToString(ParseInfo.Culture));
            if (extend.PTPNo != 0)
                pointElem.SetAttribute(Atr_PTPNo, extend.PTPNo.ToString(ParseInfo.Culture));
            if (extend.CPNo != 0)
                pointElem.SetAttribute(Atr_CPNo, extend.CPNo.ToString(ParseInfo.Culture));
            if (extend.TolNo != 0)
                pointElem.SetAttribute(Atr_TolNo, extend.TolNo.ToString(ParseInfo.Culture));
            if (extend.PalNo != 0)
                pointElem.SetAttribute(Atr_PalNo, extend.PalNo.ToString(ParseInfo.Culture));
            if (extend.WorkNo != 0)
                pointElem.SetAttribute(Atr_WorkNo, extend.WorkNo.ToString(ParseInfo.Culture));
            if (extend.ExeNo != 0)
                pointElem.SetAttribute(Atr_ExeNo, extend.ExeNo.ToString(ParseInfo.Culture));
            if (extend.TagCode != 0)
                pointElem.SetAttribute(Atr_TagCode, extend.TagCode.ToString(ParseInfo.Culture));
            if (extend.UserData1 != 0)
                pointElem.SetAttribute(Atr_UserData1, extend.UserData1.ToString(ParseInfo.Culture));
            if (extend.UserData2 != 0)
                pointElem.SetAttribute(Atr_UserData2, extend.UserData2.ToString(ParseInfo.Culture));
            if (extend.UserData3 != 0)
                pointElem.SetAttribute(Atr_UserData3, extend.UserData3.ToString(ParseInfo.Culture));
            if (extend.UserData4 != 0)
                pointElem.SetAttribute(Atr_UserData4, extend.UserData4.ToString(ParseInfo.Culture));
            if (extend.UserData5 != 0)
                pointElem.SetAttribute(Atr_UserData5, extend.UserData5.ToString(ParseInfo.Culture));
            if (extend.IsEdited)
                pointElem.SetAttribute(Atr_IsEdited, "1");

            return pointElem;
        }

        #endregion

    }
}
