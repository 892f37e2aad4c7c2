using System;
using System.Collections.Generic;
using System.Threading;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Asset.DataReference;
using OSIsoft.AF.Data;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.PI;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;
using static System.FormattableString;

namespace OSIsoft.AF.Asset.DataReference {
	/// <summary>
	/// Operations for allocation, initialization, updating and clean-up of a single PI Point
	/// </summary>
	public partial class PIPointDR : PIBaseDR {
		#region Fields

		private SinglePIPointConfiguration _config = SinglePIPointConfiguration.Blank;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="PIPointDR" /> class.
		/// </summary>
		public PIPointDR() { }

		#endregion

		#region PIBaseDR overrides & PIPointDR members

		internal override PIPointConfiguration Config {
			get => _config;
			set {
				if (!(value is SinglePIPointConfiguration config))
					config = SinglePIPointConfiguration.Create(string.Empty, Attribute != null);
				// The reference test uses the incoming value, not the converted one. A non-single
				// value is therefore always saved as a blank configuration, and an identical
				// reference is saved again only while ConfigurationChanged is set.
				if (!ReferenceEquals(_config, value) || ConfigurationChanged) {
					_config = config;
					SaveConfigChangesWithSuspendCheck();
				}
			}
		}

		internal SinglePIPointConfiguration SinglePIPointConfiguration => _config;

		/// <summary>
		/// Updates the cached SinglePIPointResolvedConfiguration based on the current data reference configuration,
		/// and then returns that SinglePIPointResolvedConfiguration. Neither the cache nor the
		/// SinglePIPointResolvedConfiguration are guaranteed to be fully resolved until
		/// SinglePIPointResolvedConfiguration.GetPIPointValidated has been invoked and has succeeded.
		/// Method is safe for use in a context that is unsecured (does not have its own security controls).
		/// </summary>
		/// <param name="context">
		/// Current dependent data reference in a more secure context whose existing security and authentication (if any)
		/// is to be maintained across the resolved data reference look-ups (server names, tag names, path substitutions).
		/// </param>
		/// <returns>SinglePIPointResolvedConfiguration for the current data reference configuration.</returns>
		internal SinglePIPointResolvedConfiguration GetSinglePIPointResolvedConfiguration(IDataReference context = null) {
			var resolvedConfig = _cachedResolvedConfig;
			var config = _config;
			// The cache is valid only for the exact configuration instance it was resolved from.
			// Any replacement of _config, even with equal content, forces a new resolve.
			if (resolvedConfig != null && (object)resolvedConfig.Configuration == (object)config)
				return resolvedConfig;
			context = context ?? GetContext();
			resolvedConfig = SinglePIPointResolvedConfiguration.Resolve(context, config);
			// The resolved result may carry the security of the supplied context. It is kept only
			// when the PI System allows sharing across security boundaries; otherwise every call
			// resolves again.
			if (CommonDRHelper.CanCacheAcrossSecurityBoundaries(PISystem))
				_cachedResolvedConfig = resolvedConfig;
			return resolvedConfig;
		}

		internal SinglePIPointResolvedConfiguration GetResolvedConfigurationReferencingPIPoint() =>
			PIPointHelper.GetResolvedConfigurationReferencingPIPoint(GetSinglePIPointResolvedConfiguration());

		internal override PIPointResolvedConfiguration GetResolvedConfiguration(IDataReference context)
			=> GetSinglePIPointResolvedConfiguration(context);

		internal override void GetPIPointValidatedAndUpdateDataType() {
			var resolvedConfig = _cachedResolvedConfig;
			// This reads the cached field directly and does nothing when nothing is cached, so it
			// never triggers a resolve.
			if (resolvedConfig?.GetPIPointValidated(out var piPoint, out _) == true)
				resolvedConfig.UpdateDataTypeIfDirty(piPoint);
		}

		internal override void ClearResolvedConfiguration() => _cachedResolvedConfig = null;

		internal override PIPointConfiguration ReadConfigString(string configString) =>
			SinglePIPointConfiguration.Create(configString, Attribute != null);

		internal override bool CompareExchangeConfiguration(PIPointConfiguration oldConfig,
			PIPointConfiguration newConfig) {
			if (!(newConfig is SinglePIPointConfiguration config))
				return false;
			// Exchanging a configuration with itself counts as success and does not set
			// ConfigurationChanged.
			if (ReferenceEquals(oldConfig, config))
				return true;
			// The swap succeeds only if _config still holds oldConfig. A concurrent writer makes
			// this return false, so the caller must re-read and retry. A non-single oldConfig
			// casts to null and only matches an unset field.
			var exchange = Interlocked.CompareExchange(ref _config, config, oldConfig as SinglePIPointConfiguration);
			if (ReferenceEquals(exchange, oldConfig)) {
				ConfigurationChanged = true;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Gets or sets the tag name.
		/// </summary>
		[System.ComponentModel.Category("Configuration")]
		[System.ComponentModel.Description("The Tag Name of the PI Point")]
		public string TagName {
			get => SinglePIPointConfiguration.TagName;
			set => Config = SinglePIPointConfiguration.WithTagName(value);
		}

		/// <summary>
		/// Gets or sets the tag attributes that are used when a tag is auto created.
		/// </summary>
		[System.ComponentModel.Category("Configuration")]
		[System.ComponentModel.Description("Tag attributes used in auto tag creation")]
		public string AutoCreate {
			get => SinglePIPointConfiguration.AutoCreate;
			set => Config = SinglePIPointConfiguration.WithAutoCreateOptions(this, value);
		}

		/// <summary>
		/// Gets the tag path, which is documented user-friendly format of the IDataReference.
		/// </summary>
		[System.ComponentModel.Category("Configuration")]
		[System.ComponentModel.Description("The Tag Path of the PI Point")]
		public string DisplayTagPath {
			get {
				var resolvedConfig =
					PIPointHelper.GetResolvedConfigurationReferencingPIPoint(GetSinglePIPointResolvedConfiguration());
				return @"\\" + resolvedConfig.Configuration.ServerName + @"\" + resolvedConfig.ResolvedTagName;
			}
		}

		/// <summary>
		/// Gets the resolved PI Point.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public object RawPIPoint {
			get {
				var resolvedConfig = GetSinglePIPointResolvedConfiguration();
				if (!resolvedConfig.GetPIPointValidated(out var piPoint, out _))
					return null;
				try {
					// Conversion failures are traced and reported as null rather than thrown.
					return PIPointWrapper.ConvertToPISDKPIPoint(piPoint, DisplayTagName, IsAttributeReference);
				} catch (Exception ex) {
					AFTrace.TraceError(ex.Message);
				}
				return null;
			}
		}

		/// <summary>
		/// Gets a string respresenting path the PIPoint.
		/// </summary>
		/// <param name="encodeType">The encode type.</param>
		/// <returns>String representing path of the PIPoint.</returns>
		public string RawPIPointPath(AFEncodeType encodeType) {
			var pointDR = PIPointHelper.GetDataReferenceReferencingPIPoint(this);
			var config = pointDR.SinglePIPointConfiguration;
			// Prepare server details.
			bool hasParameters;
			var serverId = config.ServerId;
			var serverName = PIPointHelper.GetSubstitutedServerName(this, config.ServerName, out hasParameters);
			var piServerPath = EncodeName(encodeType, "PIServers", serverId, serverName);
			// Prepare point details.
			var pointId = config.TagId;
			var pointName = FixQuotes(SubstituteParameters(null, config.TagName));
			var piPointPath = EncodeName(encodeType, "PIPoints", pointId, pointName);
			// A path is returned only when both parts encode to non-empty text; otherwise the
			// result is null.
			if (!string.IsNullOrEmpty(piServerPath) && !string.IsNullOrEmpty(piPointPath)) {
				if (encodeType == AFEncodeType.FriendlyName)
					return string.Format(Properties.Resources.Culture, Properties.Resources.TEXT_FriendlyName,
						serverName, pointName);
				return @"\\" + piServerPath + @"\" + piPointPath;
			}
			return null;
		}

		/// <summary>
		/// Gets the attribute whose PI Point is referenced, or null when the attribute refers to its own PI Point.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public AFAttribute ReferencedSourceAttribute {
			get {
				try {
					var sourceAttribute = PIPointHelper.GetAttributeReferencingSimplePIPoint(Attribute);
					return sourceAttribute == Attribute ? null : sourceAttribute;
				} catch {
					return null;
				}
			}
		}

		private string EncodeName(AFEncodeType encodeType, string collectionName, string id, string name) {
			// An unparsable or empty id shows as "?" plus the raw text, or as empty when no id was
			// given. Example: "abc" becomes "?abc".
			if (!Guid.TryParse(id, out var guid))
				guid = Guid.Empty;
			string idText = guid != Guid.Empty
				? guid.ToString("B")
				: !string.IsNullOrEmpty(id) ? "?" + id : string.Empty;
			bool hasName = !string.IsNullOrEmpty(name);
			switch (encodeType) {
				case AFEncodeType.ID:
					if (idText.Length > 0)
						return idText;
					return hasName ? name : string.Empty;
				case AFEncodeType.IDThenName:
					if (!hasName)
						return idText;
					return idText.Length > 0 ? idText + ";" + name : name;
				case AFEncodeType.NameThenID:
					if (!hasName)
						return idText;
					return idText.Length > 0 ? name + ";" + idText : name;
				case AFEncodeType.Collection:
					// Collection form always nests the name encoding, so it yields
					// "PIPoints[name]", or the id text when there is no name.
					return collectionName + "[" + EncodeName(AFEncodeType.Name, collectionName, id, name) + "]";
				case AFEncodeType.FriendlyName:
					return "'" + name + "'";
				default:
					return hasName ? name : idText;
			}
		}

		internal string DisplayTagName => FixQuotes(SubstituteParameters(null, TagName));

		/// <summary>
		/// Replaces the values.
		/// </summary>
		/// <param name="timeRange">The time range.</param>
		/// <param name="values">The values.</param>
		/// <param name="bufferOption">The buffer option.</param>
		/// <returns>AFErrors{AFValue}</returns>
		/// <exception cref="System.ArgumentNullException">
		/// values
		/// </exception>
		public static AFErrors<AFValue> ListReplaceValuesWithBuffer(AFTimeRange timeRange, IList<AFValues> values,
			AFBufferOption bufferOption) => ListReplaceValuesInternal(timeRange, values, bufferOption);

		public static AFErrors<AFValue> ListReplaceValuesInternal(AFTimeRange timeRange,
			IList<AFValues> values, AFBufferOption bufferOption) {
			if (values == null)
				throw new ArgumentNullException(nameof(values));

			AFErrors<AFValue> errors = null;
			var piPointServerMap =
				new Dictionary<PIServer, IList<AFValues>>(ReferenceEqualityComparer<PIServer>.Instance);
			PIPointHelper.PartitionItems(values, ReplaceValuesAttributeSelector, ReplaceValuesResultAction,
				ref piPointServerMap, ReplaceValuesErrorAction, ref errors);

			// Values are grouped per server by reference, and each server gets one bulk call. A
			// thrown exception is turned into per-value errors for that server only, so the other
			// servers still run.
			foreach (KeyValuePair<PIServer, IList<AFValues>> pointsForServer in piPointServerMap) {
				AFErrors<AFValue> replaceValuesError = null;
				try {
					replaceValuesError =
						pointsForServer.Key.ReplaceValues(timeRange, pointsForServer.Value, bufferOption);
				} catch (Exception ex) {
					replaceValuesError = new AFErrors<AFValue>();
					foreach (var avs in pointsForServer.Value)
						TryAddPIServerErrorsWithAFValues(pointsForServer.Key, ex, avs, ref replaceValuesError);
				}
				if (replaceValuesError == null)
					continue;
				// The result stays null when no server reported an error object.
				errors = errors ?? new AFErrors<AFValue>();
				if (replaceValuesError.HasErrors) {
					TryMergePIServerErrorsWithAFValues(replaceValuesError, ref errors);
					if (replaceValuesError.Errors != null) {
						foreach (var err in replaceValuesError.Errors) {
							errors.AddError(err.Key, err.Value);
						}
					}
				}
			}
			return errors;
		}
		#endregion

		#region Internal/private helper methods

		/// <summary>
		/// Handles the invalid pt id.
		/// </summary>
		/// <returns>true if handled</returns>
		internal bool HandleInvalidPtID() => HandleInvalidPtID(out _, out _, out _);

		/// <summary>
		/// Handles the invalid pt id. Provides newly resolved configuration/tag information.
		/// </summary>
		/// <returns>
		/// <c>true</c> if the invalid point is handled, <c>false</c> otherwise.
		/// </returns>
		internal bool HandleInvalidPtID(out SinglePIPointResolvedConfiguration resolvedConfig, out PIPoint newPoint,
			out UOM newPointUOM) {
			var context = GetContext();
			var originalResolvedConfig = GetSinglePIPointResolvedConfiguration(context);
			var pointResolvedConfig =
				PIPointHelper.GetResolvedConfigurationReferencingPIPoint(originalResolvedConfig);
			var usedOriginalConfigurationAsSource = ReferenceEquals(originalResolvedConfig, pointResolvedConfig);
			// Clearing the point id re-resolves by name. When the point came through a referenced
			// attribute, this attribute's own configuration is resolved again so the caller gets
			// its configuration, not the source's.
			if (pointResolvedConfig.TryClearPointId(context, out pointResolvedConfig)) {
				var validated = pointResolvedConfig.GetPIPointValidated(out newPoint, out newPointUOM);
				resolvedConfig = usedOriginalConfigurationAsSource
					? pointResolvedConfig
					: GetSinglePIPointResolvedConfiguration(context);
				return validated;
			}
			resolvedConfig = originalResolvedConfig;
			newPoint = null;
			newPointUOM = null;
			return false;
		}

		#endregion


		#region AFDataMethods Support


		/// <summary>
		/// List of the supported methods
		/// </summary>
		public override AFDataMethods SupportedDataMethods {
			get {
				var config = SinglePIPointConfiguration;
				var methods = AFDataMethods.None;
				var extendedDR = config.ExtendedConfiguration;
				if (extendedDR.TimeMethod != RetrievalType.NotSupported) {
					// The Deprecated flag is masked off so deprecated variants map to the same
					// method sets.
					switch (extendedDR.ConfigurationType & ~ConfigurationType.Deprecated) {
						case ConfigurationType.Simple:
							methods |= AFDataMethods.InterpolatedValues | AFDataMethods.RecordedValues |
							           AFDataMethods.RecordedValuesAdHoc |
							           AFDataMethods.PlotValues | AFDataMethods.Summary | AFDataMethods.SummaryAdHoc |
							           AFDataMethods.Summaries | AFDataMethods.UpdateValues | AFDataMethods.UpdateValue;
							// Relative-time configurations read at offsets, so they never
							// advertise delete, data-pipe or future-data methods.
							if ((extendedDR.ConfigurationType & ConfigurationType.Relative) == 0) {
								methods |= AFDataMethods.DeleteValue | AFDataMethods.DeleteValues |
								           AFDataMethods.DeleteValuesAdHoc | AFDataMethods.DeleteReplaceValues |
								           AFDataMethods.DataPipe;
								// Resolution failures only withhold the optional capability; they
								// never fail the property.
								try {
									var resolvedConfig = GetSinglePIPointResolvedConfiguration();
									if (resolvedConfig.IsFutureDataSupported)
										methods |= AFDataMethods.FutureData;
								} catch { }
								try {
									var resolvedConfig = GetSinglePIPointResolvedConfiguration();
									if (resolvedConfig.IsReplaceRangeSupported)
										methods |= AFDataMethods.ReplaceValues;
								} catch { }
							}
							break;
						case ConfigurationType.Archive:
						case ConfigurationType.TimeRangeWithRelativeTime:
						case ConfigurationType.TimeRangeOverrideWithRelativeTime:
							methods |= AFDataMethods.GetRecordedValue | AFDataMethods.GetRecordedValues |
							           AFDataMethods.GetPlotValues;
							break;
						default:
							methods |= AFDataMethods.Custom;
							break;
					}
				}
				return methods;
			}
		}

		/// <summary>
		/// Checks if a dataMethod is supported/not supported
		/// </summary>
		/// <param name="dataMethod">dataMethod</param>
		/// <returns>Returns <c>true</c> if the method is supported, <c>false</c> otherwise. 
		/// If it returns <c>null</c>, the PIBaseDR internally checks if the method is in the list of SupportedDataMethods </returns>
		protected override bool? IsSupportedDataMethod(AFDataMethods dataMethod) {
			var config = SinglePIPointConfiguration;
			var extendedDR = config.ExtendedConfiguration;
			if (extendedDR.TimeMethod != RetrievalType.NotSupported) {
				if (extendedDR.ConfigurationType == ConfigurationType.Simple) {
					// ReplaceValues depends on the server. Once it is confirmed, it is removed
					// from the request so the remaining bits are checked against the static set.
					if ((dataMethod & AFDataMethods.ReplaceValues) == AFDataMethods.ReplaceValues) {
						try {
							var resolvedConfig = GetSinglePIPointResolvedConfiguration();
							if (resolvedConfig.IsReplaceRangeSupported)
								dataMethod &= ~AFDataMethods.ReplaceValues;
							else
								return false;
						} catch {
							return false;
						}
					}

					var methods = AFDataMethods.InterpolatedValues | AFDataMethods.RecordedValues |
					              AFDataMethods.RecordedValuesAdHoc | AFDataMethods.PlotValues | AFDataMethods.Summary |
					              AFDataMethods.Summaries | AFDataMethods.SummaryAdHoc | AFDataMethods.UpdateValues |
					              AFDataMethods.UpdateValue |
					              AFDataMethods.DeleteValue | AFDataMethods.DeleteValues |
					              AFDataMethods.DeleteReplaceValues | AFDataMethods.DeleteValuesAdHoc;

					if ((methods & dataMethod) == dataMethod)
						return true;
				}
			}
			// Null defers to the base check against SupportedDataMethods.
			return null;
		}

		#endregion

		#region Private helper methods and statics

		private static bool TryParsePIAlias(string strTagConfig, out int index) {
			var lastFwdSlashIndex = strTagConfig.LastIndexOf('\\');
			var pipeIndex = strTagConfig.LastIndexOf('|');
			// Whichever separator appears last wins. A backslash wins only when it comes after the
			// last pipe.
			index = (lastFwdSlashIndex >= 0) && (lastFwdSlashIndex > pipeIndex) ? lastFwdSlashIndex : pipeIndex;
			return index >= 0;
		}

		internal AFAttribute ResolveAttributeString(string strTagConfig) {
			AFAttribute attrSource = null;

			if (Attribute != null) {
				// A leading ".\" is stripped only for paths without a pipe, so it resolves
				// relative to this attribute.
				if (strTagConfig.StartsWith(Invariant($@".{@"\"}"), StringComparison.Ordinal)
				    && strTagConfig.IndexOf('|') < 0) {
					strTagConfig = strTagConfig.Substring(2);
				}
				// A path starting with "\\" is looked up only when another backslash follows after
				// the first two characters. A bare server path never resolves and throws below.
				if ((strTagConfig.IndexOf(@"\\", StringComparison.Ordinal) < 0)
				    || ((strTagConfig.IndexOf(@"\\", StringComparison.Ordinal) >= 0)
				        && (strTagConfig.IndexOf(@"\", 2, StringComparison.Ordinal) >= 0))) {
					attrSource = GetAttribute(strTagConfig.Trim());
				}

				if (attrSource == null)
					throw new ApplicationException(string.Format(Properties.Resources.Culture,
						Properties.Resources.ERR_CannotRetrieveReferencedAttribute, strTagConfig, Path));

				// Check its a PI Point attribute
				AFPlugIn plugIn = attrSource.DataReferencePlugIn;
				// The referenced attribute must itself use the plug-in named "PI Point"; other
				// data references are rejected.
				if (plugIn == null || plugIn.Name != "PI Point")
					throw new ApplicationException(string.Format(Properties.Resources.Culture,
						Properties.Resources.ERR_ReferencedAttributeNotPIPoint, strTagConfig, Path));
			}

			return attrSource;
		}

		#endregion

		#region Booleans

		internal bool IsAttributeReference => SinglePIPointConfiguration.IsAttributeReference;
		#endregion

		/// <summary>
		/// GetValue
		/// </summary>
		/// <param name="time">time</param>
		/// <returns>AFValue</returns>
		internal override AFValue GetValueTime(PIPointResolvedConfiguration resolvedConfigBase, AFTime time) {
			var resolvedConfig = (SinglePIPointResolvedConfiguration)resolvedConfigBase;
			if (!resolvedConfig.GetPIPointValidated(out var piPoint, out _))
				return null;
			try {
				return GetBaseValueTime(resolvedConfig, piPoint, time);
			} catch (PIPointInvalidException) {
				if (!HandleInvalidPtID(out resolvedConfig, out piPoint, out _))
					return null;
				return GetBaseValueTime(resolvedConfig, piPoint, time);
			}
		}

		internal override AFValue GetValueTimeFromAttributeData(PIPointResolvedConfiguration resolvedConfigBase,
			AFData attributeData, UOM piPointUom, AFTime time) {
			var resolvedConfig = (SinglePIPointResolvedConfiguration)resolvedConfigBase;
			// MinValue selects the end-of-stream value, matching the snapshot rule used for direct
			// point reads.
			if (time <= AFTime.MinValue)
				return attributeData.EndOfStream(piPointUom);
			var timeMethod = resolvedConfig.Configuration.TimeMethod;
			if (timeMethod == RetrievalType.Interpolated)
				return attributeData.InterpolatedValue(time, piPointUom);
			var convertedRetrievalMode = ConvertRetrievalTypeToAFRetrievalMode(timeMethod);
			return attributeData.RecordedValue(time, convertedRetrievalMode, piPointUom);
		}

		/// <summary>
		/// GetBaseValueTime
		/// </summary>
		/// <param name="resolvedConfig"></param>
		/// <param name="piPoint">piPoint</param>
		/// <param name="startTime">startTime</param>
		/// <returns>AFValue</returns>
		private static AFValue GetBaseValueTime(SinglePIPointResolvedConfiguration resolvedConfig, PIPoint piPoint, AFTime startTime) {
			if (piPoint == null)
				return null;

			AFValue value = null;
			// A time at or below MinValue means the current snapshot rather than a time-based
			// read.
			if (startTime <= AFTime.MinValue) {
				value = piPoint.Snapshot();
			} else {
				var config = resolvedConfig.SinglePIPointConfiguration;
				var timeMethod = config.TimeMethod;
				if (timeMethod == RetrievalType.Interpolated) {
					value = piPoint.InterpolatedValue(startTime);
					// Status 248 from an interpolation at a time after the server clock but not
					// past local now is treated as clock skew. The value is re-read at the
					// server's current time instead.
					if (!value.IsGood && value.Value is AFEnumerationValue &&
					    ((AFEnumerationValue)value.Value).Value == NoDataStateCode) {
						if (startTime <= AFTime.Now && startTime > piPoint.Server.ServerTime) {
							value = piPoint.InterpolatedValue(piPoint.Server.ServerTime);
						}
					}
				} else {
					var convertedRetrievalMode = ConvertRetrievalTypeToAFRetrievalMode(timeMethod);
					value = piPoint.RecordedValue(startTime, convertedRetrievalMode);

					// The same clock-skew retry applies to recorded values, but only in Auto mode.
					// Explicit before or after modes keep the original bad value.
					if (!value.IsGood && value.Value is AFEnumerationValue &&
					    ((AFEnumerationValue)value.Value).Value == NoDataStateCode &&
					    convertedRetrievalMode == AFRetrievalMode.Auto) {
						if (startTime <= AFTime.Now && startTime > piPoint.Server.ServerTime) {
							value = piPoint.RecordedValue(piPoint.Server.ServerTime, convertedRetrievalMode);
						}
					}
				}
			}

			return value;
		}

		/// <summary>
		/// GetValue
		/// </summary>
		/// <param name="startTime">Start time to retrieve calculated value</param>
		/// <param name="endTime">End time to retrieve calculated value</param>
		/// <returns>AFValue</returns>
		internal override AFValue GetValueDelta(PIPointResolvedConfiguration resolvedConfigBase,
			AFTime startTime, AFTime endTime, bool positiveRelativeTime) {
			var resolvedConfig = (SinglePIPointResolvedConfiguration)resolvedConfigBase ;
			if (!resolvedConfig.GetPIPointValidated(out var piPoint, out var piPointUOM))
				return null;
			object val = null;
			AFValueStatus status;
			try {
				val = GetBaseValueDelta(piPoint, startTime, endTime, positiveRelativeTime, out status);
			} catch (PIPointInvalidException) {
				if (!HandleInvalidPtID(out resolvedConfig, out piPoint, out piPointUOM))
					return null;
				val = GetBaseValueDelta(piPoint, startTime, endTime, positiveRelativeTime, out status);
			}
			// The timestamp is the end time, and the unit is the delta form of the point unit, not
			// the point unit itself.
			return new AFValue(val, endTime, PIPointHelper.GetDeltaUOM(piPointUOM), status);
		}

		internal override AFValue GetValueDeltaFromAttributeData(PIPointResolvedConfiguration resolvedConfigBase,
			AFData attributeData, UOM piPointUom, AFTime startTime, AFTime endTime, bool positiveRelativeTime) {
			var resolvedConfig = (SinglePIPointResolvedConfiguration)resolvedConfigBase;
			var initialValue = attributeData.InterpolatedValue(startTime, piPointUom);
			var endValue = attributeData.InterpolatedValue(endTime, piPointUom);
			var val = GetBaseValDeltaInternal(initialValue, endValue, positiveRelativeTime, out var status);
			return new AFValue(val, endTime, PIPointHelper.GetDeltaUOM(piPointUom), status);
		}

		/// <summary>
		/// GetValue
		/// </summary>
		/// <param name="startTime">Range start time</param>
		/// <param name="endTime">Range end time</param>
		/// <param name="sumType">Summary type(min, max, i.e.)</param>
		/// <param name="calcBasis">Summary Basis(TimeWeighted, i.e.)</param>
		/// <param name="minPercentGood">minimum percent good</param>
		/// <returns>AFValue</returns>
		internal override AFValue GetValueSummary(PIPointResolvedConfiguration resolvedConfigBase, AFTime startTime, AFTime endTime,
			AFSummaryTypes sumType, AFCalculationBasis calcBasis, double minPercentGood) {
			var resolvedConfig = (SinglePIPointResolvedConfiguration)resolvedConfigBase ;
			if (!resolvedConfig.GetPIPointValidated(out var piPoint, out var piPointUOM))
				return null;
			try {
				return GetBaseValueSummary(piPoint, startTime, endTime, sumType, calcBasis, minPercentGood);
			} catch (PIPointInvalidException) {
				if (!HandleInvalidPtID(out resolvedConfig, out piPoint, out piPointUOM))
					return null;
				return GetBaseValueSummary(piPoint, startTime, endTime, sumType, calcBasis, minPercentGood);
			}
		}

		/// <summary>
		/// Returns a list of raw PI Point objects based on the AF Attributes passed in. The returned
		/// PI Point will match up with the same index as the attribute in the passed-in list. Any
		/// exceptions will be returned in lieu of the PI Point object.
		/// </summary>
		/// <param name="attributeList">The attribute list.</param>
		/// <returns>Array of PIPoints</returns>
		public static object[] GetPIPoints(IList<AFAttribute> attributeList) {
			if (attributeList == null)
				throw new ArgumentNullException(nameof(attributeList));
			int count = attributeList.Count;
			var returnArray = new object[count];
			try {
				var indices = (List<int>)null;
				var exceptionMap = (Dictionary<int, Exception>)null;
				var pointList = GetAFPoints(attributeList, out indices, out exceptionMap, true);
				// Without an index map, the point list must match the attributes one for one, or
				// nothing can be paired.
				if (indices == null && pointList.Count != attributeList.Count)
					throw new InvalidOperationException(Properties.Resources.ERR_Unable_To_Resolve_Attributes_To_PI_Points);
				if (indices != null) {
					for (int i = 0; i < count; i++) {
						// A negative index marks a failed attribute, and its exception is looked
						// up instead of a point.
						if (indices[i] < 0)
							returnArray[i] = GetExceptionForListCalls(indices[i], i, exceptionMap);
						else
							returnArray[i] = pointList[indices[i]];
					}
				} else {
					for (int i = 0; i < count; i++)
						returnArray[i] = pointList[i];
				}
			} catch (Exception ex) {
				for (int i = 0; i < count; i++)
					returnArray[i] = ex;
			}

			return returnArray;
		}

		/// <summary>
		/// Returns a list of the raw PI Point objects of the given attributes. This will cause all attributes in
		/// the list to be reset.
		/// </summary>
		/// <param name="attributes">The attributes.</param>
		/// <returns></returns>
		public static object[] GetRawPIPoints(AFAttributeList attributes) {
			if (attributes == null)
				throw new ArgumentNullException(nameof(attributes));

			var attributeList = attributes.AsReadOnly();
			// Get PI Points for attributes, preceded by a bulk refresh to the data references.
			object[] returnArray = GetPIPoints(attributeList);

			// Prepare tag path collection.
			var tagPathList = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
			var indexToPath = new string[attributeList.Count];
			for (int i = 0; i < attributeList.Count; i++) {
				if (returnArray[i] is PIPoint piPoint) {
					indexToPath[i] = (attributeList[i].DataReference as PIPointDR).DisplayTagPath;
					tagPathList.Add(indexToPath[i]);
				} else indexToPath[i] = string.Empty;
			}
			var piSdk = PISDKWrapper.GetPISDK();
			var pointList = PISDKTypes.CreatePISDKInstance("PointListClass");
			// Tags are handed to the point list in batches of at most 128. Example: 300 unique
			// paths fill arrays of 128, 128 and then 44, sized by Math.Min of the remaining count
			// and the buffer size.
			int uniqIndex = 0, totalCount = 0, bufferSize = 128;
			// With no resolved points this array has length zero and the loop body never runs, so
			// nothing is added.
			var tagCollection = new string[Math.Min(tagPathList.Count, bufferSize)];
			foreach (string tagPath in tagPathList) {
				tagCollection[uniqIndex] = tagPath;
				uniqIndex++;
				totalCount++;
				// A full batch is flushed and a new array is sized for what is left. Breaking once
				// every path is sent keeps a zero-length array from being allocated. The last
				// batch is always full because its length equals the remaining count.
				if (uniqIndex >= tagCollection.Length) {
					uniqIndex = 0;
					try {
						object objParams = tagCollection;
						PIPointListWrapper.AddItems(pointList, objParams);
					} catch { }
					if (totalCount >= tagPathList.Count)
						break;
					tagCollection = new string[Math.Min(tagPathList.Count - totalCount, bufferSize)];
				}
			}

			// Handle attributes which are missing path.
			var tagMissingException = new KeyNotFoundException(Properties.Resources.ERR_TagNotFound);
			for (int i = 0; i < attributeList.Count; i++) {
				if (!string.IsNullOrEmpty(indexToPath[i])) {
					object obj = null;
					object objKey = indexToPath[i];
					try {
						obj = PIPointListWrapper.GetItem(pointList, objKey);
						returnArray[i] = obj;
					} catch {
						// One exception instance is shared by every attribute whose path was not
						// found.
						returnArray[i] = tagMissingException;
					}
				}
			}

			return returnArray;
		}
	}
}
