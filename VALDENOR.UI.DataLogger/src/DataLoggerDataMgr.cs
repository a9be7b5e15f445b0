/*
 * Reads and deletes the data logger's saved results through the directories exposed by
 * LoggerResultsMgrForm, and plugs that form into the data-view list through IDataView. Each result
 * is a header file in the header directory, with a same-named .csv data file and .png image in
 * their own directories. Both paging methods list the header directory afresh on every call and
 * sort it newest first by creation time. They then walk the list from start, so a page lines up
 * with earlier pages only if no files were added or removed in between. GetResultInfos returns
 * each header's raw text, while the static GetResultInfosPB re-encodes each header as base64
 * protobuf.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using System.Drawing;
using System.IO;

using VALDENOR.Core.DataManager;
using VALDENOR.Resources;
using VALDENOR.Core;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using ProtoBuf;
using VALDENOR.CloudClient.MqttR.Serialization;

namespace VALDENOR.UI.DataLogger
{
    public class DataLoggerDataMgr : IDataView
    {
        private int _index = 0;

        public bool DMVisible => true;

        public string DMName => StringsManager.GetString("DataLogger"); 

        public Image DMImage => ImagesManager.Setup.FileIcon;

        public Image DMActiveImage => ImagesManager.Setup.FileIcon;

        public int DM_Max => LoggerResultsMgrForm.Item_Max;

        public int DMIndex { get => _index; set => _index = value; }

        public void DMShow()
        {
            // The dialog runs modally, and the using block disposes the form once it closes.
            using(LoggerResultsMgrForm lForm = new LoggerResultsMgrForm(true))
            {
                lForm.ShowDialog();
            }
        }

        /// <summary>
        /// 返回记录结果的个数
        /// </summary>
        public int GetResultCount()
        {
            // Counts every file in the header directory regardless of extension; the paging
            // methods treat this same set of files as the list of results.
            DirectoryInfo di = new DirectoryInfo(LoggerResultsMgrForm.LoggerHeaderPath);
            FileInfo[] infoArray = di.GetFiles();
            return infoArray.Length;
        }

        /// <summary>
        /// 返回记录结果的头部信息
        /// </summary>
        /// <param name="start"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public List<string> GetResultInfos(int start, int count)
        {
            int index = start;
            int _totalCount = GetResultCount();
            // A start equal to the count is not rejected here: the loop breaks at once and an
            // empty list comes back, while a start beyond the count yields null. Example with 5
            // headers: start 3 and count 4 read indexes 3 and 4, then break, returning 2 strings.
            if (start > _totalCount)
                return null;
            List<string> results = new List<string>();
            DirectoryInfo di = new DirectoryInfo(LoggerResultsMgrForm.LoggerHeaderPath);
            List<FileInfo> fileList = di.GetFiles().ToList();
            // This newest-first order by creation time decides which file each index refers to.
            List<FileInfo> fileListOrderBy = fileList.OrderByDescending(x => x.CreationTime).ToList();
            while (count>0)
            {
                if (index < _totalCount)
                {
                    FileInfo fi = fileListOrderBy[index];
                    index++;
                    StreamReader sr = new StreamReader(fi.FullName);
                    results.Add(sr.ReadToEnd());
                    sr.Close();
                }
                else break;
                // count drops only after a file is read, so it caps the page size; a count of 0 or
                // less returns an empty list.
                count--;
            };
            return results;
        }

        /// <summary>
        /// 返回记录结果的头部信息列表, protobuf版本
        /// </summary>
        /// <param name="start"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public static List<string> GetResultInfosPB(int start, int count)
        {
            int index = start;
            DirectoryInfo di = new DirectoryInfo(LoggerResultsMgrForm.LoggerHeaderPath);
            FileInfo[] fileInfos = di.GetFiles();
            int _totalCount = fileInfos.Length;
            if (start > _totalCount)
                return null;
            List<string> results = new List<string>();
            
            List<FileInfo> fileList = fileInfos.ToList();
            List<FileInfo> fileListOrderBy = fileList.OrderByDescending(x => x.CreationTime).ToList();
            while (count>0)
            {
                if (index < _totalCount)
                {
                    FileInfo fi = fileListOrderBy[index];
                    index++;
                    StreamReader sr = new StreamReader(fi.FullName);
                    // Dates in the header JSON are parsed with this fixed pattern, which has
                    // seconds precision and no time zone.
                    IsoDateTimeConverter timeConverter = new IsoDateTimeConverter() { DateTimeFormat = "yyyy'-'MM'-'dd'T'HH':'mm':'ss" };
                    LoggerHeader jsonHeader =JsonConvert.DeserializeObject<LoggerHeader>(sr.ReadToEnd(), timeConverter);
                    sr.Close();
                    LoggerHeaderPB pbHeader = jsonHeader.ToPbHeader();
                    //将loggerHeader对象proto编码为byte
                    ProtobufSerializer pbs = new ProtobufSerializer();
                    byte[] headerBytes = pbs.Serialize(pbHeader);
                    // Base64 turns the protobuf bytes into text, so the result keeps the same
                    // List<string> shape as GetResultInfos.
                    string headerStr = Convert.ToBase64String(headerBytes);
                    results.Add(headerStr);
                }
                else break;
                count--;
            };

            return results;
        }

        public bool DeleteResult(string name)
        {
            // Paths are built from the name alone with a backslash separator. Each of the three
            // files is deleted only if present, so a partly deleted result can be removed again
            // without error. True comes back whenever no exception is thrown.
            string csvfilePath = LoggerResultsMgrForm.LoggerDataPath + "\\" + name + ".csv";
            string headerFilePath = LoggerResultsMgrForm.LoggerHeaderPath + "\\" + name + ".header";
            string imagePath = LoggerResultsMgrForm.LoggerImagePath + "\\" + name + ".png";
            if (File.Exists(csvfilePath))
                File.Delete(csvfilePath);
            if (File.Exists(headerFilePath))
                File.Delete(headerFilePath);
            if (File.Exists(imagePath))
                File.Delete(imagePath);
            return true;
        }
    }
}
