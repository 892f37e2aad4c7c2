/*
 * Time-zone adjustment rule serializable by both DataContract and XmlSerializer.
 */
using System;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Serialization;

namespace OSIsoft.PISymbols.DataLibrary
{
	[DataContract]
	[KnownType(typeof(PITransitionTime))]
	[XmlInclude(typeof(PITransitionTime))]
	public class PIAdjustmentRule
	{
		[XmlAttribute]
		[DataMember]
		public DateTime DateEnd
		{
			get;
			set;
		}

		[XmlAttribute]
		[DataMember]
		public DateTime DateStart
		{
			get;
			set;
		}

		[XmlIgnore]
		[DataMember]
		public TimeSpan DaylightDelta
		{
			get;
			set;
		}

		/// <summary>
		/// DaylightDelta is left out of XML and written through this XmlConvert duration string
		/// instead, e.g. one hour becomes "PT1H"; DataContract uses DaylightDelta directly.
		/// </summary>
		[XmlAttribute("DaylightDelta")]
		[IgnoreDataMember]
		public string XmlDaylightDelta
		{
			get
			{
				return XmlConvert.ToString(DaylightDelta);
			}
			set
			{
				DaylightDelta = XmlConvert.ToTimeSpan(value);
			}
		}

		[DataMember]
		public PITransitionTime DaylightTransitionEnd
		{
			get;
			set;
		}

		[DataMember]
		public PITransitionTime DaylightTransitionStart
		{
			get;
			set;
		}
		public PIAdjustmentRule()
		{
		}
	}
}
