/*
 * Plain data holders for an event frame, notification rule, system, database, target element,
 * attribute, value, file and link, each a flat set of properties with no behavior of its own.
 * Content handlers read single properties from these objects, and a ContentLink is returned as a
 * result when a link is wanted instead of a text value.
 */
using System;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.PI;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;

namespace OSIsoft.PINotifications.Formatting
{
	public class ContentEventFrame
	{
		public string Name { get; set; }
		public Guid Id { get; set; }
		public string Description { get; set; }
		public string Path { get; set; }
		public AFTime StartTime { get; set; }
		public AFTime EndTime { get; set; }
		public string Severity { get; set; }
	}

	public class ContentNotificationRule
	{
		public string Name { get; set; }
		public Guid Id { get; set; }
		public string Description { get; set; }
		public string Path { get; set; }
		public bool IsFromTemplate { get; set; }
	}

	public class ContentSystem
	{
		public string Name { get; set; }
		public Guid Id { get; set; }
		public string Description { get; set; }
	}

	public class ContentDatabase
	{
		public string Name { get; set; }
		public Guid Id { get; set; }
		public string Description { get; set; }
	}

	public class ContenTargetElement
	{
		public string Name { get; set; }
		public Guid Id { get; set; }
		public string Description { get; set; }
		public string Path { get; set; }
		public string FullPath { get; set; }
	}

	public class ContentAttribute
	{
		public string Name { get; set; }
		public string Description { get; set; }
		public int? DisplayDigits { get; set; }
		public string UomAbbrevation { get; set; }
		public Guid Id { get; set; }
		public string Path { get; set; }
		public string FullPath { get; set; }
	}

	/// <summary>
	/// Pairs a raw value with its timestamp and quality flags; DisplayDigits is nullable, so null
	/// means no digit count was supplied.
	/// </summary>
	public class ContentValue
	{
		public int? DisplayDigits { get; set; }
		public object Value { get; set; }
		public AFTime Timestamp { get; set; }
		public bool IsBad { get; set; }
		public bool IsQuestionable { get; set; }
	}

	public class ContentFile
	{
		public string FileName { get; set; }
		public string FileAuthor { get; set; }
		public bool IsImageType { get; set; }
		/// <summary>
		/// Wrapped in Lazy, so the bytes are produced only when Content.Value is first read, not
		/// when the object is built.
		/// </summary>
		public Lazy<byte[]> Content { get; set; }
	}

	public class ContentLink
	{
		public string Link { get; set; }
		public string DisplayName { get; set; }
	}
}
