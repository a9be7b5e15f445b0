/*
 * Protobuf-net data contracts for stored result data and electric contact points, each with a way
 * to build it from the matching VALDENOR.Documenting.Base type. DITResultData copies a process
 * point list and an array of contact point lists through explicit casts, and
 * DIElectricContactPoint converts implicitly in both directions with null mapping to null.
 */
using System;
using System.Security;


using ProtoBuf;

namespace VALDENOR.Documenting.DataInterface.Base
{
    [ProtoContract]
    public class DITResultData
    {
        private DITResultProcessPointList _processPointList;
        private DITResultContactPointList[] _contactPointLists;

        [ProtoMember(1)]
        public DITResultProcessPointList ProcessPointList
        {
            get { return _processPointList; }
            set { _processPointList = value; }
        }

        /// <summary>
        /// OverwriteList makes protobuf-net replace an existing array on deserialization instead of
        /// appending to it.
        /// </summary>
        [ProtoMember(2, OverwriteList = true)]
        public DITResultContactPointList[] ContactPointLists
        {
            get { return _contactPointLists; }
            set { _contactPointLists = value; }
        }

        public DITResultData()
        {
        }

        /// <summary>
        /// Fields are copied only when present: a null or empty source contact list leaves
        /// ContactPointLists null rather than an empty array, so readers must check for null.
        /// </summary>
        public DITResultData(VALDENOR.Documenting.Base.TResultData resultData)
        {
            if (resultData.ProcessPointList != null)
                ProcessPointList = (DITResultProcessPointList)resultData.ProcessPointList;

            if (resultData.ContactPointLists != null && resultData.ContactPointLists.Count > 0)
            {
                ContactPointLists = new DITResultContactPointList[resultData.ContactPointLists.Count];
                for (int i = 0; i < resultData.ContactPointLists.Count; i++)
                {
                    // Each element goes through the explicit conversion to
                    // DITResultContactPointList, keeping the source order.
                    ContactPointLists[i] = (DITResultContactPointList)resultData.ContactPointLists[i];
                }
            }
        }
    }

    [ProtoContract]
    public class DIElectricContactPoint
    {
        private Double _contactValue;
        private Double _contactLower;
        private Double _contactUpper;

        [ProtoMember(1)]
        public Double ContactValue
        {
            get { return _contactValue; }
            set { _contactValue = value; }
        }

        [ProtoMember(2)]
        public Double ContactLower
        {
            get { return _contactLower; }
            set { _contactLower = value; }
        }

        [ProtoMember(3)]
        public Double ContactUpper
        {
            get { return _contactUpper; }
            set { _contactUpper = value; }
        }

        public DIElectricContactPoint() { }
        /// <summary>
        /// The values are stored as given; nothing checks that lower is below upper or that the
        /// value lies between them.
        /// </summary>
        public DIElectricContactPoint(Double value, Double lower, Double upper)
        {
            ContactValue = value;
            ContactLower = lower;
            ContactUpper = upper;
        }
        public DIElectricContactPoint(VALDENOR.Documenting.Base.ElectricContactPoint point)
            : this(point.ContactValue, point.ContactLower, point.ContactUpper)
        {
        }

        public static implicit operator DIElectricContactPoint(VALDENOR.Documenting.Base.ElectricContactPoint point)
        {
            return (point == null) ? null : new DIElectricContactPoint(point);
        }

        public static implicit operator VALDENOR.Documenting.Base.ElectricContactPoint(DIElectricContactPoint diPoint)
        {
            // Goes through the ElectricContactPoint constructor that takes a
            // DIElectricContactPoint, so each conversion yields a new object.
            return (diPoint == null) ? null : new VALDENOR.Documenting.Base.ElectricContactPoint(diPoint);
        }
    }
}
