using System;
using System.Collections.Generic;
using System.Text;

namespace OSIsoft.AF.Asset.DataReference
{
    internal class KeyWords
    {
        private KeyWords() { }

        public static string[] Functions = { "acos", "asin", "atan", "cos", "cosh", "cot", "csc", "coth", "csch", "pi", "sec", "sech", "sin", "sinh", "tan", "tanh", "-",
                                        "abs", "ceiling", "floor", "max", "min", "sign", "remainder", "round", "roundfrac", "-",
                                        "e", "exp", "ln", "log", "logbase", "pow", "sqrt","-",
                                        "normalrnd", "poisson", "rand", "-",
                                        "badval", "digstate"};

        public static string[] Operators = { "if", "then", "else", "and", "mod", "not", "or" };
        public static string[] SpecialFloats = {"NaN", "Infinity", "+Infinity", "-Infinity"};

        public static string CorrectEquationCase(string equation)
        {
            // Case is uppercased in the builder, but every keyword search below scans the
            // untouched original string. Indices stay aligned because each keyword replacement has
            // the same length as the text it replaces.
            StringBuilder equationBuilder = new StringBuilder(equation);

            // we should not correct case inside a string
            bool inString = false;
            // Text between percent signs is left alone, like text inside quotes. A percent sign
            // inside quotes does not toggle this.
            bool inTagRef = false;
            for (int i = 0; i < equationBuilder.Length; i++)
            {
                if (equationBuilder[i] == '\"')
                    inString = !inString;
                if (!inString && equationBuilder[i] == '%')
                    inTagRef = !inTagRef;

                // The uppercase pass does skip quoted and percent-delimited text. The keyword
                // restores below check neither, so a matching keyword inside either can still get
                // its case rewritten.
                if (!inString && !inTagRef && char.IsLower(equationBuilder[i]))
                    equationBuilder[i] = char.ToUpperInvariant(equationBuilder[i]);
            }

            // now, we know that all case is upper case for keywords; check for our functions
            string keyword;
            int index;
            for (int i = 0; i < Functions.Length; i++)
            {
                keyword = Functions[i];
                index = equation.IndexOf(keyword, StringComparison.OrdinalIgnoreCase);
                while (index >= 0)
                {
                    // make sure this is a function - it will have a '(' at the end, and have a character before that is not a letter
                    if (index == 0 || !char.IsLetter(equation[index - 1]))
                    {
                        int indexOfOpenParen = index + keyword.Length;
                        // Only matches followed directly by an open parenthesis are restored. "sin
                        // (" with a space keeps its upper case.
                        if (indexOfOpenParen < equation.Length && equation[indexOfOpenParen] == '(')
                        {
                            equationBuilder.Remove(index, keyword.Length);
                            equationBuilder.Insert(index, Functions[i]);
                        }
                    }
                    
                    // Searching resumes after the whole match, so overlapping occurrences are not
                    // rechecked.
                    index += keyword.Length;
                    index = equation.IndexOf(keyword, index, StringComparison.OrdinalIgnoreCase);
                }
            }

            // check for operators
            for (int i = 0; i < Operators.Length; i++)
            {
                keyword = Operators[i];
                index = equation.IndexOf(keyword, StringComparison.OrdinalIgnoreCase);
                while (index >= 0)
                {
                    // make sure the keyword is not the beginning of another word - it will have an open paren (for if) or whitespace
                    // after it (for and, mod) or the end of the expression or a character before that is not a letter
                    if (index == 0 || !char.IsLetter(equation[index - 1]))
                    {
                        int indexAfterKeyword = index + keyword.Length;
                        // An operator counts only before whitespace, an open parenthesis or the
                        // end of the text. For example "and(" is restored but "and-" is not.
                        if (indexAfterKeyword >= equation.Length || equation[indexAfterKeyword] == '(' || char.IsWhiteSpace(equation[indexAfterKeyword]))
                        {
                            equationBuilder.Remove(index, keyword.Length);
                            equationBuilder.Insert(index, Operators[i]);
                        }
                    }

                    index += keyword.Length;
                    index = equation.IndexOf(keyword, index, StringComparison.OrdinalIgnoreCase);
                }
            }

            // check for special floats
            for (int i = 0; i < SpecialFloats.Length; i++)
            {
                keyword = SpecialFloats[i];
                index = equation.IndexOf(keyword, StringComparison.OrdinalIgnoreCase);
                while (index >= 0)
                {
                    // make sure this is a float - the character before it should not be a letter and that after should not be a letter
                    if (index == 0 || !char.IsLetter(equation[index - 1]))
                    {
                        int indexAfterKeyword = index + keyword.Length;
                        // Because "Infinity" is also listed, the "Infinity" part of "+Infinity"
                        // and "-Infinity" is matched again. Both spellings restore the same case.
                        if (indexAfterKeyword >= equation.Length || !char.IsLetter(equation[indexAfterKeyword]))
                        {
                            equationBuilder.Remove(index, keyword.Length);
                            equationBuilder.Insert(index, SpecialFloats[i]);
                        }
                    }

                    index += keyword.Length;
                    index = equation.IndexOf(keyword, index, StringComparison.OrdinalIgnoreCase);
                }
            }
            
            
            
            return equationBuilder.ToString();
        }
    }
}
