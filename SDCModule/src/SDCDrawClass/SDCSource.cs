/*
 * Holds one chart source's display data, read from a native source handle: label, help, line
 * color, line type, emphasis, Y axis and member variables. The constructor stores only the handle
 * and default values. InitialSource first runs the source's initial actions and then fills each
 * property. It keeps going after any single failed read but reports FAILURE if at least one read
 * failed.
 */
using System;
using System.Collections.Generic;
using SDCModule.SDCDataExchange;

namespace SDCModule.SDCDrawClass
{
    public class SDCSource
    {
        #region variable
        protected bool isDisposed;

        public string Label
        {
            get;
            protected set;
        }

        public string Help
        {
            get;
            protected set;
        }

        public bool IsEmphasis
        {
            get;
            protected set;
        }

        public LineType SourceLineType
        {
            get;
            protected set;
        }

        public int SourceLineColor
        {
            get;
            protected set;
        }

        public SDCAxis YAxis
        {
            get;
            protected set;
        }

        public List<SDCSourceMember> SourceMembersList
        {
            get;
            protected set;
        }      

        public IntPtr hCSourcePtr
        {
            get;
            protected set;
        }      
        #endregion

        /// <summary>
        /// Defaults: empty strings, no axis, a null member list, an undefined line type and -1 as
        /// the line color.
        /// </summary>
        public SDCSource(IntPtr hcsourcePtr)
        {
            this.Label = string.Empty;
            this.Help = string.Empty;
            this.IsEmphasis = false;
            this.SourceLineType = LineType.lT_Undefined;
            this.SourceLineColor = -1;
            this.YAxis = null;
            this.hCSourcePtr = hcsourcePtr;
            this.SourceMembersList = null;
        }

        /// <summary>
        /// Returns FAILURE without touching any property when the handle or the current device is
        /// zero. Otherwise every read is attempted, and a failure only marks rc. For example, a
        /// missing Y axis still lets the label, help and members be filled, yet the result is
        /// FAILURE.
        /// </summary>
        public RETURNCODE InitialSource(ChartType currentChartType, IntPtr subscribeList, ref int subscribeListSize)
        {
            RETURNCODE rc = RETURNCODE.FAILURE;
            uint color = 0;
            string tempString = string.Empty;
            IntPtr axsData = IntPtr.Zero;
            List<SDCSourceMember> chartSourceMemberList;
            IntPtr device = SDCModule.SDCInstance.CurrentSDCDLL.CurrentDevice;

            if (this.hCSourcePtr != IntPtr.Zero && device != IntPtr.Zero)
            {
                rc = RETURNCODE.SUCCESS;

                // Initial actions run before any value is read. Their return code is not checked.
                SDChCchartIntereface.SDChCsourceDoInitialActions(this.hCSourcePtr);

                if (SDChCchartIntereface.SDChCsourceGetLineColor(this.hCSourcePtr, out color) == RETURNCODE.SUCCESS)
                {
                    // The uint color is cast to int without a check, so 0xFFFFFFFF becomes -1, the
                    // same value used when no color could be read.
                    this.SourceLineColor = (int)color;
                }
                else
                {
                    this.SourceLineColor = -1;
                    rc = RETURNCODE.FAILURE;
                }

                // A failed label or help read resets that property to an empty string.
                if (SDChCitemBaseInterface.GethCbaseItemLabel(this.hCSourcePtr, out tempString) == RETURNCODE.SUCCESS)
                {
                    this.Label = tempString;
                }
                else
                {
                    this.Label = string.Empty;
                    rc = RETURNCODE.FAILURE;
                }

                if (SDChCitemBaseInterface.GethCbaseItemHelp(this.hCSourcePtr, out tempString) == RETURNCODE.SUCCESS)
                {
                    this.Help = tempString;
                }
                else
                {
                    this.Help = string.Empty;
                    rc = RETURNCODE.FAILURE;
                }

                // With no axis pointer, YAxis keeps whatever it held before, which is null after
                // construction.
                axsData = SDChCchartIntereface.SDChCsourceGetYAxis(this.hCSourcePtr);
                if (axsData != IntPtr.Zero)
                {
                    this.YAxis = new SDCAxis(axsData);
                    this.YAxis.InitialOrRefreshAxis();
                }
                else
                {
                    rc = RETURNCODE.FAILURE;
                }

                // The subscribe list and its size are passed through, and the size can change by
                // reference. A failed read leaves SourceMembersList unchanged.
                if (SDChCchartIntereface.GethCsourceVariableMemberList(device, this.hCSourcePtr, out chartSourceMemberList, subscribeList, ref subscribeListSize) == RETURNCODE.SUCCESS)
                {
                    this.SourceMembersList = chartSourceMemberList;
                }
                else
                {
                    rc = RETURNCODE.FAILURE;
                }

                // Line type and emphasis are read only for scope, strip and sweep charts. Other
                // chart types keep the earlier values, lT_Undefined and false after construction.
                // Neither read affects rc.
                if (currentChartType == ChartType.cT_Scope || currentChartType == ChartType.cT_Strip || currentChartType == ChartType.cT_Sweep)
                {
                    this.SourceLineType = SDChCchartIntereface.SDChCsourceGetLineType(this.hCSourcePtr);

                    this.IsEmphasis = SDChCchartIntereface.SDChCsourceIsEmphasis(this.hCSourcePtr);
                }
            }

            return rc;
        }
    }
}
