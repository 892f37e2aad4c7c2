/*
 * Signup handler whose ProcessResults passes HashSet.Add as the callback to the native result
 * processing. Stream IDs handed to that callback are added to the set the context shares.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
namespace OSIsoft.PI.Net
{
	internal struct LegacyUpdateSignup : IUpdateSignup
	{
		private ushort _flag;
		private HashSet<int> _streamIDs;
		public bool IsUnsignup
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return false;
			}
		}
		public unsafe LegacyUpdateSignup(DataUpdateContext context)
		{
			_flag = context.ContextFlag;
			// This holds the context's own set instance, not a copy. Additions therefore show up
			// in RegisteredStreamIDs, and DataUpdateContext.Read stops returning empty
			// collections.
			_streamIDs = context.RegisteredStreamIDs;
		}
		public unsafe IReadOnlyList<PIStatus> ProcessResults(NativeIntegerArray* streamIDs, IReadOnlyList<int> positions, NativeIntegerArray* errors)
		{
			HashSet<int> registeredIDs = _streamIDs;
			return NativeMethods.ProcessSignupResults(streamIDs, positions, errors, new Func<int, bool>(registeredIDs.Add));
		}
	}
}
