/*
 * Presents an Instrument as a task. Every property apart from Instrument itself reads straight
 * through to the wrapped instrument, so nothing is cached and replacing Instrument changes all the
 * values at once.
 */
using System;

using VALDENOR.Documenting.Instruments;
using VALDENOR.Documenting.Search;
using VALDENOR.Documenting.Common;

namespace VALDENOR.Documenting
{
    public class TTask
    {
        private Instrument _instrument;

        public Guid ID
        {
            // ID and GroupID are the instrument's own identifiers, so two tasks over the same
            // instrument report the same ID.
            get { return Instrument.ID; }
        }

        public string Name
        {
            get { return Instrument.Name; }
        }

        public string SN
        {
            get { return Instrument.SN; }
        }

        public string Note
        {
            get { return Instrument.Note; }
        }

        public string Owner
        {
            get { return Instrument.Owner; }
        }

        public string Location
        {
            get { return Instrument.Location; }
        }

        public CreationFlag CreationFlag
        {
            get { return Instrument.CreationFlag; }
        }

        public InstrumentCategory Category
        {
            get { return Instrument.InstrumentCategory; }
        }

        public DateTime CreateTime
        {
            get { return Instrument.CreateTime; }
        }

        public DateTime UpdateTime
        {
            get { return Instrument.UpdateTime; }
        }

        public int ResultCount
        {
            get { return Instrument.ResultCount; }
        }

        public Guid GroupID
        {
            get { return Instrument.GroupID; }
        }

        public TaskFuzzySearchKey SearchKey
        {
            get { return Instrument.SearchKey; }
        }

        public Instrument Instrument
        {
            get { return _instrument; }
            set { _instrument = value; }
        }

        /// <summary>
        /// The instrument is not checked for null; with null, construction succeeds, but every
        /// pass-through property throws NullReferenceException when read.
        /// </summary>
        public TTask(Instrument instrument)
        {
            Instrument = instrument;
        }
    }
}
