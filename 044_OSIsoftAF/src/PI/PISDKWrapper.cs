namespace OSIsoft.AF.PI
{
	using System;
	using System.Collections.Generic;
	using System.Runtime.InteropServices;
	using System.Threading;
	using OSIsoft.AF.Asset.DataReference.Properties;

	/// <summary>
	/// Wrapper for the backdoor interfaces exposed by PISDK
	/// </summary>
	internal static class PISDKWrapper
	{
		#region Private Fields
		
		/// <summary>
		/// The object instance index is based thread ID. This means that
		/// there could be one instance of the SDK per thread. However, 
		/// only one instance is created for the MTA thread.
		/// </summary>
		private static Dictionary<int, Object> gPISDKs;
		/// <summary>
		/// Managed thread IDs are positive, so -1 can never collide with a real thread key.
		/// </summary>
		private const int kMTAThreadID = -1;

		/// <summary>
		/// appID that uniquely identifies the product using PISDK. If appID is not employed, the PISDK
		/// will keep track of the SDK usage based on product name not cross version. Using App ID will keep
		/// track of SDK usage per version of the product.
		/// </summary>
		private const string kAppID = "0A012139-041F-45F7-9EF3-3E873B53B55A";
		#endregion

		#region Internal Functions
		/// <summary>
		/// Get a PISDK instance if one has already been instantiated, create one if not
		/// </summary>
		/// <returns>PISDK object</returns>
		internal static System.Object GetPISDK()
		{
			// The lazy creation is unlocked, so two threads arriving first may each create a
			// dictionary.
			if (gPISDKs == null)
			{
				gPISDKs = new Dictionary<int, Object>();
			}

			Object sdk;
			int tid = Thread.CurrentThread.ManagedThreadId;

			// Determine if an SDK instance has already been instantiated in this threads context apartment
			// If not, check to see if the current thread is apartment-ed in the MTA. If so, use and/or
			// instantiate the MTA SDK instance (to be shared by all threads in the process (only one SDK
			// instance can be used per process if in the MTA). 
			lock (gPISDKs)
			{
			if (!gPISDKs.TryGetValue(tid, out sdk))
			{
				if (Thread.CurrentThread.GetApartmentState() == ApartmentState.MTA)
				{
					// In the MTA one instance serves every thread, so it is cached under both the
					// thread ID and the shared key.
					if (gPISDKs.TryGetValue(kMTAThreadID, out sdk))
					{
						if (VerifySDKValidInThisThread(sdk))
						{
							// SDK is already instantiated for the MTA. Reuse it.
							gPISDKs.Add(tid, sdk);
							// Reads and Add happen under the lock, so no other thread can store
							// this thread's key in between.
							return sdk;
						}
						else
						{
							// Thread has changed apartments so wrapper needs to be re-instantiated for MTA
							gPISDKs.Remove(kMTAThreadID);
							// The recursion ends because the shared entry was just removed, so the
							// next pass creates a new instance.
							return GetPISDK();
						}
					}

					// Instantiate an SDK for the MTA
					sdk = PISDKTypes.CreatePISDKInstance("PISDKClass"); // can't call New on an interface type
					// The identity is set after the instance is published, while the lock above
					// still keeps other threads from reading it.
					gPISDKs[tid] = sdk;
					gPISDKs[kMTAThreadID] = sdk;
					SetAppIdentity(sdk);
				}
				else
				{
					// Thread is not apartment-ed as an MTA, create an STA for this thread
					sdk = PISDKTypes.CreatePISDKInstance("PISDKClass"); // can't call New on an interface type
					gPISDKs[tid] = sdk;
					SetAppIdentity(sdk);
				}
			}
			// Verify the already instantiated SDK is properly aparatment-ed
			else if (!VerifySDKValidInThisThread(sdk))
			{
				// Wrapper instance is not correctly apartment-ed for this process
				gPISDKs.Remove(tid);
				// The stale entry is gone, so this call creates a fresh instance for the thread's
				// current apartment.
				sdk = GetPISDK();
			}
			}
			return sdk;
		}

		private static bool VerifySDKValidInThisThread(object sdk)
		{
			try
			{
				// This throws or returns zero when the object cannot be reached from the current
				// context; the reference it takes is released at once.
				var iUnknown = Marshal.GetIUnknownForObjectInContext(sdk);
				if (iUnknown == IntPtr.Zero)
				{
					return false;
				}

				Marshal.Release(iUnknown);
			}
			catch (InvalidComObjectException)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Reset PISDK instance
		/// </summary>
		/// <returns>a valid PISDK instance</returns>
		internal static System.Object ResetPISDK()
		{
			if (gPISDKs != null)
			{
				int tid = Thread.CurrentThread.ManagedThreadId;
				// The shared MTA entry is dropped only when this thread had its own entry and is
				// itself in the MTA, so STA threads never discard the shared instance.
				if (gPISDKs.ContainsKey(tid))
				{
					gPISDKs.Remove(tid);
					if (gPISDKs.ContainsKey(kMTAThreadID) && Thread.CurrentThread.GetApartmentState() == ApartmentState.MTA)
					{
						gPISDKs.Remove(kMTAThreadID);
					}
				}
			}
			return GetPISDK();
		}

		/// <summary>
		/// Set SDK identity
		/// </summary>
		/// <param name="sdk">PISDK object</param>
		internal static void SetAppIdentity(object sdk)
		{
			string typeName = "PISDK.IPIAppIdentity";
			try
			{
				if (sdk != null)
				{
					Type pisdkIDType = sdk.GetType();
					// GetType never returns null on a non-null object, so this check always
					// passes.
					if(pisdkIDType != null)
					{
						var interfacePISDK = PISDKTypes.GetPISDKType("IPIAppIdentity");
						// The identifier is set through the interface type, as with AddItems.
						interfacePISDK.GetProperty("Identifier").SetValue(sdk, kAppID);
					}
				}
			}
			catch (Exception e)
			{
				// Any failure while setting the identity is reported as the toolkit not being
				// installed.
				throw new NotSupportedException(string.Format(Resources.Culture, Resources.ERR_PISDK_NOT_INSTALLED, typeName), e);
			}
		}
		#endregion
	}
}
