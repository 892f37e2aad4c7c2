namespace OSIsoft.AF.Service
{
	using System.CodeDom.Compiler;
	using System.Diagnostics;
	using System.Runtime.Serialization;
	using System;
	[DebuggerStepThrough()]
	[GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
	[DataContract(Name = "dcSearchToken", Namespace = "http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
	internal class dcSearchToken : object, IExtensibleDataObject
	{
		#pragma warning disable 162		// disable unreachable code warning and potential "expression always evaluates to true" warning
		#pragma warning disable 1718	// disable comparison made to same variable warning
		#pragma warning disable 0219

		private ExtensionDataObject extensionDataField;

		private byte DataTypeField;

		private int FilterField;

		private bool IsIndexedField;

		private Guid ObjectIDField;

		private byte OperatorField;

		private string PathField;

		private bool SearchDefaultValueField;

		private byte TokenTypeField;

		private dcSearchToken[] TokensField;

		private dcQueryValue[] ValuesField;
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

		[DataMember()]
		internal byte DataType
		{
			get
			{
				return this.DataTypeField;
			}
			set
			{
				this.DataTypeField = value;
			}
		}

		[DataMember()]
		internal int Filter
		{
			get
			{
				return this.FilterField;
			}
			set
			{
				this.FilterField = value;
			}
		}

		[DataMember()]
		internal bool IsIndexed
		{
			get
			{
				return this.IsIndexedField;
			}
			set
			{
				this.IsIndexedField = value;
			}
		}

		[DataMember(EmitDefaultValue = false)]
		internal Guid ObjectID
		{
			get
			{
				return this.ObjectIDField;
			}
			set
			{
				this.ObjectIDField = value;
			}
		}

		[DataMember()]
		internal byte Operator
		{
			get
			{
				return this.OperatorField;
			}
			set
			{
				this.OperatorField = value;
			}
		}

		[DataMember(EmitDefaultValue = false)]
		internal string Path
		{
			get
			{
				return this.PathField;
			}
			set
			{
				this.PathField = value;
			}
		}

		[DataMember()]
		internal bool SearchDefaultValue
		{
			get
			{
				return this.SearchDefaultValueField;
			}
			set
			{
				this.SearchDefaultValueField = value;
			}
		}

		[DataMember()]
		internal byte TokenType
		{
			get
			{
				return this.TokenTypeField;
			}
			set
			{
				this.TokenTypeField = value;
			}
		}

		[DataMember(EmitDefaultValue = false)]
		internal dcSearchToken[] Tokens
		{
			get
			{
				return this.TokensField;
			}
			set
			{
				this.TokensField = value;
			}
		}

		[DataMember()]
		internal dcQueryValue[] Values
		{
			get
			{
				return this.ValuesField;
			}
			set
			{
				this.ValuesField = value;
			}
		}

		public dcSearchTokenType SearchTokenType
		{
			get
			{
				return (dcSearchTokenType)this.TokenType;
			}
			set
			{
				this.TokenType = (byte)value;
			}
		}

		public OSIsoft.AF.Search.AFSearchFilter AFSearchFilter
		{
			get
			{
				return (OSIsoft.AF.Search.AFSearchFilter)this.Filter;
			}
			set
			{
				this.Filter = (int)value;
			}
		}

		public OSIsoft.AF.Search.AFSearchOperator AFSearchOperator
		{
			get
			{
				return (OSIsoft.AF.Search.AFSearchOperator)this.Operator;
			}
			set
			{
				this.Operator = (byte)((int)value);
			}
		}

		public dcActualType ActualDataType
		{
			get
			{
				return (dcActualType)this.DataType;
			}
			set
			{
				this.DataType = (byte)value;
			}
		}
	}
}
