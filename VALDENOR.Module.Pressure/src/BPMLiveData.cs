using VALDENOR.Core;
using VALDENOR.Module.Base;
using VALDENOR.Module.Channels;
using VALDENOR.Module.Common;
using VALDENOR.Module.Functions;
using SelreFen.Application.Core;

namespace VALDENOR.Module.Pressure
{   
    public class BPMLiveData
    {
        /// <summary>
        /// Bp module raw premssure value.
        /// kPa
        /// </summary>
        public float PressureRaw { get; private set; }


        /// <summary>
        /// Bp module param Kct
        /// </summary>
        public float PressureProduce { get; private set; }


        /// <summary>
        /// Bp module param Kg
        /// </summary>
        public float PressureMulti { get; private set; }


        /// <summary>
        /// Bp module param offset value.
        /// kPa
        /// </summary>
        public float PressureOffset { get; private set; }


        /// <summary>
        /// Bp module  value.
        /// kPa
        /// </summary>
        public float Pressure { get; private set; }


        /// <summary>
        /// Bp Unit
        /// </summary>
        public PressureUnit PressureUnit { get { return PressureUnit.kPa; } }


        /// <summary>
        /// 温度值
        /// </summary>
        public float Temperature { get; private set; }
        public TemperatureUnit TemperatureUnit { get { return TemperatureUnit.C; } }

        /// <summary>
        /// 构造函数
        /// </summary>
        public BPMLiveData()
        {
            // The default instance marks every pressure field as NaN so an unread sample cannot be
            // taken for a real zero reading; Temperature stays at 0.
            PressureRaw = PressureProduce = PressureMulti = PressureOffset = Pressure = float.NaN; ;
        }

        /// <summary>
        /// Values are stored exactly as given, with no conversion; pressures are expected in kPa
        /// and temperature in degrees C, matching the fixed unit properties.
        /// </summary>
        public BPMLiveData(  float rawValue, float produceValue, float multiValue,float offsetValue, float atmValue, float temperature)
        {
            PressureRaw = rawValue;
            PressureProduce = produceValue;
            PressureMulti = multiValue;
            PressureOffset = offsetValue;
            Pressure = atmValue;
            Temperature = temperature;

        }
    }
    
}
