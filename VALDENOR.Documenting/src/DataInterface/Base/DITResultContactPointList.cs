/*
 * Wraps a list of contact result points for protobuf transfer. The converting constructor fills
 * ResultPoints from a TResultContactPointList through ConvertToDIResultPoints. The parameterless
 * constructor leaves ResultPoints null for the deserializer to fill.
 */
using ProtoBuf;
using System.Collections.Generic;

using VALDENOR.Documenting.Base;

namespace VALDENOR.Documenting.DataInterface.Base
{
    [ProtoContract]
    public class DITResultContactPointList
    {
        private List<DITResultContactPoint> _ResultPoints;
        [ProtoMember(1, IsRequired = true)]
        public List<DITResultContactPoint> ResultPoints
        {
            get { return _ResultPoints; }
            set { _ResultPoints = value; }
        }

        public DITResultContactPointList() { }

        public DITResultContactPointList(TResultContactPointList resultPointList)
        {
            this.ResultPoints = resultPointList.ConvertToDIResultPoints();
        }
    }
}
