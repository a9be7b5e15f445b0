using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Helper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace VALDENOR.Windows.Forms {
	public class ucModalessForm : ucForm {
		public ModalessFormResultDelegate ModalessFormResult = null;

		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// config ucModalessForm's properties in InitializeComponent()
		/// </summary>
		public ucModalessForm() {
			this.InitializeComponent();
		}

		/// <summary>
		/// return as modaless form and append the current form to ucModalessFormManager
		/// </summary>
		public virtual void Show() {
			// 避免子界面再次创建时querylist被清除导致子界面消失
			ucModalessFormManager.IsClearList = false;
			// The form is registered before it is shown, so OnActivated can find its index.
			ucModalessFormManager.Add(this);
			base.Show();
		}
		public virtual void Close() {
			// Clearing the flag keeps the deactivation caused by this close from clearing the
			// whole list.
			ucModalessFormManager.IsClearList = false;
			//关闭时先向管理类注销
			ucModalessFormManager.Remove(this);

			//注销之后重新设定顶层form
			GraphicsHelper.Activate(ucModalessFormManager.ForegroundForm);

			base.Close();
		}

		protected override void OnActivated(EventArgs e) {
			/* TIP:
			 * get the form's order number by call ucModalessFormManager.FindFormIndex(IntPtr ptr)
			 */
			int existedFormIndex = ucModalessFormManager.FindFormIndex(this.Handle);
			int formCouts = ucModalessFormManager.GetFormCount();
			//激活时遍历排序列表，把本窗体序号对应的列表之后的全部移除
			if(existedFormIndex >= 0 && existedFormIndex < formCouts - 1) {
				for(int i = formCouts - 1; i > existedFormIndex; i--) {
					ucModalessFormManager.RemoveAt(i);
				}
			}

			/*WHEN LANGUAGE SETTING OPTIONS CHANGED
			 * (设置中改变系统语言时，
			 * 如果不关闭之前的子界面)
			 * 
			 * in some child UI, when language has changed
			 * list ucModalessFormManager.ucModalessFormList will be clear
			 * so if you want to open an new child UI, cause sth like,
			 * GetFormCount = 0 turn to GetFormCount = 1.
			 */
			ucModalessFormManager.IsClearList = true;

			base.OnActivated(e);
		}
		protected override void OnDeactivate(EventArgs e) {
			/* TIP:
			 * tell modaless form should be destroyed
			 * when the form is a chart form that must be destroyed
			 * or it's form count > 1
			 */
			int formCount = ucModalessFormManager.GetFormCount();
			// form.width == 800 && form.height == 800 means modalless is the last form to show
			if(formCount > 1 && ucModalessFormManager.ucModalessFormList[formCount - 2].Width == 800 && ucModalessFormManager.ucModalessFormList[formCount - 2].Height == 800) ucModalessFormManager.IsClearList = false;
			if(ucModalessFormManager.IsClearList) {
				ucModalessFormManager.Clear();

				// After the list is cleared, touch input is also switched off.
				Utils.TouchEnabled = false;
			}

			/*WHEN LANGUAGE SETTING OPTIONS CHANGED
			 * (设置中改变系统语言时，
			 * 如果不关闭之前的子界面)
			 * 
			 * reset the garbage disposing trap
			 */
			ucModalessFormManager.IsClearList = true;

			base.OnDeactivate(e);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing) {
			if(disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// config ucModalessForm's base properties.
		/// </summary>
		private void InitializeComponent() {
			this.SuspendLayout();
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(800, 800);
			this.ControlBox = false;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "ucModalessForm";
			this.Text = "ucModalessForm";
			this.ResumeLayout(false);

		}
	}
}
