/*
 * Unsignup handler with IsUnsignup true. Its ProcessResults passes HashSet.Remove as the callback,
 * so stream IDs handed back by the native result processing are dropped from the context's shared
 * set.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
namespace OSIsoft.PI.Net
{
	internal struct UpdateUnsignup : IUpdateSignup
	{
		private HashSet<int> _streamIDs;
		public bool IsUnsignup
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return true;
			}
		}
		public unsafe UpdateUnsignup(DataUpdateContext context)
		{
			// This holds the context's own set instance, so once every ID is removed,
			// DataUpdateContext.Read returns empty collections.
			_streamIDs = context.RegisteredStreamIDs;
		}
		public unsafe IReadOnlyList<PIStatus> ProcessResults(NativeIntegerArray* streamIDs, IReadOnlyList<int> positions, NativeIntegerArray* errors)
		{
			HashSet<int> registeredIDs = _streamIDs;
			return NativeMethods.ProcessSignupResults(streamIDs, positions, errors, new Func<int, bool>(registeredIDs.Remove));
		}
	}
}
