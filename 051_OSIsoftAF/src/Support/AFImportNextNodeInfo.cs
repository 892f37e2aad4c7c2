/*
 * Holds an owning node name, an operation, and a referenced object given both by name and by
 * AFIdentity, all set only by the constructor.
 */
using OSIsoft.AF;

namespace OSIsoft.AF.Support
{
    internal class AFImportNextNodeInfo
    {
        public AFImportNextNodeInfo(string name, string operation, string referencedObjName, AFIdentity referenceObjIdentity)
        {
            Name = name;
            Operation = operation;
            ReferenceObjName = referencedObjName;
            ReferenceObjIdentity = referenceObjIdentity;
        }
        //
        // Owning Node Name
        //
        public string Name
        {
            get; private set;
        }

        //
        // Operation
        //
        public string Operation
        {
            get; private set;
        }

        //
        // Child Name
        //
        public string ReferenceObjName
        {
            get; private set;
        }

        /// <summary>
        /// Paired with ReferenceObjName; the constructor stores both without checking that they
        /// agree or are non-null.
        /// </summary>
        public AFIdentity ReferenceObjIdentity
        {
            get;
            private set;
        }
    }
}
