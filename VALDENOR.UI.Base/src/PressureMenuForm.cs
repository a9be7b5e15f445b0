/*
 * Shows a borderless 800x264 strip of six image buttons for pressure functions, placed below the
 * top of the screen at y=146. Each tap handler first checks that the pressure entity reports
 * online and does nothing otherwise. Zero acts at once on the entity, while the other five buttons
 * open a modeless sub-form. The Unit and Settings handlers attach result callbacks that write the
 * chosen unit back or re-check the pressure type. The Zero button is kept disabled while the
 * pressure type is Vacuum, both at construction and after a positive Settings result.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using VALDENOR.Windows.Forms;
using VALDENOR.Windows.Controls;
using VALDENOR.UI.Components;
using VALDENOR.Module.Pressure;
using VALDENOR.Resources;
using SelreFen.Application.Core;
using VALDENOR.Core;

namespace VALDENOR.UI.Base
{
	public class PressureMenuForm : ucModalessForm
	{
		private ucButton btnZero;
		private ucButton btnResolution;
		private ucButton btnSettings;
		private ucButton btnUnit;
		private ucButton btnFilter;
		private ucButton btnPeak;		
        private static ModalessFormResultDelegate de;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.btnSettings = new VALDENOR.Windows.Controls.ucButton();
			this.btnUnit = new VALDENOR.Windows.Controls.ucButton();
			this.btnFilter = new VALDENOR.Windows.Controls.ucButton();
			this.btnPeak = new VALDENOR.Windows.Controls.ucButton();
			this.btnZero = new VALDENOR.Windows.Controls.ucButton();
			this.btnResolution = new VALDENOR.Windows.Controls.ucButton();
			this.SuspendLayout();
			// 
			// btnSettings
			// 
			this.btnSettings.Location = new System.Drawing.Point(405, 122);
			this.btnSettings.Name = "btnSettings";
			this.btnSettings.Size = new System.Drawing.Size(180, 112);
			this.btnSettings.TabIndex = 15;
			this.btnSettings.Text = "Settings";
			this.btnSettings.TransParent = false;
			this.btnSettings.Tapped += new System.EventHandler(this.btnSettings_Tapped);
			// 
			// btnUnit
			// 
			this.btnUnit.Location = new System.Drawing.Point(215, 122);
			this.btnUnit.Name = "btnUnit";
			this.btnUnit.Size = new System.Drawing.Size(180, 112);
			this.btnUnit.TabIndex = 14;
			this.btnUnit.Text = "Unit";
			this.btnUnit.TransParent = false;
			this.btnUnit.Tapped += new System.EventHandler(this.btnUnit_Tapped);
			// 
			// btnFilter
			// 
			this.btnFilter.Location = new System.Drawing.Point(405, 0);
			this.btnFilter.Name = "btnFilter";
			this.btnFilter.Size = new System.Drawing.Size(180, 112);
			this.btnFilter.TabIndex = 13;
			this.btnFilter.Text = "Filter";
			this.btnFilter.TransParent = false;
			this.btnFilter.Tapped += new System.EventHandler(this.btnFilter_Tapped);
			// 
			// btnPeak
			// 
			this.btnPeak.Location = new System.Drawing.Point(215, 0);
			this.btnPeak.Name = "btnPeak";
			this.btnPeak.Size = new System.Drawing.Size(180, 112);
			this.btnPeak.TabIndex = 12;
			this.btnPeak.Text = "Peak";
            this.btnPeak.TransParent = false;
			this.btnPeak.Tapped += new System.EventHandler(this.btnPeak_Tapped);
			// 
			// btnZero
			// 
			this.btnZero.Location = new System.Drawing.Point(595, 0);
			this.btnZero.Name = "btnZero";
			this.btnZero.Size = new System.Drawing.Size(205, 234);
			this.btnZero.TabIndex = 11;
			this.btnZero.Text = "Zero";
            this.btnZero.TransParent = false;
			this.btnZero.Tapped += new System.EventHandler(this.btnZero_Tapped);
			// 
			// btnResolution
			// 
			this.btnResolution.Location = new System.Drawing.Point(0, 0);
			this.btnResolution.Name = "btnResolution";
			this.btnResolution.Size = new System.Drawing.Size(205, 234);
			this.btnResolution.TabIndex = 10;
            this.btnResolution.TransParent = false;
			this.btnResolution.Tapped += new System.EventHandler(this.btnResolution_Tapped);
            
			// 
			// PressureMenuForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(800, 264);
			this.Controls.Add(this.btnSettings);
			this.Controls.Add(this.btnUnit);
			this.Controls.Add(this.btnFilter);
			this.Controls.Add(this.btnPeak);
			this.Controls.Add(this.btnZero);
			this.Controls.Add(this.btnResolution);
			this.FormBorderStyle = FormBorderStyle.None;
			this.Location = new System.Drawing.Point(0, 146);
			this.Name = "PressureMenuForm";
			this.Text = "PressureMenuForm";
			this.ResumeLayout(false);

		}

        /// <summary>
        /// InitializeComponent must run first because it creates the buttons that InitialForm
        /// configures. The Resolution button gets its only text from InitialForm, since the
        /// designer code sets none.
        /// </summary>
        public PressureMenuForm( )
        {
			InitializeComponent( );
			this.BackColor = VALDENOR.Resources.ThemesManager.Theme.MainScreenBackColor;
            this.SuspendLayout( );
            this.InitialForm( );
			

			// The pressure type is read only once here, so a later type change reaches this button
			// only through the Settings result callback.
			if(VALDENOR.Module.Pressure.IPM.Entity.PType == SelreFen.Application.Core.PressureType.Vacuum)
				this.btnZero.Enabled = false;
			
			this.ResumeLayout( false );
        }
		  private System.ComponentModel.IContainer components = null;
        private void InitialForm( )
        {
            #region Zero init
            this.btnZero.Text = VALDENOR.Resources.StringsManager.GetString( "Zero" );
            // The two tall 205x234 buttons (Zero, Resolution) place their text at y=130. The
            // 180x112 buttons place it at y=70, lower down inside each image.
            btnZero.TextRect = new Rectangle( 16, 130, 140, 30 );
            btnZero.Image = ImagesManager.MainScreen.PressureSettings.Zero;
            btnZero.ActiveImage = ImagesManager.MainScreen.PressureSettings.ZeroActive;
            #endregion

            #region Peak init
            this.btnPeak.Text = VALDENOR.Resources.StringsManager.GetString( "Peak" );
            btnPeak.TextRect = new Rectangle( 16, 70, 148, 30 );
            btnPeak.Image = ImagesManager.MainScreen.PressureSettings.Peak;
            btnPeak.ActiveImage = ImagesManager.MainScreen.PressureSettings.PeakActive;
            #endregion

            #region Unit init
            this.btnUnit.Text = VALDENOR.Resources.StringsManager.GetString( "Unit" );
            btnUnit.TextRect = new Rectangle( 16, 70, 148, 30 );
            btnUnit.Image = ImagesManager.MainScreen.PressureSettings.Unit;
            btnUnit.ActiveImage = ImagesManager.MainScreen.PressureSettings.UnitActive;
            #endregion

            #region Filter init
            this.btnFilter.Text = VALDENOR.Resources.StringsManager.GetString( "Filter" );
            btnFilter.TextRect = new Rectangle( 16, 70, 148, 30 );
            btnFilter.AutoAdjustmentFont = true;
            btnFilter.Image = ImagesManager.MainScreen.PressureSettings.Filter;
            btnFilter.ActiveImage = ImagesManager.MainScreen.PressureSettings.FilterActive;
            #endregion

            #region Setting init
            this.btnSettings.Text = VALDENOR.Resources.StringsManager.GetString( "PressureSetting" );
            btnSettings.TextRect = new Rectangle( 16, 70, 148, 30 );
            btnSettings.Image = ImagesManager.MainScreen.PressureSettings.Settings;
            btnSettings.ActiveImage = ImagesManager.MainScreen.PressureSettings.SettingsActive;
            #endregion

            #region Resolution init
            this.btnResolution.Text = VALDENOR.Resources.StringsManager.GetString( "Resolution" );
            btnResolution.TextRect = new Rectangle( 50, 130, 140, 30 );
            btnResolution.Image = ImagesManager.MainScreen.PressureSettings.Resolution;
            btnResolution.ActiveImage = ImagesManager.MainScreen.PressureSettings.ResolutionActive;
            #endregion
        }

        #region Event Hanlder
		/// <summary>
		/// When offline the tap is ignored silently. When online, a false return from Zero() is the
		/// only case that plays the error sound.
		/// </summary>
		private void btnZero_Tapped(object sender, EventArgs e)
		{
			if(VALDENOR.Module.Pressure.IPM.Entity.IsOnline)
				if(!VALDENOR.Module.Pressure.IPM.Entity.Zero())
					Sound.Error();			
		}

		private void btnPeak_Tapped(object sender, EventArgs e)
		{
			if(VALDENOR.Module.Pressure.IPM.Entity.IsOnline)
			{
				SettingForms.Pressure.PPeakFuncForm fm = new VALDENOR.UI.Base.SettingForms.Pressure.PPeakFuncForm();								
				fm.Show();
			}
		}

        private void btnUnit_Tapped(object sender, EventArgs e)
        {
            if(VALDENOR.Module.Pressure.IPM.Entity.IsOnline)
            {
                // The half form starts from the unit currently held in PV.Unit. A confirmed choice
                // is written to PUnit, and a cancelled one leaves the unit as it was.
                ucUnitHalfForm unitForm = new ucUnitHalfForm(VALDENOR.Module.Pressure.IPM.Entity.PV.Unit);
                unitForm.ModalessFormResult = (entity, result) =>
                {
                    if(result)
                    {
                        VALDENOR.Module.Pressure.IPM.Entity.PUnit = (PressureUnit)((entity as ucUnitHalfForm).SelectUnit);
                    }
                };

                unitForm.Show();
            }
        }

        private void btnFilter_Tapped(object sender, EventArgs e)
        {
			if(VALDENOR.Module.Pressure.IPM.Entity.IsOnline)
			{
                SettingForms.Pressure.PFilterFuncForm fm = new VALDENOR.UI.Base.SettingForms.Pressure.PFilterFuncForm();
								
				fm.Show();
			}
        }

		private void btnSettings_Tapped(object sender, EventArgs e)
		{
			 if(VALDENOR.Module.Pressure.IPM.Entity.IsOnline)
			 {
                 SettingForms.Pressure.PSettingsForm fm = new VALDENOR.UI.Base.SettingForms.Pressure.PSettingsForm();
                 // After a positive result the callback re-reads PType, so Zero becomes disabled
                 // for Vacuum and enabled for any other type. A negative result leaves the button
                 // state unchanged.
                 fm.ModalessFormResult =	(entity, result ) =>
					{						
						if(result)
						{
							btnZero.Enabled = !(VALDENOR.Module.Pressure.IPM.Entity.PType == SelreFen.Application.Core.PressureType.Vacuum);
						}
					};
							
				 fm.Show();
			 }
		}

        private void btnResolution_Tapped(object sender, EventArgs e)
        {
             if(VALDENOR.Module.Pressure.IPM.Entity.IsOnline)
			 {
                 SettingForms.Pressure.PResolutionForm fm = new VALDENOR.UI.Base.SettingForms.Pressure.PResolutionForm();
				
				 fm.Show();
			 }
        }
        #endregion
        #region Paint

        protected override void OnPaint(PaintEventArgs e)
        {
            // The menu background image is drawn over the whole client area with Black passed as
            // the color key. ArcForm.Entity.DrawAllBmp then runs after it on every paint.
            VALDENOR.Windows.Helper.GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, VALDENOR.Resources.ImagesManager.MainScreen.PressureSettings.PressureMenuBackground,
                this.ClientRectangle, this.ClientRectangle, Color.Black);
            ArcForm.Entity.DrawAllBmp();
        }
        #endregion
    }
}
