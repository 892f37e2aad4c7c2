namespace OSIsoft.AF.Service
{
	using System.CodeDom.Compiler;
	using System.Diagnostics;
	using System.Runtime.Serialization;
	using System;
	[DebuggerStepThrough()]
	[GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
	[DataContract(Name = "dcObjectFieldResults", Namespace = "http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
	internal class dcObjectFieldResults : object, IExtensibleDataObject
	{
		#pragma warning disable 162		// disable unreachable code warning and potential "expression always evaluates to true" warning
		#pragma warning disable 1718	// disable comparison made to same variable warning
		#pragma warning disable 0219

		private ExtensionDataObject extensionDataField;

		private int CountField;

		private Guid[][] GuidValuesField;

		private Guid[][] IDsField;

		private long[][] LongValuesField;

		private Guid[] ObjectIDsField;

		private dcValue[][] OtherValuesField;

		private string[][] StringValuesField;
		#pragma warning restore 162
		#pragma warning restore 1718
		#pragma warning restore 0219

		public ExtensionDataObject ExtensionData
		{
			get
			{
				return this.extensionDataField;
			}
			set
			{
				this.extensionDataField = value;
			}
		}

		/// <summary>
        /// This is the number of objects in the result.
        /// </summary>
		[DataMember(EmitDefaultValue = false)]
		internal int Count
		{
			get
			{
				return this.CountField;
			}
			set
			{
				this.CountField = value;
			}
		}

		[DataMember(EmitDefaultValue = false)]
		internal Guid[][] GuidValues
		{
			get
			{
				return this.GuidValuesField;
			}
			set
			{
				this.GuidValuesField = value;
			}
		}

		/// <summary>
        /// These are IDs that define an object. Usually there will be just one ID (this.IDs[0]). Sometimes, such as with asset templates, there are multiple IDs for one object.
        /// The sequence is by type of object (i.e. Asset Server, AF Database, AF Element... categeories, attribute templates, ...), then by asset within that type. The IDs for an
        /// asset (At least with an asset template) is as follows:
        /// this.IDs[0] - ID of element template in element template attribute or ID of root element if attribute template in root element attribute
        /// this.IDs[1] - ID of element template the attribute template belongs to
        /// this.IDs[2] - ID of element template the attribute into which the attribute template was included belongs
        /// </summary>
		[DataMember(EmitDefaultValue = false)]
		internal Guid[][] IDs
		{
			get
			{
				return this.IDsField;
			}
			set
			{
				this.IDsField = value;
			}
		}

		[DataMember(EmitDefaultValue = false)]
		internal long[][] LongValues
		{
			get
			{
				return this.LongValuesField;
			}
			set
			{
				this.LongValuesField = value;
			}
		}

		/// <summary>
        /// This holds the OSIsoft.AF.Service.dcObjectReference.ID of the object referenced in this set of dcObjectFields. If the value is consistent for all objects in the
        /// set, then only one will be written per array. The calling function must determine which arrays to use.
        /// </summary>
		[DataMember(EmitDefaultValue = false)]
		internal Guid[] ObjectIDs
		{
			get
			{
				return this.ObjectIDsField;
			}
			set
			{
				this.ObjectIDsField = value;
			}
		}

		[DataMember(EmitDefaultValue = false)]
		internal dcValue[][] OtherValues
		{
			get
			{
				return this.OtherValuesField;
			}
			set
			{
				this.OtherValuesField = value;
			}
		}

		[DataMember(EmitDefaultValue = false)]
		internal string[][] StringValues
		{
			get
			{
				return this.StringValuesField;
			}
			set
			{
				this.StringValuesField = value;
			}
		}

		internal int CurrentIndex
		{
			get;
			private set;
		}

		internal bool NextResult()
		{
			// Should not need the null check since this should only be called at the start, but just in case put it in
			if (this.valuesIndex == null)
				this.valuesIndex = new int[6];
			else
			{
				// This is why the method should not be used before _EXPECTING_ to get results.
				++this.CurrentIndex;
				Array.Clear(this.valuesIndex, 0, 6);
			}
			return CurrentIndex < Count;
		}

		internal Guid GetID(int idIndex = 0)
		{
			return GetID(CurrentIndex, idIndex);
		}

		internal Guid GetID(int resultIndex, int idIndex = 0)
		{
			return IDs?[idIndex][resultIndex] ?? this.ObjectIDs[resultIndex];
		}

		internal bool HasIds { get { return IDs != null || ObjectIDs != null; } }

		internal Guid GetNextID(int idIndex = 0)
		{
			return GetID(CurrentIndex, idIndex);
		}

		internal long GetNextLong()
		{
			return LongValues[valuesIndex[(int)ValueIndex.Long]++][CurrentIndex];
		}

		internal string GetNextString()
		{
			return StringValues[valuesIndex[(int)ValueIndex.String]++][CurrentIndex];
		}

		internal Guid GetNextGuid()
		{
			return GuidValues[valuesIndex[(int)ValueIndex.Guid]++][CurrentIndex];
		}

		internal dcValue GetNextOther()
		{
			return GetOtherValue(valuesIndex[(int)ValueIndex.Other]++);
		}

		internal dcValue GetOtherValue(int index)
		{
		    return OtherValues?[index]?[CurrentIndex];
		}

	    private enum ValueIndex
		{
			ID,
			Long,
			String,
			Guid,
			Other
		}
		private const int ValuesIndexLength = 6;
		private int[] valuesIndex;
	}
}
