using System;

namespace VALDENOR.FieldBus.HARTDD.Parser.Common
{
    /// <summary>
    /// operation type
    /// </summary>
    [Flags]
    public enum OperationTypes : byte
    {
        /// <summary>
        /// read operation
        /// </summary>
        Read = 0x01,

        /// <summary>
        /// write operation
        /// </summary>
        Write = 0x02,

        /// <summary>
        /// command operation
        /// </summary>
        Command = 0x04,
    }

    /// <summary>
    /// logic types
    /// </summary>
    public enum LogicTypes : byte
    {
        /// <summary>
        /// common text
        /// </summary>
        Common = 0x01,

        /// <summary>
        /// special command, code will be generated
        /// </summary>
        Special = 0x02,
        NormalReadWrite = Common
    }

    /// <summary>
    /// response code class
    /// </summary>
    public enum ResponseCodeClass : byte
    {
        /// <summary>
        /// Order of severity from SUCCESS to ERROR; UNDEFINED is zero so a default value means not
        /// classified.
        /// </summary>
        UNDEFINED = 0x00,
        SUCCESS = 0x01,
        WARNING = 0x02,
        ERROR = 0x03,
        Warning = WARNING, COMMAND_RESPONSE = SUCCESS, COMMAND_ERROR = ERROR
    }


    /// <summary>
    /// menu type
    /// </summary>
    public enum MenuType
    {
        /// <summary>
        /// menu
        /// </summary>
        Menu,

        /// <summary>
        /// param
        /// </summary>
        Param,
        Standard = Menu, MenuList = Menu
    }

    /// <summary>
    /// param status
    /// </summary>
    public enum ParamStatus
    {
        /// <summary>
        /// Zero is the default, so a parameter that was never set reads as Uncertain.
        /// </summary>
        Uncertain = 0,

        Initial = 1,

        Good = 2,

        Bad = 3
    }


    public enum StoreType : byte
    {
        /// <summary>
        /// Values are stored in a byte, so the numbers must stay below 256.
        /// </summary>
        Local = 0,
        Static = 1,
        Dynamic = 2,
        Const = 3
    }

}
