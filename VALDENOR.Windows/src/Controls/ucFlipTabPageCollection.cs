/*
 * Keeps an ordered list of ucFlipTabPage objects for one owning ucFlipTabControl and exposes it
 * through a typed API and the non-generic IList. The typed Add skips pages already listed, puts
 * new ones into the owner's Controls and refreshes the owner. The untyped IList members cast with
 * "as" and do nothing, or return -1 or false, for values that are not pages. The owner must be
 * non-null before Add, Clear or RemoveAt run.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace VALDENOR.Windows.Controls
{
	public class ucFlipTabPageCollection : IList
	{
		/// <summary>
		/// Set only by the constructor; Add, Clear and RemoveAt dereference it.
		/// </summary>
		private ucFlipTabControl owncls=null;
		List<ucFlipTabPage> tabpage=new List<ucFlipTabPage>();
		private ucFlipTabControl Owner
		{
			get 
			{
				return owncls;
			}
			set
			{
				owncls=value;
			}
		}
		public ucFlipTabPageCollection(ucFlipTabControl owner)
		{
			Owner=owner;
		}

		void  ICollection.CopyTo(Array dest, int index)
		{
			ucFlipTabPage[] temp=tabpage.ToArray();
			temp.CopyTo(dest,index);
		}
		int IList.Add (Object value)
		{
			ucFlipTabPage defvalue=value as ucFlipTabPage;
			if(defvalue != null)
			{
				Add(defvalue);
				// The result is the last index even when Add skipped a page that was already
				// present, so with three pages the result is 2 in that case.
				return (tabpage.Count - 1);
			}
			else
				return -1;
		}
		bool IList.Contains(Object value)
		{
			ucFlipTabPage defvalue=value as ucFlipTabPage;
			if (defvalue != null)
				return tabpage.Contains(defvalue);
			else
				return false;
		}
		int IList.IndexOf(Object value)
		{
			ucFlipTabPage defvalue =value as ucFlipTabPage;
			if (defvalue != null)
				return tabpage.IndexOf(defvalue);
			else
				return -1;
		}
		/// <summary>
		/// Only the list changes here; the owner's Controls are left as they are.
		/// </summary>
		void IList.Insert(int index, Object value)
		{
			ucFlipTabPage defvalue =value as ucFlipTabPage;
			if (defvalue != null)
				tabpage.Insert(index,defvalue);
		}
		void IList.Remove(Object value)
		{
			ucFlipTabPage defvalue =value as ucFlipTabPage;
			if (defvalue != null)
				tabpage.Remove(defvalue);
		}

		public void Add(ucFlipTabPage value)
		{
			// Duplicates are found with List.IndexOf, so a page already present is neither added
			// again nor refreshed.
			if(tabpage.IndexOf(value)==-1)
			{
				tabpage.Add(value);
				Owner.Controls.Add(value);
				Owner.Refresh();
			}
		}

		/// <summary>
		/// Clears the owner's Controls too, which removes every child of the owner, not only the
		/// pages.
		/// </summary>
		public virtual void Clear()
		{
			tabpage.Clear();
			Owner.Controls.Clear();
		}

		public bool Contains(ucFlipTabPage page)
		{
			return tabpage.Contains(page);
		}

		public IEnumerator GetEnumerator()
		{
			return tabpage.GetEnumerator();
		}

		public int IndexOf(ucFlipTabPage page)
		{
			return tabpage.IndexOf(page);
		}

		public void Insert(int index, ucFlipTabPage tabPage)
		{
			tabpage.Insert(index,tabPage);
		}

		public void RemoveAt(int index)
		{
			// Out-of-range indexes return without changing the list or the selection.
			if(index<0||index>=tabpage.Count)return;

			tabpage.RemoveAt(index);

			// Removing the selected page or one before it moves the selection back by one, after
			// the removal so the page shown is the one then at that index; at index 0 this gives -1.
			if(index<=Owner.SelectedIndex)
				Owner.SelectedIndex-=1;
		}

		public int Count
		{
			get
			{
				return tabpage.Count;
			}
		}

		public bool IsReadOnly
		{
			get
			{
				return false;
			}
		}
		public virtual ucFlipTabPage this[int index]
		{
			get
			{
				return (ucFlipTabPage)tabpage[index];
			}
			set
			{
				// Replaces the list entry only; the owner's Controls are not updated.
				tabpage[index] =  value;
			}
		}


		bool ICollection.IsSynchronized 
		{
			get 
			{ 
				return false; 
			}
		}


		object ICollection.SyncRoot 
		{
			get { return this; }
		}



		bool IList.IsFixedSize 
		{
			get 
			{ 
				return false; 
			}
		}
		object IList.this[int index]
		{
			get
			{
				return this[index];
			}
			set
			{
				// A direct cast, so a value that is not a page throws InvalidCastException, unlike
				// the "as" casts in the other IList members.
				this[index] = (ucFlipTabPage)value;
			}
		}
		void IList.Clear()
		{
			// Unlike the public Clear, this leaves the owner's Controls untouched.
			tabpage.Clear();
		}

		bool IList.IsReadOnly 
		{
			get 
			{
				return false; 
			}
		}

		void IList.RemoveAt(int index)
		{
			// No range check and no selection shift here; a bad index throws
			// ArgumentOutOfRangeException from the list.
			tabpage.RemoveAt(index);

		}
		int ICollection.Count
		{
			get
			{
				return tabpage.Count;
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return tabpage.GetEnumerator();
		}

	}
}
