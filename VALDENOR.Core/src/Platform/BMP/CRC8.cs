using SelreFen.CRC;

namespace VALDENOR.Core.Platform.BMP
{
    /// <summary>
    /// 校准数据的 1 字节校验：CRC-8（多项式 0x07，初值 0），即 SelreFen.CRC 的 CRC_III。
    /// </summary>
    static class CRC8
    {
        private static readonly CRCEntity _Entity = new CRCEntity(CRCCoding.CRC_III);

        public static byte Calculate(byte[] data, int length)
        {
            return (byte)_Entity.Sum(data, 0, length);
        }
    }
}
