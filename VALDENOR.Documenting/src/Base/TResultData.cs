/*
 * Holds a run's results: one process point list and any number of contact point lists. Implicit
 * operators convert to and from DITResultData. A null on either side converts to null rather than
 * to an empty object.
 */
using System.Collections.Generic;
using SelreFen.Application.Core;
using VALDENOR.Documenting.Common;
using VALDENOR.Documenting.DataInterface.Base;

namespace VALDENOR.Documenting.Base
{
	public class TResultData
	{
		private TResultProcessPointList _processPointList;
		/// <summary>
		/// Starts as an empty list with capacity 2. The DITResultData constructor keeps this list
		/// when the source has no contact lists.
		/// </summary>
		private List<TResultContactPointList> _contactPointLists = new List<TResultContactPointList>(2);

		public TResultProcessPointList ProcessPointList
		{
			get { return _processPointList; }
			set { _processPointList = value; }
		}

		public List<TResultContactPointList> ContactPointLists
		{
			get { return _contactPointLists; }
			set { _contactPointLists = value; }
		}

		public TResultData(TResultProcessPointList processPointList, List<TResultContactPointList> contactPointList)
		{
			this.ProcessPointList = processPointList;
			this.ContactPointLists = contactPointList;
		}

		/// <summary>
		/// The process list is assigned only when the source has one, and is otherwise left null.
		/// Contact lists are copied one by one with an explicit cast, but only from a non-empty
		/// array. A null or zero-length array leaves the default empty list.
		/// </summary>
		public TResultData(DITResultData resultData)
		{
			if (resultData.ProcessPointList != null)
				this.ProcessPointList = (TResultProcessPointList)resultData.ProcessPointList;

			if (resultData.ContactPointLists != null && resultData.ContactPointLists.Length > 0)
			{
				_contactPointLists.Clear();
				for (int i = 0; i < resultData.ContactPointLists.Length; i++)
					this.ContactPointLists.Add((TResultContactPointList)resultData.ContactPointLists[i]);
			}
		}

		/// <summary>
		/// Null maps to null, and anything else is wrapped by the DITResultData constructor above.
		/// </summary>
		public static implicit operator TResultData(DITResultData diResultData)
		{
			if (diResultData != null)
				return new TResultData(diResultData);
			else
				return null;
		}

		public static implicit operator DITResultData(TResultData resultData)
		{
			if (resultData != null)
				return new DITResultData(resultData);
			else
				return null;
		}
	}
}
