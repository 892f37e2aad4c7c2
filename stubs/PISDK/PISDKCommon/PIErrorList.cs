// Stand-in for the COM client library's error list (PIErrors of PISDKCommon, the creatable
// PIErrorsClass), as callers create it and the stand-in's calls hand it out: the errors a call met,
// in order.
namespace PISDKCommon
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;

    [ClassInterface(ClassInterfaceType.None)]
    public class PIErrorsClass : PIErrors
    {
        private readonly List<PIError> _errors = new List<PIError>();

        public int Count
        {
            get { return _errors.Count; }
        }

        public PIError this[int Index]
        {
            get { return _errors[Index - 1]; }
        }

        public PIError Add(int Number, string bstrDescription, string bstrSource = "", string bstrHelpFile = "", int HelpContext = 0, object Cause = null)
        {
            PIError error = new PIErrorItem(Number, bstrDescription, bstrSource, Cause);
            _errors.Add(error);
            return error;
        }

        public PIError AddErrorInfo(int Number, object punkErrInfo, object Cause)
        {
            return Add(Number, Convert.ToString(punkErrInfo), "", "", 0, Cause);
        }

        /// <summary>
        /// This body is empty, so errors can still be added after the call, while the library's
        /// Freeze makes the list read-only.
        /// </summary>
        public void Freeze()
        {
        }

        public void SetSize(int NewSize)
        {
            _errors.Capacity = Math.Max(NewSize, _errors.Count);
        }

        public IEnumerator GetEnumerator()
        {
            return _errors.GetEnumerator();
        }
    }

    [ClassInterface(ClassInterfaceType.None)]
    internal sealed class PIErrorItem : PIError
    {
        internal PIErrorItem(int number, string description, string source, object cause)
        {
            Number = number;
            Description = description;
            Source = source;
            Cause = cause;
        }

        public int Number { get; private set; }

        public string Description { get; private set; }

        public string Source { get; private set; }

        public object Cause { get; private set; }
    }
}
