/*
 * Lists the currently diagnosed exceptions as rows in a scrollable panel, with a button below that
 * opens a log viewer. The constructor sets itself as ExceptionManager's diagnosis callback and
 * fills the list at once from DiagnosableExceptions. Every later callback copies the entries and
 * rebuilds the rows on the form's UI thread. Row controls are pooled and reused, surplus rows are
 * only detached, and all of them are disposed when the form closes, which also clears the
 * callback.
 */
using System;
using System.Collections.Generic;
using System.Text;

using SelreFen.Application.ExceptionV2;
using SelreFen.IO.Profile;
using VALDENOR.Resources;
using VALDENOR.Windows.Controls;
using VALDENOR.UI.Components;
using VALDENOR.Windows.Helper;
using VALDENOR.Windows.Forms;
using SelreFen.OS;
using System.Drawing;
using System.Windows.Forms;

namespace VALDENOR.UI.Base.SettingForms.Diagnosis
{
    public class DiagnosisCenterForm : ucThreadForm
    {
        private ucTitleBar titleBar;
        private ucIconButton btnViewLog;
        private ucPanel pnl;

        /// <summary>
        /// The same image backs both the form's paint and the View Log button.
        /// </summary>
        private Image _background = ImagesManager.MainScreen.FullBackground;
        private int itemWidth = 500;
        private int itemHeight = 120;

        /// <summary>
        /// The form keeps its own copy of the reported entries, and RefreshItems reads only this
        /// copy. _items is a pool that only grows, and its first Count entries show the current
        /// list.
        /// </summary>
        private List<TException> _exitExceptions = new List<TException>();
        private List<ucListItem> _items = new List<ucListItem>();

        private System.ComponentModel.IContainer components = null;

        public DiagnosisCenterForm( )
        {
            InitializeComponent( );
            this.SuspendLayout( );

            titleBar.Title = StringsManager.GetString( "DiagnosisCenter" );
            titleBar.Style = TitleBarStyle.Back;
            titleBar.Tapped += new EventHandler( titleBar_Tapped );
            btnViewLog.BackgroundImage = _background;
            btnViewLog.Image = ImagesManager.General.More;

            pnl.BackColor = ThemesManager.Theme.FullScreenBackColor;
            pnl.IsArcScrollBar = true;

            pnl.Image = ImagesManager.MainScreen.FullPanelBack;

            // This is an assignment, so it replaces any callback set before. Closing sets it back
            // to null.
            ExceptionManager.OnExceptionDiagnosed = ExceptionDiagnosed;

            ExceptionDiagnosed( ExceptionManager.DiagnosableExceptions );

            this.ResumeLayout( false );
        }

        /// <summary>
        /// The update goes through UIHelper.UIThread for this form, so the copy and the row rebuild
        /// run together there.
        /// </summary>
        private void ExceptionDiagnosed( List<TException> exceptions )
        {
            UIHelper.UIThread( this, ( ) =>
             {
                 _exitExceptions.Clear( );
                 _exitExceptions.AddRange( exceptions );

                 RefreshItems( );
             } );
        }

        private void RefreshItems( )
        {
            pnl.SuspendLayout( );

            // 有时滚动条位置会保持在滚动范围之外
            int nPos = pnl.GetScrollInfo( ).nPos;
            pnl.SetScrollInfo( new SCROLLINFO( 0, 0, 0, 0 ) );
            int totalSize = _exitExceptions.Count * itemHeight;
            // nMax is the content height left below the old scroll position, and the position is
            // pulled back until the panel is filled. For example, 10 entries give totalSize=1200.
            // With nPos=900 and a panel height of 500, nMax=300, so nPos becomes 700. With 3
            // entries, totalSize=360 and nPos=200 give nPos=-140, which is clamped to 0.
            int nMax = totalSize - nPos;
            if( nMax < pnl.Height ) nPos -= pnl.Height - nMax;
            nPos = nPos < 0 ? 0:nPos;

            for( int i = 0; i < _exitExceptions.Count; i++ )
            {
                // A new row is created only when the list outgrows the pool. Each new row gets the
                // DrawItem handler once, at creation.
                if( i >= _items.Count )
                {
                    ucListItem item = new ucListItem( );
                    item.BackColor = ThemesManager.Theme.FullScreenBackColor;
                    item.Size = new System.Drawing.Size( itemWidth, itemHeight );
                    item.OnDrawItem += new ucListItem.OnDrawItemHandler( DrawItem );
                    _items.Add( item );
                }

                _items[i].BindingObject = _exitExceptions[i];
                // Scrolling is done by shifting each row up by nPos. Row i's top sits at 120*i -
                // nPos inside the panel.
                _items[i].Location = new Point( 5, itemHeight * i - nPos );
                _items[i].Parent = pnl;
                _items[i].Refresh( );
            }


            // Extra rows are removed from the panel but kept in the pool for the next refresh.
            // They are disposed only in the Closing handler.
            if( _items.Count > _exitExceptions.Count )
            {
                for( int i = _exitExceptions.Count; i < _items.Count; i++ )
                {
                    _items[i].Parent = null;
                }
            }

            // The clamped nPos, the panel height and totalSize go back to the panel after the rows
            // are placed.
            pnl.SetScrollInfo( new SCROLLINFO( nPos, pnl.Height, 0, totalSize ) );
            pnl.ResumeLayout( );
        }

        private void DrawItem( ucListItem item, System.Drawing.Graphics g )
        {
            // The row is split into thirds, so h=40 for the 120-pixel rows. The error code goes in
            // a 100-pixel-wide box in the top third. The message goes below it across two thirds
            // without wrapping, inside a width 10 pixels narrower than the row.
            TException exce = item.BindingObject as TException;
            Rectangle rect = new Rectangle( item.ClientRectangle.X, item.ClientRectangle.Y,
                item.ClientRectangle.Width - 10, item.ClientRectangle.Height );
            Font fon = new Font( "Lucida Sans Unicode", 16, FontStyle.Bold );
            Brush brush = new SolidBrush( item.ForeColor );
            int h = rect.Height / 3;
            Brush alarmBrush = new SolidBrush( VALDENOR.Resources.ThemesManager.Theme.AlarmTextClr );
            g.DrawString( exce.ErrorCode.ToString( ), fon, new SolidBrush( VALDENOR.Resources.ThemesManager.Theme.Main3PointerClr ), new Rectangle( rect.Left + 4, rect.Top, 100, h ), ucGenericPageList<ucListItem, ucListItem>.MiddleLeftFormat );
            StringFormat sf = new StringFormat( );
            sf.Alignment = StringAlignment.Near;
            sf.LineAlignment = StringAlignment.Near;
            sf.FormatFlags = StringFormatFlags.NoWrap;
            g.DrawString( exce.Message, fon, brush, new Rectangle( rect.Left + 4, rect.Top + h, rect.Width, h * 2 ), sf );
            brush.Dispose( );
            fon.Dispose( );
            alarmBrush.Dispose( );
        }

        private void btnViewLog_Tapped( object sender, EventArgs e )
        {
            // The log viewer runs modally and is disposed as soon as it returns.
            using( ViewLogForm frm = new ViewLogForm( ) )
            {
                frm.ShowDialog( );
            }
        }

        private void DiagnosisCenterForm_Closing( object sender, System.ComponentModel.CancelEventArgs e )
        {
            // Clearing the callback stops later diagnoses from reaching this form after it closes.
            // Every pooled row is disposed, including surplus ones already detached.
            ExceptionManager.OnExceptionDiagnosed = null;

            foreach( ucListItem item in _items )
            {
                item.Parent = null;
                item.Dispose( );
            }
        }

        private void titleBar_Tapped( object sender, EventArgs e )
        {
            // When the form is shown with ShowDialog, setting DialogResult is what ends it on a
            // back tap.
            DialogResult = DialogResult.Cancel;
        }

        #region Paint

        protected override void OnPaint( System.Windows.Forms.PaintEventArgs e )
        {
            GraphicsHelper.DrawImageWithDefaultColorKey( e.Graphics, _background,
                this.ClientRectangle, this.ClientRectangle, Color.Black );
            ArcForm.Entity.DrawAllBmp( );
        }
        #endregion

        protected override void Dispose( bool disposing )
        {
            if( disposing && ( components != null ) )
            {
                components.Dispose( );
            }
            base.Dispose( disposing );
        }

        private void InitializeComponent( )
        {
            this.titleBar = new VALDENOR.UI.Components.ucTitleBar( );
            this.btnViewLog = new VALDENOR.Windows.Controls.ucIconButton( );
            this.pnl = new VALDENOR.Windows.Controls.ucPanel( );
            this.SuspendLayout( );
            // 
            // titleBar
            // 
            this.titleBar.Location = new System.Drawing.Point( 0, 0 );
            this.titleBar.Name = "titleBar";
            this.titleBar.TabIndex = 0;
            this.titleBar.Title = "";
            // 
            // btnViewLog
            // 
            this.btnViewLog.Location = new System.Drawing.Point( 0, 650 );
            this.btnViewLog.Name = "btnViewLog";
            this.btnViewLog.Size = new System.Drawing.Size( 800, 150 );
            this.btnViewLog.TabIndex = 1;
            this.btnViewLog.TransParent = false;
            this.btnViewLog.Tapped += new System.EventHandler( this.btnViewLog_Tapped );
            // 
            // pnl
            // 
            this.pnl.AutoScroll = true;
            this.pnl.IsArcScrollBar = false;
            this.pnl.Location = new System.Drawing.Point( 150, 150 );
            this.pnl.Name = "pnl";
            this.pnl.Size = new System.Drawing.Size( 650, 500 );
            // 
            // DiagnosisCenterForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF( 96F, 96F );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size( 800, 800 );
            this.Controls.Add( this.pnl );
            this.Controls.Add( this.btnViewLog );
            this.Controls.Add( this.titleBar );
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "DiagnosisCenterForm";
            this.Text = "DiagnosisCenterForm";
            this.Closing += new System.ComponentModel.CancelEventHandler( this.DiagnosisCenterForm_Closing );
            this.ResumeLayout( false );
        }
    }
}
