/*
 * Plain serializable record of a daylight transition, each field both an XML attribute and a data
 * member, stored without validation or derived logic.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace OSIsoft.PISymbols.DataLibrary
{
	[DataContract]
	public class PITransitionTime
	{
		[DataMember]
		[XmlAttribute]
		public int Day
		{
			get;
			set;
		}

		[DataMember]
		[XmlAttribute]
		public DayOfWeek DayOfWeek
		{
			get;
			set;
		}

		[DataMember]
		[XmlAttribute]
		public bool IsFixedDateRule
		{
			get;
			set;
		}

		[DataMember]
		[XmlAttribute]
		public int Month
		{
			get;
			set;
		}

		[XmlAttribute]
		[DataMember]
		public DateTime TimeOfDay
		{
			get;
			set;
		}

		[DataMember]
		[XmlAttribute]
		public int Week
		{
			get;
			set;
		}
		public PITransitionTime()
		{
		}
	}
}
