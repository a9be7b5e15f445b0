/*
 * Keeps one lazily created lock state shared through Entity, together with the control to lock and
 * a prompt callback, and tells subscribers when Locked changes.
 */
using System.Windows.Forms;

namespace VALDENOR.Windows
{
    
    public class ScreenLocker
    {
        public event OnScreenLockChangedEventHandler OnScreenLockChanged;

        public OnScreentLockPromptHandler OnScreentLockPrompt = null;
        public static ScreenLocker Entity
        {
            get
            {
                if (entity == null)
                    entity = new ScreenLocker();
                return entity;
            }
        }

        private Control lockParent = null;
        public Control LockParent
        {
            get
            {
                return lockParent;
            }
            set
            {
                lockParent = value;
            }
        }

        private ScreenLocker()
        {
        }

        private bool locked = false;
        public bool Locked
        {
            get
            {
                return locked;
            }
            set
            {
                // Handlers run before the field is updated, so reading Locked inside a handler
                // still returns the old value; assigning the current value raises nothing.
                if (value != locked && OnScreenLockChanged != null)
                    OnScreenLockChanged(value);
                locked = value;
            }
        }

        private static ScreenLocker entity = null;


    }
}
