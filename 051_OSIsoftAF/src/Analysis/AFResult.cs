using System;
using System.Text;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Notification;
using OSIsoft.AF.Time;
using OSIsoft.AF.Support;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Properties;
using OSIsoft.AF.Service;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.UnitsOfMeasure;

namespace OSIsoft.AF.Analysis
{
	/// <summary>
	/// Represents analysis results.
	/// </summary>
	[Serializable]
	public sealed class AFResult : AFObject, IAFNamedObject, IComparable<AFResult>, IAFTrace
	{
		#region Constructor

		#region Private Variables
		private Guid _elementID;
		private bool _isOutput;
		private bool _isAdjusted;
		private AFValue _resultValue;
		private AFAttribute _attribute;
		private AFCase _caseObj;
		/// <summary> The adjustments for this result
		/// </summary>
		private AFAdjustments _adjustments;

		internal const string XML_ATTRIBUTE_COL = "Attribute";
		private const string XML_ISOUTPUT_COL = "IsOutput";
		#endregion // Private Variables

		/// <summary>
		/// This method Constructs a result
		/// </summary>
		/// <param name="parentCollection">The parent Collection</param>
		/// <param name="id">This unique identifier</param>
		/// <param name="name">This names of AFResult object</param>
		/// <param name="inLoad">This if in Load mode</param>
		internal AFResult(AFCollection parentCollection, Guid id, string name, bool inLoad)
			: base(parentCollection, id)
		{
			StorageForName = AFName.Create(this, name, inLoad);
			AFResults results = parentCollection as AFResults;
			if (results != null)
			{
				_caseObj = results.Case;
			}
		}

		/// <summary>
		/// This Method Initializes Attribute
		/// </summary>
		/// <param name="attribute">This is the attribute</param>
		internal void Initialize(AFAttribute attribute)
		{
			_attribute = attribute;
			if (attribute.Element != null)
			{
				_elementID = attribute.Element.ID;
			}
		}

		private void CreateAdjustmentCollection()
		{
			if (_adjustments == null)
			{
				_adjustments = new AFAdjustments(AFCollectionType.SubCollection, this);
			}
		}
		#endregion // Constructor

		#region Update

		internal override void UpdateObjectAndChildren(UpdateObjectAction action, bool newValue = false)
		{
			base.UpdateObjectAndChildren(action, newValue);
			if (_adjustments != null)
			{
				_adjustments.UpdateObjectAndChildren(action, newValue);
			}
		}

		internal override void GetChanges(IdcObjectData changes, IdcObjectHeader header, AFCollection parentCollection = null, int idx = 0)
		{
			// Results with no element ID are skipped entirely, so a result whose attribute never
			// resolved to an element is not written into the case's result list.
			if (_elementID == Guid.Empty)
			{
				// no element, can't write
				return;
			}
			
			dcResult dataHeader = new dcResult();
			// The base fills the common header fields first; the result-specific fields below are
			// then set on the same header object.
			base.GetChanges(changes, dataHeader, parentCollection, idx);
			dataHeader.ElementID = _elementID;
			dataHeader.IsOutput = _isOutput;
			dataHeader.IsAdjusted = _isAdjusted;

			if (_resultValue != null)
			{
				dataHeader.Value = new dcResultValue();
				AFValue.SetAFValueToDCValue(this, _resultValue, dataHeader.Value);
			}
			// Adjustments are sent only for a live result; a deleted result carries its header and
			// value but no adjustment list.
			if (IsDeleted == false)
			{
				if (_adjustments != null)
				{
					_adjustments.GetChanges(changes, dataHeader);
					dataHeader.Adjustments = dataHeader.AdjustmentList.ToArray();
				}
			}
			// The caller is expected to pass a dcCase here; any other change container makes this
			// cast null and the following Add throws.
			dcCase temp = changes as dcCase;
			temp.ResultList.Add(dataHeader);
		}

		internal override bool UpdateHeaderImplementation(IdcObjectData data, IdcObjectHeader header)
		{
			bool saveDirty = base.UpdateHeaderImplementation(data, header);
			if (header is dcResult re)
			{
				// A new element ID drops the cached attribute so the Attribute getter looks it up
				// again against the new element.
				if (this._elementID != re.ElementID)
				{
					AFObject.SetBool(ref saveDirty);
					this._attribute = null;
					this._elementID = re.ElementID;
				}
				if (this._isOutput != re.IsOutput)
				{
					AFObject.SetBool(ref saveDirty);
					this._isOutput = re.IsOutput;
				}
				if (this._isAdjusted != re.IsAdjusted)
				{
					AFObject.SetBool(ref saveDirty);
					this._isAdjusted = re.IsAdjusted;
				}

				// Because we need to go get the value from the attribute, we need the uom, too bad we can't get this from the value directly...
				AFTime queryDate = AFTime.MaxValue;
				UOM defaultUOM = null;
				if (Attribute != null)
				{
					queryDate = AFVersion.GetQueryDate(Attribute.Element);
					defaultUOM = Attribute.DefaultUOM;
				}
				// The value is rebuilt through Attribute, so an element ID change above is already
				// applied when its units and query date are read.
				AFValue tempValue = AFValue.GetAFValueFromDCValue(this.Attribute, queryDate, defaultUOM, data as IdcAFFileData, re.Value);
				// Dirty is flagged when a value appears or when the stored value differs; a stored
				// value becoming null goes through Equals with a null argument.
				if ((this._resultValue == null && tempValue != null) || ((this._resultValue != null) && !this._resultValue.Equals(tempValue, true)))
				{
					AFObject.SetBool(ref saveDirty);
				}
				// The field is always replaced, even when the comparison found no change, so the
				// cached value matches the header.
				this._resultValue = tempValue;
			}
			return saveDirty;
		}

		internal override bool UpdateData(IdcObjectData data, IdcObjectHeader header, bool raiseEvents, bool inLoad)
		{
			bool saveDirty = base.UpdateData(data, header, raiseEvents, inLoad);
			dcResult re = header as dcResult;
			// Loading runs when adjustments already exist, so an empty incoming list can still
			// clear them, or when the header brings at least one.
			if ((_adjustments != null) || ((re.Adjustments != null) && (re.Adjustments.Length > 0)))
			{
				AFCollectionMode mode = AFCollection.AddRaiseEventsAndInLoad(AFCollectionMode.Full, raiseEvents, inLoad);
				CreateAdjustmentCollection();
				if (_adjustments.Load(data, re.Adjustments, mode))
				{
					// Adjustments are re-sorted only when the load reported a change.
					_adjustments.Sort();
					AFObject.SetBool(ref saveDirty);
				}
			}
			return saveDirty;
		}
		#endregion // Update

		#region ID

		internal override AFIdentity StorageForIdentity { get { return AFIdentity.Result; } }
		internal override sealed AFName StorageForName { get; set; }

		internal override bool StorageForIsDeleted { get; set; }

		internal override AFBasicSecurityRights StorageForBasicSecurityRights { get; set; }
		#endregion

		#region IComparable

		/// <summary>
		/// A null other sorts first. Names compare case-insensitively in the current culture, so
		/// the order can vary between cultures.
		/// </summary>
		int IComparable<AFResult>.CompareTo(AFResult other)
		{
			if (other == null)
			{
				return 1;
			}
			return string.Compare(Name, other.Name, StringComparison.CurrentCultureIgnoreCase);
		}
		#endregion

		#region IAFTrace

		/// <summary>
		/// Writes a trace message at the specified level.
		/// </summary>
		public void TraceEvent(AFTraceSwitchLevel level, string message)
		{
			// Trace output goes through the owning case while that case is live, and to the global
			// trace once the case is missing or deleted.
			if (Case != null && !Case.IsDeleted)
			{
				Case.TraceEvent(level, message);
				return;
			}
			AFTrace.TraceEvent(level, message);
		}

		/// <summary>
		/// Writes a formatted trace message at the specified level.
		/// </summary>
		public void TraceEvent(AFTraceSwitchLevel level, string format, params object[] args)
		{
			if (Case != null && !Case.IsDeleted)
			{
				Case.TraceEvent(level, format, args);
				return;
			}
			AFTrace.TraceEvent(level, format, args);
		}

		/// <summary>
		/// Writes a trace message with a duration at the specified level.
		/// </summary>
		public void TraceEvent(AFTraceSwitchLevel level, string message, int durationInMilliseconds)
		{
			if (Case != null && !Case.IsDeleted)
			{
				Case.TraceEvent(level, message, durationInMilliseconds);
				return;
			}
			AFTrace.TraceEvent(level, message, durationInMilliseconds);
		}

		/// <summary>
		/// Writes an error trace message.
		/// </summary>
		public void TraceError(string format, params object[] args)
		{
			TraceEvent(AFTraceSwitchLevel.Error, format, args);
		}

		/// <summary>
		/// Writes a warning trace message.
		/// </summary>
		public void TraceWarning(string format, params object[] args)
		{
			TraceEvent(AFTraceSwitchLevel.Warning, format, args);
		}

		/// <summary>
		/// Writes an information trace message.
		/// </summary>
		public void TraceInformation(string format, params object[] args)
		{
			TraceEvent(AFTraceSwitchLevel.Information, format, args);
		}

		/// <summary>
		/// Writes a summary trace message.
		/// </summary>
		public void TraceSummary(string format, params object[] args)
		{
			TraceEvent(AFTraceSwitchLevel.Summary, format, args);
		}

		/// <summary>
		/// Writes a detail trace message.
		/// </summary>
		public void TraceDetail(string format, params object[] args)
		{
			TraceEvent(AFTraceSwitchLevel.Detail, format, args);
		}

		/// <summary>
		/// Writes a data trace message.
		/// </summary>
		public void TraceData(string format, params object[] args)
		{
			TraceEvent(AFTraceSwitchLevel.Data, format, args);
		}

		/// <summary>
		/// Gets whether tracing is enabled for the specified level.
		/// </summary>
		public bool IsTraced(AFTraceSwitchLevel level)
		{
			// The level check is made per analysis when a case is known, so the answer can differ
			// from the global switch.
			if ((object)_caseObj != null)
			{
				return AFTrace.IsTraced(level, _caseObj.Analysis);
			}
			return AFTrace.IsTraced(level);
		}
		#endregion

		#region Public Properties
		/// <summary>
		/// Gets the name of the result.
		/// </summary>
		public string Name
		{
			[System.Diagnostics.DebuggerStepThrough]
			get { return MyName; }
		}

		/// <summary>
		/// Builds a path of the form "ElementParent\Element|AttrParent\Attr". Element ancestors are
		/// added only up to the first AFModel, which is left out. Without an attribute the name is
		/// the unknown-resource text.
		/// </summary>
		internal override string MyName
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{

				if (Attribute != null)
				{
					StringBuilder name = new StringBuilder(Attribute.Name);
					for (AFAttribute attrParent = Attribute.Parent; attrParent != null; attrParent = attrParent.Parent)
					{
						name.Insert(0, attrParent.Name + "\\");
					}
					if (Attribute != null && Attribute.Element != null)
					{
						name.Insert(0, Attribute.Element.GetMyName() + "|");
						AFElement parent = Attribute != null ? Attribute.Element as AFElement : null;
						if (parent != null)
						{
							parent = parent.GetParent(true);
							while (parent != null && !(parent is AFModel))
							{
								name.Insert(0, parent.GetMyName() + "\\");
								parent = parent.GetParent(true);
							}
						}
					}
					return name.ToString();
				}
				return Resources.MSG_UNKNOWN;
			}
		}

		/// <summary>
		/// Gets the database containing this result.
		/// </summary>
		public AFDatabase Database
		{
			[System.Diagnostics.DebuggerStepThrough]
			get { return (Case != null) ? Case.Database : null; }
		}

		/// <summary>
		/// Gets the attribute containing the variable for this result.
		/// </summary>
		public AFAttribute Attribute
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				// The cached attribute is cleared when it has been deleted. The element's
				// attribute collection is read before the second deletion check so that any
				// pending load can mark the attribute deleted.
				if (_attribute != null)
				{	// if invalid, clear the cache
					if (_attribute.IsDeleted)
					{
						_attribute = null;
					}
					else if (_attribute.Element != null)
					{
						AFAttributes temp = _attribute.Element.Attributes;
						if (_attribute.IsDeleted)
						{
							_attribute = null;
						}
					}
				}
				if (_attribute == null)
				{
					// The attribute is found by this result's own ID inside the element found from
					// the element ID.
					AFBaseElement element = FindElement();
					if (element != null && !element.IsDeleted)
					{
						_attribute = AFAttribute.FindAttribute(element, ID);
					}
				}
				return _attribute;
			}
		}

		/// <summary>
		/// Gets the private Case Var
		/// </summary>
		public AFCase Case
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return _caseObj;
			}
		}

		/// <summary>
		/// Gets the analysis value.
		/// </summary>
		public AFValue Value
		{
			get
			{
				// With no stored value, a default value of the attribute's type is returned,
				// stamped at the case end time, or at the maximum time when there is no case.
				if (_resultValue == null)
				{
					if (Attribute == null)
					{
						return new AFValue(); // bad
					}
					else
					{
						AFTime timestamp = Case != null ? Case.EndTime : AFTime.MaxValue;
						return new AFValue(Attribute, AFValue.DefaultValue(Attribute.Type), timestamp, Attribute.DefaultUOM);
					}
				}
				else
				{
					UOM valueUOM = this.Attribute != null ? this.Attribute.DefaultUOM : null;
					if (_resultValue.UOM == null && valueUOM != null && _resultValue.IsGood)
					{
						//If an FVariable is defined as a Float value without UOM set, the _resultValue
						//will have no UOM. Substitute the UOM from the attribute if this is the case. This will
						//avoid the exception in AFValue.SetAFValueToDCValue when saving the value.
						_resultValue.SetUOM(valueUOM);
					}
					// An adjusted value is always reported as Good plus Substituted, whatever
					// status the stored value has.
					if (IsAdjusted)
					{	// it's adjusted, so create a new value, preserving the units if set.
						if (_resultValue.UOM != null)
						{
							valueUOM = _resultValue.UOM;
						}
						return new AFValue(Attribute, _resultValue.Value, _resultValue.Timestamp, valueUOM, AFValueStatus.Good | AFValueStatus.Substituted);
					}
					else
					{
						// A copy is returned so callers cannot change the stored value; setting
						// its Attribute also resets the units to match.
						AFValue returnValue = new AFValue(_resultValue);
						returnValue.Attribute = Attribute; // will reset UOM if needed.
						return returnValue;
					}
				}
			}
		}

		/// <summary>
		/// Gets the value indicating if the result is an output.
		/// </summary>
		public bool IsOutput
		{
			[System.Diagnostics.DebuggerStepThrough]
			get { return _isOutput; }
		}

		/// <summary>
		/// Gets or Sets the value indicating if the result is an Adjustment.
		/// </summary>
		public bool IsAdjusted
		{
			[System.Diagnostics.DebuggerStepThrough]
			get { return _isAdjusted; }
			internal set
			{
				_isAdjusted = value;
			}
		}

		/// <summary>
		/// Gets the collection of result adjustments.
		/// </summary>
		public AFAdjustments Adjustments
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				// The collection is created on first read, so this getter never returns null.
				if (_adjustments == null)
				{	// create only if required.
					CreateAdjustmentCollection();
				}
				return _adjustments;
			}
		}
		#endregion // Public Properties

		#region Semi-Public
		internal override string GetEncodedName(AFEncodeType encodeType, bool inLoad)
		{
			// Show the full name path for the Attribute
			if (encodeType != AFEncodeType.FriendlyName && Case != null && Attribute != null)
			{
				// Paths are made relative to the case target when it is an AFObject, and relative
				// to the database otherwise.
				AFObject targetObject = Case.Target as AFObject;
				if (targetObject != null)
				{
					return Attribute.FullPathName(AFEncodeType.Name, targetObject, false, false);
				}
				return Attribute.FullPathName(AFEncodeType.Name, Database, false, false);
			}
			return base.GetEncodedName(encodeType, inLoad);
		}
		#endregion // Semi-Public

		#region Private Methods
		/// <summary>
		/// Renames are ignored because the name is always derived from the attribute path.
		/// </summary>
		protected override void ValidateNameInParentCollection(string newName)
		{
		}
		
		protected override void ChangeItemName(string oldName, string newName, bool force, bool inLoad)
		{
		}
		#endregion

		#region Internal

		/// <summary>
		/// returns true if there any adjustments in result
		/// </summary>
		internal bool HasAdjustments
		{
			get
			{
				// The field is checked first so that this test does not create an empty collection
				// through the Adjustments getter.
				return _adjustments != null && Adjustments.Count > 0;
			}
		}

		private AFBaseElement FindElement()
		{
			if (PISystem == null)
			{
				return null;
			}

			// Element kinds are searched in order: the manager cache, elements, then transfers and
			// notifications when the server supports those features. The first match wins.
			AFTime queryTime = AFVersion.GetQueryDate(Case);
			AFBaseElement element = PISystem.Manager.FindAFBaseElement(queryTime, _elementID);
			if (element != null)
			{
				return element;
			}
			element = AFElement.FindElement(PISystem, _elementID, queryTime);
			if (element != null)
			{
				return element;
			}
			if (PISystem.Supports(PISystemFeatures.Transfer))
			{
				element = AFTransfer.FindTransfer(PISystem, _elementID, queryTime);
				if (element != null)
				{
					return element;
				}
			}
			if (PISystem.Supports(PISystemFeatures.Notification))
			{
				element = AFNotification.FindNotification(PISystem, _elementID, queryTime);
			}
			return element;
		}

		internal void SetValue(AFValue newValue, bool isOutput)
		{
			// if isGood changed, need to change value count of case
			if (newValue.IsGood != this.Value.IsGood && Case != null)
			{
				Case.ChangeValueIsGood(IsOutput, newValue.IsGood);
			}
			// The attribute is assigned before clamping because the timestamp fix-up needs the
			// units to be set already.
			_resultValue = new AFValue(newValue);
			// reset the uom in the value struct to the uom of the attribute
			_resultValue.Attribute = this.Attribute;

			// set the case after (we need the attribute first)
			if (Case != null)
			{
				// fix up the timerange if the result value is outside the range of the analysis case
				_resultValue.ClampTimestamp(Case.TimeRange);
			}

			// A result can only change from input to output here; an output is never turned back
			// into an input.
			if (isOutput == true && _isOutput == false)
			{
				_isOutput = true; // do before calling Case.ChangeInputToOutput
				if (Case != null)
				{
					Case.ChangeInputToOutput(this.Value.IsGood);
				}
			}
			this.AddValueChangedEvent();
		}

		internal void SetAdjustedValue(object newValue, bool isAdjusted)
		{
			// Value is copied into the field so that the adjustment below has an instance to
			// change.
			if (_resultValue == null)
			{
				_resultValue = this.Value;
			}
			// Case is used without a null check in both branches, so this method expects to be
			// called only for results that have a case.
			if ((IsAdjusted == false) && (isAdjusted == true))
			{
				if (_resultValue.IsGood == false)
				{
					// Change from bad to adjusted results in a good result, so change counts
					Case.ChangeValueIsGood(IsOutput, true);
				}
			}
			else if ((IsAdjusted == true) && (isAdjusted == false))
			{
				if (_resultValue.IsGood == false)
				{
					// Change from adjusted to computed may result in a bad result, so change counts
					Case.ChangeValueIsGood(IsOutput, false);
				}
			}
			// Only the value changes; timestamp and status stay, and Value later reports the
			// adjusted state as Good.
			_resultValue.Value = newValue;
			this.IsAdjusted = isAdjusted;
			this.AddValueChangedEvent();
		}

		private void AddValueChangedEvent()
		{
			if (Case != null && Case.AFTransactable != null)
			{
				Case.AFTransactable.AddSubObjectChangedEvent(AFChangeAction.SubObjectValueChange, Identity, ID, Guid.Empty, false);
			}
		}

		#endregion

		#region Export

		internal override void ExportCore(AFExportInfo exportInfo)
		{
			base.ExportCore(exportInfo);
			bool defValues = exportInfo.DefaultValues;
			if (Attribute != null)
			{
				string pathName;
				// Case is used without a null check here, so exporting a result that has an
				// attribute expects a case.
				if (Case.Target is AFObject)
				{
					pathName = Attribute.FullPathName(AFEncodeType.Name, Case.Target as AFObject, false, false);
				}
				else
				{
					pathName = Attribute.FullPathName(AFEncodeType.Name, Database, false, false);
				}
				exportInfo.ExportStringValue(XML_ATTRIBUTE_COL, pathName);
			}
			else if (defValues)
			{
				exportInfo.ExportStringValue(XML_ATTRIBUTE_COL, string.Empty);
			}
			if (IsOutput || defValues)
			{
				exportInfo.WriteElementBoolean(XML_ISOUTPUT_COL, IsOutput);
			}
			// Value never returns null, so a value column is always written. CSV output puts the
			// identity name in front of the column name.
			if (Value != null)
			{
				string colName = XML_VALUE_COL;
				if (exportInfo.UseCSV)
				{
					colName = AFIdentity.Result.ToString() + colName;
				}
				Value.Export(exportInfo, this, colName);
			}
		}

		internal override void ExportChildren(AFExportInfo exportInfo)
		{
			base.ExportChildren(exportInfo);
			// Adjustments are exported only when references are included, and only when some
			// exist, so the export does not create an empty collection.
			if (exportInfo.NoReferences == false)
			{
				if (HasAdjustments)
				{
					foreach (AFAdjustment child in Adjustments)
					{
						child.Export(exportInfo);
					}
				}
			}
		}

		#endregion

		#region Import

		internal override void ImportNodeUpdate(AFImportInfo importInfo, string newName, System.Collections.IDictionary nodeValues)
		{
			try
			{
				string val = nodeValues[XML_ISOUTPUT_COL] as string;
				
				if (val != null)
				{
					_isOutput = importInfo.ReadBoolean(val);
				}

				string valueStatus = nodeValues["Status"] as string;
				// Old-schema files have no Status column and carry an IsGood column instead; only
				// the text "False" maps to Bad.
				if (valueStatus == null && importInfo.IsAF1Schema)
				{
					// This is for 1.x files who have the "IsGood"
					// as the possible status
					string isGoodText = nodeValues["IsGood"] as string;
					if (isGoodText != null && string.Equals(isGoodText, "False", StringComparison.OrdinalIgnoreCase))
					{
						valueStatus = AFValueStatus.Bad.ToString();
					}
				}

				string timestamp = nodeValues["Timestamp"] as string;
				// The old schema spells the column "TimeStamp", with a capital S.
				if (timestamp == null && importInfo.IsAF1Schema)
				{
					timestamp = nodeValues["TimeStamp"] as string;
				}
				string uom = nodeValues["UOM"] as string;
				string value = nodeValues[XML_VALUE_COL] as string;

				// A new value is built only if status, timestamp or value text is present. Fields
				// that are missing keep the stored value's timestamp and value, but status goes
				// back to Good.
				if (string.IsNullOrEmpty(valueStatus) == false
					|| string.IsNullOrEmpty(timestamp) == false
					|| string.IsNullOrEmpty(value) == false)
				{
					bool newResult = false;
					AFValueStatus status = AFValueStatus.Good;
					AFTime time = AFTime.MinValue;
					UOM theUOM = null;
					object theValue = null;

					if (string.IsNullOrEmpty(valueStatus) == false)
					{
						try
						{
							status = (AFValueStatus)Enum.Parse(typeof(AFValueStatus), valueStatus, true);
							if (_resultValue == null || status != _resultValue.Status)
							{
								newResult = true;
							}
						}
						catch (Exception ex)
						{
							Exception newEx = new ArgumentException(AFSupport.FormatString(Resources.ERR_IMPORT_VALUESTATUS_ENUM_NOT_RECOGNIZED, valueStatus, FriendlyName(true, false)), ex);
							// An unreadable status is reported to the progress handler, which may
							// stop this node's import; otherwise the import goes on with Good.
							if (importInfo.RaiseProgressEvent(this, newEx, true))
							{
								return;
							}
						}
					}
					if (string.IsNullOrEmpty(timestamp) == false)
					{
						time = importInfo.ReadDateTime(timestamp);
						if ((newResult == false) && (_resultValue == null || time != _resultValue.Timestamp))
						{
							newResult = true;
						}
					}
					else if (_resultValue != null)
					{
						time = _resultValue.Timestamp;
					}
					if (string.IsNullOrEmpty(uom) == false)
					{
						theUOM = this.PISystem.UOMDatabase.UOMs[uom];
					}
					// Unknown or missing units fall back to the attribute's default units.
					if (theUOM == null && Attribute != null)
					{
						theUOM = Attribute.DefaultUOM;
					}
					if (string.IsNullOrEmpty(value) == false)
					{
						if (importInfo.ReadValue(value, this, false, XML_VALUE_COL, out theValue))
						{
							if ((newResult == false) && (_resultValue == null || !object.Equals(theValue, _resultValue.Value)))
							{
								newResult = true;
							}
						}
					}
					else if (_resultValue != null)
					{
						theValue = _resultValue.Value;
					}
					if (newResult)
					{
						// The object is checked out before the new value is stored, and only when
						// something actually differs.
						AutoCheckOut(null, false, true, true, true);
						_resultValue = new AFValue(this.Attribute, theValue, time, theUOM, status);
					}
				}
			}
			catch (Exception ex)
			{
				// Only exceptions the import treats as catchable go to the progress handler; all
				// others are rethrown unchanged.
				if (AFImportInfo.IsCatchableException(ex))
				{
					if (importInfo.RaiseProgressEvent(this, ex, true))
					{
						return;
					}
				}
				else
				{
					throw;
				}
			}
		}

		internal override AFObject ImportNodeAdd(AFImportInfo importInfo, AFIdentity identity, string childName, Guid childID, System.Collections.IDictionary nodeValues)
		{
			if (childID == Guid.Empty)
			{
				childID = NewGuid(this, identity);
			}
			if (identity == AFIdentity.Adjustment)
			{
				string creator = nodeValues["Creator"] as string;
				AFTime time = importInfo.ReadDateTime(nodeValues["CreationTime"] as string);
				if (time.IsEmpty)
				{
					time = AFTime.Now;
				}
				string comment = nodeValues["Comment"] as string;
				string adjustValue = nodeValues["AdjustedValue"] as string;
				AFAdjustment adjust = null;

				// An adjustment row with no adjusted value is imported as a clear entry rather
				// than as a value.
				if (string.IsNullOrEmpty(adjustValue))
				{
					adjust = Adjustments.ClearInternal(creator, comment, false);
				}
				else
				{
					object adjustedValue;

					if (importInfo.ReadValue(adjustValue, this, false, "AdjustedValue", out adjustedValue))
					{
						// using this method so as not to have it turn into lhs or rhs.
						adjust = Adjustments.AddInternal(childID, creator, comment, adjustedValue, null, false);
					}
				}
				if (adjust != null)
				{
					adjust.ImportNodeUpdate(importInfo, adjust.Name, nodeValues);
				}
				return adjust;
			}
			return null;
		}
		internal override void ImportRemove(AFImportInfo importInfo, AFObject afobject)
		{
			// Adjustments form an audit trail, so an import never deletes them.
			if (afobject.Identity == AFIdentity.Adjustment)
			{
				// cannot remove an adjustment explicitly
				return;
			}
			base.ImportRemove(importInfo, afobject);
		}
		#endregion // Internal
	}
}
