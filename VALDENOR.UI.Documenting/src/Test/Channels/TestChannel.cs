/*
 * Defines the common contract for channels on the test screens: virtual display and capability
 * properties with neutral defaults, an abstract RegisterEvents hook, and four events for PV text,
 * over-range, stability and switch status. Subclasses override the properties they support. They
 * call the protected Trigger methods to raise events, because an event can only be invoked from
 * its declaring class. Stability is tracked here and raised only when it actually changes.
 */
using System.Drawing;
using VALDENOR.Module.Common;
using VALDENOR.Module.Base;
using SelreFen.Application.Core;

namespace VALDENOR.UI.Documenting.Test.Channels
{
    public abstract class TestChannel
    {
        #region Event

        /// <summary>
        /// Each handler gets the raising channel first, so one listener can serve several channels
        /// and tell them apart.
        /// </summary>
        public delegate void OnPVTextChangeHandler(TestChannel testCh, string pvText, TValue pv);
        public delegate void OnPVOverRangeHandler(TestChannel testCh, bool isOverRange);
        public delegate void OnStableChangeHandler(TestChannel testCh, bool stabled);
        public delegate void OnSwitchStatusChangeHandler(TestChannel testCh, SwitchStatus status, SwitchAction action);

        public event OnPVTextChangeHandler OnPVTextChanged = null;
        public event OnPVOverRangeHandler OnPVOverRanged = null;
        public event OnStableChangeHandler OnStableChanged = null;
        public event OnSwitchStatusChangeHandler OnSwitchStatusChanged = null;

        #endregion

        /// <summary>
        /// Backing value for IsStabled; it starts false, so the first set to true raises the stable
        /// event.
        /// </summary>
        private bool _stabled = false;

        #region Public

        /// <summary>
        /// IndicationTestChannel attaches its source event when initial is true and detaches it
        /// otherwise.
        /// </summary>
        public abstract void RegisterEvents(bool initial);

        #endregion

        #region Public

        public virtual Image Image
        {
            get { return null; }
        }

        public virtual Image ActiveImage
        {
            get { return null; }
        }

        public virtual double Lrv
        {
            get { return 0.0; }
        }

        public virtual double Urv
        {
            get { return 0.0; }
        }

        public virtual string RangeTextWithoutUnit
        {
            get { return string.Empty; }
        }

        public virtual string RangeText
        {
            get { return string.Empty; }
        }

        public virtual string UnitText
        {
            get { return string.Empty; }
        }

        public virtual string PVText
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Returns null by default, so callers must handle a missing value from subclasses that
        /// don't override it.
        /// </summary>
        public virtual TValue PV
        {
            get { return null; }
        }

        public virtual bool IsOverRange
        {
            get { return false; }
        }

        public virtual bool IsStabled
        {
            get { return _stabled; }
            protected set
            {
                // Only a real transition raises OnStableChanged: setting true while false raises
                // once, and setting true again raises nothing.
                if (_stabled != value)
                {
                    _stabled = value;
                    TriggerStableChangedEvent(_stabled);
                }
            }
        }

        public virtual bool IsCanMeasure
        {
            get { return false; }
        }

        public virtual bool IsCanSource
        {
            get { return false; }
        }

        public virtual bool IsCanAutoSource
        {
            get { return false; }
        }

        public virtual bool IsIndication
        {
            // Defaults to true, unlike the other capability flags here, which default to false.
            get { return true; }
        }

        public virtual bool ZeroEnable
        {
            get { return false; }
        }

        public virtual bool Zero()
        {
            // Default does nothing and reports false.
            return false;
        }

        #endregion

        #region Protected
        
        protected void TriggerPVTextChangedEvent(string pvText, TValue pv)
        {
            // Each Trigger method checks for subscribers first, so raising with none attached is a
            // no-op rather than a null reference.
            if (null != OnPVTextChanged)
                OnPVTextChanged(this, pvText, pv);
        }

        protected void TriggerPVOverRangedEvent(bool isOver)
        {
            if (null != OnPVOverRanged)
                OnPVOverRanged(this, isOver);
        }

        protected void TriggerStableChangedEvent(bool stabled)
        {
            if (null != OnStableChanged)
                OnStableChanged(this, stabled);
        }

        protected void TriggerSwitchStatusChangedEvent(SwitchStatus status, SwitchAction action)
        {
            if (null != OnSwitchStatusChanged)
                OnSwitchStatusChanged(this, status, action);
        }

        #endregion
    }
}
