/*
 * Finds and loads HART device-description XML files kept under the application's startup folder,
 * and turns a loaded document into parameter, command, response-code and menu objects. Files live
 * in Devices\HART\{manufacturer, 6 hex digits}\{device type, 4 hex digits}. Each is named by
 * device revision, then DD revision, in two hex digits each, and a lookup takes the highest DD
 * revision for the requested device revision. Parse reads parameters first, because commands,
 * relations and menus are linked against the list it builds. For HART revision 6 or later it first
 * edits the DOM in place, cloning the Tag parameter, its read and write commands and its menu
 * entry into LongTag versions.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using SelreFen.OS;
using VALDENOR.FieldBus.HARTDD.Parser.Common;
using VALDENOR.FieldBus.HART;

namespace VALDENOR.FieldBus.HARTDD.Parser.Xml
{
    public static class XmlDevice
    {
        #region DD檔案管理--------------------------------------

        static string DD_GetDeviceTypeDirRelativePath(UInt16 mfcId, UInt16 devType)
        {
            // Manufacturer 0x26 with device type 0x1A gives StartupPath\Devices\HART\000026\001A.
            return string.Format(@"{0}\{1:X4}", DD_GetManufacturerDirRelativePath(mfcId), devType);
        }

        static string DD_GetManufacturerDirRelativePath(UInt16 mfcId)
        {
            return string.Format(@"{0}\{1:X6}", DD_GetRootDirRelativePath(), mfcId);
        }

        static string DD_GetRootDirRelativePath()
        {
            return string.Format(@"{0}\Devices\HART", Utility.StartupPath);
        }

        static string DD_GetDeviceTypeDirAbsPath(UInt16 mfcId, UInt16 devType)
        {
            // The Uri constructor throws if the joined string is not an absolute path; LocalPath
            // gives it back as a file-system path.
            return new Uri(DD_GetDeviceTypeDirRelativePath(mfcId, devType), UriKind.Absolute).LocalPath;
        }

        static string DD_GetManufacturerDirAbsPath(UInt16 mfcId)
        {
            return new Uri(DD_GetManufacturerDirRelativePath(mfcId), UriKind.Absolute).LocalPath;
        }

        static string DD_GetRootDirAbsPath()
        {
            return new Uri(DD_GetRootDirRelativePath(), UriKind.Absolute).LocalPath;
        }

        static string DD_GetAbsFilePath(string relativeFilePath)
        {
            if (!string.IsNullOrEmpty(relativeFilePath))
            {
                // Leading backslashes are removed so the join does not double the separator:
                // @"\000026\001A\0301.xml" becomes StartupPath\Devices\HART\000026\001A\0301.xml.
                if (relativeFilePath.StartsWith(@"\"))
                {
                    relativeFilePath = relativeFilePath.TrimStart(new char[] { '\\' });
                }
            }
            string sDDRelativePath = string.Format(@"{0}\Devices\HART\{1}", Utility.StartupPath, relativeFilePath);
            return new Uri(sDDRelativePath, UriKind.Absolute).LocalPath;
        }


        #endregion

        #region 對外提供公開函式--------------------------------------

        /// <summary>
        /// 取得 DD 描述檔XML的 DOM 物件, 注意，若要應用於其他程序，不可跨程序傳遞 DOM 物件
        /// </summary>
        /// <param name="mfcId">製造ID</param>
        /// <param name="devType">裝置型號</param>
        /// <param name="devRev">裝置版本</param>
        /// <returns>若無法取得適當的DD檔(XML)，則回傳null。</returns>
        public static XmlDocument GetXMLDeviceDescription(UInt16 mfcId, UInt16 devType, byte devRev)
        {
            string dir = DD_GetDeviceTypeDirAbsPath(mfcId, devType);
            DirectoryInfo di = new DirectoryInfo(dir);
            if (!di.Exists)
                return null;

            // 根據裝置的 DD版本去搜尋相符的 檔案
            string pattern = string.Format("{0:X2}??.xml", devRev);
            // Device revision 3 gives the pattern "03??.xml", matching names such as 0301.xml and
            // 0302.xml.
            FileInfo[] filesInfo = di.GetFiles(pattern);
            if (filesInfo.Length == 0)    // 搜尋不到 DD XML 檔案
                return null;

            // 尋找檔名最大的檔案
            byte maxDDRev = 0x00;
            pattern = string.Empty;
            foreach (FileInfo fi in filesInfo)
            {
                // Characters 2-3 of the name are the DD revision. Names where they are not hex are
                // skipped by the catch, and only a strictly higher revision replaces the current
                // choice.
                string sDDRev = fi.Name.Substring(2, 2);
                try
                {
                    byte dDRev = System.Byte.Parse(sDDRev, System.Globalization.NumberStyles.HexNumber);
                    if (dDRev > maxDDRev)
                    {
                        pattern = fi.Name;
                        maxDDRev = dDRev;
                    }
                }
                catch
                {
                }
            }
            // Manufacturer 0 with device type 0 always loads 0000.xml, whatever devRev was. The
            // directory and a file matching the pattern must still exist, because the returns
            // above come first.
            if (mfcId == 0 && devType == 0)
            {
                pattern = "0000.xml";
                maxDDRev = 0x00;
            }

            //載入DD xml 檔
            string fullPathname = dir + @"\" + pattern;
            try
            {
                // A missing file, or a failure while loading or parsing the XML, yields null
                // instead of an exception.
                if (File.Exists(fullPathname))
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.Load(fullPathname);
                    return xmlDoc;
                }
                else
                    return null;
            }
            catch
            {
                return null;
            }
        }


        /// <summary>
        /// 取得 DD 描述檔XML的 檔案路徑描述, 注意，若要應用於其他程序，不可跨程序傳遞 DOM 物件
        /// </summary>
        /// <param name="mfcId">製造ID</param>
        /// <param name="devType">裝置型號</param>
        /// <param name="devRev">裝置版本</param>
        /// <returns>若無法取得適當的DD檔(XML)，則回傳null。</returns>
        public static string GetXMLDeviceDescriptionPath(UInt16 mfcId, UInt16 devType, byte devRev)
        {
            // Picks the file the same way as GetXMLDeviceDescription but without the manufacturer
            // 0 / type 0 case, and returns its path instead of loading it.
            string dir = DD_GetDeviceTypeDirAbsPath(mfcId, devType);
            DirectoryInfo di = new DirectoryInfo(dir);
            if (!di.Exists)
                return null;

            // 根據裝置的 DD版本去搜尋相符的 檔案
            string pattern = string.Format("{0:X2}??.xml", devRev);
            FileInfo[] filesInfo = di.GetFiles(pattern);
            if (filesInfo.Length == 0)    // 搜尋不到 DD XML 檔案
                return null;

            // 尋找檔名最大的檔案
            byte maxDDRev = 0x00;
            pattern = string.Empty;
            foreach (FileInfo fi in filesInfo)
            {
                string sDDRev = fi.Name.Substring(2, 2);
                try
                {
                    byte dDRev = System.Byte.Parse(sDDRev, System.Globalization.NumberStyles.HexNumber);
                    if (dDRev > maxDDRev)
                    {
                        pattern = fi.Name;
                        maxDDRev = dDRev;
                    }
                }
                catch
                {
                }
            }

            string fullPathname = dir + @"\" + pattern;
            try
            {
                if (File.Exists(fullPathname))
                {
                    return fullPathname;
                }
                else
                    return null;
            }
            catch
            {
                return null;
            }
        }

        private static Type GetTypeFromDllFile(string dllfile, string typename)
        {
            Type t = null;
            if (File.Exists(dllfile))
            {
                try
                {
                    // A missing file, a load failure or an unknown type name all leave t as null.
                    System.Reflection.Assembly dll = System.Reflection.Assembly.LoadFrom(dllfile);
                    t = dll.GetType(typename);
                }
                catch
                {
                }
            }
            return t;
        }

        /// <summary>
        /// 從XML文件剖析出所需的Class物件
        /// </summary>
        /// <param name="xmlDoc"></param>
        /// <param name="hartRev"></param>
        /// <param name="paramList"></param>
        /// <param name="commandList"></param>
        /// <param name="menu"></param>
        /// <param name="responseCodeList"></param>
        /// <returns></returns>
        public static bool Parse(XmlDocument xmlDoc, HARTRev hartRev,
            out List<Param> paramList, out List<HARTCommand> commandList, out HartMenu menu,
            out List<ResponseCode> responseCodeList)
        {
            bool isHART6 = ((int)hartRev >= 6);
            // The outputs are set before the null check, so even a false result leaves empty lists
            // and a null menu.
            paramList = new List<Param>();
            menu = null;
            commandList = new List<HARTCommand>();
            responseCodeList = new List<ResponseCode>();

            if (xmlDoc == null)
                return false;

            if (isHART6)
            {
                // The DOM is edited before any section is read, so the added LongTag nodes are
                // parsed like the originals; the caller's document is modified.
                AddLongTagFunction(xmlDoc);//增加長位置標記功能
            }

            // 剖析所有 PARAMS 區域
            XmlNamespaceManager nsMgr = new XmlNamespaceManager(xmlDoc.NameTable);
            XmlNodeList xmlListParams = xmlDoc.SelectNodes("DEVICE/PARAMS", nsMgr);
            foreach (XmlNode paramsNode in xmlListParams)
            {
                List<Param> lstParams = XmlParams.Parse(new XmlParams(paramsNode));
                if (lstParams != null)
                    paramList.AddRange(lstParams);
            }

            // 剖析所有 COMMANDS 區域
            XmlNodeList xmlListCommands = xmlDoc.SelectNodes("DEVICE/COMMANDS", nsMgr);
            foreach (XmlNode cmds in xmlListCommands)
            {
                // Commands are linked against the parameters collected above, so PARAMS must be
                // parsed before COMMANDS.
                List<HARTCommand> lstCommands = XmlCommands.ParseAndLink(
                    new XmlCommands(cmds), paramList);
                if (lstCommands != null)
                    commandList.AddRange(lstCommands);
            }

            // 剖析所有 Response Code 區域
            XmlNodeList xmlListResponseCodes = xmlDoc.SelectNodes("DEVICE/COMMANDS/RESPONSE_CODES", nsMgr);
            foreach (XmlNode responsecodes in xmlListResponseCodes)
            {
                List<ResponseCode> lstRspCode =
                    XmlResponseCodes.Parse(new XmlResponseCodes(responsecodes));
                if (lstRspCode != null)
                    responseCodeList.AddRange(lstRspCode);
            }

            // 剖析所有 RELATION 區域
            XmlNodeList xmlListRelations = xmlDoc.SelectNodes("DEVICE/RELATIONS", nsMgr);
            foreach (XmlNode relas in xmlListRelations)
            {
                // Relations are applied to the Param objects in paramList; nothing is returned.
                XmlRelations.ParseAndLink(new XmlRelations(relas), paramList);
            }

            // 剖析所有 MENUS 區域
            XmlNodeList xmlListMenus = xmlDoc.SelectNodes("DEVICE/MENUS", nsMgr);
            // All MENUS nodes go to XmlMenu.GetXmlNode, and its result is parsed into the single
            // menu.
            menu = XmlMenu.Parse(new XmlMenu(XmlMenu.GetXmlNode(xmlListMenus)), paramList);

            // Returns true once a document is given, even when it has none of these sections.
            return true;
        }

        /// <summary>
        /// 增加長位址標記相關的Menu,Param,Command
        /// </summary>
        /// <param name="xmlDoc"></param>
        public static void AddLongTagFunction(XmlDocument xmlDoc)
        {

            //增加一個新的Param,為長位置標記標格
            XmlNode paramNode = xmlDoc.SelectSingleNode("DEVICE/PARAMS/PARAM[@name='Tag' and @type='PASCII']");//找到HART6的長位置標記
            if (paramNode != null)
            {
                // Renames and retypes the deep copy as a 32-byte ASCII LongTag placed right after
                // Tag. The insert comes last, so a missing attribute throws into the catch and
                // only the copy was touched. Each call adds another set of copies, because the
                // original nodes still match the XPath.
                XmlNode newParamNode = paramNode.Clone();//把HART6的長位置標記節點複製下來
                try
                {
                    newParamNode.Attributes["label"].Value = "LongTag";//改label
                    newParamNode.Attributes["name"].Value = "LongTag";//改name
                    newParamNode.Attributes["type"].Value = "ASCII";//改type
                    newParamNode.Attributes["size"].Value = "32";//改size

                    paramNode.ParentNode.InsertAfter(newParamNode, paramNode);
                }
                catch (Exception ex)
                {
                }
            }
            //增加兩個Command 一個Read 一個Write
            XmlNode readCommandNode = xmlDoc.SelectSingleNode("DEVICE/COMMANDS/COMMAND[@name='Read_Tag_Descriptor_Date' and @number='13' and @operation='R']");//找到原始的Read Tag,Descriptor,Data command節點
            if (readCommandNode != null)
            {
                // Copies command 13 as command 20 named Read_LongTag. Setting InnerText replaces
                // everything in REPLY with the single name LongTag. The copy is inserted only when
                // REPLY exists.
                XmlNode newCommandNode = readCommandNode.CloneNode(true);
                try
                {
                    newCommandNode.Attributes["name"].Value = "Read_LongTag";//改commandnode的name
                    newCommandNode.Attributes["number"].Value = "20";//改commandnode的number
                    XmlNode replyNode = newCommandNode.SelectSingleNode("./REPLY");//取得newCommandNode下的REPLY節點

                    if (replyNode != null)
                    {

                        replyNode.InnerText = "LongTag";//把遭複製的節點之目標置改為新建立的Param之name

                        readCommandNode.ParentNode.InsertAfter(newCommandNode, readCommandNode);
                    }
                }
                catch (Exception ex)
                {
                }
            }

            XmlNode writeCommandNode = xmlDoc.SelectSingleNode("DEVICE/COMMANDS/COMMAND[@name='Write_Tag_Descriptor_Date' and @number='18' and @operation='W']");//找到原始的Write Tag,Descriptor,Data command節點
            if (writeCommandNode != null)
            {
                // Copies command 18 as command 22 named Write_LongTag, with both REQUEST and REPLY
                // pointing at LongTag. The copy is inserted only when both nodes exist.
                XmlNode newCommandNode = writeCommandNode.CloneNode(true);//複製command node中的command node 此樹中有request reply節點
                try
                {
                    newCommandNode.Attributes["name"].Value = "Write_LongTag";//改commandnode的name
                    newCommandNode.Attributes["number"].Value = "22";//改commandnode的number
                    XmlNode replyNode = newCommandNode.SelectSingleNode("./REPLY");//取得newCommandNode下的REPLY節點
                    XmlNode requestNode = newCommandNode.SelectSingleNode("./REQUEST");//取得newCommandNode下的REQUEST節點

                    if (requestNode != null && replyNode != null)
                    {
                        replyNode.InnerText = "LongTag";//把遭複製的節點之目標置改為新建立的Param之name
                        requestNode.InnerText = "LongTag";//把遭複製的節點之目標置改為新建立的Param之name
                        writeCommandNode.ParentNode.InsertAfter(newCommandNode, writeCommandNode);
                    }
                }
                catch (Exception ex)
                {
                }
            }

            //增加Menu連到長位置標記
            XmlNode menuParentNode = xmlDoc.SelectSingleNode("DEVICE/MENUS/ITEM[@type='Menu' and @name='SetupMenu']/ITEM[@type='Menu' and @name='DeviceMenu']/ITEM[@type='Param' and @name='Tag']");

            if (menuParentNode != null) //找到menu的爸爸節點
            {
                // The copy of the Tag item, renamed LongTag, goes right after it in the same
                // DeviceMenu.
                XmlNode newmenuNode = menuParentNode.CloneNode(true);//複製新menu
                try
                {
                    newmenuNode.Attributes["name"].Value = "LongTag";//改newmenuNode的name
                    menuParentNode.ParentNode.InsertAfter(newmenuNode, menuParentNode);
                }
                catch
                {
                }
            }
        }

        #endregion 對外提供公開函式

    }
}
