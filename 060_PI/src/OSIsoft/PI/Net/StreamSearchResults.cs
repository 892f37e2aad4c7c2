/*
 * Wraps a native stream search package built from a block size and an all-attributes flag, exposes
 * its fields as raw pointers, and deletes the package when disposed.
 */
using System;

using OSIsoft.PI.Net.UnsafeNativeMethods;

namespace OSIsoft.PI.Net
{
	internal sealed class StreamSearchResults :
		VariantTableTable
	{
		internal StreamSearchResults(Int32 blockSize, Boolean allAttributes)
		{
			_packagePointer = StreamSearchPackage.Create(blockSize, allAttributes);
		}

		public Int32 BlockSize
		{
			get
			{
				// Reads the same native value that BlockSizePointer returns, converted through
				// AsInt.
				return StreamSearchPackage.GetBlockSize(_packagePointer).AsInt();
			}
		}

		public IntPtr AllAttributesPointer
		{
			get
			{
				return StreamSearchPackage.GetAllAttributes(_packagePointer);
			}
		}

		public IntPtr BlockSizePointer
		{
			get
			{
				return StreamSearchPackage.GetBlockSize(_packagePointer);
			}
		}

		protected override void Dispose(Boolean disposing)
		{
			// A repeated Dispose returns here, so Delete runs at most once per package.
			if(_packagePointer == IntPtr.Zero)
			{
				return;
			}

			StreamSearchPackage.Delete(_packagePointer);

			_packagePointer = IntPtr.Zero;
			base.Dispose(disposing);
		}

		private IntPtr _packagePointer;
	}
}
