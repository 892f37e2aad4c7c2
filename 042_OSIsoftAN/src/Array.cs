/*
 * Caches one shared zero-length array per element type for reuse.
 */
using System;

namespace OSIsoft.AN
{
    static class Array<T>
    {
        public static readonly T[] Empty = new T[0];
    }
}
