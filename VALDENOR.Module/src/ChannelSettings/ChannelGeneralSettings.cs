/*
 * Holds process-wide channel settings as one lazily created instance whose properties map to
 * sections and keys of a profile file under FilePath.Profiles_Config. The first read of Entity
 * builds the instance and loads it, and after that each property setter that changes a value
 * writes the whole object back through Save. In design time no profile is created or loaded, so
 * setters never save.
 */
using VALDENOR.Core;
using SelreFen.IO.Profile;

namespace VALDENOR.Module.ChannelSettings
{
	/// <summary>
	/// 通道数据设置
	/// </summary>
	[iProfileContractAttribute]
	public class ChannelGeneralSettings
	{
		private static readonly iProfile Profile = SelreFen.OS.Utility.IsDesignTime ? null :
													new iProfile(string.Format("{0}\\ChannelSettings\\General.config", FilePath.Profiles_Config));
		private static readonly object locker = new object();
		/// <summary>
		/// Static, and set only at the end of Load, so value changes made before or during loading
		/// are not written back.
		/// </summary>
		private static bool isInitialed = false;

		#region ==========属性声明==========

		private int _EMeasureType = 0;
		private bool _24VEnable = false;
		private int _EleDecimals = 4;

		public static ChannelGeneralSettings Entity
		{
			get
			{
				// Double-checked lock: the outer test avoids locking once the instance exists, and
				// the inner test stops two threads that both saw null from creating two instances.
				if (_Entity == null)
					lock (locker)
					{
						if (_Entity == null)
						{
							_Entity = new ChannelGeneralSettings();
							if (!SelreFen.OS.Utility.IsDesignTime)
							{
								_Entity.Load();
							}
						}
					}
				return _Entity;
			}
		}
		private static ChannelGeneralSettings _Entity = null;

        [iProfileKeyAttribute(Section = "Measure", Key = "EMeasureType")]
		public int EMeasureType
		{
			get { return _EMeasureType; }
			set
			{
				if (_EMeasureType != value)
				{
					_EMeasureType = value;
					if (isInitialed)
						this.Save();
				}
			}
		}

        [iProfileKeyAttribute(Section = "Supply", Key = "E24VEnable")]
		public bool E24VEnable
		{
			get { return _24VEnable; }
			set
			{
				if (_24VEnable != value)
				{
					_24VEnable = value;
					if (isInitialed)
						this.Save();
				}
			}
		}

        [iProfileKeyAttribute(Section = "Measure", Key = "EleDecimals")]
		public int EleDecimals
		{
			get { return _EleDecimals; }
			set
			{
				if (_EleDecimals != value)
				{
					_EleDecimals = value;
					if (isInitialed)
						this.Save();
				}
			}
		}

		#endregion

		private ChannelGeneralSettings()
        {

        }

        private void Load()
        {
            iProfile.Load(Profile, this);
            isInitialed = true;
        }

		public void Save()
        {
            lock (locker)
            {
                iProfile.Save(Profile, this);
            }
        }

		#region 通用设置

        public void AssignPressureModulesTypes(int refModuleType, int ctrllingModuleType)
        {
            // C# locks are reentrant, so taking locker here and again inside Save does not block.
            lock (locker)
            {
                this.Save();
            }
        }
		#endregion
	}
}
