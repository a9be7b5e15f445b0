/*
 * Thin wrapper over a List<T> of cells with add, insert and remove, an indexer that tolerates high
 * indices, and non-generic enumeration. Disposing it empties the list without disposing the items;
 * BaseTableRow disposes its cells itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace VALDENOR.Windows.Controls
{
    public class TableCellCollection<T> : IEnumerable, IDisposable
    {
        public List<T> Cells
        {
            get { return _Cells; }
        }

        public int Count
        {
            get { return Cells.Count; }
        }

        public void Add(T cell)
        {
            Cells.Add(cell);
        }

        /// <summary>
        /// Takes the item first and the index second, the reverse of List&lt;T&gt;.Insert.
        /// </summary>
        public void Insert(T cell, int index)
        {
            Cells.Insert(index, cell);
        }

        public void Remove(int index)
        {
            Cells.RemoveAt(index);
        }

        public void Clear()
        {
            Cells.Clear();
        }

        public virtual T this[int i]
        {
            // An index at or past Count reads default(T) and a write there is ignored; a negative
            // index still reaches the list and throws.
            get { return i < Cells.Count ? Cells[i] : default(T); }
            set { if (i < Cells.Count) Cells[i] = value; }
        }

        #region IEnumerable 成员

        /// <summary>
        /// Non-generic enumerator, so items come out as object and a typed foreach casts each one.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return Cells.GetEnumerator();
        }

        #endregion IEnumerable 成员

        private List<T> _Cells = new List<T>();
        private bool disposed = false;

        #region IDisposable 成员
        ~TableCellCollection()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposed) return;
            if (disposing)
            {
                Cells.Clear();
            }
        }

        #endregion IDisposable 成员
    }
}
