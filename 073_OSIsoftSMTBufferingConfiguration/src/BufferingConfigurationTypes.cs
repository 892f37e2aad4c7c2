using System;
using System.Xml.Serialization;

namespace OSIsoft.SMT.Buffering.Configuration
{
	// The element and type classes of pibufcfg.xml below BufferingConfiguration. Numbers are kept
	// as the text read from the file or from PIClient.ini (ReadLegacySettings sets them through
	// reflection with strings), so they are strings here.

	[System.SerializableAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
	public partial class BufferingConfigurationGlobalConfig {

		private pibufssConfigType pibufssConfigField;

		private physicalSrvConfigType defaultPhysicalSrvConfigField;

		/// <summary>Settings of the PI Buffer Subsystem service itself.</summary>
		public pibufssConfigType pibufssConfig {
			get { return this.pibufssConfigField; }
			set { this.pibufssConfigField = value; }
		}

		/// <summary>Settings every buffered server gets unless it has its own.</summary>
		public physicalSrvConfigType defaultPhysicalSrvConfig {
			get { return this.defaultPhysicalSrvConfigField; }
			set { this.defaultPhysicalSrvConfigField = value; }
		}
	}

	[System.SerializableAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	public partial class pibufssConfigType {

		private string pauseRateMSField;

		private string flushCycleField;

		private string bufRegCheckIntervalField;

		[System.Xml.Serialization.XmlElementAttribute(DataType="nonNegativeInteger")]
		public string pauseRateMS {
			get { return this.pauseRateMSField; }
			set { this.pauseRateMSField = value; }
		}

		[System.Xml.Serialization.XmlElementAttribute(DataType="nonNegativeInteger")]
		public string flushCycle {
			get { return this.flushCycleField; }
			set { this.flushCycleField = value; }
		}

		[System.Xml.Serialization.XmlElementAttribute(DataType="nonNegativeInteger")]
		public string bufRegCheckInterval {
			get { return this.bufRegCheckIntervalField; }
			set { this.bufRegCheckIntervalField = value; }
		}
	}

	[System.SerializableAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	public partial class physicalSrvConfigType {

		private string retryRateField;

		private string sendRateField;

		private string postTimeoutField;

		private string regTimeoutField;

		private string conTimeoutField;

		private string queueSizeField;

		private string queuePathField;

		private authOptionType authenticationOptionsField;

		private bool authenticationOptionsFieldSpecified;

		[System.Xml.Serialization.XmlElementAttribute(DataType="nonNegativeInteger")]
		public string retryRate {
			get { return this.retryRateField; }
			set { this.retryRateField = value; }
		}

		[System.Xml.Serialization.XmlElementAttribute(DataType="nonNegativeInteger")]
		public string sendRate {
			get { return this.sendRateField; }
			set { this.sendRateField = value; }
		}

		[System.Xml.Serialization.XmlElementAttribute(DataType="nonNegativeInteger")]
		public string postTimeout {
			get { return this.postTimeoutField; }
			set { this.postTimeoutField = value; }
		}

		[System.Xml.Serialization.XmlElementAttribute(DataType="nonNegativeInteger")]
		public string regTimeout {
			get { return this.regTimeoutField; }
			set { this.regTimeoutField = value; }
		}

		[System.Xml.Serialization.XmlElementAttribute(DataType="nonNegativeInteger")]
		public string conTimeout {
			get { return this.conTimeoutField; }
			set { this.conTimeoutField = value; }
		}

		/// <summary>Queue size in megabytes.</summary>
		[System.Xml.Serialization.XmlElementAttribute(DataType="nonNegativeInteger")]
		public string queueSize {
			get { return this.queueSizeField; }
			set { this.queueSizeField = value; }
		}

		/// <summary>Folder of the buffer queue files.</summary>
		public string queuePath {
			get { return this.queuePathField; }
			set { this.queuePathField = value; }
		}

		public authOptionType authenticationOptions {
			get { return this.authenticationOptionsField; }
			set { this.authenticationOptionsField = value; }
		}

		/// <summary>authenticationOptions is written only when this is true.</summary>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool authenticationOptionsSpecified {
			get { return this.authenticationOptionsFieldSpecified; }
			set { this.authenticationOptionsFieldSpecified = value; }
		}
	}

	/// <summary>
	/// The authentication methods tried against the server, in the order of the name.
	/// </summary>
	[System.SerializableAttribute()]
	public enum authOptionType {
		SSPI,
		TRUST,
		SSPITRUST,
		TRUSTSSPI,
	}

	/// <summary>
	/// A buffered server of the serverConfig list.
	/// </summary>
	[System.SerializableAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	public partial class logicalSrvType {

		private string nameField;

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string name {
			get { return this.nameField; }
			set { this.nameField = value; }
		}
	}
}
