/*
 * Coordinates a HART master over one HartDataLink: a process-wide instance from GetInstance is
 * bound to the link, and the link gets a back-reference to it. Polling sends one frame per address
 * in 0–15 and reads the matching entry from the link's ConnectedDevices map, which every connect
 * method also reads and overwrites. Connecting looks up a device description XML under
 * StartupPath\Devices\HART by manufacturer, device type and revision. It can build a device class
 * named in that XML from a DLL by reflection, and it records the result as the online device. The
 * class also raises polled-device and error events and provides byte helpers for XOR checks,
 * big-endian floats and bit masks.
 */
using System;
using VALDENOR.FieldBus.HART.Device;
using VALDENOR.FieldBus.HART.DataLink;
using VALDENOR.FieldBus.HART.Common;
using System.Xml;
using System.Collections.Generic;
using System.IO;
using SelreFen.OS;
using SelreFen.Protocols;
namespace VALDENOR.FieldBus.HART
{
	public class Hart : IDisposable
	{
		#region private members

		/// <summary>
		/// Set once cleanup has run; Dispose(bool) skips repeated work when it is set, and
		/// GetInstance replaces a disposed shared instance with a new one.
		/// </summary>
		private bool disposed = false;

		private HartDataLink _DataLink;
		/// <summary>
		/// Reset to false at the start of the range poll and checked before each address, so
		/// setting IsPollingAbort from another thread stops a running scan after the current
		/// address.
		/// </summary>
		private bool _IsPollingAbort = false;
		/// <summary>
		/// Set by the connect methods and cleared by ClearAllConnectedDevices; Dispose clears only
		/// _OnlineDevice.
		/// </summary>
		private HartUniversalDevice _OnlineDevice = null;
		private HARTDD.HartDDDevice _OnlineHartDDDevice = null;

		#endregion

		#region Construction and Destruction

		/// <summary>
		/// Private, so outside code can build an instance only with a data link; GetInstance uses
		/// it and assigns the link afterwards.
		/// </summary>
		private Hart() { }

		public Hart(HartDataLink datalink)
		{
			DataLink = datalink;
		}

		public void Dispose()
		{
			Dispose(true);
			// The finalizer would only repeat the flag setting, so it is suppressed once Dispose
			// has run.
			GC.SuppressFinalize(this);
		}


		~Hart()
		{
			// On this path only the disposed flag is set; the data link is not touched, as in the
			// disposing=false branch.
			Dispose(false);
		}

		private void Dispose(bool disposing)
		{
			if (!disposed)
			{
				// If disposing equals true, dispose all managed 
				// and unmanaged resources.
				if (disposing)
				{
					// Dispose of managed resources here.
					// Call the appropriate methods to clean up 
					// interfaces here.
					if (_DataLink != null)
					{
						_DataLink.Dispose();
						_DataLink = null;
					}

					_OnlineDevice = null;
				}

				disposed = true;
			}

		}

		#endregion

		#region Properties
		public HartDataLink DataLink
		{
			get { return _DataLink; }
			private set
			{
				_DataLink = value;
				// Gives the link a back-reference to this object; the value must be non-null,
				// because the back-reference is assigned through it.
				_DataLink.Hart = this;
			}
		}

		#endregion

		#region Static methods

		/// <summary>
		/// Shared instance handed out by GetInstance and replaced once it has been disposed.
		/// </summary>
		private static Hart _Entity = null;
		/// <summary>
		/// Get the instance of HART protocol object.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="datalink"></param>
		/// <returns></returns>
		public static Hart GetInstance<T>(T datalink) where T : HartDataLink
		{
			// A null or disposed instance is replaced; otherwise the same instance is reused and
			// only its data link changes, so every caller shares one Hart.
			if (_Entity == null || _Entity.disposed)
			{
				_Entity = new Hart();
			}

			// With no link given, T is created through its public parameterless constructor, and
			// Activator throws if T has none; in both branches the DataLink setter sets the
			// back-reference.
			if (datalink == null) _Entity.DataLink = Activator.CreateInstance<T>();
			else
			{
				_Entity.DataLink = datalink;
			}

			return _Entity;
		}
		#endregion

		#region Instance Methods

		public bool Initialize()
		{
			// False when no link is bound or when the link's own initialization fails.
			if (DataLink == null) return false;

			if (!DataLink.Initialize()) return false;

			return true;
		}


		#endregion

		#region HART Command Send Methods
		/// <summary>
		/// All commands sent from generic host are made up of eight required communications elements,
		/// plus an additional “Data” section.
		/// The fields not included in the “Data” section are common to all messages 
		/// and are present regardless of whether the Data section is present (see Table 5). 
		/// The individual components of the Data section are unique for each command.
		/// </summary>
		public HartError SendCommand(byte pollingAddress, byte command, byte[] data, out HartUniversalDevice theDevice)
		{
			//Get device by polling address
			theDevice = DataLink.GetDevice(new byte[] { pollingAddress });
			// The polling address is wrapped in a one-byte array for the link's device lookup;
			// when no device is found, an error for this command number is returned and theDevice
			// stays null.
			if (theDevice == null) return HartError.UnexpectedDeviceError(command);

			return theDevice.SendCommand(command, data);
		}

		#endregion

		#region HART Poll Methods
		public bool IsPollingAbort
		{
			get { return _IsPollingAbort; }
			set { _IsPollingAbort = value; }
		}

		public HartUniversalDevice StartPolling(byte pollingAddress)
		{
			// Only addresses 0–15 are polled; 16 or higher returns null at once.
			if (pollingAddress < 0 || pollingAddress >= 16) return null;

			IRuntimeVariables currentRuntimeContext = DataLink.RuntimeVariables;
			// Retry counts are written into the link's shared runtime variables and stay in effect
			// for later frames on that link: one send retry and three response retries here.
			currentRuntimeContext.Retries = 1;
			currentRuntimeContext.ResponseRetries = 3;
			HartError hartError = DataLink.SendFrame(new HartFrame(pollingAddress));

			if (HartError.IsNullOrNoError(hartError))
			{
				try
				{
					// After a frame without error, the device is read from ConnectedDevices by
					// address; any exception from that lookup, such as a missing entry, falls
					// through to null.
					HartUniversalDevice theDevice = DataLink.ConnectedDevices[pollingAddress];
					return theDevice;
				}
				catch
				{
				}
			}

			return null;
		}

		public HartUniversalDevice StartPolling(ushort channel, byte pollingAddress)
		{
			if (pollingAddress < 0 || pollingAddress >= 16) return null;

			IRuntimeVariables currentRuntimeContext = DataLink.RuntimeVariables;
			currentRuntimeContext.Retries = 1;
			// Same as the single-address overload, except that eight response retries are allowed.
			currentRuntimeContext.ResponseRetries = 8;
			HartError hartError = DataLink.SendFrame(new HartFrame(pollingAddress));

			if (HartError.IsNullOrNoError(hartError))
			{
				try
				{
					HartUniversalDevice theDevice = DataLink.ConnectedDevices[pollingAddress];
					return theDevice;
				}
				catch
				{
				}
			}

			return null;
		}

		public HartUniversalDevice[] StartPolling(byte startPollingAddress, byte endPollingAddress)
		{
			IsPollingAbort = false;

			// Clamping both ends to 15 also keeps the byte loop counter from wrapping past 255,
			// which would keep the loop from ending. Example: (20, 3) becomes (15, 3), which is
			// then swapped to scan 3 through 15.
			if (startPollingAddress > POLLING_ADDRESS_MAX) startPollingAddress = POLLING_ADDRESS_MAX;
			if (endPollingAddress > POLLING_ADDRESS_MAX) endPollingAddress = POLLING_ADDRESS_MAX;

			if (startPollingAddress > endPollingAddress)
			{
				byte tmp = startPollingAddress;
				startPollingAddress = endPollingAddress;
				endPollingAddress = tmp;
			}

			List<HartUniversalDevice> deviceList = new List<HartUniversalDevice>();

			HartUniversalDevice theDevice = null;
			for (byte pollingAddress = startPollingAddress; pollingAddress <= endPollingAddress; pollingAddress++)
			{
				// Abort is checked before each poll, so the address in progress finishes first and
				// the devices found so far are still returned.
				if (IsPollingAbort)
				{
					break;
				}

				theDevice = StartPolling(pollingAddress);
				if (theDevice != null) deviceList.Add(theDevice);
			}

			return deviceList.ToArray();
		}

		public HartUniversalDevice[] StartPolling()
		{
			// Scans the full range 0–15.
			return StartPolling(POLLING_ADDRESS_MIN, POLLING_ADDRESS_MAX);
		}
		#endregion

		#region Connect Device
		public HartUniversalDevice OnlineDevice
		{
			get { return _OnlineDevice; }
			private set { _OnlineDevice = value; }
		}

		public HARTDD.HartDDDevice OnlineHartDDDevice
		{
			get { return _OnlineHartDDDevice; }
			private set { _OnlineHartDDDevice = value; }
		}

		public bool ConnectToDevice(byte address)
		{
			// Devices is a copy, so replacing the map entry at the end does not disturb this loop.
			List<HartUniversalDevice> dev = Devices;
			foreach (HartUniversalDevice device in dev)
			{
				// The match uses the address stored in the device's identifier, not the map key.
				if (device.IdentifierInfo.Polling_Address == address)
				{
					OnlineDevice = device;

					// 先檢查DD GUI檔有無藏Class資訊，決定能否直接實例化並設定編輯監控功能

					HARTDD.HartDDDevice dds; 

					// Load XML DD file.
					XmlDocument ddDoc = HARTDD.HartDDDevice.LoadDeviceDescription(device.IdentifierInfo);

					// 判斷DD GUI：有Class資訊使用該Class；否無DD用Common；否有DD依GUI 2.0才有的class屬性(必需有)來判斷分派Class；
					if (ddDoc != null && string.Equals(ddDoc.DocumentElement.GetAttribute("classRequired"), "True", StringComparison.OrdinalIgnoreCase))
					{
						// Only a DD whose root has classRequired equal to True, ignoring case,
						// takes the reflection path, and the created device must also be a
						// HartDDDevice for the cast to keep it.
						dds = GetRealDevcieByDeviceDescripton(ddDoc, device.IdentifierInfo) as HARTDD.HartDDDevice;

						if (dds == null)
						{
							// When no usable class is found, the DD document is dropped as well,
							// so the generic device loads a null description instead of one meant
							// for the missing class.
							ddDoc = null;
							dds = new HARTDD.HartDDDevice(this, device.IdentifierInfo);
						}
					}
					else
					{
						// Without classRequired, a generic device is used with whatever ddDoc was
						// loaded, which may be null.
						dds = new HARTDD.HartDDDevice(this, device.IdentifierInfo);
					}

					OnlineHartDDDevice = dds;

					
					// Called even when ddDoc is null; parsing follows on the same device.
					OnlineHartDDDevice.LoadDeviceDescription(ddDoc);

					OnlineHartDDDevice.ParseDeviceDescription();
					// Replaces the polled entry under the same key, so later lookups by this
					// address return the DD-aware device.
					DataLink.ConnectedDevices[address] = dds;

					return true;
				}
			}
			return false;
		}
		private static string DD_GetDeviceTypeDirRelativePath(ushort mfcId, ushort devType)
		{
			// Device-type folder: the manufacturer folder plus the device type as four hex digits,
			// e.g. 0x1A2B gives ...\1A2B.
			return string.Format("{0}\\{1:X4}", DD_GetManufacturerDirRelativePath(mfcId), devType);
		}

		private static string DD_GetManufacturerDirRelativePath(ushort mfcId)
		{
			// Manufacturer folder: the root plus the ID as six hex digits, e.g. 0x26 gives
			// ...\000026.
			return string.Format("{0}\\{1:X6}", DD_GetRootDirRelativePath(), mfcId);
		}

		private static string DD_GetRootDirRelativePath()
		{
			// Root of all DD files: Devices\HART under the startup path.
			return string.Format("{0}\\Devices\\HART", Utility.StartupPath);
		}

		private static string DD_GetDeviceTypeDirAbsPath(ushort mfcId, ushort devType)
		{
			// Going through an absolute Uri yields a local path, so StartupPath must be absolute
			// or the Uri constructor throws.
			return new Uri(DD_GetDeviceTypeDirRelativePath(mfcId, devType), UriKind.Absolute).LocalPath;
		}

		private static string DD_GetManufacturerDirAbsPath(ushort mfcId)
		{
			return new Uri(DD_GetManufacturerDirRelativePath(mfcId), UriKind.Absolute).LocalPath;
		}

		private static string DD_GetRootDirAbsPath()
		{
			return new Uri(DD_GetRootDirRelativePath(), UriKind.Absolute).LocalPath;
		}

		private static string DD_GetAbsFilePath(string relativeFilePath)
		{
			if (!string.IsNullOrEmpty(relativeFilePath))
			{
				// Leading backslashes are removed so the join below does not double the separator;
				// a null or empty value resolves to the root folder itself.
				if (relativeFilePath.StartsWith("\\")) relativeFilePath = relativeFilePath.TrimStart(new char[] { '\\' });
			}

			string path = string.Format("{0}\\Devices\\HART\\{1}", Utility.StartupPath, relativeFilePath);
			return new Uri(path, UriKind.Absolute).LocalPath;
		}

		private static XmlDocument GetXMLDeviceDescription(ushort mfcId, ushort devType, byte devRev)
		{
			string dirPath = DD_GetDeviceTypeDirAbsPath(mfcId, devType);
			DirectoryInfo devTypeDir = new DirectoryInfo(dirPath);
			// Null when the folder for this manufacturer and device type does not exist.
			if (!devTypeDir.Exists) return null;

			// Matches files named by the major revision as two hex digits, e.g. revision 5 gives
			// 05??.xml.
			string searchPattern = string.Format("{0:X2}??.xml", devRev);
			FileInfo[] files = devTypeDir.GetFiles(searchPattern);
			if (files.Length == 0) return null;

			byte devRevMinor = 0;
			string fileName = string.Empty;
			foreach (FileInfo fi in files)
			{
				// Characters 2–3 hold the minor revision and are parsed as decimal; names that
				// fail to parse are skipped. Example: 0501.xml and 0503.xml yield 0503.xml.
				string strDevRevMinor = fi.Name.Substring(2, 2);
				try
				{
					byte curDevRevMinor = byte.Parse(strDevRevMinor);
					if (fileName.Length == 0 || curDevRevMinor > devRevMinor)
					{
						fileName = fi.Name;
						devRevMinor = curDevRevMinor;
					}
				}
				catch { }
			}

			// If no name parsed, fileName is empty and this path is the folder itself, which
			// File.Exists rejects, so null is returned.
			string filePath = dirPath + "\\" + fileName;
			try
			{
				if (File.Exists(filePath))
				{
					XmlDocument doc = new XmlDocument();
					doc.Load(filePath);
					return doc;
				}

				return null;
			}
			catch
			{
				// Malformed XML and read errors also yield null.
				return null;
			}
		}

		private static Type GetTypeFromDllFile(string dllfile, string typename)
		{
			Type type = null;
			if (File.Exists(dllfile))
			{
				try
				{
					// LoadFrom loads the DLL into the process; an absent file, a load failure or a
					// missing type all give null.
					System.Reflection.Assembly assembly = System.Reflection.Assembly.LoadFrom(dllfile);
					type = assembly.GetType(typename);
				}
				catch { }
			}
			return type;
		}

		/// <summary>
		/// 轉型為帶屬性偵測功能HartUniversalDevice
		/// </summary>
		/// <param name="doc"></param>
		/// <param name="identifier"></param>
		/// <returns></returns>
		public HartUniversalDevice GetRealDevcieByDeviceDescripton(XmlDocument doc, UniqueIdentifier identifier)
		{
			try
			{
				XmlNode root = doc.DocumentElement;
				// The root's class attribute names the device type, and without it null is
				// returned; the optional file attribute is a DLL path relative to the DD root.
				XmlAttribute classAttr = root.Attributes["class"];
				XmlAttribute fileAttr = root.Attributes["file"];
				if (classAttr != null)
				{
					Type type = null;
					if (fileAttr != null)
					{
						string dllfile = DD_GetAbsFilePath(fileAttr.Value);
						type = GetTypeFromDllFile(dllfile, classAttr.Value);
					}

					// Fallback order when the file attribute gives nothing: a DLL named by the
					// device type in its folder, then one named by the manufacturer ID in its
					// folder, then HART.devices.dll in the root, then Type.GetType on the name
					// alone.
					if (type == null)
					{
						string dllfile = string.Format("{0}\\{1:X4}.dll", DD_GetDeviceTypeDirAbsPath(identifier.Manufacture_ID, identifier.Device_Type)
									, identifier.Device_Type);
						type = GetTypeFromDllFile(dllfile, classAttr.Value);
					}

					if (type == null)
					{
						string dllfile = string.Format("{0}\\{1:X6}.dll", DD_GetManufacturerDirAbsPath(identifier.Manufacture_ID),
									   identifier.Manufacture_ID);
						type = GetTypeFromDllFile(dllfile, classAttr.Value);
					}

					if (type == null)
					{
						string dllfile = string.Format("{0}\\HART.devices.dll", DD_GetRootDirAbsPath());
						type = GetTypeFromDllFile(dllfile, classAttr.Value);
					}

					if (type == null)
					{
						type = Type.GetType(classAttr.Value);
					}

					if (type == null) return null;

					// The class must have a public instance constructor taking (Hart,
					// UniqueIdentifier); otherwise null is returned.
					System.Reflection.ConstructorInfo constructInfo = type.GetConstructor(
								System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public, null,
								new Type[] { typeof(Hart), typeof(UniqueIdentifier) }, null);
					if (constructInfo != null)
					{
						HartUniversalDevice device = constructInfo.Invoke(new object[] { this, identifier }) as HartUniversalDevice;
						// The created device keeps the XML it was built from.
						device.DeviceDescription = doc;
						return device;
					}
				}

				return null;
			}
			catch
			{
				// Any failure, including a null document or a created object that is not a
				// HartUniversalDevice, yields null.
				return null;
			}
		}

		/// <summary>
		/// 依5項讀到資訊查DD PyPath取device description
		/// 如有設定class則轉成該class實例，否則回傳新HartUniversalDevice？，
		/// 如無DD檔案，回傳null
		/// </summary>
		/// <param name="address"></param>
		/// <returns></returns>
		public HartUniversalDevice ConnectToDeviceDescription(byte address)
		{
			foreach (HartUniversalDevice device in Devices)
			{
				if (device.IdentifierInfo.Polling_Address == address)
				{
					// The DD is chosen by the manufacturer, device type and device revision from
					// the polled identifier.
					XmlDocument doc = GetXMLDeviceDescription(device.IdentifierInfo.Manufacture_ID, device.IdentifierInfo.Device_Type,
											device.IdentifierInfo.Device_Revision);

					// With no DD file, null is returned and OnlineDevice is left as it was.
					if (doc == null) return null;

					//轉型
					HartUniversalDevice realDevice = GetRealDevcieByDeviceDescripton(doc, device.IdentifierInfo);

					if (realDevice != null)
					{
						// The new device is filled from the polled device through MemberwiseCopy
						// before it replaces the map entry.
						realDevice.MemberwiseCopy(device);
						DataLink.ConnectedDevices[device.IdentifierInfo.Polling_Address] = realDevice;
					}
					else realDevice = device;

					// If no class could be created, the polled device itself becomes the online
					// device.
					OnlineDevice = realDevice;

					return realDevice;
				}
			}
			return null;
		}

		public bool ConnectToDevice(HartUniversalDevice theDevice)
		{
			if (theDevice == null) return false;

			// The device must still be in ConnectedDevices under its PollingAddress; the byte
			// overload then matches on the identifier's address.
			if (!DataLink.ConnectedDevices.ContainsKey(theDevice.PollingAddress)) return false;

			return ConnectToDevice(theDevice.PollingAddress);
		}

		/// <summary>
		/// 依5項讀到資訊查DD PyPath取device description
		/// </summary>
		/// <param name="address"></param>
		/// <returns></returns>
		public HartUniversalDevice ConnectToDefaultDeviceDescription(byte address)
		{
			foreach (HartUniversalDevice device in Devices)
			{
				if (device.IdentifierInfo.Polling_Address == address)
				{
					// Looks in the folder for manufacturer 0 and device type 0 for a file that
					// starts with revision 00.
					XmlDocument doc = GetXMLDeviceDescription(0, 0, 0);

					HartUniversalDevice realDevice = null;
					if (doc == null)
					{
						// Without such a file, a HartCommonDevice is created and given the
						// description embedded in this assembly; if loading that resource fails,
						// the device is kept without one.
						realDevice = new HartCommonDevice(this, device.IdentifierInfo);

						//load default DD
						try
						{
							string resourceName = System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + ".Device.HartCommonDevcie.xml";
							Stream stream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName);
							doc = new XmlDocument();
							doc.Load(stream);
							realDevice.DeviceDescription = doc;
						}
						catch
						{
						}
					}
					else
					{
						// With a file, reflection is tried; a null result keeps the polled device
						// below.
						realDevice = GetRealDevcieByDeviceDescripton(doc, device.IdentifierInfo);
					}

					if (realDevice != null)
					{
						realDevice.MemberwiseCopy(device);
						DataLink.ConnectedDevices[device.IdentifierInfo.Polling_Address] = realDevice;
					}
					else realDevice = device;

					OnlineDevice = realDevice;
					return realDevice;
				}
			}
			return null;
		}

		public List<HartUniversalDevice> Devices
		{
			get
			{
				// Returns a new list of the current map values, so callers can change
				// ConnectedDevices while iterating over it.
				List<HartUniversalDevice> list = new List<HartUniversalDevice>(DataLink.ConnectedDevices.Count);
				list.AddRange(DataLink.ConnectedDevices.Values);
				return list;
			}
		}

		public void ClearAllConnectedDevices()
		{
			DataLink.ConnectedDevices.Clear();
			// Also clears the link's burst frame state and both online references, so the next
			// connect starts fresh.
			DataLink.ClearBurstFrame();

			_OnlineDevice = null;
			_OnlineHartDDDevice = null;
		}
		#endregion

		#region Events

		#region OnDeviceCaptured event
		public delegate void OnDevicePolledEventHandler(Hart sender, HartUniversalDevice device);

		public event OnDevicePolledEventHandler OnDevicePolled
		{
			// Synchronized accessors lock on this instance, so concurrent subscribe and
			// unsubscribe calls do not lose handlers.
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				eOnDevicePolled += value;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				eOnDevicePolled -= value;
			}
		}

		internal void DevicePolledPublished(HartUniversalDevice device)
		{
			// Copy to a temporary variable to be thread-safe.
			OnDevicePolledEventHandler p = eOnDevicePolled;
			// The local copy keeps a concurrent unsubscribe from nulling the delegate between the
			// check and the call.
			if (p != null)
				p(this, device);
		}

		/// <summary>
		/// 清除Clear OnDeviceCaptured event
		/// </summary>
		public void ClearDevicePolledEvents()
		{
			// Drops every subscriber at once.
			eOnDevicePolled = null;
		}
		#endregion

		#region ErrorReceived event
		public event EventHandler<HartErrorReceivedEventArgs> ErrorReceived
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				eErrorReceived += value;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				eErrorReceived -= value;
			}
		}

		/// <param name="e"></param>
		internal void ErrorPublished(HartErrorReceivedEventArgs e)
		{
			// Error events go through Raise, which swallows handler exceptions.
			Raise(e, this, ref eErrorReceived);
		}

		/// <typeparam name="T"></typeparam>
		/// <param name="e"></param>
		/// <param name="sender"></param>
		/// <param name="eventDelegate"></param>
		protected static void Raise<T>(T e, object sender, ref EventHandler<T> eventDelegate) where T : EventArgs
		{
			// Copy to a temporary variable to be thread-safe.
			EventHandler<T> threadSafeEventDelegate = null;
			object pTarget = eventDelegate;
			// Exchange swaps only the local copy, so the field keeps its handlers and the returned
			// delegate is invoked. An exception from one handler is swallowed and stops the rest
			// of the invocation list.
			threadSafeEventDelegate = (EventHandler<T>)System.Threading.Interlocked.Exchange(ref pTarget, threadSafeEventDelegate);
			if (threadSafeEventDelegate != null)
			{
				try
				{
					threadSafeEventDelegate(sender, e);
				}
				catch (Exception)
				{
				}
			}
		}
		#endregion

		#endregion

		#region Event Variables

		public static readonly HDeviceCategory DEFAULT_DEVICE_CATEGORY = HDeviceCategory.Pressure;
		public static readonly byte POLLING_ADDRESS_MIN = 0;
		/// <summary>
		/// Polling addresses run from 0 to 15, and the range poll clamps to MAX.
		/// </summary>
		public static readonly byte POLLING_ADDRESS_MAX = 15;

		private OnDevicePolledEventHandler eOnDevicePolled = null;

		private EventHandler<HartErrorReceivedEventArgs> eErrorReceived = null;

		#endregion

		#region Utility

		/// <summary>
		/// XOR of all bytes, or 0 for an empty array; e.g. {0x82, 0x00, 0x01} gives 0x83.
		/// </summary>
		public static byte GetXor(byte[] data)
		{
			int i = 0; byte o = 0;
			while (i < data.Length) o ^= data[i++];
			return o;
		}

		/// <summary>
		/// 將Big-Endian格式byte陣列指定位置4-byte轉換為單精度浮點數
		/// </summary>
		/// <param name="bigEndianBytes"></param>
		/// <param name="startIndex"></param>
		/// <returns></returns>
		public static float BytesToFloat(byte[] bigEndianBytes, int startIndex)
		{
			// Needs four bytes from startIndex, otherwise returns NaN. The bytes are reversed
			// before BitConverter, which matches a little-endian host; e.g. 3F 80 00 00 gives 1.0.
			if (bigEndianBytes != null && (startIndex + 4) <= bigEndianBytes.Length)
			{
				byte[] bytes = new byte[4];
				bytes[0] = bigEndianBytes[startIndex + 3];
				bytes[1] = bigEndianBytes[startIndex + 2];
				bytes[2] = bigEndianBytes[startIndex + 1];
				bytes[3] = bigEndianBytes[startIndex];

				return BitConverter.ToSingle(bytes, 0);
			}
			return float.NaN;
		}

		/// <summary>
		/// 將單精度浮點數轉換為Big-Endian格式的byte陣列
		/// </summary>
		/// <param name="f"></param>
		/// <returns></returns>
		public static byte[] FloatToBytes(float f)
		{
			byte[] bytes = BitConverter.GetBytes(f);

			byte[] fBytes = new byte[4];

			// Inverse of BytesToFloat: 1.0 gives 3F 80 00 00.
			fBytes[0] = bytes[3];
			fBytes[1] = bytes[2];
			fBytes[2] = bytes[1];
			fBytes[3] = bytes[0];

			return fBytes;
		}

		/// <summary>
		/// 依指定遮罩取物件值
		/// </summary>
		/// <param name="rawData"></param>
		/// <param name="mask"></param>
		/// <returns></returns>
		public static byte GetMaskByte(byte rawData, byte mask)
		{
			// A zero mask yields 0; without this check the loop below would find no set bit.
			if (mask == (byte)0) 
			{
				return 0;
			}

			byte val = (byte)(rawData & mask);

			int zero_cnt = 0;
			// Shifts the value and the mask right until the mask's lowest bit is set, which
			// right-aligns the field. Example: raw 0xB4 with mask 0x30 gives 0xB4 & 0x30 = 0x30,
			// and four shifts give 0x03.
			while(((mask & 0x01) == 0) && (zero_cnt < 8)) 
			{
				val >>= 1;
				mask >>= 1;
				zero_cnt++;
			}

			return val;
		}
		#endregion

		#region HART委托&ion

		/// <summary>
		/// 啟用/關閉HART ION功能
		/// </summary>
		/// <param name="enable"></param>
		public void EnableHARTFunction(bool enable)
		{
			((ADDriverPDUDataLink)DataLink).ADDriverInstance.EnableHARTFunction(enable);
		}

		/// <summary>
		/// 取HART委托模式
		/// </summary>
		public bool HARTFunctionOpened
		{
			// Like EnableHARTFunction, this requires DataLink to be an ADDriverPDUDataLink; any
			// other link type makes the cast throw.
			get { return ((ADDriverPDUDataLink)DataLink).ADDriverInstance.HARTFunctionOpened; }
		}
		#endregion
	}
}
