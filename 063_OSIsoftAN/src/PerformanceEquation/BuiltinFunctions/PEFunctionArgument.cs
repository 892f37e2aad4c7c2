/*
 * Represents one entry in an overload's argument list, either a real argument or a punctuation
 * token, told apart only by its token code; the flag properties let callers filter entries, and
 * Type turns the code into a lowercase type name.
 */
using System;
using System.Diagnostics;
using OSIsoft.AN.PerformanceEquation.Parse;

namespace OSIsoft.AN.PerformanceEquation.BuiltinFunctions
{
    [DebuggerDisplay("{Type} {Name}")]
    internal class PEFunctionArgument : MarshalByRefObject
    {
        int _type;
        String _variableName;
        String _description;
        int _argIndex;

        internal PEFunctionArgument(int tokenConstant, String argumentName, String description, int argIndex)
        {
            _type = tokenConstant;
            _variableName = argumentName;
            _description = description;
            _argIndex = argIndex;
        }

        /// <summary>
        /// Codes 74 through 82 count as punctuation, which covers the framing codes PEFunction puts
        /// around and between arguments.
        /// </summary>
        public bool IsPunctuation { get { return _type > 73 && _type < 83; } }
        public bool IsNotPunctuation { get { return !IsPunctuation; } }
        public bool IsNotPunctuationAndNotUnknownType
        {
            get { return IsNotPunctuation && _type != 61; }
        }
        public string Type
        {
            get
            {
                // Codes outside 58 to 284 return an error message instead of a type name.
                if (_type <= 57 || _type >= 285)
                {
                    return "Error: Cannot find argument type";
                }
                return PELexClass.tokenToString(_type).ToLower();
            }
        }
        public int TokenType { get { return _type; } }
        public string Name { get { return _variableName; } }
        public string Description { get { return _description; } }
        /// <summary>
        /// The first real argument sits at index 1 because index 0 holds the opening punctuation
        /// entry, so this is true only for the second and later arguments.
        /// </summary>
        public bool IsArgumentAndNotFirst { get { return (IsNotPunctuation && (_argIndex != 1)); } }
    }
}
