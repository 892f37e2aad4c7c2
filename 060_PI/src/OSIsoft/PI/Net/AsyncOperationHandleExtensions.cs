using System;
using System.Threading.Tasks;

namespace OSIsoft.PI.Net
{
    internal static class AsyncOperationHandleExtensions
    {
        /// <summary>
        /// Waits for the reply of an asynchronous operation; on error the result the operation was
        /// to fill is disposed and the operation's exception is thrown.
        /// </summary>
        public static async Task AwaitAndThrowIfError<T>(this AsyncOperationHandle handle, T result) where T : IDisposable
        {
            if (handle.IsAwaitable)
            {
                await handle;
            }
            if (handle.Error != null)
            {
                result?.Dispose();
                throw handle.Error;
            }
        }
    }
}
