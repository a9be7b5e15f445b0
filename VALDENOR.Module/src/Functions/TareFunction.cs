/*
 * Subtracts a configured tare from a reading, first converting the tare from its configured unit
 * into the reading's unit. The tare counts as running only when the channel supports it and the
 * config enables it.
 */
using System;
using System.Text;

using SelreFen.Application.Core;

namespace VALDENOR.Module.Functions
{
    public class TareFunction
    {
        private Boolean _channelSupport;
        private TareConfig _tareConfig;

        public Boolean ChannelSupport
        {
            get
            {
                return _channelSupport;
            }
            private set
            {
                _channelSupport = value;
            }
        }

        public TareConfig TareConfig
        {
            get
            {
                return _tareConfig;
            }
            set
            {
                // Null and equal values are ignored. A null config passed to the constructor
                // leaves TareConfig null, which makes IsRunning false.
                if (value != null && _tareConfig != value)
                {
                    _tareConfig = value;
                }
            }
        }

        public bool IsRunning
        {
            get
            {
                if (this.TareConfig != null)
                    return this.ChannelSupport && this.TareConfig.Enable;
                else return false;
            }
        }

        public TareFunction(Boolean channelSupport, TareConfig config)
        {
            this.ChannelSupport = channelSupport;
            this.TareConfig = config;
        }

        /// <summary>
        /// Example: with a tare of 2.5 in the reading's unit, 12.5 becomes 10. IsRunning is not
        /// checked here, and a null TareConfig throws.
        /// </summary>
        public double GetTaredValue(double value, Unit unit)
        {
            return value - Unit.Convert(this.TareConfig.TareValue, Units.GetUnitById(this.TareConfig.UnitID), unit);
        }
    }
}
