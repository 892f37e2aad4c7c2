using System;
using System.Text;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

using OSIsoft.AF;
using OSIsoft.AF.Support;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Modeling;

using OSIsoft.AF.Data;

namespace OSIsoft.AF.Analysis
{
    /// <summary>
    /// One manual change to a case result. It records the creator, the time, a comment, and the
    /// previous and adjusted values, kept both as objects and as serialized bytes.
    /// </summary>
    [Serializable]
    public sealed class AFAdjustment : AFObject, IAFNamedObject, IComparable<AFAdjustment>, IEquatable<AFAdjustment>
    {
        /// <summary>
        /// Maximum number of characters allowed for Creator values.
        /// </summary>
        internal const int MaxCreatorLength = 50;
        /// <summary>
        /// Maximum number of characters allowed for comment values.
        /// </summary>
        internal const int MaxCommentLength = 1000;

        /// <summary>
        /// True for an adjustment built outside a load. It is set to false once the server has
        /// confirmed a header update.
        /// </summary>
        bool _isNew;

        private string _comment;
        private AFTime _creationDate;
        private string _creator;
        private byte[] _rawAdjustedValue;
        private byte[] _rawPreviousValue;

        private AFCase _caseObj;
        private AFResult _result;
        /// <summary>
        /// The raw bytes are the stored form. The object fields are a cache that is filled when the
        /// values are first read.
        /// </summary>
        private object _previousValue; //the serialized case adjustment may not have the original type, so we deserialize as needed
        private object _adjustedValue;

        #region Service Object Methods
        /// <summary>
        /// Builds a dcAdjustment and adds it to the parent dcResult header's list. The header
        /// passed in must be a dcResult.
        /// </summary>
        internal override void GetChanges(OSIsoft.AF.Service.IdcObjectData changes, OSIsoft.AF.Service.IdcObjectHeader header, AFCollection parentCollection = null, int idx = 0)
        {
            OSIsoft.AF.Service.dcAdjustment adjHeader = new OSIsoft.AF.Service.dcAdjustment();
            base.GetChanges(changes, adjHeader, parentCollection, idx);

            adjHeader.Comment = _comment;
            // The creation time is sent in UTC.
            adjHeader.CreationDate = _creationDate.UtcTime;
            adjHeader.Creator = _creator;
            // The raw bytes are sent, not the cached objects, so values that were never read do
            // not need to be deserialized.
            adjHeader.AdjustedValue = _rawAdjustedValue;
            adjHeader.PreviousValue = _rawPreviousValue;

            (header as OSIsoft.AF.Service.dcResult).AdjustmentList.Add(adjHeader);
        }

        internal override Boolean UpdateHeaderImplementation(OSIsoft.AF.Service.IdcObjectData data, OSIsoft.AF.Service.IdcObjectHeader header)
        {
            bool hasChanged = base.UpdateHeaderImplementation(data, header);

            OSIsoft.AF.Service.dcAdjustment adjHeader = header as OSIsoft.AF.Service.dcAdjustment;
            if (adjHeader != null)
            {
                // Reaching this point means the base update did not throw, so the server copy
                // exists.
                IsNew = false;  // If no exception is thrown above, we know this has been updated at the server.
                
                // The creation date always takes the server value, without a change check, so it
                // never sets hasChanged.
                _creationDate = (AFTime)adjHeader.CreationDate;

                // The text comparison is case-insensitive, so a change in case alone is not picked
                // up.
                if (AFSupport.StringCompare(_comment, adjHeader.Comment, true) == false)
                {
                    AFObject.SetBool(ref hasChanged);
                    _comment = adjHeader.Comment;
                }
                if (AFSupport.StringCompare(_creator, adjHeader.Creator, true) == false)
                {
                    AFObject.SetBool(ref hasChanged);
                    _creator = adjHeader.Creator;
                }
                if (AFSupport.ArrayCompare(_rawAdjustedValue, adjHeader.AdjustedValue) == false)
                {
                    AFObject.SetBool(ref hasChanged);
                    // The cached object is cleared so the next read deserializes the new bytes.
                    // Otherwise it would return the old value.
                    _adjustedValue = null;
                    _rawAdjustedValue = adjHeader.AdjustedValue;
                }
                if (AFSupport.ArrayCompare(_rawPreviousValue, adjHeader.PreviousValue) == false)
                {
                    AFObject.SetBool(ref hasChanged);
                    _previousValue = null;
                    _rawPreviousValue = adjHeader.PreviousValue;
                }
            }

            return hasChanged;
        }

        internal override AFIdentity StorageForIdentity
        {
            get { return AFIdentity.Adjustment; }
        }

        internal override Boolean StorageForIsDeleted { get; set; }

        internal override AFBasicSecurityRights StorageForBasicSecurityRights { get; set; }

        #endregion Service Object Methods

        #region Construction

        /// <summary>
        /// inLoad true means the object came from storage. false marks it as new.
        /// </summary>
        internal AFAdjustment(AFCollection parentCollection, Guid id, bool inLoad)
            : base(parentCollection, id)
        {
            _isNew = !inLoad;
        }

        internal void Initialize(AFCase parent, AFResult result, string creator, string comment, object newResultValue, UOM specifiedUOM, bool isAdjusted)
        {
            _caseObj = parent;
            _result = result;
            // The creation time is the local clock at the moment of the adjustment, not a server
            // time.
            _creationDate = AFTime.Now;
            _creator = creator;
            _comment = comment;
            // Files inside the new value are linked to this adjustment as their owner.
            AFFile.UpdateOwner(this, newResultValue, OSIsoft.AF.Service.dcServerCommon.dcFunctionType.fileupload);
            AFValue resultValue = result.Value;

            // A result value with no UOM gets the attribute's default UOM, so the adjusted value
            // converts against a known unit.
            if (resultValue.UOM == null && Attribute != null && AFAttributeTemplate.TypeSupportsUOM(Attribute.Type))
                resultValue.SetUOM(Attribute.DefaultUOM);

            // When there is no adjustment, the new value is stored as given and the adjusted value
            // is recorded as null.
            if (isAdjusted)
            {
                //store original UOM along with newResultValue
                AFValue adjValue = new AFValue(newResultValue, specifiedUOM, true);
                // The value is converted to the attribute's type and the result's UOM, so the
                // previous and adjusted values use the same units.
                AFValueConverter.UpdateTypeAndUom(adjValue, Attribute.Type, Attribute.TypeQualifier, resultValue.UOM == null ? Attribute.DefaultUOM : resultValue.UOM, null);
                newResultValue = adjValue.Value;
            }

            _previousValue = resultValue.Value;
            // An exception that cannot be serialized is replaced by an InvalidOperationException
            // with the same message, so the bytes can always be written.
            if ((_previousValue is Exception) && AFSerialize.IsValueSerializable(_previousValue) == false)
            {
                _previousValue = new InvalidOperationException(((Exception)_previousValue).Message);
            }

            // The bytes are computed now so the previous value is kept even if the result changes
            // later.
            _rawPreviousValue = AFSerialize.BinaryValueSerialize(_previousValue);

            // With isAdjusted false, null is serialized as the adjusted value.
            _adjustedValue = isAdjusted ? newResultValue : null;
            if ((_adjustedValue is Exception) && AFSerialize.IsValueSerializable(_adjustedValue) == false)
            {
                _adjustedValue = new InvalidOperationException(((Exception)_adjustedValue).Message);
            }

            _rawAdjustedValue = AFSerialize.BinaryValueSerialize(_adjustedValue);

            // The result itself is changed last, after both values have been captured.
            result.SetAdjustedValue(newResultValue, isAdjusted);
        }

        /// <summary>
        /// Unlike Initialize, Update keeps the recorded previous value and the case, and changes
        /// only the creator, comment, time and adjusted value.
        /// </summary>
        internal void Update(AFResult result, string creator, string comment, object newResultValue, UOM specifiedUOM, bool isAdjusted)
        {
            _creationDate = AFTime.Now;
            _creator = creator;
            _comment = comment;
            AFFile.UpdateOwner(this, newResultValue, OSIsoft.AF.Service.dcServerCommon.dcFunctionType.fileupload);
            AFValue resultValue = result.Value;

            if (isAdjusted)
            {
                //store original UOM along with newResultValue
                AFValue adjValue = new AFValue(newResultValue, specifiedUOM, false);
                // Unlike Initialize, there is no fallback to the default UOM here. The result's
                // UOM is used even when it is null.
                AFValueConverter.UpdateTypeAndUom(adjValue, Attribute.Type, Attribute.TypeQualifier, resultValue.UOM, null);
                newResultValue = adjValue.Value;
            }

            _adjustedValue = isAdjusted ? newResultValue : null;
            if ((_adjustedValue is Exception) && AFSerialize.IsValueSerializable(_adjustedValue) == false)
            {
                _adjustedValue = new InvalidOperationException(((Exception)_adjustedValue).Message);
            }

            _rawAdjustedValue = AFSerialize.BinaryValueSerialize(_adjustedValue);

            result.SetAdjustedValue(newResultValue, isAdjusted);

            // The change is reported to the case's transaction so the modified adjustment is saved
            // with it.
            AddValueChangedEvent();
        }

        #endregion Construction

        #region Members

        /// <summary>
        /// Compares this AFAdjustment object to another.
        /// </summary>
        /// <exception cref="System.ArgumentException">Argument provided is not type AFAdjustment.</exception>
        /// <param name="obj">The other AFAdjustment object to compare with.</param>
        /// <returns>Returns a value of 0 if the initial entry is the same as the
        /// following entry.  Returns a value of -1 if the initial entry
        /// precedes the following entry.  Returns a value of 1
        /// if the initial entry follows the following entry. </returns>
        public override int CompareTo(object obj)
        {
            // Any non-null adjustment sorts after null.
            if (obj == null)
                return 1;

            // throw an exception if there is a type mismatch
            if (GetType() != obj.GetType() && !GetType().IsSubclassOf(obj.GetType()) && !obj.GetType().IsSubclassOf(GetType()))
            {
                // Types related by inheritance, in either direction, are allowed. Any other type
                // throws here.
                throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_TYPE_MISMATCH, obj.GetType(), GetType()), "obj");
            }

            return CompareTo(obj as AFAdjustment);
        }

        /// <summary>
        /// Compares this AFAdjustment object to the supplied AFAdjustment object.
        /// </summary>
        /// <param name="obj">The other AFAdjustment object to compare with.</param>
        /// <returns>Returns a value of 0 if the initial entry is the same as the
        /// following entry.  Returns a value of -1 if the initial entry
        /// precedes the following entry.  Returns a value of 1
        /// if the initial entry follows the following entry.  The
        /// entries are first compared for association then timestamp.</returns>
        public int CompareTo(AFAdjustment obj)
        {
            // Adjustments are ordered first by attribute and then by creation time. A null
            // argument sorts first.
            if (obj == null)
            {
                return 1;
            }

            // can't test to see if the objects are the same by comparing
            // a null Attribute property
            if (this.Attribute == null && obj.Attribute != null)
                return -1;

            // When both attributes are null, the attribute step counts as equal and creation time
            // alone decides.
            int attribCompare = (this.Attribute == null) ? 0 : this.Attribute.CompareTo(obj.Attribute);
            if (attribCompare != 0)
            {
                return attribCompare;
            }

            return this.CreationTime.CompareTo(obj.CreationTime);
        }

        /// <summary>
        /// Returns an indication of whether two AFAdjustment objects are equal.
        /// </summary>
        public bool Equals(AFAdjustment obj)
        {
            // Equality comes from AFObject. GetHashCode below uses the ID.
            return base.Equals(obj);
        }

        /// <summary>
        /// Returns an indication of whether two AFAdjustment objects are equal.
        /// </summary>
        /// <param name="obj">The other AFAdjustment object to compare with.</param>
        /// <returns></returns>
        public override bool Equals(Object obj)
        {
            return this.Equals(obj as AFAdjustment);
        }

        /// <summary>
        /// Returns the hash code for this AFAdjustment object.
        /// </summary>
        [DebuggerStepThrough]
        public override int GetHashCode()
        {
            return this.ID.GetHashCode();
        }

        #endregion

        #region IAFNamedObject implementation Members

        /// <summary>
        /// Name of this object.
        /// </summary>
        public string Name
        {
            [DebuggerStepThrough]
            get { return MyName; }
        }

        /// <summary>
        /// Internal version of Name.  Enables faster check for invalid operations.
        /// </summary>
        internal override string MyName
        {
            [DebuggerStepThrough]
            get
            {
                // Builds a path made of the element ancestors separated by backslashes, then "|",
                // then the attribute ancestors separated by backslashes. The ancestor walk stops
                // at the first AFModel. For example, element "Pump" under "Area" with attribute
                // "Flow" gives "Area\Pump|Flow".
                if (Attribute != null)
                {
                    StringBuilder attribName = new StringBuilder(Attribute.Name);
                    for (AFAttribute attrib = Attribute.Parent; attrib != null; attrib = attrib.Parent)
                        attribName.Insert(0, attrib.Name + "\\");
                    if (Attribute.Element != null)
                    {
                        attribName.Insert(0, Attribute.Element.Name + @"|");
                        AFElement element = Attribute.Element as AFElement;
                        if (element != null)
                            element = element.Parent;
                        while (element != null && !(element is AFModel))
                        {
                            attribName.Insert(0, element.Name + @"\");
                            element = element.Parent;
                        }
                    }
                    return attribName.ToString();
                }
                // With no attribute, a fixed resource text stands in for the name.
                return Properties.Resources.MSG_UNKNOWN;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Database containing this object.
        /// </summary>
        public AFDatabase Database
        {
            [DebuggerStepThrough]
            get
            {
                // This is null when the case cannot be found.
                return (Case != null) ? Case.Database : null;
            }
        }

        /// <summary>
        /// Attribute of this object.
        /// </summary>
        public AFAttribute Attribute
        {
            [DebuggerStepThrough]
            get { return (Result != null) ? Result.Attribute : null; }
        }

        /// <summary>
        /// Case of this object.
        /// </summary>
        public AFCase Case
        {
            [DebuggerStepThrough]
            get 
            {
                // When no case was given, it is taken from the parent AFAdjustments collection and
                // then cached.
                if (_caseObj == null)
                {
                    AFAdjustments parentList = ParentCollection<AFAdjustments>();
                    if (parentList != null)
                    {
                        _caseObj = parentList.Case;
                    }
                }
                return _caseObj; 
            }
        }

        /// <summary>
        /// Result that this adjustment applies to.
        /// </summary>
        public AFResult Result
        {
            [DebuggerStepThrough]
            get
            {
                // When no result was given, it is taken from the parent collection. It stays null
                // when there is no such parent.
                if (_result == null)
                {
                    AFAdjustments parentList = ParentCollection<AFAdjustments>();
                    if (parentList != null)
                    {
                        _result = parentList.Result;
                    }
                }
                return _result;
            }
        }

        /// <summary>
        /// Time that the case data was adjusted.
        /// </summary>
        public AFTime CreationTime
        {
            [DebuggerStepThrough]
            get { return _creationDate; }
        }

        /// <summary>
        /// The creator of the case data.
        /// </summary>
        public string Creator
        {
            // Never returns null. A missing creator is returned in its non-null string form.
            [DebuggerStepThrough]
            get { return NonNullString(_creator); }
        }

        /// <summary>
        /// Adjustment comment.
        /// </summary>
        public string Comment
        {
            [DebuggerStepThrough]
            get { return AFObject.NonNullString(_comment); }
            set
            {
                // Setting the same text again does nothing, so there is no checkout and no event.
                if (this.Comment != value)
                {
                    //validate the new comment
                    this.ValidateString(XML_COMMENT_COL, value, MaxCommentLength, true);

                    bool ownsEventInit = InitEventItems();
                    try
                    {
                        // Going to be modifying the cache, so see if we need to do a checkout.
                        AutoCheckOut(null, false, true, true, true);

                        _comment = value;
                    }
                    finally
                    {
                        RaiseEventItems(ownsEventInit);
                    }
                }
            }
        }

        /// <summary>
        /// Previous value.
        /// </summary>
        /// <remarks>
        /// If the sdk cannot deserialize the object,
        /// it will return the a type &lt;InvalidOperationException&gt; whose "Message" property should describe the exception.
        /// </remarks>
        public object PreviousValue
        {
            [DebuggerStepThrough]
            get
            {
                // The bytes are deserialized once. A result that deserializes to null is tried
                // again on every read.
                if (_previousValue == null && _rawPreviousValue != null)
                {
                    // This makes the call to deserialize the previous value
                    _previousValue = AFSerialize.BinaryValueDeserialize(_rawPreviousValue, this.PISystem.SystemProvider);

                    // Update the owner for any files that may be in a collection.
                    AFFile.UpdateOwner(this, _previousValue, OSIsoft.AF.Service.dcServerCommon.dcFunctionType.fileupload);
                }
                return _previousValue;
            }
        }

        /// <summary>
        /// Adjusted value.
        /// </summary>
        /// <remarks>
        /// If the sdk cannot deserialize the object,
        /// it will return the a type &lt;InvalidOperationException&gt; whose "Message" property should describe the exception.
        /// </remarks>
        public object AdjustedValue
        {
            [DebuggerStepThrough]
            get
            {
                // An adjustment with isAdjusted false holds serialized null, so this can return
                // null even when bytes exist.
                if (_adjustedValue == null && _rawAdjustedValue != null)
                {
                    // This makes the call to deserialize the adjusted value
                    _adjustedValue = AFSerialize.BinaryValueDeserialize(_rawAdjustedValue, this.PISystem.SystemProvider);

                    // Update the owner for any files that may be in a collection.
                    AFFile.UpdateOwner(this, _adjustedValue, OSIsoft.AF.Service.dcServerCommon.dcFunctionType.fileupload);
                }
                return _adjustedValue;
            }
        }

        #endregion

        #region Operators

        /// <summary>
        /// Compares two AFAdjustment objects for equality.
        /// </summary>
        [DebuggerStepThrough]
        public static bool operator ==(AFAdjustment lhs, AFAdjustment rhs) 
        {
            if ((object)lhs == null)
                return (object)rhs == null;

            //Call the embedded Equals() in the left operand.
            return lhs.Equals(rhs);
        }

        /// <summary>
        /// Compares two AFAdjustment objects for non-equality.
        /// </summary>
        [DebuggerStepThrough]
        public static bool operator !=(AFAdjustment lhs, AFAdjustment rhs) 
        {
            if ((object)lhs == null)
                return (object)rhs != null;

            //Call the embedded Equals() in the left operand.
            return !lhs.Equals(rhs);
        }

        /// <summary>
        /// Compares two AFAdjustment objects.  True if lhs &lt; rhs.
        /// </summary>
        [DebuggerStepThrough]
        public static bool operator <(AFAdjustment lhs, AFAdjustment rhs)
        {
            //we could use the ComparisonOperators class, but performance prob. more important.
            if ((object)lhs == null)
                return (object)rhs != null;
            return lhs.CompareTo(rhs) < 0;
        }

        /// <summary>
        /// Compares two AFAdjustment objects.  True if lhs &lt;= rhs.
        /// </summary>
        [DebuggerStepThrough]
        public static bool operator <=(AFAdjustment lhs, AFAdjustment rhs)
        {
            // A null left operand is always less than or equal. A null right operand with a
            // non-null left gives false, because CompareTo returns 1.
            if ((object)lhs == null)
                return true;
            return lhs.CompareTo(rhs) <= 0;
        }

        /// <summary>
        /// Compares two AFAdjustment objects. True if lhs &gt; rhs.
        /// </summary>
        [DebuggerStepThrough]
        public static bool operator >(AFAdjustment lhs, AFAdjustment rhs)
        {
            // Null is never greater than any operand.
            if ((object)lhs == null)
                return false;
            return lhs.CompareTo(rhs) > 0;
        }

        /// <summary>
        /// Compares two AFAdjustment objects. True if lhs &gt;= rhs.
        /// </summary>
        [DebuggerStepThrough]
        public static bool operator >=(AFAdjustment lhs, AFAdjustment rhs)
        {
            // A null left operand is greater than or equal only when the right operand is also
            // null.
            if ((object)lhs == null)
                return (object)rhs == null;
            return lhs.CompareTo(rhs) >= 0;
        }

        #endregion

        #region AFObject implementation members

        /// <summary>
        /// Flag indicating whether object was just created.
        /// </summary>
        internal bool IsNew
        {
            [DebuggerStepThrough]
            get { return this._isNew; }
            set { this._isNew = value; }
        }

        /// <summary>
        /// Not Applicable
        /// </summary>
        internal override string GetEncodedName(AFEncodeType encodeType, bool inLoad)
        {
            // Adjustments have no name of their own to encode, so null is returned.
            return null;
        }

        /// <summary>
        /// Not Applicable
        /// </summary>
        protected override void ValidateNameInParentCollection(string newName)
        {
        }

        /// <summary>
        /// Not Applicable
        /// </summary>
        protected override void ChangeItemName(string oldName, string newName, bool force, bool inLoad)
        {
        }

        #endregion AFObject implementation members

        #region Private Members

        private void AddValueChangedEvent()
        {
            if (this.Case != null && this.Case.AFTransactable != null)
            {
                // The result's ID goes with the event, or Guid.Empty when there is no result.
                this.Case.AFTransactable.AddSubObjectChangedEvent(AFChangeAction.SubObjectValueChange, Identity, ID,
                    Result != null ? Result.ID : Guid.Empty, false);
            }
        }

        #endregion Private Members

        #region Serialization

        internal const string XML_CREATOR_COL = "Creator";
        internal const string XML_CREATIONTIME_COL = "CreationTime";
        internal const string XML_COMMENT_COL = "Comment";
        internal const string XML_PREVIOUSVALUE_COL = "PreviousValue";
        internal const string XML_ADJUSTEDVALUE_COL = "AdjustedValue";
        /// <summary>
        /// The attribute column name is kept from an older export format.
        /// </summary>
        internal const string XML_RESULT_V1_COL = "Attribute";

        internal override void ExportCore(AFExportInfo exportInfo)
        {
            Boolean defVal = exportInfo.DefaultValues;
            // The non-short-circuit "|" evaluates both sides. With DefaultValues set, every field
            // is written whatever its value.
            if (Creator != null | defVal)
                exportInfo.ExportStringValue(XML_CREATOR_COL, Creator);
            // The time is written in the server's time zone when a PISystem is present.
            if (!CreationTime.IsEmpty | defVal)
                exportInfo.WriteElementDateTime(XML_CREATIONTIME_COL, (DateTime)CreationTime, this.PISystem?.ServerTimeZone);
            if (Comment != null | defVal)
                exportInfo.ExportStringValue(XML_COMMENT_COL, Comment);
            // Reading PreviousValue and AdjustedValue here deserializes their bytes.
            if (PreviousValue != null | defVal)
                exportInfo.WriteElementValue(XML_PREVIOUSVALUE_COL, null, PreviousValue, this, false);
            if (AdjustedValue != null | defVal)
                exportInfo.WriteElementValue(XML_ADJUSTEDVALUE_COL, null, AdjustedValue, this, false);
        }

        internal override void ImportNodeUpdate(AFImportInfo importInfo, string newName, System.Collections.IDictionary nodeValues)
        {
            try
            {
                base.ImportNodeUpdate(importInfo, newName, nodeValues);

                // Only the creation time and the previous value are read back. The other fields
                // keep their current values.
                string strValue = nodeValues[XML_CREATIONTIME_COL] as string;
                if (strValue != null)
                {
                    AFTime creationTime = importInfo.ReadDateTime(strValue);
                    if (creationTime != _creationDate)
                        _creationDate = creationTime;
                }
                strValue = nodeValues[XML_PREVIOUSVALUE_COL] as string;
                // The raw bytes are only updated when ReadValue succeeds. The out parameter can
                // still overwrite _previousValue when it fails.
                if (strValue != null && importInfo.ReadValue(strValue, this, false, XML_PREVIOUSVALUE_COL, out _previousValue))
                {
                    _rawPreviousValue = AFSerialize.BinaryValueSerialize(_previousValue);
                }
            }
            catch (Exception ex)
            {
                if (AFImportInfo.IsCatchableException(ex))
                {
                    // A true return from the progress event means the error is handled, so the
                    // import carries on. Otherwise the exception is swallowed here as well.
                    if (importInfo.RaiseProgressEvent(this, ex, true) == true)
                        return;
                }
                else
                {
                    // Exceptions the import cannot catch are rethrown with their stack trace kept.
                    throw;
                }
            }
        }

        #endregion Serialization
    }
}
