/*
 * Settings for stability detection: an enable flag, a unit id, an optional target deviation, the
 * required stable duration in seconds and a tolerance. Every non-copy constructor funnels into the
 * six-argument constructor. The shorthand forms differ only in which flags they fix. The == and !=
 * operators compare all six values field by field, so two separately built configs with equal
 * fields count as equal.
 */
using System;

using SelreFen.Application.Core;

namespace VALDENOR.Module.Functions
{
    public class StableConfig
    {
        private bool _enable;
        private int _unitID;
        private bool _targetDeviationEnable;
        private Double _targetDeviation;
        private int _stableTimeSeconds;
        private Double _stableTolerance;

        public bool Enable
        {
            get { return _enable; }
            set { _enable = value; }
        }

        public int UnitID
        {
            get { return _unitID; }
            set { _unitID = value; }
        }

        public bool TargetDeviationEnable
        {
            get { return _targetDeviationEnable; }
            set { _targetDeviationEnable = value; }
        }

        public Double TargetDeviation
        {
            get { return _targetDeviation; }
            set { _targetDeviation = value; }
        }


        public int StableTimeSeconds
        {
            get { return _stableTimeSeconds; }
            set { _stableTimeSeconds = value; }
        }

        public Double StableTolerance
        {
            get { return _stableTolerance; }
            set { _stableTolerance = value; }
        }

        public StableConfig() { }
        /// <summary>
        /// Copies all six fields. A null argument throws NullReferenceException on the first read.
        /// </summary>
        public StableConfig(StableConfig config){
            this.Enable = config.Enable;
            this.UnitID = config.UnitID;
            this.TargetDeviationEnable = config.TargetDeviationEnable;
            this.TargetDeviation = config.TargetDeviation;
            this.StableTimeSeconds = config.StableTimeSeconds;
            this.StableTolerance = config.StableTolerance;
        }

        /// <summary>
        /// Enable is chosen by the caller; the target deviation is disabled and set to 0.
        /// </summary>
        public StableConfig(bool enable, int unitID, int stableTimeSeconds, double tolerance)
            : this(enable, unitID, false, 0, stableTimeSeconds, tolerance)
        {

        }

        /// <summary>
        /// Always enabled, with no target deviation.
        /// </summary>
        public StableConfig(int unitID, int stableTimeSeconds, double tolerance)
            : this(true, unitID, false, 0, stableTimeSeconds, tolerance)
        {

        }

        /// <summary>
        /// Always enabled, with the target deviation turned on and set to deviation.
        /// </summary>
        public StableConfig(int unitID, double deviation, int stableTimeSeconds, double tolerance)
            : this(true, unitID, true, deviation, stableTimeSeconds, tolerance)
        {

        }

        /// <summary>
        /// Stores each value as given, with no range checks. Zero or negative durations and
        /// tolerances are accepted.
        /// </summary>
        public StableConfig(bool enable, int unitID, bool targetDeviationEnable, double deviation, int stableTimeSeconds, double tolerance)
        {
            this.Enable = enable;
            this.UnitID = unitID;
            this.TargetDeviationEnable = targetDeviationEnable;
            this.TargetDeviation = deviation;
            this.StableTimeSeconds = stableTimeSeconds;
            this.StableTolerance = tolerance;
        }

        public static bool operator ==(StableConfig config1, StableConfig config2) {
            // Object.Equals avoids calling this operator recursively. Two nulls are equal, and
            // exactly one null is unequal.
            if (Object.Equals(config1, null) || Object.Equals(config2, null)) return Object.Equals(config1, config2);
            // Doubles are compared with exact ==, so values that differ only by rounding, or two
            // NaN deviations, make the configs unequal.
            if (config1.Enable == config2.Enable
                && config1.TargetDeviationEnable == config2.TargetDeviationEnable
                && config1.TargetDeviation == config2.TargetDeviation
                && config1.StableTimeSeconds == config2.StableTimeSeconds
                && config1.StableTolerance == config2.StableTolerance
                && config1.UnitID == config2.UnitID)
                return true;
            return false;
        }

        /// <summary>
        /// Mirrors == field by field, so for any pair it returns the opposite result.
        /// </summary>
        public static bool operator !=(StableConfig config1, StableConfig config2)
        {
            if (Object.Equals(config1, null) || Object.Equals(config2, null)) return !Object.Equals(config1, config2);
            if (config1.Enable != config2.Enable
                || config1.TargetDeviationEnable != config2.TargetDeviationEnable
                || config1.TargetDeviation != config2.TargetDeviation
                || config1.StableTimeSeconds != config2.StableTimeSeconds
                || config1.StableTolerance != config2.StableTolerance
                || config1.UnitID != config2.UnitID)
                return true;
            return false;
        }
    }
}
