using System;
using System.Configuration;
using System.Xml.Serialization;

using Microsoft.Win32;
using System.Security.Policy;
using System.Xml.XPath;
using OSIsoft.SMT.Buffering;

namespace OSIsoft.SMT.Buffering.Configuration
{
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
	[System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
	public partial class BufferingConfiguration {
		
		private string versionField;
		
		private BufferingConfigurationGlobalConfig globalConfigField;
		
		private logicalSrvType[] serverConfigField;

		public BufferingConfiguration() {
			this.versionField = "1";
		}
		
		[System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
		public string Version {
			get {
				return this.versionField;
			}
			set {
				this.versionField = value;
			}
		}
		
		public BufferingConfigurationGlobalConfig globalConfig {
			get {
				return this.globalConfigField;
			}
			set {
				this.globalConfigField = value;
			}
		}
		
		[System.Xml.Serialization.XmlArrayItemAttribute("logicalSrv", IsNullable=false)]
		public logicalSrvType[] serverConfig {
			get {
				return this.serverConfigField;
			}
			set {
				this.serverConfigField = value;
			}
		}
	}
}
