using System;
using System.Windows.Forms;

namespace VALDENOR.Windows.Controls
{
    /// <summary>
    /// Text box of an IPv4 address, edited one octet at a time as IPEditBoxForm drives it. One octet
    /// is selected: All when it was just selected (a digit replaces it), Edit while a digit inside it
    /// is being overwritten (at CurrentSelectChar), Append after it was set (digits are added to it).
    /// A touch selects the octet under it. The box shows the whole address.
    /// </summary>
    public class ucIPAddressTextBox : ucTextBox
    {
        public enum CurrentSelectedAs
        {
            All,
            Edit,
            Append,
        }

        private readonly string[] _octets = new string[] { "0", "0", "0", "0" };
        private int _selected = 0;
        private int _currentSelectChar = 0;
        private CurrentSelectedAs _state = CurrentSelectedAs.All;

        /// <summary>
        /// The address as "a.b.c.d"; missing or unreadable octets read as 0. Setting it selects the
        /// first octet.
        /// </summary>
        public string IPAddressText
        {
            get { return string.Join(".", _octets); }
            set
            {
                string[] parts = (value ?? string.Empty).Split('.');
                for (int i = 0; i < _octets.Length; i++)
                    _octets[i] = Normalize(i < parts.Length ? parts[i] : null);
                Select(0);
            }
        }

        /// <summary>
        /// Text of the selected octet. Set, it is read as a number up to 255 (so "05" becomes "5")
        /// and the octet goes to Append with the cursor on its last digit.
        /// </summary>
        public string SelectedAddressText
        {
            get { return _octets[_selected]; }
            set
            {
                _octets[_selected] = Normalize(value);
                _state = CurrentSelectedAs.Append;
                _currentSelectChar = _octets[_selected].Length - 1;
                ShowAddress();
            }
        }

        /// <summary>
        /// Index of the digit the cursor is on inside the selected octet.
        /// </summary>
        public int CurrentSelectChar
        {
            get { return _currentSelectChar; }
        }

        public CurrentSelectedAs CurrentSelectedIsAllOrEdit
        {
            get { return _state; }
        }

        /// <summary>
        /// Selects the next octet; on the last one it stays there.
        /// </summary>
        public void SetAutoNextIPAddressSelected()
        {
            Select(_selected < _octets.Length - 1 ? _selected + 1 : _selected);
        }

        /// <summary>
        /// Selects the previous octet; on the first one it stays there.
        /// </summary>
        public void SetAutoPrevIPAddressSelected()
        {
            Select(_selected > 0 ? _selected - 1 : 0);
        }

        /// <summary>
        /// Overwrites the digit at the cursor and moves the cursor on; past the last digit the octet
        /// goes to Append.
        /// </summary>
        public void SelectedCurrentCharChange(string digit)
        {
            string octet = _octets[_selected];
            if (_currentSelectChar >= 0 && _currentSelectChar < octet.Length)
                octet = octet.Remove(_currentSelectChar, 1).Insert(_currentSelectChar, digit);
            _octets[_selected] = Normalize(octet);
            _currentSelectChar++;
            if (_currentSelectChar >= _octets[_selected].Length)
            {
                _state = CurrentSelectedAs.Append;
                _currentSelectChar = _octets[_selected].Length - 1;
            }
            ShowAddress();
        }

        private static string Normalize(string octet)
        {
            int value;
            if (!int.TryParse(octet, out value) || value < 0)
                value = 0;
            return Math.Min(value, 255).ToString();
        }

        private void Select(int octet)
        {
            _selected = octet;
            _state = CurrentSelectedAs.All;
            _currentSelectChar = 0;
            ShowAddress();
        }

        private void ShowAddress()
        {
            Text = IPAddressText;
        }

        /// <summary>
        /// A touch selects the octet under it; touching the selected octet again edits the digit
        /// under it.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            int index = InputIndex;
            int octet = 0, start = 0;
            string text = Text;
            for (int i = 0; i <= index && i < text.Length; i++)
            {
                if (text[i] == '.')
                {
                    octet++;
                    start = i + 1;
                }
            }
            if (octet >= _octets.Length) return;
            if (octet == _selected && index >= start)
            {
                _state = CurrentSelectedAs.Edit;
                _currentSelectChar = Math.Min(index - start, _octets[octet].Length - 1);
            }
            else
                Select(octet);
        }
    }
}
