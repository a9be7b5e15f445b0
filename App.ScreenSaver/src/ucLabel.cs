/*
 * A control that paints its text, and optionally an image at its right edge, into an off-screen
 * bitmap filled with the parent's back colour, then copies that bitmap to the screen in one draw.
 * Setting Text also measures a single "8" and the whole text. GoLeafing passes these sizes to two
 * LocationData trackers and lets one of them adjust the caller's drift step and direction.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using VALDENOR.Windows.Helper;
using System.Drawing.Imaging;

namespace App.ScreenSaver
{
	public class ucLabel : Control
	{
		#region " Constructor "

		public ucLabel()
		{
			InitializeComponent();

			// Both trackers start from the same values, 400 and (400, 400).
			LastCharLocation = new LocationData(400, new Point(400, 400));
			FirstCharLocation = new LocationData(400, new Point(400, 400));
		}

		#endregion

		#region " Component "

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
			components = new System.ComponentModel.Container();
		}

		#endregion

		#region " Enum "

		/// <summary>
		/// Decodes by numeric range: below 0xF is top, below 0xFF middle, anything larger bottom.
		/// </summary>
		private VerticalAlignment VerticalAlign(Alignment align)
		{
			uint aligin = (uint)align;
			if (aligin < 0xF)
			{
				return VerticalAlignment.Top;
			}
			else
			{
				if (aligin < 0xFF)
				{
					return VerticalAlignment.Middle;
				}
				else
				{
					return VerticalAlignment.Bottom;
				}
			}
		}

		private HorizontalAlignment HorizonAlign(Alignment align)
		{
			uint aligin = (uint)align;
			// Right is tested before centre, so a value carrying bits of both masks is treated as
			// right-aligned.
			if ((aligin & 0x444) != 0)
			{
				return HorizontalAlignment.Right;
			}
			else
			{
				if ((aligin & 0x222) != 0)
				{
					return HorizontalAlignment.Center;
				}
				else
				{
					return HorizontalAlignment.Left;
				}
			}
		}

		#endregion

		#region " Properties "

		public override string Text
		{
			get
			{
				return text;
			}
			set
			{
				text = value;

				// Measuring needs a Graphics, taken from a throwaway bitmap of the control's size;
				// Width and Height must be positive or the Bitmap constructor throws.
				Bitmap bitmap = new Bitmap(Width, Height);
				Graphics g = Graphics.FromImage(bitmap);

				singleSize = g.MeasureString("8", Font).ToSize();
				mulSize = g.MeasureString(Text, Font).ToSize();

				bitmap.Dispose();
				g.Dispose();
				Invalidate();
			}
		}

		public Image Image
		{
			get { return this.image; }
			set
			{
				// Repaints at once, and only when a different image is assigned.
				if (this.image != value)
				{
					this.image = value;
					this.Refresh();
				}
			}
		}

		public Alignment Alignment
		{
			get { return alignment; }
			set { alignment = value; }
		}

		#endregion
		#region "ShouldSerialize"

		private Boolean ShouldSerializeAlignment()
		{
			// Lets the designer skip writing the default MiddleCenter value.
			return !(Alignment == Alignment.MiddleCenter);
		}

		#endregion
		#region " Paint Methods "

		protected override void OnPaint(PaintEventArgs pe)
		{
			Bitmap bitmap = new Bitmap(Width, Height);
			Graphics g = Graphics.FromImage(bitmap);

			// Needs a parent; the control is not see-through and copies the parent's back colour
			// instead.
			g.Clear(Parent.BackColor);

			HorizontalAlignment hAlign = HorizonAlign(this.Alignment);

			StringFormat format = new StringFormat();
			if (hAlign == HorizontalAlignment.Center)
			{
				format.Alignment = StringAlignment.Center;
			}
			else if (hAlign == HorizontalAlignment.Left)
			{
				format.Alignment = StringAlignment.Near;
			}
			else
			{
				format.Alignment = StringAlignment.Far;
			}
			// Only horizontal alignment is honoured; text always starts at the top of the client
			// area.
			format.LineAlignment = StringAlignment.Near;

			Brush brush = new SolidBrush(this.ForeColor);
			g.DrawString(Text, Font, brush, this.ClientRectangle, format);

			if (Image != null)
			{
				ImageAttributes ImgAtt = new ImageAttributes();
				ImgAtt.SetColorKey(ForeColor, ForeColor);

				GraphicsHelper.DrawImageWithDefaultColorKey(g, Image, ClientRectangle, new Rectangle(0, 0, image.Width, image.Height), VALDENOR.Windows.Helper.Alignment.MiddleRight);
			}

			brush.Dispose();

			pe.Graphics.DrawImage(bitmap, 0, 0);

			bitmap.Dispose();
			g.Dispose();
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{

		}

		#endregion

		#region " Fields "

		private System.ComponentModel.IContainer components = null;
		private Alignment alignment = Alignment.MiddleCenter;
		private Image image = null;

		#endregion

		Size singleSize;
		Size mulSize;

		private String text;

		public LocationData FirstCharLocation;
		public LocationData LastCharLocation;

		#region " Logic "

		public void GoLeafing(ref int step_X, ref int dir_X, ref int step_Y, ref int dir_Y)
		{
			int next_Right = this.Right + step_X * dir_X;
			int next_Top = this.Top + step_Y * dir_Y;
			int next_Bottom = this.Bottom + step_Y * dir_Y;

			int left1 = FirstCharLocation.CalculateLocation(next_Right, next_Top, next_Bottom, singleSize);
			int left2 = LastCharLocation.CalculateLocation(next_Right, next_Top, next_Bottom, singleSize, mulSize);

			// The tracker whose result lies farther from 400 adjusts the step and direction, and
			// ties go to LastCharLocation. Example: left1 380 and left2 430 give distances 20 and
			// 30, so LastCharLocation decides.
			if (Math.Abs(left1 - 400) > Math.Abs(left2 - 400))
			{
				FirstCharLocation.CheakPoint(ref step_X, ref dir_X, ref step_Y, ref dir_Y);
			}
			else
			{
				LastCharLocation.CheakPoint(ref step_X, ref dir_X, ref step_Y, ref dir_Y);
			}
		}

		#endregion
	}
}
