/*
 * Holds process-wide SDK settings. Most public properties resolve through three layers: a nullable
 * override set through the public setter, else an internal Configured* value, which starts at the
 * matching Default* value and can be changed by internal code. For example, PISystemProxyPoolSize
 * returns 10 until either layer is changed. CacheTime and CacheMaxObjects instead pass straight
 * through to AFCache. Of the public properties, only PIPointCacheUpdatePeriod locks its accessors.
 */
using System;
using System.Threading.Tasks;
using OSIsoft.AF.Data;
using OSIsoft.AF.Diagnostics;
using static OSIsoft.AF.PISystems;

namespace OSIsoft.AF
{
	public static class AFGlobalSettings
	{
		/// <summary>
		/// Locks only PIPointCacheUpdatePeriod's override field; no other property takes it.
		/// </summary>
		private static readonly object _fieldLock = new object();

		internal const int DefaultCacheTime = 120;
		internal const int DefaultCacheMaxObjects = 10000;
		internal const AFBufferOption DefaultBufferOption = AFBufferOption.BufferIfPossible;

		//proxy caching
		internal static TimeSpan DefaultCleanUpTimeout = TimeSpan.FromMinutes(5);
		/// <summary>
		/// These are static fields, not constants, and the Configured* initializers below read
		/// them. Static initializers run in textual order, so these must stay above their readers
		/// or those readers would start at zero.
		/// </summary>
		internal static TimeSpan DefaultProxyDisconnectTimeout = TimeSpan.FromSeconds(30);
		internal static TimeSpan DefaultMinCheckIPTimeout = TimeSpan.FromSeconds(20);
		internal static TimeSpan DefaultMaxCheckIPTimeout = TimeSpan.FromMinutes(10);

		internal const int DefaultProxyPoolSize = 10;
		internal const int DefaultProxyMaxParallelCalls = 10;

		internal const int DefaultMaxSaveChangedItems = 200;
		internal const int DefaultNextIDBlockSize = 100;
		internal const int DefaultCollectionPageSize = 1000;
		internal const int DefaultHostedPort = 443;

		//proxy caching settings
		internal static TimeSpan ConfiguredCacheObjectCleanUpTimeout { get; set; } = DefaultCleanUpTimeout;
		/// <summary>
		/// Internal code may replace these; a public getter uses them only while its override field
		/// is still null.
		/// </summary>
		internal static int ConfiguredPISystemProxyPoolSize { get; set; } = DefaultProxyPoolSize;
		internal static int ConfiguredPISystemProxyMaxParallelCalls { get; set; } = DefaultProxyMaxParallelCalls;
		internal static TimeSpan ConfiguredPISystemProxyDisconnectTimeout { get; set; } = DefaultProxyDisconnectTimeout;

		internal static AFDirectoryOptions ConfiguredPISystemsDirectoryOptions { get; set; } = AFDirectoryOptions.Default;
		internal static AFDirectoryOptions ConfiguredPIServersDirectoryOptions { get; set; } = AFDirectoryOptions.Default;

		//proxy caching settings
		internal static TimeSpan ConfiguredMinCheckIPTimeout { get; set; } = DefaultMinCheckIPTimeout;
		internal static TimeSpan ConfiguredMaxCheckIPTimeout { get; set; } = DefaultMaxCheckIPTimeout;

		internal static AFBufferOption ConfiguredDataBufferOption { get; set; } = DefaultBufferOption;

		internal static int ConfiguredMaxSaveChangedItems { get; set; } = DefaultMaxSaveChangedItems;
		internal static int ConfiguredNextIDBlockSize { get; set; } = DefaultNextIDBlockSize;
		internal static int ConfiguredCollectionPageSize { get; set; } = DefaultCollectionPageSize;

		internal static bool ConfiguredCheckConnectAsDifferentUser { get; set; } = true;
		internal static bool ConfiguredCheckPIVersion { get; set; } = true;

		internal static readonly TimeSpan DefaultPIPointCacheUpdatePeriod = TimeSpan.Zero;
		internal static TimeSpan ConfiguredPIPointCacheUpdatePeriod { get; set; } = DefaultPIPointCacheUpdatePeriod;

		public static string SDKVersion => PISystemsGlobal.Version;

		/// <summary>
		/// Reads and writes AFCache directly, so this has no override layer of its own.
		/// </summary>
		public static int CacheTime
		{
			get { return AFCache.CacheTime; }
			set { AFCache.CacheTime = value; }
		}

		public static int CacheMaxObjects
		{
			get { return AFCache.MaxObjects; }
			set { AFCache.MaxObjects = value; }
		}

		/// <summary>
		/// A null field means no override. The public setter takes a non-nullable value, so once
		/// assigned, the override cannot be cleared through the property and later changes to the
		/// configured value no longer show.
		/// </summary>
		private static TimeSpan? _cacheObjectCleanUpTimeout;
		public static TimeSpan CacheObjectCleanUpTimeout
		{
			get { return _cacheObjectCleanUpTimeout ?? ConfiguredCacheObjectCleanUpTimeout; }
			set { _cacheObjectCleanUpTimeout = value; }
		}

		/// <summary>
		/// The same override pattern backs every property below that pairs a nullable field with a
		/// Configured* fallback.
		/// </summary>
		private static TimeSpan? _cacheProxyDisconnectTimeout;
		private static AFDirectoryOptions? _piSystemsDirectoryOptions;
		private static AFDirectoryOptions? _piServersDirectoryOptions;
		private static AFBufferOption? _dataBufferOption;
		private static TimeSpan? _piPointCacheUpdatePeriod;
		private static TimeSpan? _minCheckIPTimeout;
		private static TimeSpan? _maxCheckIPTimeout;
		private static int? _proxyMaxParallelCalls;
		private static int? _proxyPoolSize;
		private static int? _maxSaveChangedItems;
		private static int? _nextIDBlockSize;
		private static int? _collectionPageSize;
		private static bool? _checkConnectAsDifferentUser;
		private static bool? _checkPIVersion;

		public static AFDirectoryOptions PISystemsDirectoryOptions
		{
			get { return _piSystemsDirectoryOptions ?? ConfiguredPISystemsDirectoryOptions; }
			set { _piSystemsDirectoryOptions = value; }
		}

		public static AFDirectoryOptions PIServersDirectoryOptions
		{
			get { return _piServersDirectoryOptions ?? ConfiguredPIServersDirectoryOptions; }
			set { _piServersDirectoryOptions = value; }
		}

		public static AFBufferOption DataBufferOption
		{
			get { return _dataBufferOption ?? ConfiguredDataBufferOption; }
			set { _dataBufferOption = value; }
		}

		public static TimeSpan MinCheckIPTimeout
		{
			get { return _minCheckIPTimeout ?? ConfiguredMinCheckIPTimeout; }
			set { _minCheckIPTimeout = value; }
		}

		public static TimeSpan MaxCheckIPTimeout
		{
			get { return _maxCheckIPTimeout ?? ConfiguredMaxCheckIPTimeout; }
			set { _maxCheckIPTimeout = value; }
		}

		public static int PISystemProxyPoolSize
		{
			get { return _proxyPoolSize ?? ConfiguredPISystemProxyPoolSize; }
			set { _proxyPoolSize = value; }
		}

		public static int PISystemProxyMaxParallelCalls
		{
			get { return _proxyMaxParallelCalls ?? ConfiguredPISystemProxyMaxParallelCalls; }
			set { _proxyMaxParallelCalls = value; }
		}

		public static TimeSpan PISystemProxyDisconnectTimeout
		{
			get { return _cacheProxyDisconnectTimeout ?? ConfiguredPISystemProxyDisconnectTimeout; }
			set { _cacheProxyDisconnectTimeout = value; }
		}

		public static int MaxSaveChangedItems
		{
			get { return _maxSaveChangedItems ?? ConfiguredMaxSaveChangedItems; }
			set { _maxSaveChangedItems = value; }
		}

		public static int NextIDBlockSize
		{
			get { return _nextIDBlockSize ?? ConfiguredNextIDBlockSize; }
			set { _nextIDBlockSize = value; }
		}

		public static int CollectionPageSize
		{
			get
			{
				var pageSize = _collectionPageSize ?? ConfiguredCollectionPageSize;
				// Any non-positive page size, whether overridden or configured, falls back to the
				// default: 0 or -5 both yield 1000.
				if (pageSize <= 0)
				{
					pageSize = DefaultCollectionPageSize;
				}
				return pageSize;
			}
			set { _collectionPageSize = value; }
		}

		public static bool CheckConnectAsDifferentUser
		{
			get { return _checkConnectAsDifferentUser ?? ConfiguredCheckConnectAsDifferentUser; }
			set { _checkConnectAsDifferentUser = value; }
		}

		public static bool CheckPIVersion
		{
			get { return _checkPIVersion ?? ConfiguredCheckPIVersion; }
			set { _checkPIVersion = value; }
		}

		/// <summary>
		/// Plain auto-property with no configured layer; false until set.
		/// </summary>
		public static bool ShowExcludedAttributes
		{
			get; set;
		}

		public static TimeSpan PIPointCacheUpdatePeriod
		{
			get
			{
				// The lock keeps each read and write of the nullable TimeSpan whole with respect
				// to the other accessor.
				lock (_fieldLock)
				{
					return _piPointCacheUpdatePeriod ?? ConfiguredPIPointCacheUpdatePeriod;
				}
			}
			set
			{
				lock (_fieldLock)
				{
					_piPointCacheUpdatePeriod = value;
				}
			}
		}

		/// <summary>
		/// Null until assigned; it has no default or configured layer.
		/// </summary>
		public static TaskScheduler TaskSchedulerForAsyncEmulation { get; set; }
	}
}
