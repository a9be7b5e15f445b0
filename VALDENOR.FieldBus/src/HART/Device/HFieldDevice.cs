using System;
using VALDENOR.FieldBus.HART.DataLink;

using VALDENOR.FieldBus.HART.Common;
using VALDENOR.FieldBus.HART.Common.Unit;
using VALDENOR.FieldBus.HARTDD;

using VALDENOR.FieldBus.HARTDD.Parser.Common;
using VALDENOR.FieldBus.HARTDD.Parser.Xml;

namespace VALDENOR.FieldBus.HART.Device
{
    #region Delegate

    /// <summary>
    /// Delegate to dipatch command parser.
    /// </summary>
    /// <param name="command">Command</param>
    /// <returns>Parser method.</returns>
    public delegate CommandParserHandler DispatchCommandParserHandler(byte command);

    /// <summary>
    /// Delegate for specific command parser.
    /// </summary>
    /// <param name="rcvFrame">Receives frame.</param>
    /// <returns>HartError code.</returns>
    public delegate HartError CommandParserHandler(HartFrame rcvFrame);

    /// <summary>
    /// Delegate to notify the progress of a procedure.
    /// </summary>
    /// <param name="percent">Progress in percent.</param>
    public delegate void NotifyProcedureEventHandler(int percent);

    #endregion

}
