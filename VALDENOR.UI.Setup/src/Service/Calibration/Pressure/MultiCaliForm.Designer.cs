using System.Drawing;

using VALDENOR.Communication;
using VALDENOR.Core;
using VALDENOR.Module.Base;
using VALDENOR.Module.Channels;
using VALDENOR.Module.Common;
using VALDENOR.Module.Pressure;
using VALDENOR.Resources;
using VALDENOR.UI.Components;
using VALDENOR.UI.Components.PopupForms;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Forms;
using VALDENOR.Windows.Helper;
using SelreFen.Application.Core;
using SelreFen.Conversion;
using SelreFen.OS;

namespace VALDENOR.UI.Setup.Service.Calibration.Pressure
{
    partial class MultiCaliForm
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Windows 窗体设计器生成的代码
        /// </summary>
        private void InitializeComponent()
        {
            this.titleBar = new ucTitleBar();
            this.SuspendLayout();
            // 
            // titleBar
            // 
            this.titleBar.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.titleBar.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(150)))), ((int)(((byte)(150)))), ((int)(((byte)(150)))));
            this.titleBar.Location = new System.Drawing.Point(0, 0);
            this.titleBar.Name = "titleBar";
            this.titleBar.Size = new System.Drawing.Size(800, 136);
            this.titleBar.TabIndex = 0;
            this.titleBar.Title = "";
            // 
            // MultiCaliForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(800, 800);
            this.Controls.Add(this.titleBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "MultiCaliForm";
            this.Text = "MultiCaliForm";
            this.ResumeLayout(false);

        }
        
        private Image _background = ImagesManager.MainScreen.BackGround;

        private bool _isTwoPoints = false;		// 2点校准还是3点校准
        private int _rowHight = 80;
        private float _maxError = 5.0f;
        private float _measureError = 5.0f;
        private Font _activedFont = new Font("Arial", 20, FontStyle.Bold);

        private float[] _setpoints = null;			// 校准点(选择的单位)
        private float[] _stands = null;				// 测量时的单精度浮点数
        private float[] _measure = null;			// 测量结果
        private object _locker = new object();

        private int _runningIndex = -1;
        /// <summary>
        /// 设置校准进度
        /// </summary>
        private int RunningIndex
        {
            get { return _runningIndex; }
            set
            {
                if (value >= 0 && value <= _setpoints.Length)
                {
                    _caliRunningTable.SuspendLayout();
                    TableRow row = null;
                    if (_runningIndex >= 0)
                    {
                        row = _caliRunningTable[_runningIndex];
                        if (row != null)
                        {
                            _caliRunningTable.SetCellText(row[0], null, _activedFont, TableCell.DefaultForeColor, TableCell.DefaultBackColor);
                            _caliRunningTable.SetCellText(row[1], null, _activedFont, TableCell.DefaultForeColor, TableCell.DefaultBackColor);
                            _caliRunningTable.SetCellText(row[2], null, _activedFont, TableCell.DefaultForeColor, TableCell.DefaultBackColor);
                        }
                    }

                    _runningIndex = value;
                    row = _caliRunningTable[_runningIndex];
                    if (row != null)
                    {
                        _caliRunningTable.SetCellText(row[0], null, _activedFont, TableCell.ActiveForeColor, TableCell.ActiveBackColor);
                        _caliRunningTable.SetCellText(row[1], null, _activedFont, TableCell.ActiveForeColor, TableCell.ActiveBackColor);
                        _caliRunningTable.SetCellText(row[2], null, _activedFont, TableCell.ActiveForeColor, TableCell.ActiveBackColor);
                    }
                    _caliRunningTable.Invalidate();

                    _caliRunningTable.EnableRowVisible(row);
                    _caliRunningTable.ResumeLayout();
                }
            }
        }
    }
}
