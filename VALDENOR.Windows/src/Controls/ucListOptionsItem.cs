/*
 * A touch list row that shows a heading on the left and, on the right, either two or three
 * tappable segments for picking one option or, in the view styles, only the chosen option's text
 * or image. Segment layout lives in _DestRects, rebuilt by ResetDestRects on resize or when
 * OptionCount changes, and both hit-testing in OnTap and segment drawing read those rectangles.
 * OnPaint composes the whole row in an off-screen bitmap (backdrop, border, heading, then
 * style-specific content) and copies it out in one step. A tap redraws the touched segment
 * straight to the screen before SelectedIndex triggers a full repaint. Heading and option texts
 * come either from stored values or from StringsManager keywords, and the keywords take
 * precedence.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel.Design;
using VALDENOR.Windows.Helper;
using VALDENOR.Resources;

namespace VALDENOR.Windows.Controls
{
	/// <summary>
	/// The aliases share the values of the four base styles, so code comparing ItemStyle cannot
	/// tell them apart: Confirm or None make the row tappable exactly like TextEdit, while Normal,
	/// List, Disabled and ReadOnly paint as TextView and ignore taps.
	/// </summary>
	public enum ListOptionsItemStyle { TextEdit, ImageEdit, TextView, ImageView,
		// Other names the setting screens use: a fixed value shown, or one to choose.
		Normal = TextView, List = TextView, Confirm = TextEdit, None = TextEdit, Disabled = TextView, ReadOnly = TextView }
	public delegate void OnOptionsSelectedChangedHandler(object sender, EventArgs e);

	public class ucListOptionsItem : ucBaseControl
	{
		/// <summary>
		/// Explicit add/remove store handlers in this field; the delegate is invoked only from
		/// OnTap, so setting SelectedIndex in code raises no event.
		/// </summary>
		private OnOptionsSelectedChangedHandler onOptionsSelectedChanged = null;
		public event OnOptionsSelectedChangedHandler OnOptionsSelectedChanged
		{
			add
			{
				onOptionsSelectedChanged += value;
			}
			remove
			{
				onOptionsSelectedChanged -= value;
			}
		}

		private object bindingObject = null;
		public object BindingObject
		{
			get
			{
				return bindingObject;
			}
			set
			{
				bindingObject = value;
			}
		}

		/// <summary>
		/// The Windows Forms designer finds these private ShouldSerialize methods by name and
		/// writes the matching property into generated code only when the method returns true; the
		/// ones that return false keep their property out of designer code entirely.
		/// </summary>
		private bool ShouldSerializeBindingObject()
		{
			return BindingObject != null;
		}

		private bool border = false;
		public bool Border
		{
			get
			{
				return border;
			}
			set
			{
				border = value;
			}
		}

		private bool ShouldSerializeBorder()
		{
			return Border == true;
		}

		private int borderWidth = 1;
		public int BorderWidth
		{
			get
			{
				return borderWidth;
			}
			set
			{
				borderWidth = value;
			}
		}

		private bool ShouldSerializeBorderWidth()
		{
			return BorderWidth != 1;
		}


		private Color borderColor = ThemesManager.Theme.ListItemBorderClr;
		public Color BorderColor
		{
			get
			{
				return borderColor;
			}
			set
			{
				borderColor = value;
			}
		}

		private bool ShouldSerializeBorderColor()
		{
			return BorderColor != ThemesManager.Theme.ListOptItemBorderClr;
		}

		private bool topBorder = false;
		public bool TopBorder
		{
			get
			{
				return topBorder;
			}
			set
			{
				topBorder = value;
			}
		}

		private bool ShouldSerializeTopBorder()
		{
			return TopBorder == true;
		}

		private ListOptionsItemStyle _ItemSytle = ListOptionsItemStyle.TextEdit;
		public ListOptionsItemStyle ItemStyle
		{
			get
			{
				return _ItemSytle;
			}
			set
			{
				// Refresh runs only on a real change, so assigning the current style again costs
				// no repaint.
				if (_ItemSytle == value)
					return;
				_ItemSytle = value;
				Refresh();
			}
		}

		private bool ShouldSerializeItemStyle()
		{
			return ItemStyle != ListOptionsItemStyle.TextEdit;
		}

		private bool ShouldSerializeFont()
		{
			// Font is serialized when any of name, size or style differs from the defaults.
			return !Font.Name.Equals("Lucida Sans Unicode") || Font.Size != 16 || Font.Style != FontStyle.Bold;
		}

		/// <summary>
		/// TextFont draws the option texts in segments and in the view styles; the heading uses the
		/// control's Font instead.
		/// </summary>
		private Font textFont = new Font("Lucida Sans Unicode", 15F, FontStyle.Bold);
		public Font TextFont
		{
			get { return textFont; }
			set { textFont = value; }
		}

		private bool ShouldSerializeTextFont()
		{
			return !textFont.Name.Equals("Lucida Sans Unicode") || textFont.Size != 15F || textFont.Style != FontStyle.Bold;
		}

		private Image headImage = null;
		public Image HeadImage
		{
			get { return headImage; }
			set { headImage = value; }
		}

		private bool ShouldSerializeHeadImage()
		{
			return HeadImage != null;
		}

		private bool headImageVisible = false;
		public bool HeadImageVisible
		{
			get { return headImageVisible; }
			set { headImageVisible = value; }
		}

		private bool ShouldSerializeHeadImageVisible()
		{
			return HeadImageVisible == true;
		}

		private string headText = null;
		public string HeadText
		{
			get
			{
                // A non-empty keyword wins over the stored text; the stored value is the fallback
                // when the keyword is empty or StringsManager returns an empty string.
                if (!string.IsNullOrEmpty(LocalizableHeadTextKeyword))
                {
                    string text = StringsManager.GetString(LocalizableHeadTextKeyword);
                    if (!string.IsNullOrEmpty(text))
                        return text;
                }

                return headText;
			}
            set
            {
                headText = value;
            }
		}

		private bool ShouldSerializeHeadText()
		{
			return string.IsNullOrEmpty(HeadText) == false;
		}

        private string localHeadTextKeyword = string.Empty;
        public string LocalizableHeadTextKeyword
        {
            get
            {
                return localHeadTextKeyword;
            }
            set
            {
                // Refresh runs on every assignment, even of the same keyword, so the heading is
                // redrawn with the newly resolved text.
                localHeadTextKeyword = value; Refresh();
            }
        }
        private bool ShouldSerializeLocalizableTextKeyword()
        {
            return string.IsNullOrEmpty(LocalizableHeadTextKeyword) == false;
        }

		private VerticalAlignment headTextAlign = VerticalAlignment.Middle;
		public VerticalAlignment HeadTextAlign
		{
			get { return headTextAlign; }
			set { headTextAlign = value; }
		}

		private bool ShouldSerializeHeadTextAlign()
		{
			return false;
		}


		private bool autoAdjustmentFont = true;
		public bool AutoAdjustmentFont
		{
			get
			{
				return autoAdjustmentFont;
			}
			set
			{
				autoAdjustmentFont = value;
			}
		}

		private bool ShouldSerializeAutoAdjustmentFont()
		{
			return autoAdjustmentFont == false;
		}

		private int _OptionCount = 2;
		public int OptionCount
		{
			get
			{
				return _OptionCount;
			}
			set
			{
				// Values outside 2 to 3 are ignored without error, and an accepted value rebuilds
				// the segment rectangles at once so hit-testing matches the new count.
				if (value >= 2 && value <= 3)
				{
					_OptionCount = value;
					ResetDestRects();
				}
			}
		}

		private bool ShouldSerializeOptionCount()
		{
			return _OptionCount != 0 && _OptionCount != 2;
		}

		private string[] _OptionTexts = null;
		public string[] OptionsTexts
		{
			get
			{
                // Without keywords the stored array is returned as is; with keywords the stored
                // array is replaced on every read, discarding anything assigned through the
                // setter.
                if (LocalizeableOptionsTextKeywords == null)
                {
                    return _OptionTexts;
                }
                else
                {
                    // The rebuilt array is always OptionCount long: keywords past the count are
                    // ignored, empty keywords give empty strings, and positions with no keyword
                    // stay null, e.g. count 3 with two keywords leaves the third entry null.
                    _OptionTexts = new string[_OptionCount];
                    for (int i = 0; i < LocalizeableOptionsTextKeywords.Length && i < _OptionTexts.Length; i++)
                    {
                        if (!string.IsNullOrEmpty(LocalizeableOptionsTextKeywords[i]))
                            _OptionTexts[i] = StringsManager.GetString(LocalizeableOptionsTextKeywords[i]);
                        else
                            _OptionTexts[i] = string.Empty;
                    }
                    return _OptionTexts;
                }
			}
			set
			{
				_OptionTexts = value;
			}
		}

		private bool ShouldSerializeOptionTexts()
		{
			return _OptionTexts != null;
		}

		/// <summary>
		/// A fixed three-entry array with no setter, so callers change entries in place; OnTap and
		/// both drawing paths index it by option, and a false entry blocks taps on that option and
		/// switches its text to ForeColor.
		/// </summary>
		private bool[] _OptionEnables = new bool[] { true, true, true };
        public bool[] OptionEnables
        {
            get
            {
                return _OptionEnables;
            }
        }

        private string[] _LocalizableOptionsTextKeywords = null;
        public string[] LocalizeableOptionsTextKeywords
        {
            get
            {
                return _LocalizableOptionsTextKeywords;
            }
            set
            {
                _LocalizableOptionsTextKeywords = value;
            }
        }

		private Image[] _OptionImages = null;
		public Image[] OptionImages
		{
			get { return _OptionImages; }
			set { _OptionImages = value; }
		}

		private bool ShouldSerializeOptionImages()
		{
			return _OptionImages != null;
		}

		static Image[] ThreeOptionImages;
		static Image[] ThreeOptionActiveImages;
		static Image[] TwoOptionImages;
		static Image[] TwoOptionActiveImages;

		/// <summary>
		/// The segment images are loaded once for the type and shared by every instance;
		/// MarginRight is the gap kept between the rightmost segment or view image and the right
		/// edge.
		/// </summary>
		static ucListOptionsItem()
		{
			ThreeOptionImages = new Image[3] { ImagesManager.Windows.ListOptionsItem_Left, ImagesManager.Windows.ListOptionsItem_Middle, ImagesManager.Windows.ListOptionsItem_Right };
			ThreeOptionActiveImages = new Image[3] { ImagesManager.Windows.ListOptionsItem_LeftActive, ImagesManager.Windows.ListOptionsItem_MiddleActive, ImagesManager.Windows.ListOptionsItem_RightActive };
			TwoOptionImages = new Image[2] { ImagesManager.Windows.ListOptionsItem_Two_Left, ImagesManager.Windows.ListOptionsItem_Two_Right };
			TwoOptionActiveImages = new Image[2] { ImagesManager.Windows.ListOptionsItem_Two_LeftActive, ImagesManager.Windows.ListOptionsItem_Two_RightActive };
            MarginRight = 12;
		}

		private Color optionItemTextColor = ThemesManager.Theme.ListOptItemSelectedForeClr;
		private static int MarginRight;

		private int selectedIndex = 0;
		public int SelectedIndex
		{
			get
			{
				return selectedIndex;
			}
			set
			{
				// Indices outside 0 to OptionCount-1 are ignored, and the repaint is skipped while
				// the control is hidden; the next paint picks up the new index.
				if (value >= OptionCount || value < 0)
					return;
				if (selectedIndex != value)
				{
					selectedIndex = value;
					if (Visible)
						Refresh();
				}
			}
		}

		private bool ShouldSerializeSelectedIndex()
		{
			return false;
		}

		private Image parentBackground = null;
		public Image ParentBackground
		{
			get { return parentBackground; }
			set { parentBackground = value; }
		}

		public ucListOptionsItem()
		{
			this.SuspendLayout();
            IsVacateArc = false;
			Border = true;
			this.BackColor = ThemesManager.Theme.ListItemBackClr;
			this.BorderColor = ThemesManager.Theme.ListItemBorderClr;
			this.BorderWidth = 1;
			this.ForeColor = ThemesManager.Theme.ListItemForeClr;
			this.Font = new Font("Lucida Sans Unicode", 22F, FontStyle.Bold);
			this.ResumeLayout(false);
		}

		protected override void Dispose(bool disposing)
		{
			// Any exception while releasing members is swallowed so that base.Dispose in the
			// finally block still runs; clearing LocalizableHeadTextKeyword here also calls
			// Refresh through its setter.
			try
			{
				if (disposing)
				{
					bindingObject = null;
					headImage = null;
					OptionImages = null;
					headText = string.Empty;
					OptionsTexts = null;
					LocalizableHeadTextKeyword = string.Empty;
					if (textFont != null)
					{
						textFont.Dispose();
						textFont = null;
					}
				}
			}
			catch
			{
			}
			finally
			{
				base.Dispose(disposing);
			}
		}

		/// <summary>
		/// One rectangle per segment in client coordinates; it stays null until ResetDestRects
		/// first runs from OnResize or the OptionCount setter.
		/// </summary>
		private Rectangle[] _DestRects = null;

		private void ResetDestRects()
		{
			// The array is reallocated only when the segment count differs; otherwise its entries
			// are overwritten in place.
			if (_DestRects == null || _DestRects.Length != _OptionCount)
				_DestRects = new Rectangle[_OptionCount];

			const int Image_Height = 52;
            // Segments are laid out right to left from the right margin, each 52 high and centred
            // vertically. At Width 400 and Height 60, two segments give index 1 at x 278
            // (400-12-110) and index 0 at x 168, both at y 4; three segments 80 wide give x 308,
            // 228 and 148. Rectangle is a value type, so copying and then calling Offset moves
            // only the copy.
            if (OptionCount == 2)
            {
                _DestRects[1] = new Rectangle(this.Width - MarginRight - 110, (this.Height - Image_Height) / 2, 110, Image_Height);
                _DestRects[0] = _DestRects[1];
                _DestRects[0].Offset(-110, 0);
            }
            else
            {
                _DestRects[2] = new Rectangle(this.Width - MarginRight - 80, (this.Height - Image_Height) / 2, 80, Image_Height); ;
                _DestRects[1] = _DestRects[2];
                _DestRects[1].Offset(-80, 0);
                _DestRects[0] = _DestRects[1];
                _DestRects[0].Offset(-80, 0);
            }
            
		}

		protected override void OnResize(EventArgs e)
		{
			ResetDestRects();
			base.OnResize(e);
		}

		protected override void OnTap(GestureEventArgs e)
		{
			// Only the edit styles and their aliases react, and base.OnTap is called only inside
			// this branch, so taps in view styles, while Locked or while disabled are not passed
			// on.
			if (Enabled && !Locked && (ItemStyle == ListOptionsItemStyle.TextEdit || ItemStyle == ListOptionsItemStyle.ImageEdit))
			{
				Utils.TouchingSound();
				int option = GetOption(e.X, e.Y);

				// A tap outside every segment gives -1, and a tap on a disabled option is ignored.
				if (option != -1 && OptionEnables[option])
				{
					// The tapped segment is drawn straight to the screen for immediate feedback;
					// the SelectedIndex setter then repaints the whole row, and only after that do
					// handlers run, already seeing the new index.
					DrawOption(option, false);

					if (option != SelectedIndex)
					{
						SelectedIndex = option;

						if (onOptionsSelectedChanged != null)
							onOptionsSelectedChanged(this, EventArgs.Empty);
					}
				}
				base.OnTap(e);
			}
		}

		int GetOption(int x, int y)
		{
			Point p = new Point(x, y);

			// Returns the first segment containing the point; the layout places segments side by
			// side, so at most one matches.
			for (int i = 0; i < _DestRects.Length; i++)
			{
				if (_DestRects[i].Contains(p))
				{
					return i;
				}
			}

			return -1;
		}

		/// <summary>
		/// Paints one segment into a temporary bitmap cleared with BackColor and copies it onto the
		/// control through CreateGraphics, outside the paint cycle, so the next OnPaint overwrites
		/// it.
		/// </summary>
		void DrawOption(int i, bool active)
		{
			if (i < 0 || i >= OptionCount)
				return;


			Bitmap image = new Bitmap(_DestRects[i].Width, _DestRects[i].Height);
			Graphics Graph = Graphics.FromImage(image);
            Graph.Clear(this.BackColor);
						
			Image segmentImage = null;
			if (OptionCount == 2)
			{
				if (SelectedIndex != i)
					segmentImage = i < 2 ? TwoOptionImages[i] : null;
				else
					segmentImage = i < 2 ? TwoOptionActiveImages[i] : null;
			}
			else
			{
				if (SelectedIndex != i)
					segmentImage = i < 3 ? ThreeOptionImages[i] : null;
				else
					segmentImage = i < 3 ? ThreeOptionActiveImages[i] : null;
			}

			if (segmentImage != null)
				GraphicsHelper.DrawImage(Graph, segmentImage, new Rectangle(0, 0, _DestRects[i].Width, _DestRects[i].Height), Alignment.MiddleCenter);


			if (ItemStyle == ListOptionsItemStyle.ImageEdit)
			{
				Image optionImage = null;
				if (OptionImages != null && i < OptionImages.Length)
					optionImage = OptionImages[i];
                if (optionImage != null)
                {
                    GraphicsHelper.DrawImageWithDefaultColorKey(Graph, optionImage, new Rectangle(0, 0, _DestRects[i].Width, _DestRects[i].Height), Alignment.MiddleCenter);
                }
			}
			else
			{
				string[] texts = OptionsTexts;
				string text = string.Empty;
				if (texts != null && i < texts.Length)
					text = texts[i];
				// Enabled options use the theme's selected text colour, disabled ones fall back to
				// ForeColor.
				Color color = OptionEnables[i] ? optionItemTextColor : ForeColor;
				GraphicsHelper.DrawString(Graph, text, TextFont, color, new Rectangle(0, 0, _DestRects[i].Width, _DestRects[i].Height), Alignment.MiddleCenter, true);
			}

			Graphics g = this.CreateGraphics();
			g.DrawImage(image, _DestRects[i].Left, _DestRects[i].Top);
			g.Dispose();
			Graph.Dispose();
			image.Dispose();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
            // The row is composed in an off-screen bitmap and copied once at the end, so the
            // screen receives a single finished image.
            Bitmap image = new Bitmap(this.Width, this.Height);
            Graphics Graph = Graphics.FromImage(image);

            // With a ParentBackground, the part of that image lying under this control (taken at
            // its Location) becomes the backdrop, so the row matches the parent's picture;
            // otherwise the buffer is filled with BackColor.
            if (parentBackground != null)
            {
                Graph.DrawImage(parentBackground, 0, 0,
                    new Rectangle(this.Location.X, this.Location.Y, this.Width, this.Height), GraphicsUnit.Pixel);

                
            }
            else
            {
                Graph.Clear(this.BackColor);
            }
			if (Border)
			{
				Pen pen = new Pen(BorderColor, BorderWidth);

                if (IsVacateArc)
                {
                    // The corner points are computed in screen coordinates and converted back to
                    // client coordinates before drawing.
                    Point[] points = Utils.CalulatePoints(this.PointToScreen(new Point(0, 0)), this.Size, borderWidth);
                    for (int i = 0; i < points.Length; i++)
                    {
                        points[i] = this.PointToClient(points[i]);
                    }
                    if (topBorder)
                    {
                        Graph.DrawLine(pen, points[0].X, points[0].Y, points[1].X, points[1].Y); //画上线
                    }
                    else
                    {
                        Graph.DrawLine(pen, points[2].X, points[2].Y, points[3].X, points[3].Y);//画下线
                    }
                }
                else
                {
                    // Lines are inset by half the pen width, rounded up, so a thick pen stays
                    // inside the row: BorderWidth 3 puts the top line at y 2 and the bottom line
                    // at Height-2.
                    if (TopBorder)
                        Graph.DrawLine(pen, 0, (BorderWidth + 1) / 2, this.Width, (BorderWidth + 1) / 2);
                    Graph.DrawLine(pen, 0, this.Height - (BorderWidth + 1) / 2, this.Width, this.Height - (BorderWidth + 1) / 2);
                }

				pen.Dispose();
			}

			OnDrawListHead(Graph);

			switch (ItemStyle)
			{
				// View styles show only the selected option, right-aligned in the right half: at
				// Width 400 the text box starts at x 188 and is 200 wide.
				case ListOptionsItemStyle.TextView:
					string[] texts = OptionsTexts;
					string text = string.Empty;
					if (texts != null && selectedIndex < texts.Length)
						text = texts[selectedIndex];
					if (!string.IsNullOrEmpty(text))
					{
						StringFormat StrFormat = new StringFormat();
						StrFormat.Alignment = StringAlignment.Far;
						StrFormat.LineAlignment = StringAlignment.Center;
						Rectangle r = new Rectangle(this.Width/2-12, 0, this.Width/2, Height);
						GraphicsHelper.DrawString(Graph, text, TextFont, ForeColor,
							r, Alignment.MiddleRight, true);
					}
					break;
				case ListOptionsItemStyle.ImageView:
					Image optionImage = null;
					// The view image keeps its own size, centred vertically and ending MarginRight
					// pixels from the right edge.
					if (OptionImages != null && selectedIndex < OptionImages.Length)
						optionImage = OptionImages[selectedIndex];
					if (optionImage != null)
						GraphicsHelper.DrawImageWithDefaultColorKey(Graph, optionImage,
							new Rectangle(this.Width - MarginRight - optionImage.Width,
							(this.Height - optionImage.Height) / 2, optionImage.Width, optionImage.Height),
							new Rectangle(0, 0, optionImage.Width, optionImage.Height));
					break;
				case ListOptionsItemStyle.TextEdit:
				case ListOptionsItemStyle.ImageEdit:
					DrawEditOptions(Graph);
					break;
			}

            // With IsVacateArc the buffer is copied using KeyColor as the colour key; otherwise it
            // is copied unchanged.
            if (IsVacateArc)
            {
                GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, image, this.ClientRectangle, this.ClientRectangle, KeyColor);
            }
            else
            {
                e.Graphics.DrawImage(image, 0, 0);
            }
			
			Graph.Dispose();
            image.Dispose();
		}

		/// <summary>
		/// With HeadImageVisible the image sits at x 4 and the text starts 14 pixels after it (or
		/// at x 58 when no image is set) and takes the rest of the width; otherwise the text starts
		/// at x 8 and gets half the width.
		/// </summary>
		protected void OnDrawListHead(Graphics g)
		{
			int ItemLeftMargin = 4;
			int ItemTop = 0;
			int itemTextWidth = 0;

            if (HeadImageVisible)
			{
                if (HeadImage != null)
                {
                    Rectangle headRect = new Rectangle(ItemLeftMargin, (Height - HeadImage.Height) / 2, HeadImage.Width, HeadImage.Height);
                    GraphicsHelper.DrawImageWithDefaultColorKey(g, HeadImage, headRect, new Rectangle(0, 0, HeadImage.Width, HeadImage.Height));
                    ItemLeftMargin += HeadImage.Width + 14;
				}
				else ItemLeftMargin += 54;

				itemTextWidth = Width - ItemLeftMargin;
			}
			else
			{
                ItemLeftMargin = 8;
				itemTextWidth = Width / 2;
			}

            // Vertical centring uses the line height of a single space in the control Font, so it
            // does not depend on the heading text.
            SizeF textSize = g.MeasureString(" ", Font);
            ItemTop = (int)((Height - textSize.Height) / 2);

            Rectangle textRect = new Rectangle(ItemLeftMargin, ItemTop, itemTextWidth, (int)textSize.Height);
			string text = HeadText;
			if (!string.IsNullOrEmpty(text))
			{
				bool newFont = false;
				Font wFont = Font;
				SizeF wsize = g.MeasureString(text, wFont);
				// Shrinks one point at a time until the text fits 95% of the box width; the check
				// stops once the size is below 9, so a 22-point font ends at 8 points at the
				// smallest. newFont marks fonts created here so each replaced one is disposed
				// while the control's own Font never is.
				if (AutoAdjustmentFont)
				{
					while (wsize.Width > textRect.Width * 0.95f)
					{
						if (wFont.Size < 9.0)
						{
							break;
						}
						Font preFont = wFont;
						wFont = new Font(preFont.Name, preFont.Size - 1, preFont.Style);
						if (newFont)
						{
							preFont.Dispose();
							preFont = null;
						}
						else
						{
							newFont = true;
						}
						wsize = g.MeasureString(text, wFont);
					}
				}
				StringFormat strFormat = new StringFormat();
				strFormat.Alignment = StringAlignment.Near;
				SolidBrush backBrush = new SolidBrush(ForeColor);
                g.DrawString(text, wFont, backBrush, textRect, strFormat);
				backBrush.Dispose();
				if (newFont)
				{
					wFont.Dispose();
					wFont = null;
				}
			}
		}

		/// <summary>
		/// Every segment gets its normal or, when selected, active background image, then its
		/// option image in ImageEdit or its text otherwise.
		/// </summary>
		void DrawEditOptions(Graphics g)
		{
			string[] texts = OptionsTexts;
			StringFormat StrFormat = new StringFormat();
			StrFormat.Alignment = StringAlignment.Far;
			StrFormat.LineAlignment = StringAlignment.Center;
            for (int i = 0; i < OptionCount; i++)
            {
                if (selectedIndex != i)
                {
                    // The image set follows OptionCount, and the index guard leaves the image null
                    // for any index past the set's length.
                    Image image = OptionCount == 2 ? i < 2 ? TwoOptionImages[i] : null : i < 3 ? ThreeOptionImages[i] : null;
					if (image != null)
                        GraphicsHelper.DrawImageWithDefaultColorKey(g, image, _DestRects[i], Alignment.MiddleCenter);
                }
                else
                {
                    Image image = OptionCount == 2 ? i < 2 ? TwoOptionActiveImages[i] : null : i < 3 ? ThreeOptionActiveImages[i] : null;
                    if (image != null)
                        GraphicsHelper.DrawImageWithDefaultColorKey(g, image, _DestRects[i], Alignment.MiddleCenter);
                }

				if (ItemStyle == ListOptionsItemStyle.ImageEdit)
				{
					Image optionImage = OptionImages != null && i < OptionImages.Length ? OptionImages[i] : null;
                    if (optionImage != null)
                    {
						// A disabled option is drawn from the image returned by
						// ImageConverter.ConvertToGray, which is disposed right after drawing.
						if (!OptionEnables[i])
						{
                            optionImage = VALDENOR.Windows.Helper.ImageConverter.ConvertToGray(optionImage);
                            GraphicsHelper.DrawImageWithDefaultColorKey(g, optionImage, _DestRects[i], Alignment.MiddleCenter);
                            optionImage.Dispose();
                        }
						else
                            GraphicsHelper.DrawImageWithDefaultColorKey(g, optionImage, _DestRects[i], Alignment.MiddleCenter);
                    }
				}
				else
				{
					string text = texts != null && i < texts.Length ? texts[i] : string.Empty;
					Color color = OptionEnables[i] ? optionItemTextColor : ForeColor;
					GraphicsHelper.DrawString(g, text, TextFont, color, _DestRects[i], Alignment.MiddleCenter, true);
				}
			}

		}

		/// <summary>
		/// Left empty because OnPaint covers the whole client area from its own bitmap, so no
		/// separate background erase is needed.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e)
		{

		}
    }
}
