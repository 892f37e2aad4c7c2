namespace OSIsoft.PIDataServices.DataAccess
{
	/// <summary>
	/// Holds common error codes.
	/// </summary>
	public static class ErrorCodes
	{
		/// <summary>
		/// General error code. Fall back error code.
		/// </summary>
		public const int General = 1000;

		/// <summary>
		/// The mode is not supported.
		/// </summary>
		public const int DataQueryModeNotSupported = 1002;

		/// <summary>
		/// Too many intervals were requested.
		/// </summary>
		public const int DataQueryIntervalsExceeded = 1003;

		/// <summary>
		/// Column not found.
		/// </summary>
		public const int DataQueryColumnNotFound = 1004;

		/// <summary>
		/// Updates not supported.
		/// </summary>
		public const int UpdatesNotSupported = 1005;

		/// <summary>
		/// Operation timed out.
		/// </summary>
		public const int OperationTimedOut = 1006;

		/// <summary>
		/// Connection limit hit. A connection was unable to be retrieved in time.
		/// </summary>
		public const int ConnectionLimitTimedOut = 1007;

		/// <summary>
		/// AF attribute not found.
		/// </summary>
		public const int AFAttributeNotFound = 2000;

		/// <summary>
		/// PISystem not found.
		/// </summary>
		public const int AFPISystemNotFound = 2001;

		/// <summary>
		/// AF database not found.
		/// </summary>
		public const int AFDatabaseNotFound = 2002;

		/// <summary>
		/// Unsupported data reference.
		/// </summary>
		public const int AFUnsupportedDataReference = 2003;

		/// <summary>
		/// UOM not supported.
		/// </summary>
		public const int AFUOMNotSupported = 2004;

		/// <summary>
		/// Value substitution error. A value was being substituted but needed to be defaulted.
		/// </summary>
		public const int AFValueSubstitutionError = 2005;

		/// <summary>
		/// No access to the AF attribute.
		/// </summary>
		public const int AFAttributeNoAccess = 2006;

		/// <summary>
		/// General attribute evaluation error.
		/// </summary>
		public const int AFAttributeError = 2007;

		/// <summary>
		/// Circular reference detected.
		/// </summary>
		public const int AFCircularReference = 2008;

		/// <summary>
		/// Query depth exceeded.
		/// </summary>
		public const int AFQueryDepthExceeded = 2009;

		/// <summary>
		/// Non-scalable type.
		/// </summary>
		public const int AFNonScalableType = 2010;

		/// <summary>
		/// Overflow during a UOM conversion.
		/// </summary>
		public const int AFOverflowUOMConversion = 2011;

		/// <summary>
		/// PI system not connected.
		/// </summary>
		public const int AFPISystemNotConnected = 2012;

		/// <summary>
		/// The specified UOM for a time range context was not a time UOM.
		/// </summary>
		public const int AFTimeRangeTimeUOMMismatch = 2013;

		/// <summary>
		/// Unable to write to an AF attribute because the data source attribute is not configured to allow writes.
		/// </summary>
		public const int AFAttributeWriteNotAllowed = 2014;

		/// <summary>
		/// Unable to read data from an AF attribute because the data source attribute is not configured to allow reads.
		/// </summary>
		public const int AFAttributeReadDataNotAllowed = 2015;

		/// <summary>
		/// Could not search for event frames because the root event frame was not found.
		/// </summary>
		public const int AFEFSrchRtPthEventFrmNotFound = 2501;

		/// <summary>
		/// Could not search for event frames because the root path had a bad three-part form.
		/// </summary>
		public const int AFEFSrchRtPthBadForm = 2502;

		/// <summary>
		/// Could not search for event frames because the root path had a bad PI system name.
		/// </summary>
		public const int AFEFSrchRtPthBadPiSystemName = 2503;

		/// <summary>
		/// Could not search for event frames because the root path had a bad database name.
		/// </summary>
		public const int AFEFSrchRtPthBaddatabaseName = 2504;

		/// <summary>
		/// Could not search for event frames because access to the root path was denied.
		/// </summary>
		public const int AFEFSrchRtPthNoPriv = 2505;

		/// <summary>
		/// Could not search for event frames because the root path had multiple event frame root elements.
		/// </summary>
		public const int AFEFSrchRtPthMultiEvtFrms = 2506;

		/// <summary>
		/// Could not search for event frames because the category name search filter is invalid.
		/// </summary>
		public const int AFEFSrchCategoryNotFound = 2507;

		/// <summary>
		/// Could not search for event frames because the template name search filter is invalid.
		/// </summary>
		public const int AFEFSrchTemplateNotFound = 2508;

		/// <summary>
		/// Could not search for event frames because the attribute template name search filter is invalid.
		/// </summary>
		public const int AFEFSrchAttribTemplateNotFound = 2509;

		/// <summary>
		/// Could not search for event frames because the user does not have read access to the PIAFDatabase.
		/// </summary>
		public const int AFEFSrchDBNotPriv = 2510;

		/// <summary>
		/// Could not search for event frames because the EndsWithTrigger attribute is not at the root and not at the first child.
		/// </summary>
		public const int AFEFSrchOneAttrib = 2511;

		/// <summary>
		/// Could not search for event frames because the type conversion of the EndsWithTrigger attribute was not successful.
		/// </summary>
		public const int AFEFSrchAttribCnvErr = 2512;

		/// <summary>
		/// The source could not be queried for summary data because the datatype was not supported.
		/// </summary>
		public const int PISummaryDataTypeNotSupported = 3000;

		/// <summary>
		/// The interval must have units.
		/// </summary>
		public const int PIBadIntervalError = 3001;

		/// <summary>
		/// Access is denied.
		/// </summary>
		public const int PIAccessDenied = 3002;
	}
}
