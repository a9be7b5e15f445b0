/*
 * Holds part of the CPPI link: an idle setting that defaults to 50, the link's parameter object
 * exposed as its runtime variables, and a finalizer that runs Dispose(false) through the base
 * class.
 */
using System;
using VALDENOR.FieldBus.HART.Common;
using SelreFen.Comm.Dispatcher;
using VALDENOR.Core;
using SelreFen.Protocols.Cppi;
using SelreFen.IO.Log;
using System.Xml.Serialization;

namespace VALDENOR.FieldBus.HART.DataLink
{
	/// <summary>
	/// CPPIDataLink 的摘要说明。
	/// </summary>
	public partial class CPPIDataLink : HartDataLink
	{
		private int _idle = 50;
		public int @Idle 
		{
			get { return _idle; }
			set { _idle = value;}
		}

		internal override IRuntimeVariables RuntimeVariables
		{
			get { return DLinkParam; }
		}

		#region IDisposable 成员
		~CPPIDataLink()
		{
			this.Dispose(false);
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}

		#endregion
	}
}
