using System;
using System.Collections.Generic;
using System.Drawing;
using VALDENOR.Resources;
using VALDENOR.Windows.Controls;

namespace VALDENOR.UI.Base.SettingForms.Electric
{
    /// <summary>
    /// Called when the bar's More button is tapped.
    /// </summary>
    public delegate void OnBtnMoreTappedEventHandler();

    /// <summary>
    /// Called with the unit whose button was tapped.
    /// </summary>
    public delegate void OnUnitsHistoryTapped(string unit);

    /// <summary>
    /// Row of the units used last (one button each, in the order given) and a More button at its
    /// end, 800x90, under the unit text box of StringUnitBox.
    /// </summary>
    public class ucUnitHistoryBar : ucUserControl
    {
        private const int UnitButtonWidth = 180;
        private const int LeftMargin = 85;

        public OnBtnMoreTappedEventHandler MoreBtnTapped = null;
        public OnUnitsHistoryTapped GetUnit = null;

        private readonly List<ucButton> _unitButtons = new List<ucButton>();
        private ucButton btnMore;
        private List<string> _units = new List<string>();

        public ucUnitHistoryBar()
        {
            SuspendLayout();
            Size = new Size(800, 90);
            BackColor = ThemesManager.Theme.FullScreenBackColor;
            BackgroundImage = ImagesManager.Keyboard.UnitHistoryBar;
            btnMore = new ucButton();
            btnMore.Size = new Size(90, 90);
            btnMore.Location = new Point(LeftMargin + 3 * UnitButtonWidth, 0);
            btnMore.Image = ImagesManager.General.More;
            btnMore.TransParent = false;
            btnMore.Tapped += new EventHandler(btnMore_Tapped);
            btnMore.Parent = this;
            ResumeLayout(false);
        }

        /// <summary>
        /// The units shown, one button each; setting the list rebuilds the buttons.
        /// </summary>
        public List<string> Units
        {
            get { return _units; }
            set
            {
                _units = value ?? new List<string>();
                SuspendLayout();
                foreach (ucButton button in _unitButtons)
                {
                    button.Parent = null;
                    button.Dispose();
                }
                _unitButtons.Clear();
                for (int i = 0; i < _units.Count; i++)
                {
                    ucButton button = new ucButton();
                    button.Size = new Size(UnitButtonWidth - 10, 90);
                    button.Location = new Point(LeftMargin + i * UnitButtonWidth, 0);
                    button.Text = _units[i];
                    button.Tag = _units[i];
                    button.Font = Font;
                    button.ForeColor = ForeColor;
                    button.TransParent = false;
                    button.Tapped += new EventHandler(unitButton_Tapped);
                    button.Parent = this;
                    _unitButtons.Add(button);
                }
                btnMore.Location = new Point(LeftMargin + _units.Count * UnitButtonWidth, 0);
                ResumeLayout(false);
            }
        }

        private void unitButton_Tapped(object sender, EventArgs e)
        {
            if (GetUnit != null)
                GetUnit((string)((ucButton)sender).Tag);
        }

        private void btnMore_Tapped(object sender, EventArgs e)
        {
            if (MoreBtnTapped != null)
                MoreBtnTapped();
        }
    }
}
