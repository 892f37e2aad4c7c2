using System;
using OSIsoft.AF.PI;

namespace OSIsoft.AF.Support
{
    /// <summary>
    /// A source of PI Systems, such as the list of known PI Systems of the user. The systems it
    /// hands out belong to it.
    /// </summary>
    internal interface IPISystemProvider
    {
        bool IsReadOnly { get; }
        bool IsShared { get; }
        Guid ApplicationId { get; }
        PISystem DefaultPISystem { get; }
        PISystem this[string name] { get; }
        PISystem this[Guid id] { get; }

        /// <summary>
        /// The provider of the PI Data Archives the systems refer to.
        /// </summary>
        IPIServerProvider PIServerProvider { get; }

        /// <summary>
        /// Throws when the caller may not use a PI System of this provider.
        /// </summary>
        void ValidateCaller(PISystem piSystem);

        void OnDisconnect(PISystem piSystem);
    }
}
