/*
 * Defines an exception whose Message returns the text given to its constructor, or the base
 * message when none was given.
 */
using System;

namespace OSIsoft.AF.Asset.DataReference
{
    public class TagException : Exception
    {
        String tagMsg;

        public TagException()
        {
        }

        public TagException(String message)
            : base(message)
        {
            this.tagMsg = message;
        }

        public TagException(String message, Exception innerException)
            : base(message, innerException)
        {
            this.tagMsg = message;
        }

        public override string Message
        {
            get {
                // The parameterless constructor leaves tagMsg null, so Message falls back to the
                // base default text.
                if (this.tagMsg == null)
                {
                    return base.Message;
                }
                else return this.tagMsg;
            }

        }
    }
}
