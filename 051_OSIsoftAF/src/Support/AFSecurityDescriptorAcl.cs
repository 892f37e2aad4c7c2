/*
 * A security descriptor identified only by a numeric ID: it reports having an ID, has a null
 * descriptor string and is not in SDDL format.
 */
namespace OSIsoft.AF.Support
{
    internal sealed class AFSecurityDescriptorAcl : IAFSecurityDescriptor
    {
        public AFSecurityDescriptorAcl(long id)
        {
            SecurityDescriptorId = id;
        }

        public bool HasSecurityDescriptorId => true;

        public long SecurityDescriptorId { get; }
        public string SecurityDesciptorString => null;

        public bool IsSDDLFormat => false;
    }
}
