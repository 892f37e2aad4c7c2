/*
 * Turns a text list of object fields into AFObjectFieldToken entries. Parse builds one parser per
 * call, and all helpers share its _index cursor over the trimmed text. Names run up to whitespace
 * or a colon and are matched case-insensitively against AFObjectField names. A name starting with
 * "|" becomes a Value token whose path is the text after a following colon, or the name itself
 * when no colon follows. Unknown names become None tokens that keep their text.
 * AFValidObjectFieldItem pairs a field with the version number stored beside it in version tables.
 */
using System;
using System.Collections.Generic;
using OSIsoft.AF.UI;

namespace OSIsoft.AF.Search
{
	internal struct AFValidObjectFieldItem
	{
		public AFObjectField Field { get; set; }

		public int VersionImplemented { get; set; }

		public AFValidObjectFieldItem(AFObjectField field, int version)
		{
			Field = field;
			VersionImplemented = version;
		}
	}
	internal struct AFObjectFieldToken
	{
		public AFObjectFieldToken(AFObjectField field, string fieldPath = "")
		{
			Field = field;
			FieldPath = fieldPath;
		}
		public AFObjectField Field { get; }
		public string FieldPath { get; }
		/// <summary>
		/// Gives "Field:'path'" when a path is set and the bare enum name otherwise, so None and
		/// Value tokens show their text.
		/// </summary>
		public override string ToString()
		{
			if (!string.IsNullOrEmpty(FieldPath))
				return "{0}:'{1}'".FormatString(Field, FieldPath);
			return Field.ToString();
		}
	}
	internal class AFObjectFieldInfo
	{
		static char[] FilterEndChars = new[] { ':' };
		/// <summary>
		/// Filled on the first construction and then reused by GetObjectField for every later
		/// parse.
		/// </summary>
		static Dictionary<string, AFObjectField> _fieldNames = null;
		private int _index;
		public string Fields { get; }
		public IList<AFObjectFieldToken> FieldTokens { get; } = new List<AFObjectFieldToken>();

		AFObjectFieldInfo(string fields)
		{
			Fields = AFObject.NonNullString(AFSupport.TrimString(fields));
			if (_fieldNames == null)
			{
				// cache the list of field names
				var fieldNames = new Dictionary<string, AFObjectField>(StringComparer.OrdinalIgnoreCase);
				foreach (AFObjectField field in Enum.GetValues(typeof(AFObjectField)))
				{
					fieldNames[field.ToString()] = field;
				}
				_fieldNames = fieldNames;
			}
		}

		/// <summary>
		/// Example: "Name |Attr:'A B'" yields (Name, "") and then (Value, "A B"). The "|Attr" text
		/// is replaced by the quoted path, and whitespace separates the two fields.
		/// </summary>
		public static IList<AFObjectFieldToken> Parse(string fields)
		{
			var parser = new AFObjectFieldInfo(fields);
			while (!parser.IsEOF())
			{
				parser.ParseField();
			}
			return parser.FieldTokens;
		}

		public bool IsEOF() => _index >= Fields.Length;


		public bool IsNext(char c)
		{
			if (_index < Fields.Length && Fields[_index] == c)
			{
				_index++;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Un-reads the character that ended a scan so that the caller sees it next.
		/// </summary>
		public void Push() { _index--; }

		public void SkipWhitespace()
		{
			while (!IsEOF())
			{
				var c = Next();
				if (!char.IsWhiteSpace(c))
				{
					Push();
					return;
				}
			}
		}

		/// <summary>
		/// Returns '\0' at the end of the text. With skipEscapedChar set, a backslash is dropped
		/// and the character after it is returned.
		/// </summary>
		public char Next(bool skipEscapedChar = false)
		{
			if (_index >= Fields.Length)
				return '\0';

			char c = Fields[_index++];
			if (skipEscapedChar && c == '\\')
				return Next();

			return c;
		}

		private void ParseField()
		{
			var name = ParseStringValue(FilterEndChars);
			var field = GetObjectField(name);
			if (field == AFObjectField.Value)
			{
				if (IsNext(':'))
					name = ParseStringValue();
				FieldTokens.Add(new AFObjectFieldToken(field, name));
			}
			else if (field == AFObjectField.None)
			{
				FieldTokens.Add(new AFObjectFieldToken(AFObjectField.None, name));
			}
			else
			{
				FieldTokens.Add(new AFObjectFieldToken(field, ""));
			}
			// A colon left after the name is consumed so that it does not start an empty field.
			IsNext(':');
			SkipWhitespace();
		}

		private static AFObjectField GetObjectField(string name)
		{
			if (_fieldNames.TryGetValue(name, out AFObjectField field))
				return field;
			if (name.StartsWith("|", StringComparison.OrdinalIgnoreCase))
				return AFObjectField.Value;
			return AFObjectField.None;
		}

		/// <summary>
		/// Quoted text runs to its matching quote; an unclosed quote runs to the end. Unquoted text
		/// stops at whitespace or any of endChars, which is pushed back, and a backslash takes the
		/// next character literally.
		/// </summary>
		private string ParseStringValue(char[] endChars = null)
		{
			bool isSingleQuote = false;
			bool isDoubleQuote = false;
			if (IsNext('\''))
			{
				isSingleQuote = true;
			}
			else if (IsNext('"'))
			{
				isDoubleQuote = true;
			}
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			while (!IsEOF())
			{
				// skip over any escaped values
				char c = Next();
				if (isSingleQuote)
				{
					c = GetQuotedEscapedChar(c, '\'');
					if (c == '\0')
						break;	// closing quote found
				}   
				else if (isDoubleQuote)
				{
					c = GetQuotedEscapedChar(c, '"');
					if (c == '\0')
						break;	// closing quote found
				}
				else
				{
					if (c == '\\')
					{
						if (IsEOF())
							break;
						c = Next();
					}
					else if (char.IsWhiteSpace(c) || endChars != null && MatchAny(c, endChars))
					{
						Push();
						break;
					}
				}
				sb.Append(c);
			}
			return sb.ToString();
		}

		/// <summary>
		/// A doubled quote yields one quote, so 'it''s' reads as it's. The '\0' result tells
		/// ParseStringValue that the closing quote was reached.
		/// </summary>
		private char GetQuotedEscapedChar(char c, char endQuoteChar)
		{
			if (c == endQuoteChar)
			{
				if (IsNext(endQuoteChar))                    // escaped quote?
				{
					return endQuoteChar;
				}
				return '\0';                                 // closing quote found
			}
			else if (c == '\\')
			{
				// allow simple escape \' \"
				if (IsNext('\''))
					return '\'';
				else if (IsNext('"'))
					return '"';
			}
			return c;
		}

		private static bool MatchAny(char c, char[] matchChars)
		{
			foreach (var match in matchChars)
			{
				if (c == match)
					return true;
			}
			return false;
		}
	}

}
