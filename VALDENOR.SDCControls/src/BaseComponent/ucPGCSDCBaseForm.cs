/*
 * Base screen for the PGC/SDC forms. It is a borderless 800×800 form that paints a shared
 * background image and then asks ArcForm.Entity to draw its bitmaps. Subclasses call its virtual
 * tap handlers to open the status, reference-source and help dialogs, or to commit. A single
 * static OnCopyValueText handler is shared by every instance, so registering from one form
 * replaces the handler that all forms see.
 */
using System.Drawing;
using VALDENOR.Resources;
using VALDENOR.Resources.Strings;
using VALDENOR.UI.Components;
using VALDENOR.Windows;
using VALDENOR.Windows.Forms;
using VALDENOR.Windows.Helper;
using VALDENOR.SDCControls.Forms;
using System.ComponentModel;
using global::System.Windows.Forms;
using System.Runtime.CompilerServices;

namespace VALDENOR.SDCControls.BaseComponent
{
  /// <summary>
  /// PGC项目UI基础界面类
  /// </summary>
  public class ucPGCSDCBaseForm : VALDENOR.Windows.Forms.ucThreadForm
  {
    protected Image _background = ImagesManager.MainScreen.BackGround;
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// 构造函数
    /// </summary>
    public ucPGCSDCBaseForm()
    {
      InitializeComponent();
    }

    /// <summary>
    /// 全局变量,需要COPY值的控件
    /// </summary>
    public static OnCopyValueTextEventHandler OnCopyValueText = null;

    #region 界面事件处理函数集

    /// <summary>
    /// 界面注册获取通道文本事件
    /// </summary>
    /// <param name="copyValueText">GetCopyValueTextEventHandler</param>
    public void RegisterGetChannelTextEventHandler(OnCopyValueTextEventHandler copyValueText)
    {
      // A null argument is ignored and the previous handler stays; to clear the handler, call
      // UnregisterGetChannelTextEventHandler.
      if (copyValueText != null) OnCopyValueText = copyValueText;
    }

    /// <summary>
    /// 界面取消事件响应
    /// </summary>
    public void UnregisterGetChannelTextEventHandler()
    {
      OnCopyValueText = null;
    }

    #endregion

    protected override void OnPaint(PaintEventArgs e)
    {
      // The color-key draw treats black pixels of the background as transparent; the shared
      // bitmaps are drawn after it so they sit on top.
      GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, _background, base.ClientRectangle, base.ClientRectangle, Color.Black);
      ArcForm.Entity.DrawAllBmp();

    }

    protected virtual void TitleBarTapped(Control parent)
    {
      // The title bar's static callback may be unset; then a tap does nothing.
      if (ucTitleBar.OnCallControlCenter != null)
        ucTitleBar.OnCallControlCenter(parent);
    }
    protected virtual void CommStatusTapped()
    {
      // Each dialog here is modal and is disposed by the using block as soon as it closes.
      using (SDCCommStatusForm ufm = new SDCCommStatusForm())
      {
        ufm.ShowDialog();
      }
    }
    protected virtual void DeviceStatusTapped()
    {
      using (SDCDeviceStatusForm ufm = new SDCDeviceStatusForm())
      {
        ufm.ShowDialog();
      }
    }
    protected virtual void StandardSourceTapped()
    {
      using (SDCRefForm ufm = new SDCRefForm())
      {
        ufm.ShowDialog();
      }
    }
    protected virtual void CommitTapped()
    {
      // Setting DialogResult on a form shown with ShowDialog closes it and returns OK to the
      // caller.
      base.DialogResult = DialogResult.OK;
    }
    protected virtual void HelpTapped(string helpStr, string labelStr)
    {
      using (SDCHelpForm ufm = new SDCHelpForm(helpStr, labelStr))
      {
        ufm.ShowDialog();
      }
    }



    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }


    #region 组件设计器生成的代码

    /// <summary>
    /// Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.SuspendLayout();
      this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      this.AutoScaleMode = AutoScaleMode.Dpi;
      this.ClientSize = new System.Drawing.Size(800, 800);
      this.FormBorderStyle = FormBorderStyle.None;
      this.Name = "PGCSDCBaseForm";
      this.Text = "PGCSDCBaseForm";
      this.ResumeLayout(false);

    }

    #endregion
  }
}
