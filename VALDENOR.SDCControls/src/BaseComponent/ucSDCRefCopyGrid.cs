/*
 * Shows two side-by-side tappable tiles. One holds the value and unit from the static
 * HartChannel's OnTaredVarChanged event, and the other holds IPM.Entity's process value text and
 * unit. Tapping a tile raises OnValueTapped with that tile's head text. The constructor builds
 * both tiles and subscribes to the two events, each handler writes into its tile through
 * UIHelper.UIThreadSafe, and Dispose removes both handlers. HartChannel has to be assigned before
 * a grid is constructed for that grid to receive HART values.
 */
using VALDENOR.Module.Base;
using VALDENOR.Module.Channels;
using VALDENOR.Module.Pressure;
using VALDENOR.Resources;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Helper;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SelreFen.OS;

namespace VALDENOR.SDCControls.BaseComponent
{
    public class ucSDCRefCopyGrid : ucUserControl
    {
        /// <summary>
        /// Shared by every instance and read by both the constructor and Dispose. It must be
        /// non-null when a grid is created, or that grid's HART tile never subscribes.
        /// </summary>
        public static IChannel HartChannel = null;
        private ucListItem liHART;
        private ucListItem liPressure;

        private IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Removes the handlers from the shared channel and entity whenever disposing.
                if (HartChannel != null)
                    HartChannel.OnTaredVarChanged -= HartChannel_OnTaredVarChanged;
                // This removal runs even when the constructor skipped the subscription because the
                // entity was offline. Removing a handler that is not attached leaves an ordinary
                // event unchanged.
                IPM.Entity.OnProcessValueChanged -= IBM_Entity_OnProcessValueChanged;
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ucSDCRefCopyGrid
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Border = false;
            this.Name = "ucSDCRefCopyGrid";
            this.Size = new System.Drawing.Size(674, 60);
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public ucSDCRefCopyGrid()
        {
            InitializeComponent();

            this.SuspendLayout();
            this.BackColor = Color.Black;


            // HART Reference
            this.liHART = new VALDENOR.Windows.Controls.ucListItem();
            // The two 327-pixel tiles sit at x=0 and x=347, which leaves a 20-pixel gap. Together
            // they fill the 674-pixel width set in InitializeComponent.
            this.liHART.Location = new System.Drawing.Point(0, 0);
            this.liHART.Size = new System.Drawing.Size(327, 60);
            this.liHART.Tapped += new System.EventHandler(this.liHART_Tapped);
            this.liHART.HeadImage = VALDENOR.Resources.ImagesManager.Channel.mAIn_Large_White;
            this.liHART.Parent = this;
            this.liHART.HeadImageVisible = true;
            this.liHART.ItemStyle = VALDENOR.Windows.Helper.ListItemStyle.None;
            this.liHART.BackColor = Color.FromArgb(99, 109, 132); 
            // Pressure Reference
            this.liPressure = new VALDENOR.Windows.Controls.ucListItem();
            this.liPressure.Location = new System.Drawing.Point(347, 0);
            this.liPressure.Name = "liPressure";
            this.liPressure.Size = new System.Drawing.Size(327, 60);
            this.liPressure.TabIndex = 0;
            this.liPressure.Tapped += new System.EventHandler(this.liPressure_Tapped);
            this.liPressure.HeadImage = VALDENOR.Resources.ImagesManager.Channel.Pressure_Large_White;
            this.liPressure.Parent = this;
            this.liPressure.HeadImageVisible = true;
            this.liPressure.ItemStyle = VALDENOR.Windows.Helper.ListItemStyle.None;
            this.liPressure.BackColor = Color.FromArgb(99, 109, 132); 

            // Removing before adding keeps this grid's handler attached at most once on the shared
            // channel.
            if (HartChannel != null)
            {
                HartChannel.OnTaredVarChanged -= HartChannel_OnTaredVarChanged;
                HartChannel.OnTaredVarChanged += HartChannel_OnTaredVarChanged;
            }

            // The pressure tile gets live updates only if the entity is online when the grid is
            // created; otherwise it keeps its initial text.
            if (IPM.Entity.IsOnline)
            {
                IPM.Entity.OnProcessValueChanged -= IBM_Entity_OnProcessValueChanged;
                IPM.Entity.OnProcessValueChanged += IBM_Entity_OnProcessValueChanged;
            }

            this.ResumeLayout(false);
        }



        private void liHART_Tapped(object sender, EventArgs e)
        {
            if (OnValueTapped != null)
            {
                // Passes whatever head text the tile currently shows, which is the last value
                // written by HartChannel_OnTaredVarChanged.
                OnValueTapped(liHART.HeadText);
            }
        }

        public event OnValueTappedHandler OnValueTapped = null;

        void liPressure_Tapped(object sender, EventArgs e)
        {
            if (OnValueTapped != null)
            {
                OnValueTapped(liPressure.HeadText);
            }
        }

        private void HartChannel_OnTaredVarChanged(VALDENOR.Module.Base.IChannel sender, VALDENOR.Module.Common.TVar value)
        {
            // The tile properties are set inside UIHelper.UIThreadSafe, with this control passed
            // in, rather than directly in the handler.
            UIHelper.UIThreadSafe(this, delegate()
            {
                liHART.HeadText = value.ValueText;

                liHART.TailText = value.UnitName;
            });
        }

        void IBM_Entity_OnProcessValueChanged(IChannel sender)
        {
            UIHelper.UIThreadSafe(this, delegate()
            {
                // The sender argument is ignored; the text and unit are read back from IPM.Entity
                // itself.
                liPressure.HeadText = IPM.Entity.PVText;
                liPressure.TailText = IPM.Entity.UnitName;
            });
        }
    }
}
