/*
 * Holds a memory-mapped view accessor together with a start position and a size, describing a
 * finite window of the mapped file.
 */
using System;
using System.Threading.Tasks;
using OSIsoft.PI.Net.Base;
using System.IO.MemoryMappedFiles;

namespace OSIsoft.PI.Net
{
    #region Parallel Processing Using Memory Mapped Files
    internal class ParallelWorker
    {
        private MemoryMappedViewAccessor _accessor;
        private Int32 _size;
        private Int64 _position;

        /// <summary>
        /// Creates an instance of finite-length accessor.
        /// </summary>
        /// <param name="accessor"></param>
        /// <param name="position"></param>
        /// <param name="size"></param>
        public ParallelWorker(MemoryMappedViewAccessor accessor, Int64 position, Int32 size)
        {
            this._accessor = accessor;
            this._position = position;
            this._size = size;
        }

        /// <summary>
        /// WriteItem and ReadItem take an item, loop state and Int64 index, the shape of a
        /// Parallel.ForEach body that also receives the element index.
        /// </summary>
        public void WriteItem<T>(OSIsoft.PI.Net.Base.IEvent<T> item, ParallelLoopState state, Int64 index)
        {
        }

        public void ReadItem<T>(TypedEvent<T> item, ParallelLoopState state, Int64 index)
            where T : struct
        {
        }
    }  
    #endregion
}
