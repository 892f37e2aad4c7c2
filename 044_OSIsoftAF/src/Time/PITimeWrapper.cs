/*
 * Wraps a time object exposed through COM, reading and writing its local date and its UTC seconds
 * through late-bound dynamic calls. The parameterless constructor loads the assembly once under a
 * static lock, caches the exported type named PITimeClass, and creates an instance of it. The
 * other constructor adopts an existing object after a QueryInterface check against a fixed
 * interface ID, and it also accepts null. With no object held, reads return DateTime.MinValue or 0
 * and writes do nothing.
 */
namespace OSIsoft.AF.Time
{
	using System;
	using OSIsoft.AF.Asset.DataReference.Properties;
	using System.Runtime.InteropServices;
	using System.Reflection;

	internal class PITimeWrapper
	{
		private const string _piTimeTypeName = "OSIsoft.PITimeServer, Version=1.4.0.0, Culture=neutral, PublicKeyToken=c3309f0734ba2805";
		private static Guid _piTimeInterfaceID = new Guid("626F6911-CA37-11d3-BDC2-00C04F779EB2");
		private static object _lockObject = new Object();
		private static Type _piTimeType = null;

		protected Object _theObject;

		public static bool IsInstanceOfPITime(Object obj)
		{
			if (obj == null || Marshal.IsComObject(obj) == false)
			{
				return false;
			}

			// Ensure that it supports the correct GUID
			IntPtr iUnknown = Marshal.GetIUnknownForObject(obj);
			IntPtr iPITimeUnknown;
			// A nonzero HRESULT means the interface is absent and no second pointer was produced,
			// so only iUnknown is released here; on success both pointers are released.
			if (Marshal.QueryInterface(iUnknown, ref _piTimeInterfaceID, out iPITimeUnknown) != 0)
			{
				Marshal.Release(iUnknown);
				return false;
			}

			Marshal.Release(iPITimeUnknown);
			Marshal.Release(iUnknown);

			return true;
		}

		public PITimeWrapper()
		{
			// Reflect the assembly pitimeserver.dll which may or may not be there
			// We only do this once
			lock (_lockObject)
			{
				// If loading fails, the exception leaves the cached type null, so a later
				// construction tries the load again.
				if (_piTimeType == null)
				{
					try
					{
						Assembly verAssembly = Assembly.Load(_piTimeTypeName);
                        
						foreach (Type asmType in verAssembly.GetExportedTypes())
						{
							if (string.Equals(asmType.Name, "PITimeClass", StringComparison.OrdinalIgnoreCase))
							{
								_piTimeType = asmType;
								break;
							}
						}
					}
					catch (Exception exception)
					{
						throw new NotSupportedException(string.Format(Resources.Culture, Resources.ERR_PISDK_NOT_INSTALLED, _piTimeTypeName), exception);
					}
				}
			}

			// Create actual instance of the PITime local class
			_theObject = Activator.CreateInstance(_piTimeType);

		}

		public PITimeWrapper(Object theObject)
		{
			// Null passes this check, which gives a wrapper whose properties fall back to their
			// defaults.
			if (theObject != null && IsInstanceOfPITime(theObject) == false)
			{
				throw new ArgumentException(string.Format(Resources.Culture, Resources.ERR_INVALID_PARAMETER_TYPE, "PITimeServer.PITime"), "theObject");
			}

			_theObject = theObject;
		}

		public Object TheObject
		{
			get
			{
				return _theObject;
			}
		}

		public DateTime LocalDate
		{
			get
			{
				if (TheObject != null)
				{
					try
					{
						return (DateTime)((dynamic)_theObject).LocalDate;
					}
					catch (TargetInvocationException tie)
					{
						// Callers receive the COM object's own exception rather than the
						// reflection wrapper around it.
						throw tie.InnerException;
					}
				}

				return DateTime.MinValue;
			}

			set
			{
				if (TheObject != null)
				{
					try
					{
						((dynamic)_theObject).LocalDate = value;
					}
					catch (TargetInvocationException tie)
					{
						throw tie.InnerException;
					}
				}
			}
		}

		public double UTCSeconds
		{
			get
			{
				if (TheObject != null)
				{
					try
					{
						return (double)((dynamic)_theObject).UTCSeconds;
					}
					catch (TargetInvocationException tie)
					{
						throw tie.InnerException;
					}
				}

				return 0d;
			}

			set
			{
				if (TheObject != null)
				{
					try
					{
						((dynamic)_theObject).UTCSeconds = value;
					}
					catch (TargetInvocationException tie)
					{
						throw tie.InnerException;
					}
				}
			}
		}
	}
}
