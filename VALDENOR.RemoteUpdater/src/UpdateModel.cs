/*
 * Pairs a ProgramInfo with a list of server URL strings through plain get/set properties, without
 * validation; both start as null.
 */
using VALDENOR.CloudClient;
using System.Collections.Generic;

namespace VALDENOR.RemoteUpdater
{
    public class UpdateModel
    {
        private ProgramInfo mProgramInfo;
        public ProgramInfo ProgramInfo { get => mProgramInfo; set => mProgramInfo = value; }

        private List<string> mServerUrls;
        public List<string> ServerUrls { get => mServerUrls; set => mServerUrls = value; }
    }
}
