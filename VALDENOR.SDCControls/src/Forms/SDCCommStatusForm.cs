using SDCModule;

namespace VALDENOR.SDCControls.Forms
{
    /// <summary>
    /// Shows the standard communication status byte the device sent with its last reply.
    /// </summary>
    public class SDCCommStatusForm : SDCMessageForm
    {
        public SDCCommStatusForm()
            : base()
        {
            this.DisableStatusButton = true;
            this.Title = SDCControlResourceManager.GetString("SDC_CommStatus");
            SDCModule.SDCModule currentModule = SDCModule.SDCModule.SDCInstance;
            this.Message = (currentModule != null) ? string.Format("0x{0:X2}", currentModule.StandardCommStatus) : string.Empty;
        }
    }
}
