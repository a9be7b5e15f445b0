/*
 * Pairs a value of any type with a quality status; IsGood is true only when the status equals
 * HValueStatus.Good, and the one-argument constructor starts the status at HValueStatus.Initial.
 */
namespace VALDENOR.FieldBus.HART.Common
{
	/// <summary>
	/// 当值带有其质量状态的下层通讯返回结果。
	/// </summary>
	public struct HValueStatus<T>
	{
		private T _Value;
		public T @Value
		{
			get { return this._Value; }
			set { this._Value = value; }
		}

		private HValueStatus _Status;
		public HValueStatus @Status
		{
			get { return this._Status; }
			set { this._Status = value; }
		}

		public bool @IsGood
		{
			get
			{
				if (this.Status == HValueStatus.Good)
					return true;
				else 
					return false;
			}
		}

		public HValueStatus(T var, HValueStatus stat)
		{
			this._Value = var;
			this._Status = stat;
		}

		public HValueStatus(T var)
		{
			this._Value = var;
			this._Status = HValueStatus.Initial;
		}
	}
}
