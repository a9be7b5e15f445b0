/*
 * Keeps a process-wide list of open modeless forms and tracks the most recently added, or the last
 * remaining, one as ForegroundForm. Add, Remove, RemoveAt and Clear change the list under one
 * static lock, while the count, last-form and index lookups read it without taking that lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace VALDENOR.Windows.Forms
{
    public class ucModalessFormManager
    {
        private static object _formListLocker = new object();
        internal static List<ucModalessForm> ucModalessFormList = new List<ucModalessForm>();

        private static ucModalessForm _foregroundForm = null;
        public static ucModalessForm ForegroundForm
        {
            get { return _foregroundForm; }
        }
        
        private static bool _isClearList = true;
        public static bool IsClearList
        {
            get { return _isClearList; }
            set { _isClearList = value; }
        }

        public static int GetFormCount()
        {
            return ucModalessFormList.Count;
        }

        public static ucModalessForm GetLastForm()
        {
            // Last() throws InvalidOperationException when the list is empty.
            return ucModalessFormList.Last();
        }

        public static int FindFormIndex(IntPtr handle)
        {
            // Returns -1 when no form has the given handle.
            return ucModalessFormList.FindIndex(x => x.Handle == handle);
        }

        public static void Add(ucModalessForm form)
        {
            lock (_formListLocker)
            {
                ucModalessFormList.Add(form);
                _foregroundForm = form;
            }
        }

        public static void RemoveAt(int index)
        {
            lock (_formListLocker)
            {
                // The form is hidden and disposed before it leaves the list; ForegroundForm is
                // left as it was.
                ucModalessFormList[index].Hide();
                ucModalessFormList[index].Dispose();
                ucModalessFormList.RemoveAt(index);
            }
        }

        public static void Remove(ucModalessForm form)
        {
            lock (_formListLocker)
            {
                ucModalessFormList.Remove(form);
                // The foreground falls back to the last remaining form, or null; the removed form
                // is not disposed here.
                if (ucModalessFormList.Count > 0) _foregroundForm = ucModalessFormList.Last();
                else _foregroundForm = null;
            }
        }

        public static void Clear()
        {
            lock (_formListLocker)
            {
                // IsClearList reads false while the forms are hidden and disposed, and true again
                // once the list is empty.
                _isClearList = false;
                foreach (var f in ucModalessFormList)
                {
                    f.Hide();
                    f.Dispose();
                }
                ucModalessFormList.Clear();
                _foregroundForm = null;
                _isClearList = true;
            }
        }
    }
}
