using OSIsoft.AF.Asset;
using OSIsoft.AF.Support;
using System;

namespace OSIsoft.AF
{
    /// <summary>
    /// Provides information about the progress of loading AFDatabase/AFElementTemplate hierarchy.
    /// 
    /// <remarks>In addition to the properties defined in this class (and its base class, <see cref="System.EventArgs"/>), 
    /// the caller of the event, may also have information about the objects involved in the load operation.</remarks>
    /// </summary>
    public sealed class AFProgressEventArgs : EventArgs
    {
        private AFProgressStatus _status;
        private AFIdentity _identity;
        private Guid _id;

        private int _curLineNumber;
        private int _curPosition;
        private int _operationsCompleted;
        private object _tag;
        private string _statusText;

        private bool _cancel;
        private bool _cancelNext;
        private bool _canContinue;

        /// <summary>
        /// Initializes a new instance of the AFProgressEventArgs class.
        /// </summary>
        /// <param name="status">Overall status of the current load operation, <see cref="OSIsoft.AF.AFProgressStatus">AFProgressStatus</see>.</param>
        /// <param name="identity">AFIdentity of the object causing the progress event to be raised.  To get the object,
        /// use the AFProgressEventArg's FindObject() method.</param>
        /// <param name="id">System.Guid of the object causing the progress event to be raised.</param>
        /// <param name="statusText">A phrase representing the status of the operation.</param>
        public AFProgressEventArgs(AFProgressStatus status, AFIdentity identity, Guid id, string statusText)
            : this(status, identity, id, statusText, 0, 0, null)
        { }

        /// <summary>
        /// Initializes a new instance of the AFProgressEventArgs class.
        /// </summary>
        /// <param name="status">Overall status of the current load operation, <see cref="OSIsoft.AF.AFProgressStatus">AFProgressStatus</see>.</param>
        /// <param name="identity">AFIdentity of the object causing the progress event to be raised.  To get the object,
        /// use the AFProgressEventArg's FindObject() method.</param>
        /// <param name="id">System.Guid of the object causing the progress event to be raised.</param>
        /// <param name="statusText">String that represents the status of the current load operation.</param>
        /// <param name="lineNumber">The line number of the AFDatabase/AFElementTemplate document being processed.</param>
        /// <param name="pos">The character position at the current line number.</param>
        /// <param name="tag">Use the Tag property to pass any additional user-defined data.</param>
        public AFProgressEventArgs(AFProgressStatus status, AFIdentity identity, Guid id, string statusText,
            int lineNumber, int pos, object tag)
        {
            _status = status;
            _identity = identity;
            _id = id;

            // Only Starting and HasError report 0; every other status reports 100 with no values
            // in between.
            if (status == AFProgressStatus.Starting || status == AFProgressStatus.HasError)
                _operationsCompleted = 0;
            else
                _operationsCompleted = 100;

            // An error cancels both now and on the next event by default; a handler must clear
            // both flags to go on.
            if (status == AFProgressStatus.HasError)
            {
                _cancel = true;
                _cancelNext = true;
            }
            _statusText = statusText;
            _curLineNumber = lineNumber;
            _curPosition = pos;
            _tag = tag;
        }

        /// <summary>
        /// Gets the status of the current load operation by its overall stage of the workflow, <seealso cref="OSIsoft.AF.AFProgressStatus">AFProgressStatus</seealso>.
        /// </summary>
        public AFProgressStatus Status
        {
            [System.Diagnostics.DebuggerStepThrough()]
            get { return _status; }
        }

        /// <summary>
        /// Gets the AFIdentity of the object causing the progress event to be raised.
        /// </summary>
        public AFIdentity Identity
        {
            [System.Diagnostics.DebuggerStepThrough()]
            get { return _identity; }
        }

        /// <summary>
        /// Gets the System.Guid of the object causing the progress event to be raised.
        /// </summary>
        public Guid ID
        {
            [System.Diagnostics.DebuggerStepThrough()]
            get { return _id; }
        }

        /// <summary>
        /// Gets or sets the percentage of work done: 0..100.
        /// 
        /// <remarks> In this AF SDK release, OperationsCompleted is always either 0 (Not started) or 100 (finished).  The percentage of work done
        /// (at or after the <see cref="AFProgressStatus.InProgress">InProgress</see> status) is not actually determined or implemented.
        /// </remarks>
        /// </summary>
        public int OperationsCompleted
        {
            [System.Diagnostics.DebuggerStepThrough()]
            get { return _operationsCompleted; }
            // The setter does not check the range, so values outside 0..100 are stored as given.
            set { _operationsCompleted = value; }
        }

        /// <summary>
        /// Gets or sets a Boolean value indicating whether the operation should be canceled, as of the current event being processed.  By default this value is false.
        /// 
        /// <remarks>The <see cref="OSIsoft.AF.AFDatabase.LoadAFDocumentDirect(string, bool, bool, EventHandler{AFProgressEventArgs})"/> and
        /// <see cref="OSIsoft.AF.Asset.AFElementTemplate.LoadAFDocument(string, bool)"/> methods return true or false, whether the operation was canceled
        /// </remarks>
        /// </summary>
        public bool Cancel
        {
            get { return _cancel; }
            set { _cancel = value; }
        }

        /// <summary>
        /// Gets or sets a Boolean value indicating whether the operation should be canceled, when the next event is triggered.  By default this value is false. 
        /// 
        /// <remarks>The <see cref="OSIsoft.AF.AFDatabase.LoadAFDocumentDirect(string, bool, bool, EventHandler{AFProgressEventArgs})"/> and
        /// <see cref="OSIsoft.AF.Asset.AFElementTemplate.LoadAFDocument(string, bool)"/> methods return true or false, whether the operation was canceled
        /// </remarks>
        /// </summary>
        public bool CancelNext
        {
            get { return _cancelNext; }
            set { _cancelNext = value; }
        }

        /// <summary>
        /// Gets or sets a Boolean value indicating whether the operation can continue with the current error.  By default this value is false. 
        /// If the Status is not <see cref="AFProgressStatus.HasError">AFProgressStatus.HasError</see>, this value is always false.
        /// 
        /// <remarks>The <see cref="OSIsoft.AF.AFDatabase.LoadAFDocumentDirect(string, bool, bool, EventHandler{AFProgressEventArgs})"/> and
        /// <see cref="OSIsoft.AF.Asset.AFElementTemplate.LoadAFDocument(string, bool)"/> methods ignore the value of CanContinue in this release.
        /// </remarks>
        /// </summary>
        public bool CanContinue
        {
            // Nothing here ties this flag to Status; any caller can set it regardless of status.
            get { return _canContinue; }
            set { _canContinue = value; }
        }

        /// <summary>
        /// Gets or sets the CurrentLineNumber for the database/template document that is being processed.
        /// </summary>
        public int CurrentLineNumber
        {
            [System.Diagnostics.DebuggerStepThrough()]
            get { return _curLineNumber; }
            set { _curLineNumber = value; }
        }

        /// <summary>
        /// Gets or sets the current character position in the Position property in the current line being processed.
        /// </summary>
        public int CurrentPosition
        {
            [System.Diagnostics.DebuggerStepThrough()]
            get { return _curPosition; }
            set { _curPosition = value; }
        }

        /// <summary>
        /// Gets or sets arbitrary user data.
        /// </summary>
        public object Tag
        {
            [System.Diagnostics.DebuggerStepThrough()]
            get { return _tag; }
            set { _tag = value; }
        }

        /// <summary>
        /// Finds the AFObject or sub object to which the event refers. The sender argument will usually be the sender argument of the event handler.
        /// </summary>
        /// <param name="sender">An AFObject in the database whose Database.LoadAFDocumentDirect or ElementTemplate.LoadAFDocument methods have been executed.</param>
        /// <returns>The AFObject for which the progress is being reported.</returns>
        /// <remarks>Will throw an exception if the object hasn't been loaded from the Data Reference.</remarks>
        public AFObject FindObject(Object sender)
        {
            if (sender == null)
                throw new ArgumentNullException("sender");
            AFObject obj = sender as AFObject;
            // Unlike AFChangedEventArgs, a PIServer sender gets no special case: any AFObject
            // without a PISystem yields null.
            if (obj == null && !(sender is PISystems))
                return null;
            if (obj != null && obj.PISystem == null)
                return null;

            // Computed before the switch so element and general lookups use the sender's version
            // date.
            var date = AFVersion.GetQueryDate(obj);

            switch (Identity)
            {
                case AFIdentity.Element:
                case AFIdentity.Model:
                    if (sender is Asset.AFElement afElement)
                        return Asset.AFElement.FindElement(obj.PISystem, ID, afElement.QueryDate);
                    else if (obj != null)
                        return Asset.AFElement.FindElement(obj.PISystem, ID, date);
                    else
                        return AFObject.FindObjectByID(obj, Identity, ID, Guid.Empty, date, true);
                default:
                    return AFObject.FindObjectByID(obj, Identity, ID, Guid.Empty, date, true);
            }
        }

        /// <summary>
        /// Returns a <see cref="System.String">String</see> that represents the current <see cref="System.Object">System.Object</see>.
        /// </summary>
        /// <returns><see cref="System.String">String</see> that represents AFProgressEventArgs.</returns>
        [System.Diagnostics.DebuggerStepThrough()]
        public override string ToString()
        {
            // May return null when the status text was null.
            return _statusText;
        }
    }
}
