/*
 * Parser error exception whose ToString returns only the message, without type name or stack
 * trace; the protected constructor supports serialization.
 */
namespace OSIsoft.AF.Asset.DataReference
{
    using System;

    [Serializable]
    internal class ParserException : ApplicationException
    {
        public ParserException(string str) : base(str)
        {
        }

        protected ParserException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }

        public override string ToString()
        {
            return this.Message;
        }
    }
}
