/*
 * Draws a fixed 800 by 341 numeric keypad from whole-pad bitmaps and turns mouse presses into key
 * events. A private NumericButton array holds each key's text, Keys value, hit rectangle and
 * enabled flag; InitializeComponents lays out the rectangles for the current Mode and picks the
 * image set, while Style and IsScientificNum switch keys on or off by fixed array index. Painting
 * copies the normal image and overlays slices of the disabled image on disabled keys, while mouse
 * down and up draw slices of the active or normal image straight onto the control. A held key
 * repeats through a WinForms timer, and a release over the pressed key raises OnPadKeyPressed or,
 * for Enter, OnPadEnter.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using VALDENOR.Resources;
using VALDENOR.Windows.Helper;

namespace VALDENOR.Windows.Controls
{
	public class ucNumericKeyPad : ucBaseControl
	{
		public event OnPadEnterEventHandler OnPadEnter = null;
		public event OnKeyboardClickEventHander OnPadKeyPressed = null;

		private string Text
		{
			get
			{
				return string.Empty;
			}
		}
		
		#region 鍵盤樣式
		
		/// <summary>
		/// Style acts on fixed indices of _buttons: 10 is +/-, 11 is '.', 15 is Exp.
		/// </summary>
		private TextStyle _PadStyle = TextStyle.Double;
		/// <summary>
		/// NumericPad 模式
		/// </summary>
		public TextStyle Style
		{
			set
			{
				_PadStyle = value;
				// Integer and Password turn off +/-, '.' and Exp; IPAddress keeps only '.'; any
				// other style turns +/- and '.' on and lets Exp follow IsScientificNum, so Style =
				// IPAddress leaves '.' usable and greys +/- and Exp.
				if (value == TextStyle.Integer || value == TextStyle.Password)
				{
					this._buttons[10].Enabled = this._buttons[11].Enabled = false;
					this._buttons[15].Enabled = false;
				}
				else if (value == TextStyle.IPAddress)
				{
					this._buttons[10].Enabled = false;
					this._buttons[11].Enabled = true;
					this._buttons[15].Enabled = false;
				}
				else
				{
					this._buttons[10].Enabled = this._buttons[11].Enabled = true;
					this._buttons[15].Enabled = this.IsScientificNum;
				}
				this.Refresh();
			}
			get
			{
				return _PadStyle;
			}
		}

		/// <summary>
		/// The WinForms designer looks up ShouldSerialize methods by property name; Style is
		/// written to designer code only when it is not Double.
		/// </summary>
		private bool ShouldSerializeStyle()
		{
			return Style != TextStyle.Double;
		}

		private bool isScientificNum = false;
		/// <summary>
		/// 是否可以輸入科學記號E
		/// </summary>
		public bool IsScientificNum
		{
			// Sets Exp (index 15) directly and repaints; a later Style assignment can change it
			// again, since that setter also writes index 15.
			set
			{
				isScientificNum = value;
				_buttons[15].Enabled = value;
				this.Refresh();
			}
			get
			{
				return isScientificNum;
			}
		}

		private bool ShouldSerializeIsScientificNum()
		{
			return IsScientificNum == false;
		}

		/// <summary>
		/// Only stored; layout and images follow on the next InitializeComponents, run from a
		/// resize, handle creation or parent change.
		/// </summary>
		private NumericPadMode _mode = NumericPadMode.Normal;
		/// <summary>
		/// 取得或設置 NumericPad 的類型。
		/// </summary>
		public NumericPadMode Mode
		{
			set
			{
				_mode = value;
			}
			get
			{
				return _mode;
			}
		}

		private bool ShouldSerializeMode()
		{
			return Mode != NumericPadMode.Normal;
		}

		private bool isExponent
		{
			get
			{
				return Text.Contains("E");
			}
		}

		#endregion
		
		#region 成員變數

		private Image normalImage = null;
		private Image activeImage = null;
		private Image disableImage = null;

		/// <summary>
		/// Column widths left to right and row heights top to bottom; with the 8-pixel gaps,
		/// 167+145+144+145+167 plus four gaps is 800 and 75+75+75+92 plus three gaps is 341, the
		/// size set in InitializeComponents.
		/// </summary>
		private int[] cellBtnWidth = { 167, 145, 144, 145, 167 };
		private int[] cellBtnHeight = { 75, 75, 75, 92 };

		private int buttonWidthGap = 8;
		private int buttonHeightGap = 8;
		
		/// <summary>
		/// Created on the first mouse press and reused after that; it drives key repeat while a key
		/// is held.
		/// </summary>
		private System.Windows.Forms.Timer _holdingTimer = null;

		/// <summary>
		/// Index of the key under the last press, or -1; mouse up leaves it set until the next
		/// press.
		/// </summary>
		private int _activeIndex = -1;
		/// <summary>
		/// Layout, Style, IsScientificNum and the hit tests all address keys by position, so
		/// reordering or inserting entries changes which key each index means.
		/// </summary>
		private NumericButton[] _buttons = 
		{
			new NumericButton( "1", Keys.D1 ),
			new NumericButton( "2", Keys.D2 ),
			new NumericButton( "3", Keys.D3 ),
			new NumericButton( "4", Keys.D4 ),
			new NumericButton( "5", Keys.D5 ),
			new NumericButton( "6", Keys.D6 ),
			new NumericButton( "7", Keys.D7 ),
			new NumericButton( "8", Keys.D8 ),
			new NumericButton( "9", Keys.D9 ),
			new NumericButton( "0", Keys.D0 ),
			new NumericButton( "+/-", Keys.Subtract ),
			new NumericButton( ".", Keys.Decimal ),
			new NumericButton( "Back", Keys.Back ),
			new NumericButton( "Clear", Keys.Clear ),
			new NumericButton( "\r\n", Keys.Enter ),
			new NumericButton( "Exp", Keys.E ),
			new NumericButton( "ABC", Keys.Multiply ),
			new NumericButton( "#+=", Keys.Modifiers ),
			new NumericButton( "Space", Keys.Space )
		};
		#endregion
		
		#region Constructor
		public ucNumericKeyPad()
			: base()
		{

		}
		#endregion

		#region 畫面更新
		/// <summary>
		/// Rebuilding the layout here pins the size back to 800 by 341 whatever size the container
		/// asked for.
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
			this.InitializeComponents();
			this.Refresh();
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			// Runs the layout once the control sits in its final parent chain.
			this.InitializeComponents();
		}

		protected override void OnParentChanged(EventArgs e)
		{
			// A pad sized before it was added to its form builds its layout and images here.
			base.OnParentChanged(e);
			this.InitializeComponents();
		}

		#region 初始化Component
		private void InitializeComponents()
		{
			// At run time layout waits until the control belongs to a top-level window; in the
			// designer it runs at once.
			if (!ucBaseControl.IsDesignMode && this.TopLevelControl == null) return;

			this.Size = new Size(800, 341);

			Point buttonLoc = new Point(0, 0);   // 基準點
			int[] buttonLocX = new int[5];       // 各個按鈕X軸起始點
			buttonLocX[0] = buttonLoc.X;
			for (int i = 1; i < cellBtnWidth.Length; i++)
			{
				// GetArrayBeforeSum counts the gap index+1 times, and the - 8 takes one back:
				// index 1 gives 167 + 16 - 8 = 175, index 4 gives 601 + 40 - 8 = 633, and 633 +
				// 167 = 800.
				buttonLocX[i] = buttonLoc.X + GetArrayBeforeSum(i, cellBtnWidth, buttonWidthGap) - 8;
			}
			int[] buttonLocY = new int[4];       // 各個按鈕Y軸起始點
			buttonLocY[0] = buttonLoc.Y;
			for (int i = 1; i < cellBtnHeight.Length; i++)
			{
				// Rows start at 0, 83, 166 and 249, and 249 + 92 = 341 is the pad height.
				buttonLocY[i] = buttonLoc.Y + GetArrayBeforeSum(i, cellBtnHeight, buttonHeightGap) - 8;
			}
			// Keys 1 to 9 fill the three middle columns row by row: i = 4 ('5') takes column 4 % 3
			// + 1 = 2 and row 4 / 3 = 1, so x 328, y 83.
			for (int i = 0; i < 9; i++)
			{
				int index_x = i % 3;
				int index_y = i / 3;
				_buttons[i].ClientRectangle = new Rectangle(buttonLocX[index_x + 1], buttonLocY[index_y], cellBtnWidth[index_x + 1], cellBtnHeight[index_y]);
			}

			// 0 , +/- , . ,←
			int upperHeight = this.cellBtnHeight[1] + this.cellBtnHeight[2] + this.cellBtnHeight[3] + buttonHeightGap * 2;

			// upperHeight covers rows 1 to 3 and their two gaps, 75+75+92+16 = 258, so the tall
			// Clear and Enter keys run from y 83 to 341; this mode puts 0, +/- and '.' on the
			// bottom row, Back top right and Exp top left.
			if (Mode == NumericPadMode.Normal)
			{
				_buttons[9].ClientRectangle = new Rectangle(buttonLocX[2], buttonLocY[3], cellBtnWidth[2], cellBtnHeight[3]);
				_buttons[10].ClientRectangle = new Rectangle(buttonLocX[1], buttonLocY[3], cellBtnWidth[1], cellBtnHeight[3]);
				_buttons[11].ClientRectangle = new Rectangle(buttonLocX[3], buttonLocY[3], cellBtnWidth[3], cellBtnHeight[3]);
				_buttons[12].ClientRectangle = new Rectangle(buttonLocX[4], buttonLocY[0], cellBtnWidth[4], cellBtnHeight[0]);
				_buttons[13].ClientRectangle = new Rectangle(buttonLocX[0], buttonLocY[1], cellBtnWidth[0], upperHeight);
				_buttons[14].ClientRectangle = new Rectangle(buttonLocX[4], buttonLocY[1], cellBtnWidth[4], upperHeight);
				_buttons[15].ClientRectangle = new Rectangle(buttonLocX[0], buttonLocY[0], cellBtnWidth[0], cellBtnHeight[0]);
			}
			else
			{
				// Here '0' spans the three middle columns and their two gaps, 145+144+145+16 = 450
				// pixels, and Clear takes the whole left column from y 0; +/-, '.' and Exp keep
				// the rectangles they already had.
				_buttons[9].ClientRectangle = new Rectangle(buttonLocX[1], buttonLocY[3], cellBtnWidth[1] + cellBtnWidth[2] + cellBtnWidth[3] + 2 * buttonWidthGap, cellBtnHeight[3]);
				_buttons[12].ClientRectangle = new Rectangle(buttonLocX[4], buttonLocY[0], cellBtnWidth[4], cellBtnHeight[0]);
				_buttons[13].ClientRectangle = new Rectangle(buttonLocX[0], buttonLocY[0], cellBtnWidth[0], cellBtnHeight[0] + upperHeight + buttonHeightGap);
				_buttons[14].ClientRectangle = new Rectangle(buttonLocX[4], buttonLocY[1], cellBtnWidth[4], upperHeight);
			}

			if (Mode == NumericPadMode.Normal)
			{
				this.normalImage = ImagesManager.Keyboard.NumericKeypad;
				this.activeImage = ImagesManager.Keyboard.NumericKeypadActive;
				this.disableImage = ImagesManager.Keyboard.NumericKeypadDisable;
				// Setting IsScientificNum here also refreshes the control; Style is then applied
				// again so its Exp state still holds.
				IsScientificNum = true;
				this.Style = _PadStyle;

			}
			else
			{
				// This mode uses the NumPassword image for both the normal and disabled states and
				// turns Exp off.
				this.normalImage = ImagesManager.Keyboard.NumPassword;
				this.activeImage = ImagesManager.Keyboard.NumPassword_Active;
				this.disableImage = ImagesManager.Keyboard.NumPassword;
				IsScientificNum = false;
			}
		}

		/// <summary>
		/// 前綴和
		/// </summary>
		/// <param name="index">計算位置*** index < Array.Length ***</param>
		/// <param name="array">要計算的陣列</param>
		private int GetArrayBeforeSum(int index, int[] array, int gap)
		{
			// Sums the first index entries, then adds gap*(index+1): for index 2 over the widths,
			// 167+145 + 8*3 = 336; index 0 returns 0 with no gap.
			int sum = 0;
			for (int i = 0; i < index; i++)
			{
				sum += array[i];
			}
			if (index > 0) sum += gap * (index + 1);

			return sum;
		}
		#endregion

		protected override void Dispose(bool disposing)
		{
			try
			{
				if (disposing)
				{
					// Image references are only dropped here, not disposed; the buttons and the
					// timer are disposed and released.
					this.normalImage = null;
					this.activeImage = null;
					this.disableImage = null;

					if (_buttons != null)
					{
						foreach (NumericButton btn in _buttons)
						{
							if (btn != null)
							{
								btn.Dispose();
							}
						}

						Array.Clear(_buttons, 0, _buttons.Length);
						_buttons = null;
					}

					if (_holdingTimer != null)
					{
						_holdingTimer.Enabled = false;
                        _holdingTimer.Dispose();
						_holdingTimer = null;
					}
				}
			}
			catch { }
			finally
			{
				// Any exception during cleanup is swallowed, and base.Dispose runs in finally
				// either way.
				base.Dispose(disposing);
			}
		}
		#endregion

		#region 事件處理
		protected override void OnMouseDown(MouseEventArgs e)
		{
			// The hit test includes the right and bottom edges and the first match wins; the
			// 8-pixel gaps keep neighbouring keys from sharing a pixel, so a press in a gap leaves
			// -1.
			_activeIndex = -1;
			for (int i = 0; i < _buttons.Length; i++)
			{
				if (e.X >= _buttons[i].ClientRectangle.Left &&
					e.X <= _buttons[i].ClientRectangle.Left + _buttons[i].ClientRectangle.Width &&
					e.Y >= _buttons[i].ClientRectangle.Top &&
					e.Y <= _buttons[i].ClientRectangle.Top + _buttons[i].ClientRectangle.Height)
				{
					_activeIndex = i;
					break;
				}
			}

			// Pressed feedback is painted straight onto the control from the same rectangle of the
			// active image, outside OnPaint, so the next full repaint replaces it.
			Graphics g = this.CreateGraphics();
			Rectangle bmpRect;

			if (_activeIndex >= 0 && _buttons[_activeIndex].Enabled)
			{
				bmpRect = new Rectangle(_buttons[this._activeIndex].ClientRectangle.Left, _buttons[this._activeIndex].ClientRectangle.Y,
						_buttons[this._activeIndex].ClientRectangle.Width, _buttons[this._activeIndex].ClientRectangle.Height);

				GraphicsHelper.DrawImageWithDefaultColorKey(g, this.activeImage, bmpRect, bmpRect, KeyColor);
			}

			g.Dispose();

			if (_holdingTimer == null)
			{
				_holdingTimer = new System.Windows.Forms.Timer();
				_holdingTimer.Tick += new EventHandler(_holdingTimer_Tick);
			}

			// Each press restarts the timer at 500 ms, the delay before the first repeat.
			_holdingTimer.Interval = 500;
			_holdingTimer.Enabled = true;
		}

		void _holdingTimer_Tick(object sender, EventArgs e)
		{
			// After the first tick repeats come every 200 ms: holding '5' for one second repeats
			// at about 500, 700 and 900 ms, plus one click on release; Enter is left out so
			// holding it raises OnPadEnter at most once.
			_holdingTimer.Interval = 200;

			if (_activeIndex >= 0 && _buttons[_activeIndex].Enabled && _buttons[_activeIndex].Key != Keys.Enter)
			{
				OnBtnClicked(_buttons[_activeIndex]);
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			// The timer stops before the release is handled, so no repeat fires after it.
			if (_holdingTimer != null) _holdingTimer.Enabled = false;

			int actIndex = -1;
			for (int i = 0; i < _buttons.Length; i++)
			{
				if (e.X >= _buttons[i].ClientRectangle.Left &&
				    e.X <= _buttons[i].ClientRectangle.Left + _buttons[i].ClientRectangle.Width &&
				    e.Y >= _buttons[i].ClientRectangle.Top &&
				    e.Y <= _buttons[i].ClientRectangle.Top + _buttons[i].ClientRectangle.Height)
				{
                    actIndex = i;
					break;
				}
			}

			// The pressed key is redrawn from the normal image even when the release lands on
			// another key.
			if (_activeIndex >= 0 && _buttons[_activeIndex].Enabled)
			{
				Graphics g = this.CreateGraphics();
				var bmpRect = new Rectangle(_buttons[this._activeIndex].ClientRectangle.Left, _buttons[this._activeIndex].ClientRectangle.Y,
						_buttons[this._activeIndex].ClientRectangle.Width, _buttons[this._activeIndex].ClientRectangle.Height);

				GraphicsHelper.DrawImageWithDefaultColorKey(g, this.normalImage, bmpRect, bmpRect, KeyColor);
				
				g.Dispose();
			}

			// A click fires only when press and release hit the same enabled key; sliding off
			// cancels it.
			if (_activeIndex >= 0 && _activeIndex == actIndex && _buttons[_activeIndex].Enabled)
			{
				OnBtnClicked(_buttons[_activeIndex]);
			}
		}
		
		
		private void OnBtnClicked(NumericButton numericButton)
		{
			if (numericButton.Enabled)
			{
				Utils.TouchingSound();

				// Keys.Return and Keys.Enter share one value, so this branch is taken by the Enter
				// key.
				if (numericButton.Key == Keys.Return)
				{
					if (_holdingTimer != null)
					{
						// The timer is stopped and dropped on Enter; the next press creates a new
						// one.
						_holdingTimer.Enabled = false;
						_holdingTimer = null;
					}

					if (OnPadEnter != null) this.OnPadEnter(this,EventArgs.Empty);
				}
				else
				{
					// Other keys pass their button text, such as "+/-" or "Back", with their Keys
					// value; the handler decides what each one does.
					if (OnPadKeyPressed != null) this.OnPadKeyPressed(numericButton.Text,numericButton.Key);
				}
			}
		}
		#endregion

		#region 繪圖
		protected override void OnPaint(PaintEventArgs e)
		{
			// The whole frame is built in an off-screen bitmap and copied to the screen in one
			// draw.
			Bitmap offScreenBmp = new Bitmap(this.Width, this.Height);  // 開啟記憶體緩衝繪圖
			Graphics offG = Graphics.FromImage(offScreenBmp);
			Region ClipZone = new Region(this.ClientRectangle);
			offG.Clip = ClipZone;
			offG.Clear(ThemesManager.Theme.BackColor);

			// The full normal image goes down first; each disabled key's rectangle is then
			// overwritten with the same region of the disabled image.
			offG.DrawImage(this.normalImage, 0, 0);

			for (int i = 0; i < _buttons.Length; i++)
			{
				if (!_buttons[i].Enabled)
				{
					var bmpRect = new Rectangle(_buttons[i].ClientRectangle.Left, _buttons[i].ClientRectangle.Y, _buttons[i].ClientRectangle.Width, _buttons[i].ClientRectangle.Height);
					offG.DrawImage(this.disableImage, bmpRect, bmpRect, GraphicsUnit.Pixel);
				}
			}

			// With IsVacateArc set, the frame is copied through the KeyColor colour key instead of
			// drawn opaque.
			if (this.IsVacateArc)
				GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, offScreenBmp, this.ClientRectangle, this.ClientRectangle, KeyColor);
			else
				e.Graphics.DrawImage(offScreenBmp, 0, 0);

			offG.Dispose();
			offScreenBmp.Dispose();
			ClipZone.Dispose();
		}

		/// <summary>
		/// Left empty, so no background is erased before OnPaint draws the full frame over it.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e)
		{

		}
		#endregion

		/// <summary>
		/// Holds one key's state; the pad sets its rectangle and Enabled flag, and Key chooses
		/// which event a click raises.
		/// </summary>
		private class NumericButton : IDisposable
		{
			/// <summary>
			/// 按鈕上面的字
			/// </summary>
			public string Text
			{
				set
				{
					_text = value;
				}
				get
				{
					return _text;
				}
			}

			/// <summary>
			/// 取得或設置按鈕的長和寬
			/// </summary>
			public Rectangle ClientRectangle
			{
				set
				{
					_clientRectangle = value;
				}
				get
				{
					return _clientRectangle;
				}
			}

			/// <summary>
			/// 是否可用
			/// </summary>
			public bool Enabled
			{
				set
				{
					_Enabled = value;
				}
				get
				{
					return _Enabled;
				}
			}

			/// <summary>
			/// 取得或設置該按鈕對應的訊息。
			/// </summary>
			public Keys Key
			{
				set
				{
					_key = value;
				}
				get
				{
					return _key;
				}
			}

			private string _text = string.Empty;
			private Rectangle _clientRectangle = new Rectangle(0, 0, 0, 0);
			private bool _Enabled = true;
			/// <summary>
			/// The constructor always replaces this default with its key argument.
			/// </summary>
			private Keys _key = (Keys)Enum.Parse(typeof(Keys), "D0", true);

			/// <summary>
			/// 初始化ButtonOnNumPad實例
			/// </summary>
			/// <param name="text">顯示的按鈕文字</param>
			/// <param name="key">按鈕對應的訊息</param>
			public NumericButton(string text, Keys key)
			{
				Text = text;
				Key = key;
			}

			private bool disposed = false;

			~NumericButton()
			{
				// The finalizer passes false, so only the disposed flag is set.
				this.Dispose(false);
			}

			public void Dispose()
			{
				this.Dispose(true);
				GC.SuppressFinalize(this);
			}

			protected virtual void Dispose(bool disposing)
			{
				// Calls after the first do nothing.
				if (this.disposed) return;

				if (disposing)
				{
					this._text = string.Empty;
				}

				this.disposed = true;
			}
		}
	}
}
