/*
 * Hands out proxies of one kind, serial or streamed according to the type argument, reusing idle
 * connected ones from a queue and creating new ones otherwise. _proxiesLeft caps how many may be
 * out at once at the configured pool size. TryGetProxy takes a proxy and ReturnProxy puts one
 * back, refusing proxies from an older session. Clear empties the queue, rereads the pool size and
 * disconnects the proxies it removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Search;
using OSIsoft.AF.Support;
using OSIsoft.AF.Time;
using OSIsoft.AF.Data;
using OSIsoft.AF.PI;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.Notification;
using OSIsoft.AF.Properties;

namespace OSIsoft.AF.Support
{
	/// <summary>Maintains a pool of serial proxies or a pool of streamed proxies for a PI System connection.</summary>
	internal sealed class AFProxyPool<T> where T : AFProxy
	{
		private Queue<T> _pool = new Queue<T>(AFGlobalSettings.PISystemProxyPoolSize);
		/// <summary>
		/// Number of proxies that may still be handed out: it starts at Size, drops on each
		/// successful TryGetProxy and rises on each accepted return.
		/// </summary>
		private int _proxiesLeft;

		public AFProxyPool(AFProxyManager proxyManager)
		{
			ProxyManager = proxyManager;
			Size = AFGlobalSettings.PISystemProxyPoolSize;
			_proxiesLeft = Size;
			MaxCount = 0;

			Type genericType = typeof(T);

			if (genericType == typeof(AFSerialProxy))
			{
				PoolType = AFProxyPoolType.Serial;
			}
			else if (genericType == typeof(AFStreamedProxy))
			{
				PoolType = AFProxyPoolType.Streamed;
			}
		}

		public AFProxyManager ProxyManager { get; private set; }

		public AFProxyPoolType PoolType { get; private set; }
		
		public int Size { get; private set; }
		/// <summary>
		/// Highest number of idle proxies seen in the queue since construction or the last Clear.
		/// </summary>
		public int MaxCount { get; private set; }

		public int Count
		{
			get { return _pool.Count; }
		}

		public bool TryGetProxy(out T proxy)
		{
			proxy = null;
			// With a size of 4 and four proxies out and not returned, a fifth request fails here
			// without creating a proxy.
			if (_proxiesLeft == 0)
			{
				return false;
			}

			if (_pool.Count > 0)
			{
				proxy = _pool.Dequeue();
				if (AFETWTrace.IsConnectionVerboseEnabled)
				{
					AFETWTrace.WriteProxy(this, true, NonTranslatable.ETW_GET_PROXY);
				}
			}

			// A queued proxy that is no longer connected is dropped, and a new one is created
			// below in its place.
			if (proxy != null && !proxy.IsConnected(true))
			{
				// There is no need to call proxy.Disconnect(false) since it was proxied and the server knows it is going away.
				proxy = null;
				if (AFETWTrace.IsConnectionEnabled)
				{
					AFETWTrace.WriteProxy(this, false, NonTranslatable.ETW_REMOVE_BAD_PROXY);
				}
			}

			if (proxy == null)
			{
				switch (PoolType)
				{
					case AFProxyPoolType.Serial:
					default:
						proxy = new AFSerialProxy(ProxyManager) as T;
						break;

					case AFProxyPoolType.Streamed:
						proxy = new AFStreamedProxy(ProxyManager) as T;
						break;
				}

				if (AFETWTrace.IsConnectionEnabled)
				{
					AFETWTrace.WriteProxy(this, false, NonTranslatable.ETW_ALLOCATE_PROXY);
				}
			}

			--_proxiesLeft;
			return true;
		}

		public bool ReturnProxy(T proxy)
		{
			if (proxy.SessionID != ProxyManager.CurrentSessionID)
			{
				if (AFETWTrace.IsConnectionEnabled)
				{
					AFETWTrace.WriteProxy(this, true, NonTranslatable.ETW_DISCARD_OLD_PROXY);
				}
				return false;
			}
			// When no proxies are counted as out, the pool is full and the returned proxy is
			// discarded rather than queued.
			if (_proxiesLeft >= Size)
			{
				if (AFETWTrace.IsConnectionEnabled)
				{
					AFETWTrace.WriteProxy(this, true, NonTranslatable.ETW_DISCARD_FULL_PROXY);
				}
				// There is no need to call proxy.Disconnect(false) since the server still has the connection open.
				return false;
			}

			_pool.Enqueue(proxy);
			if (_pool.Count > MaxCount)
			{
				MaxCount = _pool.Count;
			}

			if (AFETWTrace.IsConnectionVerboseEnabled)
			{
				AFETWTrace.WriteProxy(this, true, NonTranslatable.ETW_RETURN_PROXY);
			}

			++_proxiesLeft;

			return true;
		}

		public void Clear()
		{
			// Release all the pool connections to PI System
			T[] proxies = null;

			if (_pool.Count > 0)
			{
				if (AFETWTrace.IsConnectionEnabled)
				{
					AFETWTrace.WriteProxy(this, true, NonTranslatable.ETW_CLEAR_PROXY);
				}
				proxies = _pool.ToArray();
				_pool.Clear();
			}

			// The counters are reset before any proxy is disconnected, and the disconnects work
			// from the copied array, not the queue.
			Size = AFGlobalSettings.PISystemProxyPoolSize;
			_proxiesLeft = Size;
			MaxCount = 0;

			if (proxies != null)
			{
				foreach (AFProxy proxy in proxies)
				{
					proxy.Disconnect(AFGlobalSettings.PISystemProxyDisconnectTimeout);
				}
			}
		}
	}

	internal enum AFProxyPoolType
	{
		Serial,
		Streamed,
	}
}
