/*
 * Describes one HART command from a device description: its number, name, read/write type, logic
 * type, request items, reply items and response codes. GetRequestData serializes the request
 * items' parameters back to back as big-endian bytes and can substitute caller-supplied parameters
 * by name. ParseReplyData walks the reply items over a received byte array, storing values or
 * checking constants. The static FindHartCommand overloads pick a command from a list by number or
 * by name.
 */
using System;
using System.Collections.Generic;
using VALDENOR.FieldBus.HART;

namespace VALDENOR.FieldBus.HARTDD.Parser.Common
{
    public class HARTCommand : ICommand
    {
        /// <summary>
        /// Name of command,常用識別屬性名稱
        /// </summary>
        private string name;
        /// <summary>
        /// HART Command Number
        /// </summary>
        private ushort number;

        /// <summary>
        /// HART Operration Types: Read/Write Command
        /// </summary>
        private OperationTypes operation;

        /// <summary>
        /// HART Device Describes used Logic Types
        /// </summary>
        private LogicTypes logic;

        /// <summary>
        /// Ordered items whose parameters make up the request payload; this order is the byte order
        /// of GetRequestData's output.
        /// </summary>
        private List<DataItem> request;

        /// <summary>
        /// Ordered reply items; ParseReplyData reads them at consecutive offsets in this order.
        /// </summary>
        private List<DataItem> reply;

        private List<ResponseCode> responseCodes;

        #region 屬性
        /// <summary>
        /// 常用識別屬性名稱
        /// </summary>
        public string Name
        {
            get { return name; }
        }

        /// <summary>
        /// HART Command Number
        /// </summary>
        public ushort Number
        {
            get { return number; }
        }

        /// <summary>
        /// HART Operration Types: Read/Write Command
        /// </summary>
        public OperationTypes Operation
        {
            get { return operation; }
        }

        /// <summary>
        /// HART Device Describes used Logic Types
        /// </summary>
        public LogicTypes Logic
        {
            get { return logic; }
        }

        public List<DataItem> Request
        {
            get { return request; }
        }

        public List<DataItem> Reply
        {
            get { return reply; }
        }

        public List<ResponseCode> ResponseCodes
        {
            get { return responseCodes; }
        }
        #endregion

        #region 建構Construction-----------------------------------------------
        /// <param name="name"></param>
        /// <param name="number"></param>
        /// <param name="opera"></param>
        /// <param name="logictype"></param>
        /// <param name="req"></param>
        /// <param name="reply"></param>
        /// <param name="rescodes"></param>
        public HARTCommand(string name, ushort number, OperationTypes opera, LogicTypes logictype,
                    List<DataItem> req, List<DataItem> reply, List<ResponseCode> rescodes)
        {
            // The lists are stored as given, not copied, so later changes to them show through
            // Request, Reply and ResponseCodes.
            this.name = name;
            this.number = number;
            this.operation = opera;
            this.logic = logictype;
            this.request = req;
            this.reply = reply;
            this.responseCodes = rescodes;
        }

        /// <summary>
        /// 指定XML Command及屬性List
        /// </summary>
        /// <param name="hartCmd"></param>
        /// <param name="req"></param>
        public HARTCommand(HARTCommand hartCmd, List<DataItem> req)
        {
            // With a null template only the request list is set, so name stays null and number
            // stays 0; the reply and response-code lists are shared with the template, not copied.
            if (hartCmd != null)
            {
                this.name = hartCmd.Name;
                this.number = hartCmd.Number;
                this.operation = hartCmd.Operation;
                this.logic = hartCmd.Logic;
                this.reply = hartCmd.Reply;
                this.responseCodes = hartCmd.ResponseCodes;
            }
            this.request = req;
        }
        #endregion

        #region 方法 Methods------------------------------------
        /// <returns></returns>
        public byte[] GetRequestData()
        {
            // A null request list gives an empty array.
            if (request == null) return new byte[0];

            int length = 0;
            foreach (DataItem req in request)
            {
                // The buffer is sized from each parameter's RealSize, so each ToBigEndianBytes
                // result is expected to fit within it; items without a parameter are skipped.
                if (req != null && req.DataParam != null) length += req.DataParam.RealSize;
            }

           // 初始化要回傳byte陣列
            byte[] datas = new Byte[length];

            //逐個轉byte異動要回傳byte陣列
            length = 0;
            foreach (DataItem req in request)
            {
                if (req != null && req.DataParam != null)
                {
                    Param param = req.DataParam;

                    byte[] bytes = param.ToBigEndianBytes();

                    // A parameter that returns null bytes adds nothing, and the next one is
                    // written at the same offset.
                    if (bytes != null)
                    {
                        System.Array.Copy(bytes, 0, datas, length, bytes.Length);
                        length += bytes.Length;
                    }
                }
            }

            return datas;
        }

        /// <returns></returns>
        public byte[] GetRequestData(params Param[] paramList)
        {
            if (request == null) return new byte[0];

            int length = 0;
            foreach (DataItem req in request)
            {
                // Here the buffer is sized by DataItem.Size for every non-null item, but bytes are
                // written back to back only for items with a parameter, so any unused tail stays
                // zero.
                if (req != null) length += req.Size;
            }

            // 初始化要回傳byte陣列
            byte[] datas = new Byte[length];

            //逐個轉byte異動要回傳byte陣列
            length = 0;
            foreach (DataItem req in request)
            {
                if (req != null && req.DataParam != null)
                {
                    Param param = req.DataParam;
                    // A parameter in paramList with the same name replaces the stored one for this
                    // call only; the item itself is unchanged.
                    Param indp = Param.Find(paramList, req.DataParam.Name);
                    if (indp != null) param = indp;

                    byte[] bytes = param.ToBigEndianBytes();
                    if (bytes != null)
                    {
                        System.Array.Copy(bytes, 0, datas, length, bytes.Length);
                        length += bytes.Length;
                    }
                }
            }

            return datas;
        }

        /// <summary>
        /// 解析回應訊號資料轉物件值
        /// </summary>
        /// <param name="resDatas">回應訊號資料</param>
        /// <param name="startIndex">解析起始索引</param>
        /// <param name="length">訊號總位元組數</param>
        /// <returns>轉換結果</returns>
        public virtual bool ParseReplyData(byte[] resDatas, int startIndex, int length)
        {
            int totalSize = 0;
            if (reply != null)
            {
                // 限定回傳內容項目= 至少要求一個資料項目存在
                foreach (DataItem answer in reply)
                {
                    if (answer != null && answer.DataParam != null)
                        totalSize += answer.Size;
                }

                bool result = true;
                totalSize = 0;

                // The loop variable hides the reply field. Each item is read at startIndex plus
                // the sizes of the items before it, and failures are combined with AND without
                // stopping the loop.
                foreach (DataItem reply in this.reply)
                {
                    if (reply != null && reply.DataParam != null)
                    {
                        bool value = false;
                        // Const items are not stored; they only have to equal the received bytes
                        // at their offset.
                        if (reply.DataParam.Storeage != StoreType.Const)
                        {
                            value = reply.SetValue(resDatas, startIndex + totalSize);
                        }
                        else 
                        {
                            if (reply.DataParam.Equals(resDatas, startIndex + totalSize))
                            {
                                value = true; //Const值轉型成功
                            }
                        }
                        result &= value;

                        totalSize += reply.Size;
                        // Stops once the consumed size reaches length. Example: length 5 with item
                        // sizes 1, 4 and 2 reads offsets 0 and 1, then stops before the third
                        // item.
                        if (totalSize >= length) break;
                    }
                }

                if (!result) return false;
            }

            // A null reply list counts as success.
            return true;
        }
        #endregion

        #region 靜態方法
        /// <param name="commandList"></param>
        /// <param name="code"></param>
        /// <returns></returns>
        public static HARTCommand FindHartCommand(List<HARTCommand> commandList, ushort code)
        {
            if (commandList == null || commandList.Count == 0) return null;

            foreach (HARTCommand hc in commandList)
            {
                // The first command with the number wins; a null or empty list gives null.
                if (hc != null && hc.Number == code)
                {
                    return hc;
                }
            }

            return null;
        }

        /// <param name="commandList"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static HARTCommand FindHartCommand(List<HARTCommand> commandList, string name)
        {
            if (commandList == null || commandList.Count == 0 || string.IsNullOrEmpty(name)) return null;

            foreach (HARTCommand hc in commandList)
            {
                // Names are compared with ==, which is case-sensitive; a null or empty name gives
                // null.
                if (hc != null && hc.name == name)
                {
                    return hc;
                }
            }

            return null;
        }
        #endregion
    }
}
