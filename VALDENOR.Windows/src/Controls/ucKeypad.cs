/*
 * Implements an on-screen full keyboard that is drawn and hit-tested by one of five key panels
 * (lowercase, uppercase, numeric and two symbol pages), held in _currentPanel. Mouse down and up
 * are passed to the current panel, which returns a packed int keycode. OnBtnClick unpacks that
 * code into a key type and a character, then either raises one of the public events or switches
 * _currentPanel and repaints at once. A WinForms timer started on mouse down repeats the held key.
 * OnResize builds the panels and makes the uppercase panel current, so it must run before any
 * paint or mouse event reaches the control.
 */
using VALDENOR.Windows.Controls.Keyboard;
using VALDENOR.Windows.Helper;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using VALDENOR.Resources;
using VALDENOR.Resources.Strings;

namespace VALDENOR.Windows.Controls {
	public class ucKeypad : ucBaseControl {
		#region merge from ucFullkeyboardPanel
		private KeyData currentKey = new KeyData();
		/// <summary>
		/// Each panel gets a normal, an active and a disabled image for its layout.
		/// </summary>
		private Image uppercase = VALDENOR.Resources.ImagesManager.Keyboard.FullKeyboard_Uppercase;
		private Image uppercaseActive = VALDENOR.Resources.ImagesManager.Keyboard.FullKeyboard_UppercaseActive;
		private Image uppercaseDisable = VALDENOR.Resources.ImagesManager.Keyboard.FullKeyboard_UppercaseDisable;
		private Image lowercase = VALDENOR.Resources.ImagesManager.Keyboard.FullKeyboard_Lowercase;
		private Image lowercaseActive = VALDENOR.Resources.ImagesManager.Keyboard.FullKeyboard_LowercaseActive;
		private Image lowercaseDisable = VALDENOR.Resources.ImagesManager.Keyboard.FullKeyboard_LowercaseDisable;
		private Image number = VALDENOR.Resources.ImagesManager.Keyboard.FullKeyboard_Number;
		private Image numberActive = VALDENOR.Resources.ImagesManager.Keyboard.FullKeyboard_NumberActive;
		private Image numberDisable = VALDENOR.Resources.ImagesManager.Keyboard.FullKeyboard_NumberDisable;
		private Image symbol = VALDENOR.Resources.ImagesManager.Keyboard.FullKeyboard_Symbol;
		private Image symbolActive = VALDENOR.Resources.ImagesManager.Keyboard.FullKeyboard_SymbolActive;
		private Image symbolDisable = VALDENOR.Resources.ImagesManager.Keyboard.FullKeyboard_SymbolDisable;
		// symbol2: 第二页符号面板
		private Image symbol2 = VALDENOR.Resources.ImagesManager.Keyboard.FullKeyboard_Symbol2;
		private Image symbolActive2 = VALDENOR.Resources.ImagesManager.Keyboard.FullKeyboard_SymbolActive2;
		private Image symbolDisable2 = VALDENOR.Resources.ImagesManager.Keyboard.FullKeyboard_SymbolDisable2;

		private List<ucKeyPanel> panels = new List<ucKeyPanel>();
		private ucKeyPanel _lowercasePanel;
		private ucKeyPanel _uppercasePanel;
		private ucKeyPanel _numericPanel;
		private ucKeyPanel _symbolPanel;
		private ucKeyPanel _symbolPanelPage2;
		private ucKeyPanel _currentPanel;

		public bool IsSupportLanguageChange {
			get { return this.isSupportLanguageChange; }
			set {
				this.isSupportLanguageChange = value;
				// Turning support off also forces IsChinese to false, which raises the language
				// event if it was true.
				if(!this.isSupportLanguageChange) this.IsChinese = false;
			}
		}
		public bool IsChinese {
			get { return this.isChinese; }
			set {
				// The language event fires only on an actual change, after the new value is
				// stored.
				if(this.isChinese != value) {
					this.isChinese = value;
					if(this.changelanguagehandler != null) this.changelanguagehandler(this.isChinese);
				}
			}
		}
		private bool isChinese = false;
		private bool IsLowercase {
			get { return this.isLowercase; }
			set { this.isLowercase = value; }
		}
		private bool isSupportLanguageChange = false;
		private bool isLowercase = false;


		public new Size Size {
			get { return base.Size; }
			// Any assigned size is ignored; the control is always set to 800 by 341.
			set { base.Size = new System.Drawing.Size(FULLKEYBOARD_WIDTH, FULLKEYBOARD_HEIGHT); }
		}
		private bool ShouldSerializeWidth() {
			// Width is always written by the designer, whatever its value.
			return true;
		}
		#endregion

		/// <summary>
		/// Created on the first mouse down and reused after that. _holdKeyCode is the code repeated
		/// while the timer runs, and 0 means none.
		/// </summary>
		private Timer _holdingTimer = null;
		private int _holdKeyCode = 0;
		public ucKeypad()
			: base() {
			this.BackColor = ThemesManager.Theme.FullScreenBackColor;
			this.IsVacateArc = true;
			// KeyColor is the colour keyed out when IsVacateArc makes painting go through
			// GraphicsHelper.
			this.KeyColor = ThemesManager.Theme.BackColor;
			#region merge from ucFullkeyboardPanel
			this.panels.Add(this._lowercasePanel);
			this.panels.Add(this._numericPanel);
			this.panels.Add(this._symbolPanel);
			this.panels.Add(this._symbolPanelPage2);
			this.panels.Add(this._uppercasePanel);
			#endregion
		}

		#region merge from ucFullkeyboardPanel
		private const int FULLKEYBOARD_HEIGHT = 341;
		private const int FULLKEYBOARD_WIDTH = 800;

		protected override void OnResize(EventArgs e) {
			base.OnResize(e);
			// Each resize rebuilds all five panels with the current language settings and returns
			// to the uppercase panel, dropping whatever panel was showing.
			if(!this.IsSupportLanguageChange) this.IsChinese = false;
			this._lowercasePanel = new ucLowercaseKeyPanel(
				this.IsSupportLanguageChange, this.IsChinese,
				lowercase, lowercaseActive, lowercaseDisable);
			this._uppercasePanel = new ucUppercaseKeyPanel(
				this.IsSupportLanguageChange, this.IsChinese,
				uppercase, uppercaseActive, uppercaseDisable);
			this._numericPanel = new ucNumericKeyPanel(
				this.IsSupportLanguageChange, this.IsChinese,
				number, numberActive, numberDisable);
			this._symbolPanel = new ucSymbolKeyPanel(
				this.IsSupportLanguageChange, this.IsChinese,
				symbol, symbolActive, symbolDisable);
			this._symbolPanelPage2 = new ucSymbolKeyPanelPage2(
				this.IsSupportLanguageChange, this.isChinese,
				symbol2, symbolActive2, symbolDisable2);
			//初始化UI
			this._currentPanel = this._uppercasePanel;
		}

		/// <summary>
		/// Handler fields behind the custom events below; they are invoked directly, each after a
		/// null check.
		/// </summary>
		private OnFullKeyboardClickEventHander keyclickhandler = null;
		private OnFullboardMultiCharsClickEventHander multicharshandler = null;
		private OnKeyboardEnterEventHander entercklickhandler = null;
		private OnKeyboardLanguageChangedEventHandler changelanguagehandler = null;
		public event OnFullKeyboardClickEventHander OnFullKeyboardClick {
			// Synchronized makes add and remove lock on the instance, so subscriptions from
			// several threads do not lose updates.
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add { keyclickhandler += value; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove { keyclickhandler -= value; }
		}
		public event OnFullboardMultiCharsClickEventHander OnMultiCharsClick {
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add { multicharshandler += value; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove { multicharshandler -= value; }
		}
		public event OnKeyboardEnterEventHander OnKeyboardEnter {
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add { entercklickhandler += value; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove { entercklickhandler -= value; }
		}
		public event OnKeyboardLanguageChangedEventHandler OnKeyboardLanguageChanged {
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add { changelanguagehandler += value; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove { changelanguagehandler -= value; }
		}
		#endregion

		protected override void OnMouseDown(MouseEventArgs e) {
			// Lets the panel draw its pressed state on a temporary Graphics that is disposed right
			// after.
			Graphics g = this.CreateGraphics();
			this._currentPanel.OnMouseDown(g, e.X, e.Y);
			g.Dispose();

			if(_holdingTimer == null) {
				_holdingTimer = new Timer();
				_holdingTimer.Tick += new EventHandler(_holdingTimer_Tick);
			}
			// The code under the press point is remembered. The first repeat comes after 500 ms,
			// then _holdingTimer_Tick shortens the interval to 200 ms, so holding for one second
			// repeats at about 500, 700 and 900 ms before the release click.
			_holdKeyCode = this._currentPanel.GetKeycode(e.X, e.Y);
			_holdingTimer.Interval = 500;
			_holdingTimer.Enabled = true;
		}

		private void _holdingTimer_Tick(object sender, EventArgs e) {
			_holdingTimer.Interval = 200;
			this.OnBtnClick(_holdKeyCode);
		}

		protected override void OnMouseUp(MouseEventArgs e) {
			// Release ends repeating, then sends one click for whatever key the panel finds under
			// the release point.
			if(_holdingTimer != null) _holdingTimer.Enabled = false;
			_holdKeyCode = 0;

			Graphics g = this.CreateGraphics();
			int keycode = this._currentPanel.OnMouseUp(g, e.X, e.Y);
			this.OnBtnClick(keycode);
			g.Dispose();
		}

		private void OnBtnClick(int keycode) {
			// 0 means no key, which covers a release off any key and a tick after the hold code
			// was cleared.
			if(keycode == 0) return;

			Utils.TouchingSound();

			// 转换整个keycode
			byte[] kc = BitConverter.GetBytes(keycode);
			// kc holds the bytes in machine order, low byte first on little-endian systems. The
			// type is built from the two low bytes swapped, and the character from the two high
			// bytes swapped. For example, 0x41000100 gives the bytes 00 01 00 41, which yield type
			// 1 and character 'A'.
			ucKeyType _type = (ucKeyType)BitConverter.ToInt16(
				new byte[2] { kc[1], kc[0] }, 0); //注意字节顺序
			char _key = BitConverter.ToChar(new byte[2] { kc[3], kc[2] }, 0); //注意字节顺序

			#region
			// Single characters go to OnFullKeyboardClick unchanged.
			if(_type == ucKeyType.SignleChar) {
				if(this.keyclickhandler != null)
					this.keyclickhandler(_key);
			} else if(_type == ucKeyType.MultiChars) {
				//-- 网址特殊按键 www., .com, ...
				if(_key == '!') {
					// For the MultiChars type only '!', '"' and '#' produce text; other characters
					// do nothing, and this branch never repaints.
					if(this.multicharshandler != null)
						this.multicharshandler("www.");
				} else if(_key == '"') {
					if(this.multicharshandler != null)
						this.multicharshandler(".com");
				} else if(_key == '#') {
					if(this.multicharshandler != null)
						this.multicharshandler("...");
				}
			} else {
				#region 双-多字节
				// Every character in the switch below, including unknown ones, is followed by an
				// immediate repaint of the current panel, unless Enter clears this flag.
				bool _shouldRefresh = true;
				switch(_key) {
					case '\x10': {		//List View To "123, All UpperCase" View
							_currentPanel = _numericPanel;
							// RefreshPanelKey is given the current language before the panel is
							// drawn.
							_currentPanel.RefreshPanelKey(this.IsChinese);
							break;
						}
					case '\b': {		//BackSpace
							if(this.keyclickhandler != null)
								this.keyclickhandler(_key);
							break;
						}
					case '\n': {		//符号面板
							_currentPanel = _symbolPanel;
							_currentPanel.RefreshPanelKey(this.IsChinese);
							break;
						}
					case '\x0B': {		//第二页符号面板
							_currentPanel = _symbolPanelPage2;
							_currentPanel.RefreshPanelKey(this.IsChinese);
							break;
						}
					case '\x11': {		// Chinese And English
							// Switching into Chinese always shows the lowercase panel; switching
							// out returns to whichever case IsLowercase records.
							this.IsChinese = !this.IsChinese;
							if(IsChinese) {
								_currentPanel = _lowercasePanel;
								_currentPanel.RefreshPanelKey(this.IsChinese);
							} else {
								if(!IsLowercase) {
									_currentPanel = _uppercasePanel;
									_currentPanel.RefreshPanelKey(this.IsChinese);
								} else {
									_currentPanel = _lowercasePanel;
									_currentPanel.RefreshPanelKey(this.IsChinese);
								}
							}
							break;
						}
					case '\x12': {		//返回字母面板
							// Makes the same choice as the language toggle, without changing the
							// language.
							if(IsChinese) {
								_currentPanel = _lowercasePanel;
								_currentPanel.RefreshPanelKey(this.IsChinese);
							} else {
								if(!IsLowercase) {
									_currentPanel = _uppercasePanel;
									_currentPanel.RefreshPanelKey(this.IsChinese);
								} else {
									_currentPanel = _lowercasePanel;
									_currentPanel.RefreshPanelKey(this.IsChinese);
								}
							}
							break;
						}
					case '\x13': {		//数字面板
							_currentPanel = _numericPanel;
							_currentPanel.RefreshPanelKey(this.IsChinese);
							break;
						}
					case '\x14': {		//符号面板
							_currentPanel = _symbolPanel;
							_currentPanel.RefreshPanelKey(this.IsChinese);
							break;
						}
					case '\x0F': {		//大小写切换
							// IsLowercase is kept across panel switches, so returning from numbers
							// or symbols restores the last chosen case.
							this.IsLowercase = !IsLowercase;
							if(IsLowercase) {
								_currentPanel = _lowercasePanel;
								_currentPanel.RefreshPanelKey(this.IsChinese);
							} else {
								_currentPanel = _uppercasePanel;
								_currentPanel.RefreshPanelKey(this.IsChinese);
							}
							break;
						}
					case '\x07': {
							// Like backspace, this character is forwarded as a plain key to
							// OnFullKeyboardClick.
							if(this.keyclickhandler != null)
								this.keyclickhandler(_key);
							break;
						}
					case '\r': {      //return, handled only for english input
							// In Chinese mode Enter raises no event here, but the panel is still
							// repainted.
							if(!IsChinese) {
								if(_holdingTimer != null) {
									_holdingTimer.Enabled = false;
									// The hold timer is stopped and dropped without Dispose, so a
									// held Enter never repeats; the next mouse down creates a new
									// timer.
									_holdingTimer = null;
								}
								_shouldRefresh = false;
								if(this.entercklickhandler != null)
									this.entercklickhandler();
							}
							break;
						}
					default: {					// 认为是双-多字节
							break;
						}
				}//-- switch(_key)

				if(_shouldRefresh) {
					// Draws through CreateGraphics at once instead of waiting for a paint message,
					// so the new panel appears while the click is being handled.
					Graphics g = this.CreateGraphics();
					Bitmap buffer = new Bitmap(this.Width, this.Height);
					Graphics bufferg = Graphics.FromImage(buffer);
					_currentPanel.OnPaint(bufferg);
					// With IsVacateArc the buffer is drawn with KeyColor keyed out through
					// GraphicsHelper; otherwise it is copied whole.
					if(this.IsVacateArc)
						GraphicsHelper.DrawImageWithDefaultColorKey(g, buffer, this.ClientRectangle, this.ClientRectangle, this.KeyColor);
					else
						g.DrawImage(buffer, 0, 0);
					bufferg.Dispose();
					buffer.Dispose();
					g.Dispose();
				}
				#endregion

			}
			#endregion
		}

		/// <summary>
		/// Uses the same off-screen buffering as OnBtnClick, so both paths give identical output.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e) {
			Graphics g = e.Graphics;
			Bitmap buffer = new Bitmap(this.Width, this.Height);
			Graphics bufferg = Graphics.FromImage(buffer);
			this._currentPanel.OnPaint(bufferg);

			if(this.IsVacateArc)
				GraphicsHelper.DrawImageWithDefaultColorKey(g, buffer, this.ClientRectangle, this.ClientRectangle, this.KeyColor);
			else
				g.DrawImage(buffer, 0, 0);

			bufferg.Dispose();
			buffer.Dispose();
		}

		/// <summary>
		/// Left empty so the background is not erased before the buffered draw, which covers the
		/// whole control.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e) {
		}

		protected override void Dispose(bool disposing) {
			// Stops and disposes the timer before base disposal, so no tick runs on a disposed
			// control.
			if(this._holdingTimer != null) {
				this._holdingTimer.Enabled = false;
				this._holdingTimer.Dispose();
				this._holdingTimer = null;
			}
			base.Dispose(disposing);
		}
	}
}
