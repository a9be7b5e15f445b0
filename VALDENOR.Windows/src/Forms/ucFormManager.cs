using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace VALDENOR.Windows.Forms
{
    /// <summary>
    /// Keeps the stack of open ucForm windows: the main form registers first and every dialog
    /// registers while it is shown (ucForm.ShowDialog), so the last one is the foreground form and
    /// owns the next dialog. Dialogs shown from another thread (ucThreadForm, the SDC forms) are
    /// kept in a list of their own.
    /// </summary>
    public class ucFormManager
    {
        private static object _formListLocker = new object();
        internal static List<ucForm> _FormList = new List<ucForm>();
        public static List<ucForm> _SDCFormList = new List<ucForm>();

        /// <summary>
        /// The last registered form, or null when none is open.
        /// </summary>
        public static ucForm ForegroundForm
        {
            get
            {
                lock (_formListLocker)
                {
                    return _FormList.Count > 0 ? _FormList.Last() : null;
                }
            }
        }

        public static int GetFormCount()
        {
            return _FormList.Count;
        }

        /// <summary>
        /// Last() throws on an empty list; check GetFormCount first.
        /// </summary>
        public static ucForm GetLastForm()
        {
            return _FormList.Last();
        }

        public static void Add(ucForm form)
        {
            lock (_formListLocker)
            {
                _FormList.Add(form);
            }
        }

        public static void Remove(ucForm form)
        {
            lock (_formListLocker)
            {
                _FormList.Remove(form);
            }
        }

        public static int GetSDCFormCount()
        {
            return _SDCFormList.Count;
        }

        public static ucForm GetSDCLastForm()
        {
            return _SDCFormList.Last();
        }

        public static void AddSDC(ucForm form)
        {
            lock (_formListLocker)
            {
                _SDCFormList.Add(form);
            }
        }

        public static void RemoveSDC(ucForm form)
        {
            lock (_formListLocker)
            {
                _SDCFormList.Remove(form);
            }
        }

        /// <summary>
        /// The form the status bar sits on: the foreground form.
        /// </summary>
        public static Form GetStatusBarParentForm()
        {
            return ForegroundForm;
        }

        /// <summary>
        /// Closes the modeless forms and every dialog above the main (first) form, top first; each
        /// dialog's ShowDialog returns Cancel and unregisters it.
        /// </summary>
        public static void BackToMain()
        {
            ucModalessFormManager.Clear();
            List<ucForm> dialogs;
            lock (_formListLocker)
            {
                dialogs = _FormList.Skip(1).Reverse().ToList();
            }
            foreach (ucForm form in dialogs)
                form.DialogResult = DialogResult.Cancel;
        }
    }
}
