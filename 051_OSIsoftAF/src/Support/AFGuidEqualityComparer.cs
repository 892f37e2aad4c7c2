/*
 * Supplies one shared Guid comparer whose equality defers to Guid.Equals and whose hash folds all
 * 16 bytes into an int.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace OSIsoft.AF.Support
{
	internal sealed class AFGuidEqualityComparer : IEqualityComparer<Guid>
	{
		private AFGuidEqualityComparer()
		{

		}

		public static AFGuidEqualityComparer Instance { get; } = new AFGuidEqualityComparer();

        public bool Equals(Guid x, Guid y)
        {
            return x.Equals(y); 
        }

		public unsafe int GetHashCode(Guid obj)
		{
			unsafe
			{
				IntPtr pIDPlus1 = new IntPtr(&obj);
				// Reads the two 8-byte halves of the local copy and XORs them, then
				// long.GetHashCode reduces the result to int.
				long lPart1 = Marshal.ReadInt64(pIDPlus1, 0);
				long lPart2 = Marshal.ReadInt64(pIDPlus1, 8);
				return ((lPart1 ^ lPart2).GetHashCode());
			} // unsafe
		}
	}
}
