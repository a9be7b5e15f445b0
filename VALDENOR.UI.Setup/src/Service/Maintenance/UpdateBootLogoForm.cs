/*
 * Lists the boot-screen image files in a BootLogo folder under the startup path as a paged list,
 * and installs the tapped one as the boot logo through the platform helper. The constructor scans
 * the folder once and keeps the names of files whose extension contains "tss". The page list then
 * pulls slices of those names through pnlList_GetListPageData and draws each one as text. A tapped
 * name is joined back onto the folder path, and the result is reported in a popup. A successful
 * install sets DialogResult to OK, and the menu button sets it to Cancel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using SelreFen.OS;
using VALDENOR.Core.Platform;
using VALDENOR.Resources;
using VALDENOR.UI.Components;
using VALDENOR.UI.Components.PopupForms;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Forms;
using VALDENOR.Windows.Helper;

namespace VALDENOR.UI.Setup.Service.Maintenance
{
	/// <summary>
	/// 开机画面设置窗体
	/// </summary>
	public class UpdateBootLogoForm : ucForm
	{
		/// <summary>
		/// 开机画面文件夹
		/// </summary>
		private static string _bootLogoDic = string.Format(@"{0}\BootLogo\", Utility.StartupPath);
		/// <summary>
		/// 支持的图像类型
		/// </summary>
		private static List<string> _imageTypes = new List<string>()
																													{
																														"tss",
																													};

		/// <summary>
		/// 标题栏
		/// </summary>
		private ucTitleBar titleBar;
		/// <summary>
		/// 上一页按钮
		/// </summary>
		private ucIconButton btnPagePrev;
		/// <summary>
		/// 下一页按钮
		/// </summary>
		private ucIconButton btnPageNext;

		/// <summary>
		/// 容器
		/// </summary>
		private IContainer components = null;
		/// <summary>
		/// 返回主菜单按钮
		/// </summary>
		private ucMainMenuBar _menuBar;
		/// <summary>
		/// 背景图片
		/// </summary>
		private Image _background = ImagesManager.MainScreen.BackGround;
		/// <summary>
		/// 开机画面清单显示控件
		/// </summary>
		private ucPageList<string> _pageList = null;
		/// <summary>
		/// 开机画面对象集合
		/// </summary>
		private List<object> _imageObj = new List<object>();
		/// <summary>
		/// 开机画面名称
		/// </summary>
		private List<string> _imageNames = new List<string>();

		/// <summary>
		/// 释放资源
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// 初始化控件
		/// </summary>
		private void InitializeComponent()
		{
			this.titleBar = new ucTitleBar();
			this.btnPagePrev = new ucIconButton();
			this.btnPageNext = new ucIconButton();
			this.SuspendLayout();
			//
			// titleBar
			//
			this.titleBar.Location = new Point(0, 0);
			this.titleBar.Name = "titleBar";
			this.titleBar.TabIndex = 0;
			this.titleBar.Title = "";
			//
			// btnPagePrev
			//
			this.btnPagePrev.Location = new Point(0, 150);
			this.btnPagePrev.Name = "btnPagePrev";
			this.btnPagePrev.Size = new Size(120, 500);
			this.btnPagePrev.TabIndex = 20;
			this.btnPagePrev.TransParent = false;
			this.btnPagePrev.Tapped += new EventHandler(this.btnPagePrev_Tapped);
			//
			// btnPageNext
			//
			this.btnPageNext.Location = new Point(680, 150);
			this.btnPageNext.Name = "btnPageNext";
			this.btnPageNext.Size = new Size(120, 500);
			this.btnPageNext.TabIndex = 21;
			this.btnPageNext.TransParent = false;
			this.btnPageNext.Tapped += new EventHandler(this.btnPageNext_Tapped);
			//
			// UpdateBootLogoForm
			//
			this.AutoScaleDimensions = new SizeF(96F, 96F);
			this.AutoScaleMode = AutoScaleMode.Dpi;
			this.ClientSize = new Size(800, 800);
			this.Controls.Add(this.btnPageNext);
			this.Controls.Add(this.btnPagePrev);
			this.Controls.Add(this.titleBar);
			this.FormBorderStyle = FormBorderStyle.None;
			this.Name = "UpdateBootLogoForm";
			this.Text = "UpdateBootLogoForm";
			this.ResumeLayout(false);
		}

		/// <summary>
		/// 构造函数
		/// </summary>
		public UpdateBootLogoForm()
		{
			this.InitializeComponent();
			// Layout is suspended again after InitializeComponent has resumed it, so that adding
			// the menu bar and page list is batched until the ResumeLayout at the end.
			this.SuspendLayout();

			//
			// titleBar
			//
			this.titleBar.Title = StringsManager.GetString("Maintenance_UpdateBootLogo");
			this.titleBar.Style = TitleBarStyle.WithMenu;

			this.titleBar.Tapped += this.titleBar_Tapped;

			this._menuBar =
				new ucMainMenuBar(
					ImagesManager.General.Back);
			this._menuBar.OnbtnMenuTapped = btnMenu;
			this._menuBar.Parent = this;

			//如果开机画面文件路径存在，
			if (Directory.Exists(_bootLogoDic))
			{
				//查找所有图片，添加到图片集合中
				List<FileInfo> fileInfos = new List<FileInfo>();
				DirectoryInfo dirInfo = new DirectoryInfo(_bootLogoDic);
				var files = dirInfo.GetFiles();
				foreach (var fileInfo in files)
				{
					// Extension includes the leading dot, so ".tss" matches the "tss" entry;
					// because Contains tests for a substring, any extension holding "tss" also
					// matches.
					if (_imageTypes.FindIndex(x => fileInfo.Extension.Contains(x)) >= 0)
					{
						fileInfos.Add(fileInfo);
					}
				}
				// Both lists are built from the same fileInfos in the same order, so index i
				// refers to the same file in each.
				this._imageObj = fileInfos.ConvertAll(x => (object) x);
				this._imageNames = fileInfos.ConvertAll(x => x.Name);
			}
			// This must run after the scan because it reads _imageNames.Count. If the folder is
			// missing, both lists stay empty and the count is zero.
			this.InitialPageList();
			// The paging buttons are shown only when the list reports more than one page.
			this.btnPageNext.Visible = this.btnPagePrev.Visible = this._pageList.TotalPageCount > 1;

			this.ResumeLayout(false);
		}

		/// <summary>
		/// 初始化清单
		/// </summary>
		private void InitialPageList()
		{
			// An existing list is reused, so calling this again only re-applies its settings.
			if (this._pageList == null) this._pageList = new ucPageList<string>();
			this._pageList.BackColor = ThemesManager.Theme.MainScreenBackColor;
			this._pageList.FirstBorder = true;
			this._pageList.RowHeight = 80;
			this._pageList.RowsPerPage = 6;
			this._pageList.ItemStyle = ListItemStyle.WithIcon35;
			this._pageList.Location = new Point(150, 160);
			this._pageList.Size = new Size(500, 480);
			this._pageList.OnItemClicked = this.pnlList_OnItemClicked;
			this._pageList.GetPageData = this.pnlList_GetListPageData;
			this._pageList.OnDrawItem = this.pnlList_DrawItem;
			this._pageList.TotalItemCount = _imageNames.Count;
			this._pageList.Parent = this;
		}

		/// <summary>
		/// 选中列表项
		/// </summary>
		/// <param name="fileName"></param>
		private void pnlList_OnItemClicked(string fileName)
		{
			// This rebuilds the same folder path as _bootLogoDic; fileName is the displayed name,
			// so appending it gives the full file path.
			string bootLogoDic = string.Format(@"{0}\BootLogo\", Utility.StartupPath);
			//如果开机画面文件路径存在，
			if (Directory.Exists(bootLogoDic))
			{
				string bootLogoPath = bootLogoDic + fileName;
				// File.Exists is checked first, so SetBootLogo runs only for a file that exists,
				// and a false result from it falls through to the failure popup. When the folder
				// itself is missing, no popup is shown.
				if (File.Exists(bootLogoPath) && PlatformHelper.SetBootLogo(bootLogoPath))
				{
					GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Maintenance_UpdateBootLogo_Success"), StringsManager.GetString("Maintenance_UpdateBootLogo"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
					// Only success sets OK; after a failure DialogResult is left unchanged.
					this.DialogResult = DialogResult.OK;
				}
				else
					GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Maintenance_UpdateBootLogo_Failed"), StringsManager.GetString("Maintenance_UpdateBootLogo"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}

		/// <summary>
		/// 绑定数据源
		/// </summary>
		/// <param name="pageIndex">页面编号</param>
		/// <returns></returns>
		private List<string> pnlList_GetListPageData(int pageIndex)
		{
			int totalCount = _imageNames.Count;
			// The page holds whatever remains after the earlier pages, capped at RowsPerPage. For
			// example, with 14 names and 6 rows per page, page 2 leaves 14-12=2, so GetRange(12,2)
			// is taken, while page 0 gets 6 items.
			int pageItems = (totalCount - pageIndex * this._pageList.RowsPerPage) < this._pageList.RowsPerPage ? (totalCount - pageIndex * this._pageList.RowsPerPage) : this._pageList.RowsPerPage;
			return _imageNames.GetRange(pageIndex * this._pageList.RowsPerPage, pageItems);
		}

		/// <summary>
		/// 列表项绘图事件
		/// </summary>
		/// <param name="g"></param>
		/// <param name="obj"></param>
		/// <param name="itemRect"></param>
		/// <param name="textFont"></param>
		/// <param name="secondtextFont"></param>
		/// <param name="textBrush"></param>
		private void pnlList_DrawItem(Graphics g, string obj, Rectangle itemRect, Font textFont, Font secondtextFont, Brush textBrush)
		{
			// The brush passed in is replaced by one in the theme's info text colour, and the text
			// is drawn 4 pixels in from the item's left edge.
			textBrush = new SolidBrush(ThemesManager.Theme.InfoTextClr);
			g.DrawString(
				obj,
				textFont,
				textBrush,
				new RectangleF(itemRect.Left + 4, itemRect.Top, itemRect.Width, itemRect.Height),
				ucGenericPageList<ucListItem, ucListItem>.MiddleLeftFormat);
		}
		private void btnPagePrev_Tapped(object sender, EventArgs e)
		{
			// Moves one page back from the current index.
			this._pageList.SetCurrentPage(this._pageList.CurrentPageIndex - 1);
		}
		private void btnPageNext_Tapped(object sender, EventArgs e)
		{
			// Moves one page forward from the current index.
			this._pageList.SetCurrentPage(this._pageList.CurrentPageIndex + 1);
		}

		private void btnMenu()
		{
			// The menu bar's back button closes the dialog with Cancel.
			this.DialogResult = DialogResult.Cancel;
		}

		/// <summary>
		/// 响应标题栏tap事件
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void titleBar_Tapped(object sender, EventArgs e)
		{
			// The static control-centre hook is invoked only when it has been assigned, and this
			// form is passed to it.
			if (ucTitleBar.OnCallControlCenter != null)
				ucTitleBar.OnCallControlCenter(this);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			// The background image is drawn over the whole client area, with black as the colour
			// key.
			GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, this._background, this.ClientRectangle,
											this.ClientRectangle, Color.Black);
			ArcForm.Entity.DrawAllBmp();
		}
	}
}
