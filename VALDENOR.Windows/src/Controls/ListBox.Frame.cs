/*
 * Caches a run of consecutive list items as one pre-rendered bitmap with separator lines, and
 * keeps LBItem objects that can be looked up by their index in the whole list. The constructor
 * records where the run starts in the whole list, as an item index and in pixels, then renders.
 * Update re-renders the same run from new data. DrawActivedItem paints one item in its active or
 * normal look onto a target surface, and also refreshes that item's area in the cached bitmap when
 * an item marked Invalidate is deactivated. Dispose releases the bitmap and items; the finalizer
 * releases nothing itself.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using VALDENOR.Resources;
using System.Windows.Forms;

namespace VALDENOR.Windows.Controls
{
    partial class ucListBox
    {
        internal class Frame : IDisposable
        {
            public Bitmap Buffer;
            public int ItemCount
            {
                get
                {
                    if (Items != null) return Items.Count;
                    else return 0;
                }
            }
            /// <summary>
            /// Whole-list index of this frame's first item; GetItem subtracts it to reach a
            /// position in Items.
            /// </summary>
            public int OffsetTotalItemIndex;

            List<LBItem> Items;
            ucListBox ListBox;
            ucListBox.DrawItemHandler DrawItem;

            /// <summary>
            /// Pixel span in whole-list coordinates. With ItemHeight 40, offsetIndex 10 and 5
            /// items, StartTotalPos is 400 and EndTotalPos is 600.
            /// </summary>
            public int StartTotalPos;
            public int EndTotalPos;

            public Frame(ucListBox listBox, int offsetIndex, List<object> dataList, ucListBox.DrawItemHandler drawItem)
            {
                ListBox = listBox;
                OffsetTotalItemIndex = offsetIndex;

                StartTotalPos = ListBox.ItemHeight * offsetIndex;
                EndTotalPos = StartTotalPos + ListBox.ItemHeight * dataList.Count;
                DrawItem = drawItem;
                DrawFrame(dataList);
            }

            private void DrawFrame(List<object> dataList)
            {
                // The previous render is released first, so each Update replaces the old bitmap
                // and items rather than keeping them.
                if (Buffer != null)
                {
                    Buffer.Dispose();
                    Buffer = null;
                }

                if (Items != null)
                {
                    if (Items != null)
                    {
                        foreach (LBItem i in Items) { if (i != null) i.Dispose(); }
                        Items.Clear();
                        Items = null;
                    }
                }

                // Bitmap height is one ItemHeight per item; its width follows the list box's Width
                // rather than ItemWidth.
                Buffer = new Bitmap(ListBox.Width, dataList != null ? dataList.Count * ListBox.ItemHeight : 0);
                Items = new List<LBItem>();

                Graphics graphics = Graphics.FromImage(Buffer);
                graphics.Clear(ListBox.BackColor);

                Color color = ListBox.BorderColor;
                Pen pen = new Pen(ListBox.BorderColor, ListBox.BorderWidth);

                int topY = 0, bottomY = ListBox.ItemHeight;

                // Half the border width, rounded up, keeps a line drawn offset pixels from an edge
                // inside the slot: a border width of 1 or 2 gives 1, and a width of 3 gives 2.
                int offset = (ListBox.BorderWidth + 1) / 2;
                // With FirstBorder set, a top line is drawn and the first item starts offset
                // pixels lower. Each item rectangle is ItemHeight - offset tall, so it stops above
                // its bottom separator line.
                if (ListBox.FirstBorder)
                {
                    graphics.DrawLine(pen, 0, offset, ListBox.ItemWidth, offset);
                    topY = offset;
                }

                Rectangle rectItem = new Rectangle(ListBox.PaddingLeft, topY, ListBox.ItemWidth, ListBox.ItemHeight - offset);
                
                for (int i = 0; i < dataList.Count; i++)
                {
                    LBItem item = new LBItem(this, OffsetTotalItemIndex + i, rectItem, dataList[i], ListBox._TextFont, ListBox._SecondTextFont, ListBox._TextBrush);
                    // TailImage comes from the list box's callback when one is set. Invalidate is
                    // cleared because the item has just been drawn into Buffer.
                    item.TailImage = ListBox.GetTailImage != null ? ListBox.GetTailImage(item) : null;
                    item.Invalidate = false;
                    Items.Add(item);

                    DrawItem(graphics, item);
                    graphics.DrawLine(pen, 0, bottomY - offset, ListBox.ItemWidth, bottomY - offset);

                    rectItem.Y += ListBox.ItemHeight;
                    bottomY += ListBox.ItemHeight;
                }

                graphics.Dispose();
                pen.Dispose();
                graphics = null;
            }

            /// <summary>
            /// Only Buffer and Items are rebuilt; OffsetTotalItemIndex, StartTotalPos and
            /// EndTotalPos keep their constructor values.
            /// </summary>
            public void Update(List<object> dataList)
            {
                DrawFrame(dataList);
            }

            public void DrawActivedItem(Graphics graphics, LBItem item, int y, bool isActived)
            {
                // The item is drawn into a temporary bitmap of its own size, through a copy whose
                // rectangle is moved to y = 0. That bitmap is then drawn onto graphics at the
                // caller's y.
                Color color = isActived ? ThemesManager.Theme.ListBoxActivedBackClr : ListBox.BackColor;

                Bitmap buffer = new Bitmap(item.Rect.Width, item.Rect.Height);
                Graphics g = Graphics.FromImage(buffer);
                g.Clear(color);

                // When an item marked Invalidate loses its active look, its area in Buffer is
                // cleared and redrawn under a clip limited to that item, so the cached frame shows
                // its current state.
                if (!isActived && item.Invalidate)
                {
                    int bottomY = ListBox.ItemHeight;

                    int offset = (ListBox.BorderWidth + 1) / 2;

                    Pen pen = new Pen(ListBox.BorderColor, ListBox.BorderWidth);

                    Graphics g0 = Graphics.FromImage(Buffer);
                    g0.Clip = new Region(item.Rect);

                    g0.Clear(ListBox.BackColor);
                    DrawItem(g0, item);

                    g.DrawLine(pen, 0, bottomY - offset, ListBox.ItemWidth, bottomY - offset);

                    g0.Dispose();
                    pen.Dispose();
                }

                LBItem newitem = new LBItem(item, new Rectangle(item.Rect.Left, 0, item.Rect.Width, item.Rect.Height));

                DrawItem(g, newitem);
                graphics.DrawImage(buffer, 0, y);

                newitem.Dispose();
                buffer.Dispose();
                g.Dispose();
                buffer = null;
                g = null;
            }

            internal LBItem GetItem(int selectedTotalIndex)
            {
                // Converts a whole-list index to a local one. With OffsetTotalItemIndex 20, index
                // 23 returns Items[3], and any index at or past 20 + Items.Count returns null.
                int index = selectedTotalIndex - OffsetTotalItemIndex;

                if (Items.Count > index) return Items[index];
                return null;
            }

            internal static LBItem GetItem(Frame frame, int selectedTotalIndex)
            {
                // Lets callers look up an item without checking whether a frame exists; a null
                // frame gives null.
                return frame != null ? frame.GetItem(selectedTotalIndex) : null;
            }

            /// <summary>
            /// Runs only when Dispose was not called, and Dispose(false) only marks the frame as
            /// disposed.
            /// </summary>
            ~Frame()
            {
                Dispose(false);
            }

            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            private bool disposed = false;

            protected virtual void Dispose(bool disposing)
            {
                // Calls after the first do nothing, so disposing twice is harmless.
                if (disposed) return;
                if (disposing)
                {
                    if (Buffer != null)
                    {
                        Buffer.Dispose();
                        Buffer = null;
                    }

                    ListBox = null;

                    if (Items != null)
                    {
                        foreach (LBItem i in Items) { if (i != null) i.Dispose(); }
                        Items.Clear();
                        Items = null;
                    }
                }
                disposed = true;
            }
        }
    }
}
