using System;

using OSIsoft.AF.Time;

namespace OSIsoft.AF.Asset
{
    /// <summary>
    /// The version state a versioned object (<see cref="AFElement"/>, <see cref="AFTable"/>) keeps:
    /// its <see cref="AFVersion"/> and the query date it was read at.
    /// </summary>
    /// <remarks>
    /// A versioned object read at another query date is another instance, bound to the database
    /// object of that date, so the query date is the one of the owner's database.
    /// </remarks>
    [Serializable]
    internal sealed class AFVersionable
    {
        private readonly AFObject _owner;
        private readonly AFVersion _version;

        /// <summary>
        /// Keeps <paramref name="version"/> when given (the version the owner was built for);
        /// otherwise the owner gets a version of its own, effective from the start of time, which
        /// the server's header replaces once the owner is loaded or saved.
        /// </summary>
        internal AFVersionable(AFObject owner, AFVersion version)
        {
            _owner = owner ?? throw new ArgumentNullException(nameof(owner));
            _version = version ?? new AFVersion(
                owner.Identity,
                owner,
                owner.ID,
                Guid.NewGuid(),
                null,
                null,
                null,
                AFTime.MinValue,
                AFTime.MaxValue,
                AFTime.Now,
                false);
        }

        /// <summary>The version of the owner.</summary>
        internal AFVersion Version => _version;

        /// <summary>The query date of the owner: the query date of its database.</summary>
        internal AFTime QueryDate => AFVersion.GetQueryDate(_owner);
    }
}
