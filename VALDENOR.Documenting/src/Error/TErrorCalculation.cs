/*
 * Static helpers that turn calibration readings into error results measured against a device's
 * configured tolerance. Each single-point calculation follows the same path. It picks the
 * tolerance segment from the input, either as a raw value or as a percent of the input range. It
 * then gets absolute tolerance bounds from that segment, computes the error, and scores it with
 * GetErrorDeviation so results of different sizes can be ranked. The aggregate methods walk every
 * run and its up and down directions, build per-point results, and keep the one with the largest
 * score or magnitude. Nothing is stored between calls; every result depends only on the arguments.
 */
using System;
using System.Collections.Generic;
using SelreFen.Application.Core;
using VALDENOR.Module.Common;
using VALDENOR.Module.Functions;
using VALDENOR.Documenting.Instruments;
using VALDENOR.Documenting.Common;
using VALDENOR.Documenting.Base;

namespace VALDENOR.Documenting.Error
{
    /// <summary>
    /// 计算误差类
    /// </summary>
    public class TErrorCalculation
    {
        /// <summary>
        /// 获取误差偏差
        /// </summary>
        /// <param name="toleranceLower"></param>
        /// <param name="toleranceUpper"></param>
        /// <param name="errValue"></param>
        /// <returns></returns>
        public static double GetErrorDeviation(double toleranceLower,double toleranceUpper,double errValue)
        {
            // A band of exactly zero width at zero scores positive infinity, so in the Max
            // selectors such a result outranks every finite score, and the first infinite one
            // found is kept.
            if (toleranceLower == 0 && toleranceUpper == 0) return double.PositiveInfinity;
            // The two bounds may arrive in either order; swapping them guarantees toleranceLower
            // <= toleranceUpper for every branch below.
            if (toleranceLower > toleranceUpper)
            {
                double tolerance = toleranceLower;
                toleranceLower = toleranceUpper;
                toleranceUpper = tolerance;
            }
            // If the band straddles zero, the error is divided by the bound on its own side, so
            // both signs give a positive ratio: with bounds -0.5 and 0.5, an error of 0.25 gives
            // 0.25/0.5 = 0.5 and an error of -0.5 gives -0.5/-0.5 = 1.
            if (toleranceLower < 0 && toleranceUpper > 0)
            {
                return (errValue > 0) ? errValue / toleranceUpper : errValue / toleranceLower;
            }
            else
            {
                // The band lies on one side of zero or touches it, so the error is measured from a
                // reference value, critical, instead of from zero.
                double critical = 0;
                // critical is upper-lower when both bounds are positive or upper is zero, and
                // lower-upper otherwise: bounds 1 and 3 give 2, bounds -2 and 0 give 2, and bounds
                // 0 and 1 give -1.
                if (toleranceLower > 0 || toleranceUpper == 0)
                {
                    critical = toleranceUpper - toleranceLower;
                }
                else
                {
                    critical = toleranceLower - toleranceUpper;
                }
                // Traced with bounds 1 and 3 (critical 2): an error of 2.5 gives 0.5/(3-2) = 0.5,
                // and an error of 1.5 gives -0.5/(1-2) = 0.5. With bounds 0 and 1 (critical -1),
                // an error of 0.5 gives 1.5/2 = 0.75.
                return errValue > critical ? (errValue - critical) / (toleranceUpper - critical) : (errValue - critical) / (toleranceLower - critical);
            }
        }
        
        /// <summary>
        /// 计算最大误差
        /// </summary>
        /// <param name="device"></param>
        /// <param name="input"></param>
        /// <param name="output"></param>
        /// <returns></returns>
        public static ErrorResult CalculateError(Instrument device, TValue input, TValue output)
        {
            ErrorResult result = null;
            TError error = device.TError;
            // The segment lookup key depends on DivideType: with Percent, an input of 8 on a range
            // with LRV 4 and span 16 looks up 25; otherwise the raw value 8 is used.
            SegmentError segmentError = error.GetSegmentError(error.DivideType == ErrorDivideType.Percent ? GetInputValuePercent(device.InputRange, input) : input.ToDouble());
            TValue err = null;
            TValue idealValue = null;
            TRange range = null;
            // With input-side calculation, the error is expressed in input units. The measured
            // output is converted back through the transfer function, and the applied input
            // becomes the ideal value.
            if (error.CalType == ErrorCalType.Input)
            {
                // The back-calculated input takes on the input's decimals, so the error below is
                // rounded in the same way as the reading it is compared with.
                TValue realValue = new TValue(device.XferFunction.GetNominalInput(output), input.Decimals);
                idealValue = input;
                // A positive error means the output corresponds to more input than was applied.
                err = new TValue((double)(realValue - input), input.Decimals);
                range = device.InputRange;
            }
            else
            {
                // Standard transfer functions are called through the overload that takes an extra
                // true flag; any other transfer function gets the single-argument call.
                if(device.XferFunction as TStandardXferFunction != null)
                    idealValue = new TValue((device.XferFunction as TStandardXferFunction).GetNominalOutput(input, true), output.Decimals);
                else
                    idealValue = new TValue(device.XferFunction.GetNominalOutput(input), output.Decimals);
                // With output-side calculation, the error is the measured output minus the nominal
                // output, in output units, with the output's decimals.
                err = new TValue((double)(output - idealValue), output.Decimals);
                range = device.OutputRange;
            }
            double errorLower, errorUpper;
            // The segment's tolerance is turned into absolute lower and upper bounds, in the same
            // units as err, using the span of the chosen range and the ideal value.
            segmentError.Tolerace.GetAbsoluteTolerance(range.Span, idealValue, out errorLower, out errorUpper);
            // err is a TValue and is converted to double for the deviation score.
            double errorDeviation = GetErrorDeviation(errorLower, errorUpper, err);
            TValue realError = null;
            // Only the three listed error types produce a value; any other type leaves realError
            // null in the returned result.
            switch (segmentError.ErrorType)
            {
                case ErrorType.RELATIVETOSPAN:
                    // Percent of span, rounded to 2 decimals: an error of 0.08 on a span of 16
                    // gives 0.5.
                    realError = new TValue(err.Value / range.Span * 100, 2);
                    break;
                case ErrorType.RELATIVETOREADING:
                    // Percent of the absolute ideal value: an error of 0.06 at an ideal reading of
                    // 12 gives 0.5.
                    realError = new TValue(err.Value / Math.Abs(idealValue) * 100, 2);
                    break;
                case ErrorType.ABSOLUTE:
                    realError = new TValue(err.Value, 2);
                    break;
            }

            // The absolute error carries the chosen range's unit, and the relative error carries
            // the tolerance's own unit.
            result = new ErrorResult(segmentError, errorLower, errorUpper, idealValue, err, range.Unit, realError, segmentError.Tolerace.ToleranceUnit, errorDeviation);
            return result;
        }

        /// <summary>
        /// 计算最大示值误差点
        /// </summary>
        /// <param name="device"></param>
        /// <param name="resultList"></param>
        /// <returns></returns>
        public static ErrorResult CalculateMaxError(Instrument device, TResultProcessPointList resultList)
        {
            // Stays null, and is returned as null, when no run holds any point.
            ErrorResult errorResult = null;
            for (int i = 0; i < resultList.Count; i++)
            {
                foreach (TResultProcessPoint processPoint in resultList[i])
                {
                    // Every point in every run is scored, whichever direction it was taken in.
                    ErrorResult result = processPoint.GetErrorResult(device);
                    if (errorResult == null)
                        errorResult = result;
                    else
                    {
                        // The comparison is strict, so on equal deviation scores the earliest
                        // point found is kept.
                        if (errorResult.ErrorDeviation < result.ErrorDeviation)
                            errorResult = result;
                    }
                }
            }
            return errorResult;
        }

        /// <summary>
        /// 计算最大回差
        /// </summary>
        /// <param name="device"></param>
        /// <param name="resultList"></param>
        /// <returns></returns>
        public static ErrorResult CalcMaxHysteresis(Instrument device, TResultProcessPointList resultList)
        {
            // hysteresis holds the signed down-minus-up difference with the largest magnitude seen
            // so far; maxPoint is the up point where it occurred.
            double hysteresis = 0;
            ErrorResult result = null;

            TResultProcessPoint maxPoint = null;
            double factor = 0;
            // factor converts differences from the other side into the side being calculated. For
            // input-side calculation it maps output deviations to input units; otherwise it maps
            // input deviations to output units.
            if (device.TError.CalType == ErrorCalType.Input)
                factor = device.InputRange.Span / device.OutputRange.Span;
            else
                factor = device.OutputRange.Span / device.InputRange.Span;
            for (int i = 0; i < resultList.Count; i++)
            {
                // Indexing by run and direction returns that run's points for one direction; a run
                // missing either direction is skipped below.
                List<TResultProcessPoint> processDirectionUp = resultList[i, ProcessDirection.UP];
                List<TResultProcessPoint> processDirectionDown = resultList[i, ProcessDirection.DOWN];

                if (processDirectionUp != null && processDirectionDown != null)
                {
                    foreach (TResultProcessPoint upPoint in processDirectionUp)
                    {
                        // An up point is paired with the down point that has the same
                        // ProcessIndex; up points with no partner are skipped.
                        int index = processDirectionDown.FindIndex(delegate(TResultProcessPoint x) { return x.ProcessIndex == upPoint.ProcessIndex; });
                        TResultProcessPoint downPoint = null;
                        if (index >= 0)
                            downPoint = processDirectionDown[index];
                        else
                            continue;

                        double value1, value2, hysteresisTemp;
                        // Each reading is moved to the value it would have had at exactly the set
                        // point, so the up and down readings of a pair can be compared directly.
                        if (device.TError.CalType == ErrorCalType.Input)
                        {
                            value1 = upPoint.InputValue + factor * (device.XferFunction.GetNominalOutput(upPoint.SetValue.Value) - upPoint.OutputValue);
                            value2 = downPoint.InputValue + factor * (device.XferFunction.GetNominalOutput(downPoint.SetValue.Value) - downPoint.OutputValue);
                        }
                        else
                        {
                            // Example with factor 16/100 = 0.16: an up output of 12.00 at input
                            // 50.1 with set 50 becomes 12.00 + 0.16 × (-0.1) = 11.984. A down
                            // output of 12.05 at input 49.9 becomes 12.066, so the hysteresis is
                            // 0.082.
                            value1 = upPoint.OutputValue + factor * (upPoint.SetValue - upPoint.InputValue);
                            value2 = downPoint.OutputValue + factor * (downPoint.SetValue - downPoint.InputValue);
                        }
                        hysteresisTemp = value2 - value1;
                        // Because of <=, the first pair replaces the starting 0 even when its
                        // difference is 0, so maxPoint is set whenever at least one pair exists.
                        // On equal magnitudes, the later pair wins.
                        if (Math.Abs(hysteresis) <= Math.Abs(hysteresisTemp))
                        {
                            hysteresis = hysteresisTemp;
                            maxPoint = upPoint;
                        }
                    }
                }
            }
            // With no matched pair, the method returns null.
            if (maxPoint != null)
            {
                // The full error calculation at the up point supplies the tolerance segment,
                // bounds, ideal value and units that the hysteresis result reuses.
                ErrorResult errorResult = CalculateError(device, maxPoint.InputValue, maxPoint.OutputValue);
                // The hysteresis value takes its decimals from the tolerance, not from the
                // readings.
                TValue absoluteError = new TValue(hysteresis, errorResult.SegmentError.Tolerace.GetToleranceDecimals());
                TValue realError = null;
                // The relative hysteresis is a percent of the span on the calculation side: 0.082
                // on an output span of 16 gives 0.5125.
                if (device.TError.CalType == ErrorCalType.Input) realError = absoluteError * 100 / device.InputRange.Span;
                else realError = absoluteError * 100 / device.OutputRange.Span;
                // The hysteresis is scored against the same tolerance bounds as an ordinary error
                // at that point.
                double errorDeviation = GetErrorDeviation(errorResult.ToleranceLower, errorResult.ToleranceUpper, hysteresis);
                result = new ErrorResult(errorResult.SegmentError, errorResult.ToleranceLower, errorResult.ToleranceUpper,errorResult.IdealValue, absoluteError, errorResult.AbsoluteErrorUnit, realError, errorResult.RealErrorUnit, errorDeviation);
            }
            return result;
        }
        /// <summary>
        /// 零点误差
        /// </summary>
        /// <param name="device"></param>
        /// <param name="resultList"></param>
        /// <returns></returns>
        public static ErrorResult[] CalcZeroSpanError(Instrument device, TResultProcessPointList resultList)
        {
            //获取最大的起点和终点误差结果
            ErrorResult minRealErrorResult = null;
            // Across all runs, the zero result and the span result with the largest absolute
            // relative error are kept separately and returned as a pair.
            ErrorResult maxRealErrorResult = null;
            for (int i = 0; i < resultList.Count; i++)
            {
                ErrorResult upMinErrorResult = null, upMaxErrorResult = null, downMinErrorResult = null, downMaxErrorResult = null;
                List<TResultProcessPoint> processDirectionUp = resultList[i, ProcessDirection.UP];
                List<TResultProcessPoint> processDirectionDown = resultList[i, ProcessDirection.DOWN];
                // At least two points are needed, because the first and last points of the
                // direction define the line used to extrapolate to the range ends.
                if (processDirectionUp != null && processDirectionUp.Count > 1)
                {
                    //获取上升方向起点和终点误差结果
                    upMinErrorResult = processDirectionUp[0].GetErrorResult(device);
                    // In the up direction, the first point lies nearest the lower range value and
                    // the last nearest the upper one.
                    upMaxErrorResult = processDirectionUp[processDirectionUp.Count - 1].GetErrorResult(device);
                    
                    //调整为量程起点-终点的误差结果
                    double factor = (upMaxErrorResult.RealError - upMinErrorResult.RealError) / (processDirectionUp[processDirectionUp.Count - 1].InputValue - processDirectionUp[0].InputValue);
                    // The relative error is extended linearly to the lower range value. Example:
                    // points at inputs 2 and 98 with errors 0.1 and 0.3 give a slope of 0.2/96. At
                    // LRV 0 this gives 0.1 - 2 × 0.2/96 ≈ 0.0958.
                    upMinErrorResult.RealError = new TValue((double)(factor * (device.InputRange.LRV - processDirectionUp[0].InputValue) + upMinErrorResult.RealError), upMinErrorResult.RealError.Decimals);
                    // This line must run after the one above, because it subtracts the
                    // already-adjusted zero error. In the example, 0.3 + 2 × 0.2/96 - 0.0958 ≈
                    // 0.2083 at URV 100, which is the span error measured relative to the zero
                    // error.
                    upMaxErrorResult.RealError = new TValue((double)(factor * (device.InputRange.URV - processDirectionUp[processDirectionUp.Count - 1].InputValue) + upMaxErrorResult.RealError - upMinErrorResult.RealError), upMaxErrorResult.RealError.Decimals);
                    
                }
                if (processDirectionDown != null && processDirectionDown.Count > 1)
                {
                    //获取下降方向起点和终点误差结果
                    downMinErrorResult = processDirectionDown[processDirectionDown.Count - 1].GetErrorResult(device);
                    // The down direction is stored from high to low, so its last point is the
                    // zero-end point and its first point is the span-end point.
                    downMaxErrorResult = processDirectionDown[0].GetErrorResult(device);

                    //调整为量程起点-终点的误差结果
                    double factor = (downMaxErrorResult.RealError - downMinErrorResult.RealError) / (processDirectionDown[0].InputValue - processDirectionDown[processDirectionDown.Count - 1].InputValue);
                    downMinErrorResult.RealError = new TValue((double)(factor * (device.InputRange.LRV - processDirectionDown[processDirectionDown.Count - 1].InputValue) + downMinErrorResult.RealError), downMinErrorResult.RealError.Decimals);
                    // As in the up direction, the span result subtracts the zero result that was
                    // adjusted on the line before.
                    downMaxErrorResult.RealError = new TValue((double)(factor * (device.InputRange.URV - processDirectionDown[0].InputValue) + downMaxErrorResult.RealError - downMinErrorResult.RealError), downMaxErrorResult.RealError.Decimals);
                    
                }
                ErrorResult minErrorResult = null;
                if (upMinErrorResult != null && downMinErrorResult != null)
                {
                    // The direction with the larger absolute zero error is chosen; on a tie, the
                    // down result is kept.
                    minErrorResult = Math.Abs(upMinErrorResult.RealError) > Math.Abs(downMinErrorResult.RealError) ? upMinErrorResult : downMinErrorResult;
                }
                else if (upMinErrorResult != null)
                    minErrorResult = upMinErrorResult;
                else if (downMinErrorResult != null)
                    minErrorResult = downMinErrorResult;
                if (minErrorResult != null)
                {
                    if (minRealErrorResult == null)
                        minRealErrorResult = minErrorResult;
                    else
                    {
                        // The comparison is strict, so on a tie across runs the earlier run's zero
                        // result is kept.
                        if (Math.Abs(minErrorResult.RealError) > Math.Abs(minRealErrorResult.RealError))
                            minRealErrorResult = minErrorResult;
                    }
                }
                ErrorResult maxErrorResult = null;
                if (upMaxErrorResult !=  null && downMaxErrorResult != null)
                {
                    // The same choice is made for the span end: larger magnitude wins, and the
                    // down result wins a tie.
                    maxErrorResult = Math.Abs(upMaxErrorResult.RealError) > Math.Abs(downMaxErrorResult.RealError) ? upMaxErrorResult : downMaxErrorResult;
                }
                else if (upMaxErrorResult != null)
                    maxErrorResult = upMaxErrorResult;
                else if (downMaxErrorResult != null)
                    maxErrorResult = downMaxErrorResult;
                if (maxErrorResult != null)
                {
                    if (maxRealErrorResult == null)
                        maxRealErrorResult = maxErrorResult;
                    else
                    {
                        if (Math.Abs(maxErrorResult.RealError) > Math.Abs(maxRealErrorResult.RealError))
                            maxRealErrorResult = maxErrorResult;
                    }
                }
                
            }
            // Element 0 is the zero result and element 1 the span result; either is null when no
            // run had a direction with two or more points.
            return new ErrorResult[] { minRealErrorResult,maxRealErrorResult };
        }

        /// <summary>
        /// 计算非线性度
        /// </summary>
        /// <param name="device"></param>
        /// <param name="resultList"></param>
        /// <returns></returns>
        public static double CalcNonLinearity(Instrument device, TResultProcessPointList resultList)
        {
            // NaN is returned for any transfer function that is not linear.
            double nonLinearity = double.NaN;
            if (device.XferFunction.FunType == XferFunType.Linear)//目前只取线性功能的非线性度
            {
                //线性功能的非线性度为，实测值与最小二乘法计算直线的最大偏差值除以拟合直线满量程输出的绝对值
                int testPointCount = device.TestInfo.ProcessSetting.TestPointList.Count;
                // One averaged (input, output) point is built for each entry in the test point
                // list, using every run.
                int processCount = resultList.Count;
                double[] xtemp = new double[testPointCount];
                double[] ytemp = new double[testPointCount];
                for (int i = 0; i < testPointCount; i++)
                {
                    double xSum = 0, ySum = 0;
                    int runCount = 0;
                    // A run contributes to test point i only when both its up and down lists
                    // contain a point whose ProcessIndex equals i; each contribution adds two
                    // readings.
                    for (int j = 0; j < processCount; j++)
                    {
                        List<TResultProcessPoint> processDirectionUp = resultList[j, ProcessDirection.UP];
                        List<TResultProcessPoint> processDirectionDown = resultList[j, ProcessDirection.DOWN];
                        int indexUp = processDirectionUp.FindIndex(delegate(TResultProcessPoint x) { return x.ProcessIndex == i; });
                        int indexDown = processDirectionDown.FindIndex(delegate(TResultProcessPoint x) { return x.ProcessIndex == i; });
                        if (indexUp >= 0 && indexDown >= 0)
                        {
                            xSum = xSum + processDirectionUp[indexUp].InputValue + processDirectionDown[indexDown].InputValue;
                            ySum = ySum + processDirectionUp[indexUp].OutputValue + processDirectionDown[indexDown].OutputValue;
                            runCount++;
                        }
                    }
                    // The sums are divided by two readings per run, counted over the runs that
                    // contributed.
                    xtemp[i] = xSum / (2 * runCount);
                    // If no run contributed to a test point, this is 0 divided by 0, and the point
                    // becomes NaN.
                    ytemp[i] = ySum / (2 * runCount);
                }
                //计算最小二乘法直线
                double xSum1 = 0;
                // Running sums for the least-squares fit over the averaged points: xSum1 is Σx,
                // xSum2 is Σx², ySum2 is Σy and xySum3 is Σxy.
                double xSum2 = 0;
                double ySum2 = 0;
                double xySum2 = 0;
                double xySum3 = 0;
                for (int i = 0; i < testPointCount; i++)
                {
                    xSum1 += xtemp[i];
                    xSum2 += xtemp[i] * xtemp[i];
                    ySum2 += ytemp[i];
                    xySum2 += ytemp[i] * ytemp[i];
                    xySum3 += xtemp[i] * ytemp[i];
                }
                // This is the standard least-squares intercept b and slope k. The shared
                // denominator n·Σx² − (Σx)² is zero when all averaged inputs are equal.
                double b = (xSum2 * ySum2 - xSum1 * xySum3) / (testPointCount * xSum2 - xSum1 * xSum1);
                // Example points (0, 4), (50, 12.1) and (100, 20) give a denominator of 15000. k =
                // (3×2605 − 150×36.1)/15000 = 0.16 and b = (12500×36.1 − 150×2605)/15000 ≈ 4.0333.
                double k = (testPointCount * xySum3 - xSum1 * ySum2) / (testPointCount * xSum2 - xSum1 * xSum1);

                //计算直线与实际拟合的最大绝对偏差
                double yAbsoluteMax = Math.Abs(k * device.InputRange.Span);
                // The fitted full-scale output is |k × input span|; in the example, 0.16 × 100 =
                // 16.
                double yDiff = 0;
                for (int i = 0; i < testPointCount; i++)
                {
                    double yDelta = ytemp[i] - (b + k * xtemp[i]);
                    // The signed residual with the largest magnitude is kept. On equal magnitudes
                    // the first is kept; in the example the residuals are -0.0333, 0.0667 and
                    // -0.0333, so 0.0667 is kept.
                    if (Math.Abs(yDelta) > Math.Abs(yDiff))
                        yDiff = yDelta;
                }
                // The result is a percent of the fitted full-scale output, and its sign is kept:
                // 0.0667/16 × 100 ≈ 0.417.
                nonLinearity = yDiff/yAbsoluteMax*100;
            }
            return nonLinearity;
        }

        /// <summary>
        /// 获取输入量百分比
        /// </summary>
        /// <param name="inputRange"></param>
        /// <param name="inputValue"></param>
        /// <returns></returns>
        public static double GetInputValuePercent(TRange inputRange, TValue inputValue)
        {
            // Example: input 8 on a range with LRV 4 and span 16 gives (8-4) × 100/16 = 25. The
            // result is rounded to the input's decimals using Math.Round's default
            // midpoint-to-even rule.
            return Math.Round((inputValue - inputRange.LRV) * 100 / inputRange.Span, inputValue.Decimals);
        }

        /// <summary>
        /// 计算抽头检验最大位移允许偏差
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        public static TValue GetTappingDisplacementTolerance(Instrument device)
        {
            // Only the first tolerance segment is used. Its tolerance value times the output span
            // divided by 200 is half that value taken as a percent of the span: 0.5 × 16/200 =
            // 0.04, rounded to the output range's decimals.
            return new TValue(device.TError.Errors[0].Tolerace.GetTolerange() * device.OutputRange.Span / 200, device.OutputRange.Decimals);
        }

        /// <summary>
        /// 计算抽头检验最大位移
        /// </summary>
        /// <param name="device"></param>
        /// <param name="resultList"></param>
        /// <returns></returns>
        public static TValue GetMaxTappingDisplacement(Instrument device, TResultProcessPointList resultList)
        {
            // Returns null when no run holds any point.
            TValue maxDisplacement = null;
            for (int i = 0; i < resultList.Count; i++)
            {
                foreach (TResultProcessPoint processPoint in resultList[i])
                {
                    TValue displacement = processPoint.GetTappedDisplacement();
                    // Casting to object forces a reference null check that bypasses any ==
                    // overload on TValue. An illegal current maximum is always replaced by the
                    // next displacement, so a legal value pushes it out.
                    if ((object)maxDisplacement == null || maxDisplacement.IsIllegalValue) maxDisplacement = displacement;
                    else
                    {
                        // Values are compared as float, and the comparison is strict, so on a tie
                        // the earlier displacement is kept.
                        if (((float)maxDisplacement )< (float)displacement)
                            maxDisplacement = displacement;
                    }
                }
            }
            return maxDisplacement;
        }
        /// <summary>
        /// 计算最大抽头检验示值误差点
        /// </summary>
        /// <param name="device"></param>
        /// <param name="resultList"></param>
        /// <returns></returns>
        public static ErrorResult CalculateMaxTappedError(Instrument device, TResultProcessPointList resultList)
        {
            // The tapped variant of the maximum-error search works like CalculateMaxError, but
            // each point's result is requested with the extra true flag.
            ErrorResult errorResult = null;
            for (int i = 0; i < resultList.Count; i++)
            {
                foreach (TResultProcessPoint processPoint in resultList[i])
                {
                    ErrorResult result = processPoint.GetErrorResult(device, true);
                    if (errorResult == null)
                        errorResult = result;
                    else
                    {
                        // The earliest point is kept when deviation scores are equal.
                        if (errorResult.ErrorDeviation < result.ErrorDeviation)
                            errorResult = result;
                    }
                }
            }
            return errorResult;
        }

        /// <summary>
        /// 计算最大回差
        /// </summary>
        /// <param name="device"></param>
        /// <param name="resultList"></param>
        /// <returns></returns>
        public static ErrorResult CalcMaxTappedHysteresis(Instrument device, TResultProcessPointList resultList)
        {
            double hysteresis = 0;
            ErrorResult result = null;

            TResultProcessPoint maxPoint = null;
            // Unlike CalcMaxHysteresis, the factor is always output span over input span, so the
            // comparison is always made on the output side.
            double factor = device.OutputRange.Span / device.InputRange.Span;
           
            for (int i = 0; i < resultList.Count; i++)
            {
                List<TResultProcessPoint> processDirectionUp = resultList[i, ProcessDirection.UP];
                List<TResultProcessPoint> processDirectionDown = resultList[i, ProcessDirection.DOWN];

                if (processDirectionUp != null && processDirectionDown != null)
                {
                    foreach (TResultProcessPoint upPoint in processDirectionUp)
                    {
                        int index = processDirectionDown.FindIndex(delegate(TResultProcessPoint x) { return x.ProcessIndex == upPoint.ProcessIndex; });
                        TResultProcessPoint downPoint = null;
                        if (index >= 0)
                            downPoint = processDirectionDown[index];
                        else
                            continue;

                        double value1, value2, hysteresisTemp;
                        // The tapped hysteresis uses OutputSecondValue in place of OutputValue,
                        // adjusted to the set point in the same way as the output-side case.
                        value1 = upPoint.OutputSecondValue + factor * (upPoint.SetValue - upPoint.InputValue);
                        value2 = downPoint.OutputSecondValue + factor * (downPoint.SetValue - downPoint.InputValue);
                        hysteresisTemp = value2 - value1;
                        // As in CalcMaxHysteresis, <= means the first pair always sets maxPoint,
                        // and a later pair of equal magnitude replaces an earlier one.
                        if (Math.Abs(hysteresis) <= Math.Abs(hysteresisTemp))
                        {
                            hysteresis = hysteresisTemp;
                            maxPoint = upPoint;
                        }
                    }
                }
            }
            if (maxPoint != null)
            {
                // The tolerance context comes from the point's own tapped error result, not from
                // CalculateError.
                ErrorResult errorResult = maxPoint.GetErrorResult(device, true);
                TValue absoluteError = new TValue(hysteresis, errorResult.SegmentError.Tolerace.GetToleranceDecimals());
                double errorDeviation = GetErrorDeviation(errorResult.ToleranceLower, errorResult.ToleranceUpper, hysteresis);
                // The same absolute hysteresis value is passed as both the absolute and the
                // relative error, so no percent-of-span conversion is applied here.
                result = new ErrorResult(errorResult.SegmentError, errorResult.ToleranceLower, errorResult.ToleranceUpper, errorResult.IdealValue, absoluteError, errorResult.AbsoluteErrorUnit, absoluteError, errorResult.RealErrorUnit, errorDeviation);
            }
            return result;
        }

        /// <summary>
        /// 零点误差
        /// </summary>
        /// <param name="device"></param>
        /// <param name="resultList"></param>
        /// <returns></returns>
        public static ErrorResult[] CalcTappedZeroSpanError(Instrument device, TResultProcessPointList resultList)
        {
            //获取最大的起点和终点误差结果
            ErrorResult minRealErrorResult = null;
            // The zero/span extrapolation and selection rules are the same as in
            // CalcZeroSpanError, but every point result is the tapped one.
            ErrorResult maxRealErrorResult = null;
            for (int i = 0; i < resultList.Count; i++)
            {
                ErrorResult upMinErrorResult = null, upMaxErrorResult = null, downMinErrorResult = null, downMaxErrorResult = null;
                List<TResultProcessPoint> processDirectionUp = resultList[i, ProcessDirection.UP];
                List<TResultProcessPoint> processDirectionDown = resultList[i, ProcessDirection.DOWN];
                if (processDirectionUp != null && processDirectionUp.Count > 1)
                {
                    //获取上升方向起点和终点误差结果
                    upMinErrorResult = processDirectionUp[0].GetErrorResult(device,true);
                    upMaxErrorResult = processDirectionUp[processDirectionUp.Count - 1].GetErrorResult(device, true);
                    
                    //调整为量程起点-终点的误差结果
                    double factor = (upMaxErrorResult.RealError - upMinErrorResult.RealError) / (processDirectionUp[processDirectionUp.Count - 1].InputValue - processDirectionUp[0].InputValue);
                    upMinErrorResult.RealError = new TValue((double)(factor * (device.InputRange.LRV - processDirectionUp[0].InputValue) + upMinErrorResult.RealError), upMinErrorResult.RealError.Decimals);
                    // As in the untapped version, the span adjustment subtracts the zero error
                    // that was already adjusted on the line above.
                    upMaxErrorResult.RealError = new TValue((double)(factor * (device.InputRange.URV - processDirectionUp[processDirectionUp.Count - 1].InputValue) + upMaxErrorResult.RealError - upMinErrorResult.RealError), upMaxErrorResult.RealError.Decimals);
                }
                if (processDirectionDown != null && processDirectionDown.Count > 1)
                {
                    //获取下降方向起点和终点误差结果
                    downMinErrorResult = processDirectionDown[processDirectionDown.Count - 1].GetErrorResult(device, true);
                    downMaxErrorResult = processDirectionDown[0].GetErrorResult(device, true);

                    //调整为量程起点-终点的误差结果
                    double factor = (downMaxErrorResult.RealError - downMinErrorResult.RealError) / (processDirectionDown[0].InputValue - processDirectionDown[processDirectionDown.Count - 1].InputValue);
                    downMinErrorResult.RealError = new TValue((double)(factor * (device.InputRange.LRV - processDirectionDown[processDirectionDown.Count - 1].InputValue) + downMinErrorResult.RealError), downMinErrorResult.RealError.Decimals);
                    downMaxErrorResult.RealError = new TValue((double)(factor * (device.InputRange.URV - processDirectionDown[0].InputValue) + downMaxErrorResult.RealError - downMinErrorResult.RealError), downMaxErrorResult.RealError.Decimals);
                    
                }
                ErrorResult minErrorResult = null;
                if (upMinErrorResult != null && downMinErrorResult != null)
                {
                    minErrorResult = Math.Abs(upMinErrorResult.RealError) > Math.Abs(downMinErrorResult.RealError) ? upMinErrorResult : downMinErrorResult;
                }
                else if (upMinErrorResult != null)
                    minErrorResult = upMinErrorResult;
                else if (downMinErrorResult != null)
                    minErrorResult = downMinErrorResult;
                if (minErrorResult != null)
                {
                    if (minRealErrorResult == null)
                        minRealErrorResult = minErrorResult;
                    else
                    {
                        if (Math.Abs(minErrorResult.RealError) > Math.Abs(minRealErrorResult.RealError))
                            minRealErrorResult = minErrorResult;
                    }
                }
                ErrorResult maxErrorResult = null;
                if (upMaxErrorResult != null && downMaxErrorResult != null)
                {
                    maxErrorResult = Math.Abs(upMaxErrorResult.RealError) > Math.Abs(downMaxErrorResult.RealError) ? upMaxErrorResult : downMaxErrorResult;
                }
                else if (upMaxErrorResult != null)
                    maxErrorResult = upMaxErrorResult;
                else if (downMaxErrorResult != null)
                    maxErrorResult = downMaxErrorResult;
                if (maxErrorResult != null)
                {
                    if (maxRealErrorResult == null)
                        maxRealErrorResult = maxErrorResult;
                    else
                    {
                        if (Math.Abs(maxErrorResult.RealError) > Math.Abs(maxRealErrorResult.RealError))
                            maxRealErrorResult = maxErrorResult;
                    }
                }
                
            }
            // The array holds the zero result at index 0 and the span result at index 1; either
            // may be null.
            return new ErrorResult[] { minRealErrorResult,maxRealErrorResult };
        }

        /// <summary>
        /// 计算设定点偏差误差
        /// </summary>
        /// <param name="device"></param>
        /// <param name="setpoint"></param>
        /// <param name="maxSetPointDiviation"></param>
        /// <returns></returns>
        public static ErrorResult CalculateSetPointDiviationError(Instrument device, TValue setpoint, TValue maxSetPointDiviation)
        {
            ErrorResult result = null;
            TError error = device.TError;
            // The segment is looked up from the set point rather than from a measured reading.
            SegmentError segmentError = error.GetSegmentError(error.DivideType == ErrorDivideType.Percent ? GetInputValuePercent(device.InputRange, setpoint) : setpoint.ToDouble());
            TValue idealValue = setpoint;
            TRange range = device.InputRange;

            // The supplied maximum deviation is used as the absolute error exactly as given, with
            // no subtraction.
            TValue realError = maxSetPointDiviation;
            double errorLower, errorUpper;
            // The bounds are always computed from the input range's span, with the set point as
            // the ideal value.
            segmentError.Tolerace.GetAbsoluteTolerance(range.Span, idealValue, out errorLower, out errorUpper);
            double errorDeviation = GetErrorDeviation(errorLower, errorUpper, realError);
            TValue relError = null;
            switch (segmentError.ErrorType)
            {
                case ErrorType.RELATIVETOSPAN:
                    // Example: a deviation of 0.3 on an input span of 100 gives 0.3, rounded to
                    // the range's decimals.
                    relError = new TValue((double)(maxSetPointDiviation / range.Span * 100), range.Decimals);
                    break;
                case ErrorType.RELATIVETOREADING:
                    relError = new TValue((double)(maxSetPointDiviation / Math.Abs(idealValue) * 100), idealValue.Decimals);
                    break;
                case ErrorType.ABSOLUTE:
                    // For absolute tolerances, the relative error is the same TValue as the
                    // absolute one.
                    relError = maxSetPointDiviation;
                    break;
            }

            // Any error type outside the three cases leaves the relative error null.
            result = new ErrorResult(segmentError, errorLower, errorUpper, idealValue, realError, range.Unit, relError, segmentError.Tolerace.ToleranceUnit, errorDeviation);
            return result;
        }

        /// <summary>
        /// 计算差动间隙时的设定点差
        /// </summary>
        /// <param name="device"></param>
        /// <param name="setpoint"></param>
        /// <param name="maxDifferentialGap"></param>
        /// <returns></returns>
        public static ErrorResult CalculateDifferentialGapError(Instrument device, TValue setpoint, TValue maxDifferentialGap)
        {
            ErrorResult result = null;
            TError error = device.TError;
            // The structure is the same as CalculateSetPointDiviationError, with the maximum
            // differential gap as the absolute error.
            SegmentError segmentError = error.GetSegmentError(error.DivideType == ErrorDivideType.Percent ? GetInputValuePercent(device.InputRange, setpoint) : setpoint.ToDouble());
            TValue idealValue = setpoint;
            TRange range = device.InputRange;

            TValue realError = maxDifferentialGap;
            double errorLower, errorUpper;
            segmentError.Tolerace.GetAbsoluteTolerance(range.Span, idealValue, out errorLower, out errorUpper);
            double errorDeviation = GetErrorDeviation(errorLower, errorUpper, realError);
            TValue relError = null;
            switch (segmentError.ErrorType)
            {
                case ErrorType.RELATIVETOSPAN:
                    // Example: a gap of 1.5 on an input span of 100 gives 1.5, rounded to the
                    // input range's decimals.
                    relError = new TValue((double)(maxDifferentialGap / range.Span * 100), range.Decimals);
                    break;
                case ErrorType.RELATIVETOREADING:
                    relError = new TValue((double)(maxDifferentialGap / Math.Abs(idealValue) * 100), idealValue.Decimals);
                    break;
                case ErrorType.ABSOLUTE:
                    // For absolute tolerances, the same TValue is reported as both the absolute
                    // and the relative error.
                    relError = maxDifferentialGap;
                    break;
            }

            result = new ErrorResult(segmentError, errorLower, errorUpper, idealValue, realError, range.Unit, relError, segmentError.Tolerace.ToleranceUnit, errorDeviation);
            return result;
        }

        /// <summary>
        /// 计算开关设定点偏差误差
        /// </summary>
        /// <param name="device"></param>
        /// <param name="setpoint"></param>
        /// <param name="switchingValueAvg"></param>
        /// <returns></returns>
        public static ErrorResult CalculateSwitchSetPointDiviationError(Instrument device, TValue setpoint, TValue switchingValueAvg)
        {
            ErrorResult result = null;
            TError error = device.TError;
            SegmentError segmentError = error.GetSegmentError(error.DivideType == ErrorDivideType.Percent ? GetInputValuePercent(device.InputRange, setpoint) : setpoint.ToDouble());
            TValue idealValue = setpoint;
            TRange range = device.InputRange;

            // The absolute error is how far the average switching value lies from the set point:
            // an average of 10.2 at a set point of 10 gives 0.2.
            TValue realError = switchingValueAvg - setpoint;
            double errorLower, errorUpper;
            segmentError.Tolerace.GetAbsoluteTolerance(range.Span, idealValue, out errorLower, out errorUpper);
            // The signed error is scored, so switching below the set point is checked against the
            // lower bound.
            double errorDeviation = GetErrorDeviation(errorLower, errorUpper, realError);
            TValue relError = null;
            switch (segmentError.ErrorType)
            {
                case ErrorType.RELATIVETOSPAN:
                    // Example: an error of 0.2 on an input span of 100 gives 0.2 percent.
                    relError = new TValue(realError.Value / range.Span * 100,range.Decimals);
                    break;
                case ErrorType.RELATIVETOREADING:
                    relError = new TValue(realError.Value / Math.Abs(idealValue) * 100, idealValue.Decimals);
                    break;
                case ErrorType.ABSOLUTE:
                    relError = realError;
                    break;
            }

            result = new ErrorResult(segmentError, errorLower, errorUpper, idealValue, realError, range.Unit, relError, segmentError.Tolerace.ToleranceUnit, errorDeviation);
            return result;
        }

        /// <summary>
        /// 计算开关重复性
        /// </summary>
        /// <param name="device"></param>
        /// <param name="setpoint"></param>
        /// <param name="maxDiff"></param>
        /// <returns></returns>
        public static ErrorResult CalculateSwitchRepeatability(Instrument device, TValue setpoint,double maxDiff)
        {
            ErrorResult result = null;
            TError error = device.TError;
            SegmentError segmentError = error.GetSegmentError(error.DivideType == ErrorDivideType.Percent ? GetInputValuePercent(device.InputRange, setpoint) : setpoint.ToDouble());
            TValue idealValue = setpoint;
            TRange range = device.InputRange;

            // The maximum spread is given the set point's decimals.
            TValue realError = new TValue(maxDiff, setpoint.Decimals);
            double errorLower, errorUpper;
            segmentError.Tolerace.GetAbsoluteTolerance(range.Span, idealValue, out errorLower, out errorUpper);
            // Only the upper bound is used; the lower bound is replaced by 0. With an upper bound
            // of 0.5 the reference value becomes -0.5, so a spread of 0.25 scores
            // (0.25+0.5)/(0.5+0.5) = 0.75. An upper bound of 0 scores positive infinity.
            double errorDeviation = GetErrorDeviation(0, errorUpper, realError);
            TValue relError = null;
            switch (segmentError.ErrorType)
            {
                case ErrorType.RELATIVETOSPAN:
                    relError = new TValue(realError.Value / range.Span * 100, range.Decimals);
                    break;
                case ErrorType.RELATIVETOREADING:
                    relError = new TValue(realError.Value / Math.Abs(idealValue) * 100, idealValue.Decimals);
                    break;
                case ErrorType.ABSOLUTE:
                    relError = realError;
                    break;
            }

            // The result still reports the segment's original lower bound, even though the score
            // ignored it.
            result = new ErrorResult(segmentError, errorLower, errorUpper, idealValue, realError, range.Unit, relError, segmentError.Tolerace.ToleranceUnit, errorDeviation);
            return result;
        }
    }
}
