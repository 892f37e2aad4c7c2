/*
 * Groups the security mismatch entries reported for one AF element. The constructor stores the
 * given collection reference itself, and only the constructor sets either property.
 */
namespace OSIsoft.PI.Net
{
    using System.Collections.Generic;

    public class PIAFLinkModuleDatabaseSecurityError
    {
        internal PIAFLinkModuleDatabaseSecurityError(string afElement, IReadOnlyCollection<PIAFLinkModuleDatabaseSecurityErrorEntry> errors)
        {
            AFElement = afElement;
            Errors = errors;
        }
        public string AFElement { get; private set; }
        public IReadOnlyCollection<PIAFLinkModuleDatabaseSecurityErrorEntry> Errors { get; private set; }
    }
}
