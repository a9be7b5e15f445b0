/*
 * Carries process result points over protobuf as field 1. Unlike the contact list, this member is
 * not marked required. The converting constructor fills it from a TResultProcessPointList through
 * ConvertToDIResultPoints.
 */
using System.Collections.Generic;

using ProtoBuf;

using VALDENOR.Documenting.Base;

namespace VALDENOR.Documenting.DataInterface.Base
{
    [ProtoContract]
    public class DITResultProcessPointList
    {
        private List<DITResultProcessPoint> _ResultPoints;
        [ProtoMember(1)]
        public List<DITResultProcessPoint> ResultPoints
        {
            get { return _ResultPoints; }
            set { _ResultPoints = value; }
        }

        public DITResultProcessPointList() { }

        public DITResultProcessPointList(TResultProcessPointList resultPointList)
        {
            this.ResultPoints = resultPointList.ConvertToDIResultPoints();
        }
    }
}
