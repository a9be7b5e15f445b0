/*
 * Holds the display state of one list entry (texts, colors, style, check state) and tells the
 * owning list through OnUpdateListItem, passing the item's Index, when a visible property is set.
 * BackColor, ItemStyle and Checked raise the event only when the value actually changes, while
 * HeadText, TailText and UnitText raise it on every assignment. originalColor records the theme
 * back color at construction so highlighted items can be restored. Disposal follows the standard
 * dispose pattern and marks the item disposed.
 */
using System;
using VALDENOR.Windows.Helper;
using SDCModule.SDCDrawClass;
using VALDENOR.Windows.Forms;
using System.Windows.Forms;
using VALDENOR.Resources;
namespace VALDENOR.SDCControls.Forms
{

	public class SDCListItemData : IDisposable
	{
		public event OnUpdateListItemEventHandler OnUpdateListItem = null;

		/// <summary>
		/// Index stays -1 until the owner assigns it; it is the value handed to OnUpdateListItem
		/// handlers.
		/// </summary>
		protected int _Index = -1;
		public int Index {
			get { return _Index; }
			set { _Index = value; }

		}

		protected System.Drawing.Color originalColor;
		protected System.Drawing.Color _BackColor;

		private object _Tag;
		public object Tag {
			get { return _Tag; }
			set {  _Tag = value; }

		}

		protected bool _IsDisposed = false;
		public bool IsDisposed {
			get { return _IsDisposed; }
		}

		public System.Drawing.Color BackColor {
			get { return _BackColor; }
			set
			{
				if (BackColor != value)
				{
					_BackColor = value;
					if (OnUpdateListItem != null)
					{
						OnUpdateListItem(Index);
					}
				}
			}
		}

		protected string _HeadText = string.Empty;
		public string HeadText {
			get { return _HeadText; }
			set {
				_HeadText = value;	
				if (OnUpdateListItem != null) { OnUpdateListItem(Index); }

			}
		}
		protected string _TailText = string.Empty;
		public string TailText {
			get { return _TailText; }
			set {
				_TailText = value;	
				if (OnUpdateListItem != null) { OnUpdateListItem(Index); }
			}
		}
		protected string _UnitText = string.Empty;
		public string UnitText {
			get { return _UnitText; }
			set {
				_UnitText = value;	
				if (OnUpdateListItem != null) { OnUpdateListItem(Index); }
			}
		}

		private string _Help;
		public string Help {
			get { return _Help; }
			set { _Help = value; }
		}

		private bool _Enabled;
		public bool Enabled {
			get { return _Enabled; }
			set { _Enabled = value; }
		}

		private bool _IsDynamic;
		public bool IsDynamic {
			get { return _IsDynamic; }
			set { _IsDynamic = value; }
		}

		protected ListItemStyle _ItemStyle = ListItemStyle.Next;
		public ListItemStyle ItemStyle {
			get { return _ItemStyle; }
			set
			{
				if (ItemStyle != value)
				{
					_ItemStyle = value;
					if (OnUpdateListItem != null)
					{
						OnUpdateListItem(Index);
					}
				}
			}
		}
	
		protected bool _Checked = false;
		public bool Checked {
			get { return _Checked; }
			set
			{
				if (Checked != value)
				{
					_Checked = value;
					if (OnUpdateListItem != null)
					{
						OnUpdateListItem(Index);
					}
				}
			}
		}

		#region Construct
		public SDCListItemData()
		{			
			// Both colors start from the current theme back color, so originalColor is what an
			// un-highlighted item reverts to.
			originalColor = _BackColor = VALDENOR.Resources.ThemesManager.Theme.BackColor;
			this.Help = string.Empty;
			this.Enabled = true;
			this.IsDynamic = false;
			this.Tag = null;
		}

		#endregion

		public virtual void SDCListItem_Tapped(object sender, EventArgs e)
		{
			
		}

		/// <summary>
		/// Lets callers force a redraw of this entry without changing a property.
		/// </summary>
		public void TriggerOnUpdateListItem()
		{
			if (OnUpdateListItem != null)
			{
				OnUpdateListItem(Index);
			}
		}

		#region Destructor

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		~SDCListItemData()
		{
			Dispose(false);
		}

		/// <summary>
		/// The IsDisposed guard makes repeated calls a no-op. The event is cleared before the text
		/// properties are nulled, so those assignments notify no one.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (IsDisposed)
			{
				return;
			}

			if (disposing)
			{
			}
			OnUpdateListItem = null;
			Enabled = false;
			HeadText = null;
			Help = null;
			TailText = null;
			UnitText = null;
			_IsDisposed = true;
		}
		#endregion
	}
}
