/*
 * Exception that carries the name or configured path of the input attribute whose value could not
 * be used, along with the message.
 */
using System;

namespace OSIsoft.AF.Asset.DataReference
{
    internal class BadInputValueException : Exception
    {
        private readonly string _attributeName;
        public string AttributeName
        {
            get { return _attributeName; }
        }

        public BadInputValueException(string attributeName, string message):base(message)
        {
            _attributeName = attributeName;
        }
    }
}
