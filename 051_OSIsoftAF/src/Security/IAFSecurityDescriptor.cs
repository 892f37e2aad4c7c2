namespace OSIsoft.AF.Support
{
    /// <summary>
    /// The security descriptor an <see cref="AFSecurity"/> holds: either the server's descriptor id
    /// (<see cref="AFSecurityDescriptorAcl"/>) or a descriptor string not yet saved or known by id
    /// (<see cref="AFSecurityDescriptorString"/>).
    /// </summary>
    internal interface IAFSecurityDescriptor
    {
        bool HasSecurityDescriptorId { get; }

        long SecurityDescriptorId { get; }

        string SecurityDesciptorString { get; }

        bool IsSDDLFormat { get; }
    }
}
