/*
 * Marks a device as local or remote; New and Idle are aliases equal to Local.
 */
namespace VALDENOR.Documenting.Common
{
    public enum CreationFlag
    {
        Local,

        Remote,

        // 快速测试用的名称：本机新建、未保存的设备
        New = Local, Idle = Local
    }
}
