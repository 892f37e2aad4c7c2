/*
 * Collects the delimiter characters, path fragments, search keywords, data reference plug-in
 * identifiers and keyword strings used to build and split object paths, CSV fields, search queries
 * and data reference configuration strings. Most entries are compile-time constants built by
 * joining other constants, so changing a base piece such as the backslash or ARRAY_BEGIN changes
 * every prefix built from it. The char arrays and Guid values are ordinary static fields rather
 * than constants and are set when the class is first used.
 */
using System;
using OSIsoft.AF.Asset;

namespace OSIsoft.AF.Support
{
	internal static class AFConstants
	{
		// Path separators
		public const char CHAR_PATH_SEPARATOR = '\\';
		/// <summary>
		/// Each separator comes as a char and as a one-character string holding the same character;
		/// the string form is the one the composite constants below concatenate.
		/// </summary>
		public const string PATH_SEPARATOR = "\\";
		public const char CHAR_PATH_ATTRIBUTE_SEPARATOR = '|';
		public const string PATH_ATTRIBUTE_SEPARATOR = "|";

		/// <summary>
		/// Each collection prefix ends in ARRAY_BEGIN, so "Analyses" becomes "Analyses[", ready for
		/// a name or index and a closing ARRAY_END; a const may use ARRAY_BEGIN before its
		/// declaration because constant values are resolved at compile time, not in textual order.
		/// </summary>
		public const string PATH_ANALYSIS_START = "Analyses" + ARRAY_BEGIN;
		public const string PATH_ANALYSIS_TEMPLATE_START = "AnalysisTemplates" + ARRAY_BEGIN;
		public const string PATH_ELEMENT_START = "Elements" + ARRAY_BEGIN;
		public const string PATH_ELEMENT_TEMPLATE_START = "ElementTemplates" + ARRAY_BEGIN;
		public const string PATH_EVENTFRAME_START = "EventFrames" + ARRAY_BEGIN;
		public const string PATH_TRANSFER_START = "Transfers" + ARRAY_BEGIN;
		public const string PATH_PARENT = ".."; // ".."
		/// <summary>
		/// Parent and self markers each have a form ending in the element separator and a form
		/// ending in the attribute separator.
		/// </summary>
		public const string PATH_PARENT_WITH_SEPARATOR = PATH_PARENT + PATH_SEPARATOR; // "..\"
		public const string PATH_PARENT_WITH_ATTRIBUTE_SEPARATOR = PATH_PARENT + PATH_ATTRIBUTE_SEPARATOR; // "..|"
		public const string PATH_SELF = "."; // "."				
		/// <summary>
		/// Holds the same "." as PATH_SELF; the variant with separator below is written as a
		/// literal but equals PATH_SELF_WITH_SEPARATOR.
		/// </summary>
		public const string PATH_RELATIVE_START = ".";
		public const string PATH_RELATIVE_START_WITH_SEPARATOR = ".\\";
		public const string PATH_SELF_WITH_SEPARATOR = PATH_SELF + PATH_SEPARATOR; // ".\"
		public const string PATH_SELF_WITH_ATTRIBUTE_SEPARATOR = PATH_SELF + PATH_ATTRIBUTE_SEPARATOR; // ".|"
		/// <summary>
		/// The self marker inside brackets, giving "Element[.]" and, below, "ElementTemplate[.]".
		/// </summary>
		public const string PATH_SELF_ELEMENT = "Element" + "[" + PATH_SELF + "]"; // "Element[.]"
		public const string PATH_SELF_ELEMENT_WITH_SEPARATOR = PATH_SELF_ELEMENT + PATH_SEPARATOR; // "Element[.]\"
		public const string PATH_SELF_ELEMENT_WITH_ATTRIBUTE_SEPARATOR = PATH_SELF_ELEMENT + PATH_ATTRIBUTE_SEPARATOR; // "Element[.]|"
		public const string PATH_SELF_ELEMENT_TEMPLATE = "ElementTemplate" + "[" + PATH_SELF + "]"; // "ElementTemplate[.]"
		public const string PATH_SELF_ELEMENT_TEMPLATE_WITH_ATTRIBUTE_SEPARATOR = PATH_SELF_ELEMENT_TEMPLATE + PATH_ATTRIBUTE_SEPARATOR; // "ElementTemplate[.]|"
		public const string PATH_SELF_ELEMENT_TEMPLATE_WITH_SEPARATOR = PATH_SELF_ELEMENT_TEMPLATE + PATH_SEPARATOR; // "ElementTemplate[.]\"

		// System
		public const string PATH_SYSTEM_START = PATH_SEPARATOR + PATH_SEPARATOR; // \\
		/// <summary>
		/// Two backslashes followed by the self marker, giving "\\.".
		/// </summary>
		public const string PATH_SYSTEM_SELF_START = PATH_SYSTEM_START + PATH_SELF; // \\.
		public const string PATH_SYSTEM_SELF_START_WITH_SEPARATOR = PATH_SYSTEM_SELF_START + PATH_SEPARATOR; // \\.\
		/// <summary>
		/// Begins with the system prefix and ends in ARRAY_BEGIN, giving "\\PIServers[".
		/// </summary>
		public const string PATH_PISERVER_START = PATH_SYSTEM_START + "PIServers" + ARRAY_BEGIN; // \\PIServers[

		// Used to describe a self reference
		public const string PATH_DEFAULT_COLLECTION_MEMBER = ARRAY_BEGIN + PATH_SELF + ARRAY_END;
		/// <summary>
		/// The tail of PATH_DEFAULT_COLLECTION_MEMBER without its opening bracket, ".]".
		/// </summary>
		public const string PATH_DEFAULT_COLLECTION_MEMBER_END = PATH_SELF + ARRAY_END;

		// Name substitution
		public const char CHAR_NAME_SUBSTITUTION_DELIMITER = '%';
		/// <summary>
		/// Colon character kept apart from the '%' delimiter of name substitution.
		/// </summary>
		public const char CHAR_NAME_SUBSTITUTION_FORMAT_SEPARATOR = ':';

		// Enumeration set
		public const char CHAR_ENUMVALUE_SEPARATOR = '|';
		/// <summary>
		/// Uses the same '|' character as CHAR_PATH_ATTRIBUTE_SEPARATOR.
		/// </summary>
		public const string ENUMVALUE_SEPARATOR = "|";

		// CSV categories
		public const char CHAR_CATEGORY_SEPARATOR = ';';

		// Delivery formats
		public const char CHAR_DELIVERY_FORMAT_SEPARATOR = ';';

		// Layers
		public const char CHAR_LAYER_SEPARATOR = ';';

		// Search
		public const char CHAR_VAR_SEPARATOR = ';';
		/// <summary>
		/// The ';' character also serves as the category, delivery format, layer and name-ID
		/// separator.
		/// </summary>
		public const string VAR_SEPARATOR = ";";
		public const char CHAR_NAME_ID_SEPARATOR = ';';
		/// <summary>
		/// Stored as a string, so the array fields below take its first character with [0].
		/// </summary>
		public const string PIPOINTID_SEPARATOR = "?";
		/// <summary>
		/// "B" is the Guid.ToString format that writes the value in braces, as
		/// "{xxxxxxxx-xxxx-xxxx-xxxx-xxxxxxxxxxxx}".
		/// </summary>
		public const string GUID_FORMAT = "B";
		public const char CHAR_GENERATE_UNIQUE_NAME = '*';
		public const string GENERATE_UNIQUE_NAME = "*";

		// Not API
		public const string ARRAY_BEGIN = "[";
		public const string ARRAY_END = "]";
		/// <summary>
		/// "[]" for an empty index; DOUBLE_ARRAY_MIDDLE "][" sits between two bracketed parts, as
		/// in "[a][b]".
		/// </summary>
		public const string ARRAY_EMPTY = ARRAY_BEGIN + ARRAY_END;
		public const string DOUBLE_ARRAY_MIDDLE = ARRAY_END + ARRAY_BEGIN;

		// formula tag string
		public const char CHAR_DR_CONFIG_STRING_SEPARATOR = '.';
		/// <summary>
		/// '.' is the current separator and ':' the legacy one; both also have forms preceded by a
		/// single quote, "'." and "':".
		/// </summary>
		public const string DR_CONFIG_STRING_SEPARATOR = ".";
		public const string ENDQUOTE_W_DR_CONFIG_STRING_SEPARATOR = "'" + DR_CONFIG_STRING_SEPARATOR;
		public const char CHAR_DR_CONFIG_STRING_LEGACY_SEPARATOR = ':';
		public const string DR_CONFIG_STRING_LEGACY_SEPARATOR = ":";
		public const string ENDQUOTE_W_DR_CONFIG_LEGACY_STRING_SEPARATOR = "'" + DR_CONFIG_STRING_LEGACY_SEPARATOR;
		/// <summary>
		/// "=" marks the start; the long CSV start below is a single quote followed by the
		/// two-backslash system prefix.
		/// </summary>
		public const string DR_CONFIG_STRING_START = "=";
		public const string CSV_DR_CONFIG_STRING_LONG_START = "'" + PATH_SYSTEM_START;

		/// <summary>
		/// Both path separators, '\\' and '|', in one array.
		/// </summary>
		public static char[] ANY_PATH_SEPARATOR = new[] {CHAR_PATH_SEPARATOR, CHAR_PATH_ATTRIBUTE_SEPARATOR};

		/// <summary>
		/// Nine characters: both path separators, both square brackets, both braces, ';', '?' and
		/// '*'; the [0] lookups on string constants run when the class is initialized.
		/// </summary>
		public static char[] ANY_PATH_SPECIAL_CHARACTER = new[]
		                                                  	{
		                                                  		CHAR_PATH_SEPARATOR,
		                                                  		CHAR_PATH_ATTRIBUTE_SEPARATOR,
		                                                  		ARRAY_BEGIN[0],
		                                                  		ARRAY_END[0],
		                                                  		SEARCH_NESTEDQUERY_START,
		                                                  		SEARCH_NESTEDQUERY_END,
		                                                  		CHAR_VAR_SEPARATOR,
		                                                  		PIPOINTID_SEPARATOR[0],
		                                                  		CHAR_GENERATE_UNIQUE_NAME,
		                                                  	};

		// Search constants
		public const string SEARCH_WILDCARD_ANY = "*";
		/// <summary>
		/// Type names used in search text; "Float", "Int" and "Integer" stand beside the sized
		/// names.
		/// </summary>
		public const string SEARCH_FLOAT_ANY = "Float";
		public const string SEARCH_FLOAT16 = "Float16";
		public const string SEARCH_FLOAT32 = "Float32";
		public const string SEARCH_FLOAT64 = "Float64";
		public const string SEARCH_INT_ANY = "Int";
		public const string SEARCH_INTEGER_ANY = "Integer";
		public const string SEARCH_INT16 = "Int16";
		public const string SEARCH_INT32 = "Int32";
		/// <summary>
		/// The brace characters also appear in ANY_PATH_SPECIAL_CHARACTER.
		/// </summary>
		public const char SEARCH_NESTEDQUERY_START = '{';
		public const char SEARCH_NESTEDQUERY_END = '}';
		public const char SEARCH_EXPRESSION_START = '(';
		public const char SEARCH_EXPRESSION_END = ')';
		/// <summary>
		/// "AS" precedes a value type in search text, and "OR" and "AND" join terms.
		/// </summary>
		public const string SEARCH_VALUETYPE_KEYWORD = "AS";
		public const string SEARCH_OR = "OR";
		public const string SEARCH_AND = "AND";

		// Data reference plug-ins
		public const string NAME_NONE = "None";
		public const string FORMULA_DR_PLUGIN_NAME = "Formula";
		/// <summary>
		/// Guid values cannot be C# constants, so these are static fields parsed from their
		/// literals once when the class is initialized.
		/// </summary>
		public static Guid PIPOINT_DR_PLUGIN_ASSEMBLYID = new Guid("{EA643657-5408-4183-be42-ceebf0159090}");
		public const string PIPOINT_DR_PLUGIN_ASSEMBLYFILENAME = "OSIsoft.AF.Asset.DataReference.PIPoint.dll";
		public static Guid PIPOINT_DR_PLUGIN_ID = new Guid("{221a1e7d-45c9-4724-bd85-ea5935a74705}");
		public const string PIPOINT_DR_PLUGIN_NAME = "PI Point";
		public const string PIPOINT_DR_PLUGIN_TYPENAME = "OSIsoft.AF.Asset.DataReference.PIPointDR";
		public static Guid PIPOINTARRAY_DR_PLUGIN_ID = new Guid("{FF3CCBC4-BB5F-4e77-8FC8-67E4978CE87F}");
		public const string PIPOINTARRAY_DR_PLUGIN_NAME = "PI Point Array";
		public const string PIPOINTARRAY_DR_PLUGIN_TYPENAME = "OSIsoft.AF.Asset.DataReference.PIPtLstDRConfig";

		/// <summary>
		/// A one-element array holding the first character of PIPOINTID_SEPARATOR.
		/// </summary>
		public static char[] DYNENUMVALUE_SEPARATOR_ARRAY = new[] {PIPOINTID_SEPARATOR[0]};

		// Event frame transfers
		public const string IDENTITY_ANALYSIS_EXTENDED_PROPERTY = "AnalysisExtendedProperty";
		/// <summary>
		/// Identity names stored as strings, grouped under event frame transfers.
		/// </summary>
		public const string IDENTITY_ANALYSIS_TEMPLATE_EXTENDED_PROPERTY = "AnalysisTemplateExtendedProperty";
		public const string IDENTITY_CASES = "Cases";
		public const string IDENTITY_CONTACTS = "Contacts";
		public const string IDENTITY_DELIVERY_FORMAT_PROPERTY = "DeliveryFormatProperty";
		public const string IDENTITY_ENUMERATIONVALUES = "EnumerationValues";
		public const string IDENTITY_TRANSFERS = "Transfers";
		public const string IDENTITY_PIPOINT = "PIPoint";
		public const string IDENTITY_PIPOINTS = "PIPoints";
		public const string IDENTITY_PIPOINTATTRIBUTE = "PIPointAttribute";
		public const string IDENTITY_STATESETS = "StateSets";
		public const string IDENTITY_PIIDENTITY = "PIIdentity";
		public const string IDENTITY_PIIDENTITYMAPPING = "PIIdentityMapping";
		public const string IDENTITY_TEMPLATE_ANALYSIS_RULE = "TemplateAnalysisRule";
		public const string IDENTITY_TEMPLATE_EXTENDED_PROPERTY = "TemplateExtendedProperty";
		public const string IDENTITY_TEMPLATE_PORT = "TemplatePort";

		// extra data keywords
		public const string EX_DATA_KEY_FROM = "From";
		/// <summary>
		/// Keys used in extra data, paired with From, FromType, Name and Type.
		/// </summary>
		public const string EX_DATA_KEY_FROMTYPE = "FromType";
		public const string EX_DATA_KEY_NAME = "Name";
		public const string EX_DATA_KEY_TYPE = "Type";

		// Trait Constants -- At most two resource string fields.  At most one format string with {0}.
		public const string TRAIT_UNKNOWN_NAME = "<Unknown>" + VAR_SEPARATOR;
		public const string TRAIT_UNKNOWN_NAME_FORMAT = "<Unknown>" + VAR_SEPARATOR + "{0}";

		public const int MAX_TEMPLATE_INHERITANCE = 1000;
		/// <summary>
		/// Extended property keys for a default PI server, one for its name and one for its ID.
		/// </summary>
		public const string EXTPROP_DEFAULT_PISERVER_NAMEKEY = "DefaultPIServer";
		public const string EXTPROP_DEFAULT_PISERVER_IDKEY = "DefaultPIServerID";
	}
}
