using VALDENOR.Communication.Comm;
using VALDENOR.Core.Platform;
using Tool.MainBoardCheck.SCommandsCollection;

namespace Tool.MainBoardCheck
{
    /// <summary>
    /// The tool's system start-up, run before its form: the board's lines, the electric module that
    /// the measure commands read, the test commands on the SCPI listener and the communication
    /// clients that hand it the commands.
    /// </summary>
    public static class ITool
    {
        public static void InitializeSystem()
        {
            Gpios.Initialize();
            VALDENOR.Module.Electricity.Electricity.Entity.Start();
            SCPICommand.Initialize();
            CommClients.Initialize();
        }
    }
}
