/*
 * Holds static state and helpers shared by the controls: global touch and click flags, optional
 * sound callbacks, recursive locking of a control tree, click interception while the screen is
 * locked, a simulated gesture message, and geometry that fits rectangles inside a circle of radius
 * 380 centred at 400. All state is static, so every form and control in the process sees the same
 * values.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using VALDENOR.Windows.Controls;

namespace VALDENOR.Windows {
	public sealed class Utils {
		private static bool touchEnabled = true;
		private static bool clickEnabled = true;
		private static bool splashParentUnEnable = false;

		public static Rectangle ScreenRectangle
		{
			get { return Screen.PrimaryScreen.Bounds; }
		}
		public static bool TouchEnabled {
			get { return Utils.touchEnabled; }
			set { Utils.touchEnabled = value; }
		}
		public static bool ClickEnabled {
			get { return Utils.clickEnabled; }
			set { Utils.clickEnabled = value; }
		}
		public static bool SplashParentUnEnable {
			get { return Utils.splashParentUnEnable; }
			set { Utils.splashParentUnEnable = value; }
		}

		/// <summary>
		/// Null by default. The sounds are whatever the host assigns here, and nothing plays while
		/// they are unset.
		/// </summary>
		public static Action TouchingAction = null;
		/// <summary>
		/// 触摸相应声音
		/// </summary>
		public static void TouchingSound() {
			if(TouchingAction != null) TouchingAction();
		}
		public static Action PromptAction = null;
		/// <summary>
		/// 相应界面声音
		/// </summary>
		internal static void PromptSound() {
			if(PromptAction != null) PromptAction();
		}

		/// <summary>
		/// 锁定窗体中的控件
		/// </summary>
		/// <param name="form"></param>
		/// <param name="locked"></param>
		public static void LockControls(Control form, bool locked) {
			foreach(Control control in form.Controls) {
				// Containers lock only if they are ucPanel or ucUserControl, but are always
				// searched recursively; controls without children lock only if they are
				// ucBaseControl.
				if(control.Controls.Count > 0) {
					if(control is ucPanel) {
						((ucPanel)control).Locked = locked;
					}
					if(control is ucUserControl) {
						((ucUserControl)control).Locked = locked;
					}

					LockControls(control, locked);
				} else {
					if(control is ucBaseControl) {
						((ucBaseControl)control).Locked = locked;
					}
				}
			}
		}

		/// <summary>
		/// 锁屏时 拦截触控事件
		/// </summary>
		/// <param name="locked"></param>
		/// <returns>true:事件已被拦截 false:事件未被拦截</returns>
		public static bool IsClickEventHandled(bool locked) {
			if(ClickEnabled) {
				//ScreenLocker.Entity.Locked代表当前屏幕状态
				if(ScreenLocker.Entity.Locked && locked && ScreenLocker.Entity.OnScreentLockPrompt != null) {
					//ScreenLocker.Entity.OnScreentLockPrompt代表锁屏状态下的提示
					if(ScreenLocker.Entity.OnScreentLockPrompt != null) ScreenLocker.Entity.OnScreentLockPrompt();
					// A click is handled only when the screen is locked, the caller passes true
					// and a prompt is set; the prompt is shown and the click is consumed.
					return true;
				}
			} else {
				// A disabled click flag swallows exactly one click: the flag is switched back on
				// and that click is reported as handled.
				ClickEnabled = true;
				return true;
			}
			return false;
		}

		/// <summary>
		/// 模拟触控
		/// </summary>
		/// <param name="handle"></param>
		/// <param name="x"></param>
		/// <param name="y"></param>
		public static void OnTouch(IntPtr handle, int x, int y) {
			SelreFen.OS.GESTUREINFO gi = new SelreFen.OS.GESTUREINFO();
			gi.cbSize = System.Runtime.InteropServices.Marshal.SizeOf(gi);
			gi.dwFlags = 0x00000001 | 0x00000004;
			gi.dwID = 10;
			// Coordinates are cast to short, so values beyond its range wrap.
			gi.ptsLocation = new SelreFen.OS.POINTS { X = (short)x, Y = (short)y };

			SelreFen.OS.Native.Gesture(handle, ref gi, null);
		}
		public static void OnTouch(IntPtr handle) {
			// Sends the gesture at point (0, 0).
			OnTouch(handle, 0, 0);
		}

		public static int CalculateOtherCoordinate(int xy) {
			if(xy < 20) xy = 20;
			if(xy > 780) xy = 780;
			// Returns half the chord of a circle of radius 380 (380 squared is 144400) centred at
			// 400, at coordinate xy. Input is clamped to 20..780, so the result runs from 0 at the
			// ends to 380 at the centre; for example, xy 172 gives sqrt(144400 - 228*228) = 304.
			int result = (int)Math.Sqrt(144400 - (xy - 400) * (xy - 400));
			return result;
		}

		public static Point[] CalulatePoints(Point location, Size size, int border) {
			// Half the border is used as the inset on each side.
			border = border / 2;

			Point[] points = new Point[4];

			int xy = location.Y;
			int other = CalculateOtherCoordinate(xy);
			int xfrom = location.X;
			int xto = location.X + size.Width;
			// Corners run top-left, top-right, bottom-left, bottom-right. Each x is the circle
			// edge moved inward by the half border, then clamped to the rectangle's own left and
			// right. For example, location (0, 172), size (800, 456) and border 8 give a top y of
			// 176 with x 100 and 700, and a bottom y of 624 with the same x.
			points[0] = new Point(400 - other + border < xfrom ? xfrom : 400 - other + border, xy + border);
			points[1] = new Point(400 + other - border > xto ? xto : 400 + other - border, xy + border);

			// The bottom corners use the circle width at the bottom edge itself, then move up by
			// the half border.
			xy = location.Y + size.Height;
			other = CalculateOtherCoordinate(xy);
			points[2] = new Point(400 - other + border < xfrom ? xfrom : 400 - other + border, xy - border);
			points[3] = new Point(400 + other - border > xto ? xto : 400 + other - border, xy - border);

			return points;
		}
	}
}
