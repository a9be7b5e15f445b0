/*
 * Extends a running point with a reading schedule: a dwell time, a number of readings, an interval
 * between them, and the index of the current reading. Setting CurrentReadingIndex or Tapped to a
 * new value raises the base class's change notification. Setting the same value again raises
 * nothing. Reset and ResetTapped write the fields directly, so they clear state without notifying
 * anyone.
 */
using VALDENOR.Documenting.Common;
using SelreFen.Application.Core;

namespace VALDENOR.Documenting.Base
{
	public class TProcessRunningPoint : TRunningPoint
	{
		private int _readingCount = 1;
		private int _currentReadingIndex = 0;
		private int _dwellTimeSeconds;
		private int _readingIntervalSeconds;
		private bool _tapped = false;

		public int DwellTimeSeconds
		{
			get { return _dwellTimeSeconds; }
			set { _dwellTimeSeconds = value; }
		}
		public int ReadingCount
		{
			get
			{
				return _readingCount;
			}
			set
			{
				_readingCount = value;
			}
		}
		public int ReadingIntervalSeconds
		{
			get { return _readingIntervalSeconds; }
			set { _readingIntervalSeconds = value; }
		}
		public int CurrentReadingIndex
		{
			get
			{
				return _currentReadingIndex;
			}
			set
			{
				if (_currentReadingIndex != value)
				{
					// The direction comes from comparing the new index with the old one. Going
					// from 1 to 2 reports ToNext, and going from 2 to 0 reports ToPrevious.
					RunningPointActionType actionType = (value > _currentReadingIndex) ? RunningPointActionType.ToNext : RunningPointActionType.ToPrevious;
					_currentReadingIndex = value;
					TriggerReadingIndexChangedEvent(this, _currentReadingIndex, actionType);
				}
			}
		}

		/// <summary>
		/// True once the index reaches ReadingCount. With ReadingCount 3, index 3 is complete and
		/// index 2 is not. A ReadingCount of 0 is complete at index 0.
		/// </summary>
		public bool IsReadingComplete
		{
			get
			{
				return CurrentReadingIndex >= ReadingCount;
			}
		}

		public override bool IsReadMulti
		{
			get
			{
				return ReadingCount > 1;
			}
		}

		public bool Tapped
		{
			get
			{
				return _tapped;
			}
			set
			{
				if (_tapped != value)
				{
					_tapped = value;

					TriggerTappedStateChangedEvent(this, _tapped);
				}
			}
		}

		public TProcessRunningPoint(TValue setValue, int repeatIndex, ProcessDirection processDirection, int processIndex, bool isAutoSkip,
								int dwellTimeSeconds, int readingCount, int readingIntervalSeconds)
			: base(setValue, repeatIndex, processDirection, processIndex, isAutoSkip)
		{
			DwellTimeSeconds = dwellTimeSeconds;
			ReadingCount = readingCount;
			ReadingIntervalSeconds = readingIntervalSeconds;
		}

		/// <summary>
		/// This writes the backing field rather than the property, so returning to index 0 fires no
		/// ReadingIndexChanged notification.
		/// </summary>
		public override void Reset()
		{
			_currentReadingIndex = 0;
		}

		public override void ResetTapped()
		{
			_tapped = false;
		}
	}
}
