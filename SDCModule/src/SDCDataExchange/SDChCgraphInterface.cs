/*
 * Declares the SDCDll.dll entry points for graph and waveform handles, and wraps the ones that
 * return native arrays in managed helpers. The graph calls report cycle time, height, width and
 * the X axis. The waveform calls run initial, refresh and exit actions, read references, style and
 * points, and mark dynamic data stale. Each helper checks its pointers, calls the protected native
 * function, and copies the temporary native array into a List. It then passes that array to
 * SDCGeneralInterface for deletion. Handles from GethCwaveformList are the inputs the point
 * helpers expect, and SDCDrawScope uses the height, width and stale-marking calls directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using SDCModule;
using SDCModule.SDCDataExchange;


namespace SDCModule.SDCDataExchange
{
    /// <summary>
    /// Holds only static members. The imports that hand back temporary arrays are protected, and
    /// the public wrappers below are what delete those arrays after copying them.
    /// </summary>
    class SDChCgraphInterface
    {

        //Functions to get Graphs info from SDC

        [DllImport("SDCDll.dll")]
        protected static extern RETURNCODE SDChCgraphGetWaveformList(IntPtr currentDevice,
                                                   IntPtr hCgraphPtr,
                                                   out IntPtr hCwaveformPtrArray,
                                                   out Int32 hCwaveformPtrArraySize);
        //cycle time
        [DllImport("SDCDll.dll")]
        public static extern RETURNCODE SDChCgraphGetCycleTime(IntPtr hCgraphPtr,
                                             out uint cycleTime);
        //height
        [DllImport("SDCDll.dll")]
        public static extern RETURNCODE SDChCgraphGetHeight(IntPtr hCgraphPtr,
                                          out uint height);
        //width
        [DllImport("SDCDll.dll")]
        public static extern RETURNCODE SDChCgraphGetWidth(IntPtr hCgraphPtr,
                                         out uint width);
        /// <summary>
        /// Returns the axis handle itself instead of a RETURNCODE, so the only result a caller can
        /// test is whether the handle is IntPtr.Zero.
        /// </summary>
        [DllImport("SDCDll.dll")]
        public static extern IntPtr SDChCgraphGetXAxis(IntPtr hCgraphPtr);

        //WaveForm Functions
        [DllImport("SDCDll.dll")]
        public static extern RETURNCODE SDChCwaveformDoInitialActions(IntPtr hCwaveformPtr);
        [DllImport("SDCDll.dll")]
        public static extern RETURNCODE SDChCwaveformDoRefreshActions(IntPtr hCwaveformPtr);
        [DllImport("SDCDll.dll")]
        public static extern RETURNCODE SDChCwaveformDoExitActions(IntPtr hCwaveformPtr);
        /// <summary>
        /// Writes the waveform's current Y reference into a reference list the caller already
        /// holds, such as one from SDChCreferenceListConstruct. Nothing comes back through an out
        /// pointer.
        /// </summary>
        [DllImport("SDCDll.dll")]
        public static extern RETURNCODE SDChCwaveformGetCurrentYReference(IntPtr hCwaveformPtr,
                                                        IntPtr hCreferenceListPtr);
        [DllImport("SDCDll.dll")]
        public static extern RETURNCODE SDChCwaveformGetCurrentXReference(IntPtr hCwaveformPtr,
                                                        IntPtr hCreferenceListPtr);
        /// <summary>
        /// handling is passed by ref, so the caller's value is sent in as well as read back, and
        /// must be set before the call.
        /// </summary>
        [DllImport("SDCDll.dll")]
        public static extern RETURNCODE SDChCwaveformGetHandling(IntPtr hCwaveformPtr,
                                               ref UInt64 handling);
        //waveform color
        [DllImport("SDCDll.dll")]
        public static extern RETURNCODE SDChCwaveformGetLineColor(IntPtr hCwaveformPtr,
                                                out uint waveformColor);
        //line type
        [DllImport("SDCDll.dll")]
        public static extern LineType SDChCwaveformGetLineType(IntPtr hCwaveformPtr);

        /// <summary>
        /// Returns the enum directly, with no status code to check.
        /// </summary>
        [DllImport("SDCDll.dll")]
        public static extern WaveformType SDChCwaveformGetWaveformType(IntPtr hCwaveformPtr);
        /// <summary>
        /// The three point imports share one shape. A native array of doubles and its point count
        /// come back through out parameters, the caller's subscribeList buffer is passed in, and
        /// its size comes back in subscribeListSize. The array is released with
        /// SDCGeneralInterface.SDCDeleteTempValueArray, as the wrappers below do.
        /// </summary>
        [DllImport("SDCDll.dll")]
        protected static extern RETURNCODE SDChCwaveformGetPointList(IntPtr hCwaveformPtr,
                                                   out IntPtr pointValueArray,
                                                   out Int32 pointValueListSize,
                                                   IntPtr subscribeList,
                                                   out Int32 subscribeListSize);

        [DllImport("SDCDll.dll")]
        protected static extern RETURNCODE SDChCwaveformGetNewPointList(IntPtr hCwaveformPtr,
                                                      out IntPtr pointValueArray,
                                                      out Int32 pointValueListSize,
                                                      IntPtr subscribeList,
                                                      out Int32 subscribeListSize);

        [DllImport("SDCDll.dll")]
        protected static extern RETURNCODE SDChCwaveformGetKeyPoints(IntPtr hCwaveformPtr,
                                                   out IntPtr pointValueArray,
                                                   out Int32 pointValueListSize,
                                                   IntPtr subscribeList,
                                                   out Int32 subscribeListSize);
        [DllImport("SDCDll.dll")]
        public static extern IntPtr SDChCwaveformGetYAxis(IntPtr hCwaveformPtr);
        [DllImport("SDCDll.dll")]
        public static extern bool SDChCwaveformIsEmphasis(IntPtr hCwaveformPtr);
        [DllImport("SDCDll.dll")]
        public static extern bool SDChCwaveformIsThisAPoint(IntPtr hCwaveformPtr,
                                          UInt32 symbolID);
        /// <summary>
        /// SDCDrawScope.StaleDynamics calls this for each waveform handle of a graph scope, so that
        /// its dynamic values are processed in the next cycle.
        /// </summary>
        [DllImport("SDCDll.dll")]
        public static extern void SDChCwaveformMarkDynamicStale(IntPtr hCwaveformPtr);
        /// <summary>
        /// Copies the graph's waveform handles into a new list. The list stays null when either
        /// pointer is zero, when the native call fails, or when it reports zero handles. In the
        /// zero case the code is still SUCCESS, so callers must test the list as well as the return
        /// code.
        /// </summary>
        static public RETURNCODE GethCwaveformList(IntPtr currentDevice,
                                            IntPtr hCgraphPtr,
                                            out List<IntPtr> hCwaveformList)
        {
            hCwaveformList = null;
            // Returns before any native call, so no temporary array exists yet that would need
            // deleting.
            if (currentDevice == IntPtr.Zero || hCgraphPtr == IntPtr.Zero)
            {
                return RETURNCODE.FAILURE;
            }
            RETURNCODE retVal = RETURNCODE.SUCCESS;
            IntPtr hCwaveformPtrArray = IntPtr.Zero;
            Int32 hCwaveformPtrArraySize = 0;

            retVal = SDChCgraphGetWaveformList(currentDevice, hCgraphPtr, out hCwaveformPtrArray, out hCwaveformPtrArraySize);

            if (retVal == RETURNCODE.SUCCESS && hCwaveformPtrArraySize > 0)
            {
                retVal = SDCGeneralInterface.CopyPtrArrayToPtrList(out hCwaveformList,
                                                                    hCwaveformPtrArray,
                                                                    hCwaveformPtrArraySize);
            }
            // Runs whether or not the copy happened, handing the temporary array back once its
            // handles have been read.
            SDCGeneralInterface.SDCDeleteTempPtrArray(hCwaveformPtrArray);
            return retVal;
        }
        /// <summary>
        /// Reads every point of a waveform as (X, Y) pairs. subscribeList must be a non-zero
        /// buffer. The native call works with it and reports its size in subscribeListSize.
        /// </summary>
        static public RETURNCODE GethCwaveformPointList(IntPtr hCwaveformPtr,
                                               out List<PointValue> pointValueList,
                                               IntPtr subscribeList,
                                               out Int32 subscribeListSize)
        {
            // The outputs are cleared first, so the early return leaves a null list and a size of
            // 0.
            pointValueList = null;
            subscribeListSize = 0;
            if (hCwaveformPtr == IntPtr.Zero || subscribeList == IntPtr.Zero)
            {
                return RETURNCODE.FAILURE;
            }

            RETURNCODE retVal = RETURNCODE.SUCCESS;

            IntPtr pointValues = IntPtr.Zero;
            Int32 numValues = 0;
            retVal = SDChCwaveformGetPointList(hCwaveformPtr,
                                                out pointValues,
                                                out numValues,
                                                subscribeList,
                                                out subscribeListSize);

            // A zero pointer or a count of 0 or less leaves pointValueList null, while the native
            // return code is still passed through.
            if (retVal == RETURNCODE.SUCCESS && pointValues != IntPtr.Zero && numValues > 0)
            {
                // The native array interleaves X and Y doubles, so n points take 2n values. For
                // example, with numValues 3, six doubles are copied, and point 2 reads index 4 as
                // X and index 5 as Y.
                double[] pointValueDataArray = new double[numValues * 2];
                Marshal.Copy(pointValues, pointValueDataArray, 0, numValues * 2);

                pointValueList = new List<PointValue>(numValues);

                for (int pointIndex = 0; pointIndex < numValues; pointIndex++)
                {
                    pointValueList.Add(new PointValue() { XValue = pointValueDataArray[pointIndex * 2], YValue = pointValueDataArray[pointIndex * 2 + 1] });
                }
            }

            // Reached on every path after the native call, including failure, so the buffer is
            // passed to SDCDeleteTempValueArray whether or not points were copied.
            SDCGeneralInterface.SDCDeleteTempValueArray(pointValues);
            return retVal;
        }
        /// <summary>
        /// Same checks, interleaved layout and cleanup as GethCwaveformPointList, but the points
        /// come from SDChCwaveformGetNewPointList.
        /// </summary>
        static public RETURNCODE GethCwaveformNewPointList(IntPtr hCwaveformPtr,
                                                  out List<PointValue> pointValueList,
                                                  IntPtr subscribeList,
                                                  out Int32 subscribeListSize)
        {
            pointValueList = null;
            subscribeListSize = 0;
            if (hCwaveformPtr == IntPtr.Zero || subscribeList == IntPtr.Zero)
            {
                return RETURNCODE.FAILURE;
            }

            RETURNCODE retVal = RETURNCODE.SUCCESS;
            IntPtr pointValues = IntPtr.Zero;
            Int32 numValues = 0;
            retVal = SDChCwaveformGetNewPointList(hCwaveformPtr,
                                           out pointValues,
                                           out numValues,
                                           subscribeList,
                                           out subscribeListSize);
            // As in the full list, an empty or failed result leaves pointValueList null.
            if (retVal == RETURNCODE.SUCCESS && pointValues != IntPtr.Zero && numValues > 0)
            {
                double[] pointValueDataArray = new double[numValues * 2];
                Marshal.Copy(pointValues, pointValueDataArray, 0, numValues * 2);

                pointValueList = new List<PointValue>(numValues);

                for (int pointIndex = 0; pointIndex < numValues; pointIndex++)
                {
                    pointValueList.Add(new PointValue() { XValue = pointValueDataArray[pointIndex * 2], YValue = pointValueDataArray[pointIndex * 2 + 1] });
                }
            }
            SDCGeneralInterface.SDCDeleteTempValueArray(pointValues);
            return retVal;
        }
        /// <summary>
        /// Same flow again, with SDChCwaveformGetKeyPoints supplying the pairs. A null list with
        /// SUCCESS means the waveform reported no key points.
        /// </summary>
        static public RETURNCODE GethCwaveformKeyPoints(IntPtr hCwaveformPtr,
                                               out List<PointValue> pointValueList,
                                               IntPtr subscribeList,
                                               out Int32 subscribeListSize)
        {
            pointValueList = null;
            subscribeListSize = 0;
            if (hCwaveformPtr == IntPtr.Zero || subscribeList == IntPtr.Zero)
            {
                return RETURNCODE.FAILURE;
            }

            RETURNCODE retVal = RETURNCODE.SUCCESS;
            IntPtr pointValues = IntPtr.Zero;
            Int32 numValues = 0;
            retVal = SDChCwaveformGetKeyPoints(hCwaveformPtr,
                                    out pointValues,
                                    out numValues,
                                    subscribeList,
                                    out subscribeListSize);

            if (retVal == RETURNCODE.SUCCESS && pointValues != IntPtr.Zero && numValues > 0)
            {
                // numValues 4 gives 8 doubles, and the pairs are read as (0,1), (2,3), (4,5),
                // (6,7).
                double[] pointValueDataArray = new double[numValues * 2];
                Marshal.Copy(pointValues, pointValueDataArray, 0, numValues * 2);

                pointValueList = new List<PointValue>(numValues);

                for (int pointIndex = 0; pointIndex < numValues; pointIndex++)
                {
                    pointValueList.Add(new PointValue() { XValue = pointValueDataArray[pointIndex * 2], YValue = pointValueDataArray[pointIndex * 2 + 1] });
                }
            }

            // Releases the key-point array on every path after the native call, matching the other
            // two wrappers.
            SDCGeneralInterface.SDCDeleteTempValueArray(pointValues);
            return retVal;
        }
    }
}
