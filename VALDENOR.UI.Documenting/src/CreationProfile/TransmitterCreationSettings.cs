/*
 * Holds the creation settings for a pressure transmitter instrument. The base CreationSettings
 * gets the input and output ranges, digits, unit ids and transfer function, while this class adds
 * the accuracy, the transmitter, process and pressure types, and a current and a voltage output
 * range. Each added value is a private field behind a plain get/set property marked
 * iProfileBinding. The one constructor passes the shared values to the base with a fixed
 * PressureTransmitter category, then sets every added property. A public static default instance
 * reads the pressure module entity's URV, unit id and pressure type only once, when the static
 * field is initialized, so later changes to that entity don't reach it; all callers share that one
 * mutable object.
 */
using System;
using SelreFen.Application.Core;
using SelreFen.IO.Profile;
using VALDENOR.Module.Common;
using VALDENOR.Module.Channels;
using VALDENOR.Documenting.Common;

namespace VALDENOR.UI.Documenting.CreationProfile
{
    // 传送器创建设置类
    internal class TransmitterCreationSettings : CreationSettings
    {

        // 精度
        private Double accuracy = 0.01;

        /// <summary>
        /// A plain pass-through with no range check, so zero or negative values are stored as
        /// given. The field starts at 0.01, but the constructor always replaces it, so the default
        /// profile ends up with 0.1.
        /// </summary>
        [iProfileBinding]
        public double Accuracy
        {
            get { return accuracy; }
            set { accuracy = value; }
        }

        // 传送器类型
        private TransmitterType tmType = TransmitterType.Analog;

        /// <summary>
        /// Starts as Analog, but the constructor body overwrites it from its tmType argument.
        /// </summary>
        [iProfileBinding]
        public TransmitterType TmType
        {
            get { return tmType; }
            set { tmType = value; }
        }

        // 量程类型
        private HARTProcessType hType = HARTProcessType.kPressure;

        /// <summary>
        /// Its kPressure initializer is likewise replaced by the constructor's hType argument.
        /// </summary>
        [iProfileBinding]
        public HARTProcessType HType
        {
            get { return hType; }
            set { hType = value; }
        }

        // 压力类型
        private PressureType pType;

        /// <summary>
        /// pType has no initializer, so it holds the enum's default value only until the
        /// constructor assigns it.
        /// </summary>
        [iProfileBinding]
        public PressureType PType
        {
            get { return pType; }
            set { pType = value; }
        }

        // 输出1输入量程(4-20mA)下限
        private double outputRangeMALrv;
        /// <summary>
        /// Lower end of the first output's current range; the default profile sets 4 here and 20 in
        /// OutputRangeMAUrv. Nothing checks that the lower end stays below the upper, so a swapped
        /// pair is stored as given.
        /// </summary>
        [iProfileBinding]
        public double OutputRangeMALrv
        {
            get { return outputRangeMALrv; }
            set { outputRangeMALrv = value; }
        }
        // 输出1输入量程(4-20mA)上限
        private double outputRangeMAUrv;
        /// <summary>
        /// Stored apart from the base class's OutputURV, though the default profile gives both the
        /// value 20.
        /// </summary>
        [iProfileBinding]
        public double OutputRangeMAUrv
        {
            get { return outputRangeMAUrv; }
            set { outputRangeMAUrv = value; }
        }
        // 输出2输入量程(0-12V)
        private double outputRangeVLrv;
        /// <summary>
        /// Lower end of the second output's voltage range; the default profile sets 0 here and 12
        /// in OutputRangeVUrv.
        /// </summary>
        [iProfileBinding]
        public double OutputRangeVLrv
        {
            get { return outputRangeVLrv; }
            set { outputRangeVLrv = value; }
        }
        // 输出2输入量程(0-12V)
        private double outputRangeVUrv;
        /// <summary>
        /// Kept apart from the base OutputLRV/OutputURV pair, which the default profile sets to 4
        /// and 20 in mA, so the voltage range is held only in this class.
        /// </summary>
        [iProfileBinding]
        public double OutputRangeVUrv
        {
            get { return outputRangeVUrv; }
            set { outputRangeVUrv = value; }
        }


        //initialize
        public TransmitterCreationSettings(string name,
                                           double inputLRV,
                                           double inputURV,
                                           int inputDigits,
                                           int inputUnitId,
                                           double outputLRV,
                                           double outputURV,
                                           int outputDiaits,
                                           int outputUnitId,
                                           double outputMALrv,
                                           double outputMAUrv,
                                           double outputVLrv,
                                           double outputVUrv,
                                           double accuracy,
                                           PressureType pType,
                                           XferFunType xferType,
                                           TransmitterType tmType,
                                           HARTProcessType hType
                                           )
            : base(InstrumentCategory.PressureTransmitter, name, inputLRV, inputURV, inputDigits, inputUnitId, outputLRV, outputURV, outputDiaits, outputUnitId, (int)xferType)
        {
            // Runs after the field initializers and the base constructor, so these assignments
            // replace the initial 0.01, Analog and kPressure. xferType isn't stored here and
            // reaches the base only as an int cast.
            this.Accuracy = accuracy;
            this.PType = pType;
            this.HType = hType;
            this.TmType = tmType;

            // Both output ranges are copied as given. For the default profile this gives a current
            // range of 4 to 20 and a voltage range of 0 to 12.
            this.OutputRangeMALrv = outputMALrv;
            this.OutputRangeMAUrv = outputMAUrv;
            this.OutputRangeVLrv = outputVLrv;
            this.OutputRangeVUrv = outputVUrv;
        }

        /// <summary>
        /// Default pressure transmitter profile. Input runs from 0 to the module's URV in its
        /// pressure unit and pressure type, with a linear 4 to 20 mA output. Example: a module URV
        /// of 700 maps 0 to 4 mA and 700 to 20 mA.
        /// </summary>
        public static TransmitterCreationSettings PressureTransmitterSettings = 
                                         new TransmitterCreationSettings("PT-000",                                                                           //DataRow["Name"]
                                                                         0,                                                                                  //DataRow["InputLRV"] 
                                                                         Module.Pressure.IPM.Entity.URV,                                                  //DataRow["InputURV"]
                                                                         6,                                                                                  //DataRow["InputDigits"] 
                                                                         Module.Pressure.IPM.Entity.PUnit.Id,                                             //DataRow["InputUnitID"]
                                                                         4,                                                                                  //DataRow["OutputLRV"]
                                                                         20,                                                                                 //DataRow["OutputURV"]
                                                                         6,                                                                                  //DataRow["OutputDiaits"]
                                                                         ElectricUnit.mA.Id,                                                                 //DataRow["OutputUnitID"]
                                                                         4,                                                                                  //OutputRangeMaLrv
                                                                         20,                                                                                 //OutputRangeMaUrv
                                                                         0,                                                                                  //OutputRangeVLrv
                                                                         12,                                                                                 //OutputRangeVUrv
                                                                         0.1,                                                                                //Accuracy
                                                                         Module.Pressure.IPM.Entity.PType,                                                //PressureType
                                                                         XferFunType.Linear,                                                                 //XferFunType
                                                                         TransmitterType.Analog,                                                          //TransmitterType
                                                                         HARTProcessType.kPressure                                                           //HARTProcessType
                                                                         );
    }
}
