namespace VALDENOR.FieldBus.HART.Common.Unit
{
    /// <summary>
    /// 压力单位编码转换映射类.
    /// </summary>
    public class PressureUnitMap
    {
        /// <summary>
        /// Hart协议压力单位编码.
        /// </summary>
        private byte hartUnitId;
        /// <summary>
        /// 系统内部压力单位编码.
        /// </summary>
        private int systemUnitId;
        /// <summary>
        /// 创建压力单位编码转换映射实例.
        /// </summary>
        public PressureUnitMap(byte hartCode, int systemUnitId)
        {
            this.hartUnitId = hartCode;
            this.systemUnitId = systemUnitId;
        }
        /// <summary>
        /// 获取系统的压力单位对应的Hart压力单位编码.
        /// </summary>
        /// <param name="systemUnitId">系统单位编码.</param>
        /// <param name="hartUnitId">Hart编码.</param>
        /// <returns>是否定义 true:是 false:否</returns>
        public static bool GetHartPressureUnitId(int systemUnitId, out byte hartUnitId)
        {
            // Linear search in table order, where the first match wins. System code 3 is listed
            // for both HART 6 and HART 175, so asking for 3 always yields 6.
            foreach (PressureUnitMap map in PressureUnitMaps)
            {
                if (map.systemUnitId == systemUnitId)
                {
                    hartUnitId = map.hartUnitId;
                    return true;
                }
            }
            // On a miss the out value is 0, which is not a HART code in this table; callers should
            // rely on the return value.
            hartUnitId = 0;
            return false;
        }
        /// <summary>
        /// 根据Hart压力单位编码获取系统的压力单位.
        /// </summary>
        /// <param name="hartUnitId">Hart编码.</param>
        /// <param name="systemUnitId">系统单位编码.</param>
        /// <returns>是否定义 true:是 false:否</returns>
        public static bool GetSystemPressureUnitId(byte hartUnitId, out int systemUnitId)
        {
            // Each HART code appears only once in the table, so this direction has no ambiguity;
            // HART 6 and 175 both give system code 3.
            foreach (PressureUnitMap map in PressureUnitMaps)
            {
                if (map.hartUnitId == hartUnitId)
                {
                    systemUnitId = map.systemUnitId;
                    return true;
                }
            }
            // -1 marks a miss because 0 is a real system code, mapped from HART 11.
            systemUnitId = -1;
            return false;
        }
        /// <summary>
        /// 压力单位编码转换映射表.
        /// </summary>
        private static PressureUnitMap[] PressureUnitMaps = new PressureUnitMap[]
        {  
            new PressureUnitMap(1,201), //in H2O @ 4 Deg C 英寸水柱
            new PressureUnitMap(2,6),   //mmHg
            new PressureUnitMap(3,203), //ft H2O @ 60 Deg F 英尺水柱
            new PressureUnitMap(4,204), //mm H2O @ 4 Deg C 毫米水柱
            new PressureUnitMap(5,7),   //psi
            new PressureUnitMap(6,3),   //Bar
            new PressureUnitMap(7,4),   //mbar
            new PressureUnitMap(8,5),   //g/cm2
            new PressureUnitMap(9,209), //kg/cm2
            new PressureUnitMap(10,10), //atmospheres
            new PressureUnitMap(11,0),  //pa
            new PressureUnitMap(12,1),  //kpa
            new PressureUnitMap(13,110),//torr
            new PressureUnitMap(14,111),//mpa
            new PressureUnitMap(145,345),//in H2O @ 68 Deg F 英寸水柱
            new PressureUnitMap(170,104),//inHg @ 0 Deg C 英寸汞柱
            new PressureUnitMap(171,105),//mmH2O @ 68 Deg F 毫米水柱
            new PressureUnitMap(172,102),//psf 磅/平方英尺
            new PressureUnitMap(173,373),//mbar
            new PressureUnitMap(174,12),
            new PressureUnitMap(175,3),
            new PressureUnitMap(176,101),
            new PressureUnitMap(177,377),
            new PressureUnitMap(178,378),
            new PressureUnitMap(179,103),
            new PressureUnitMap(237,2),  //MPa
            new PressureUnitMap(238,438),//micro INH2O @ 20Deg C 英寸水柱
            new PressureUnitMap(239,9),
        };
    }
}
