namespace OSIsoft.AF.Asset
{
    /// <summary>
    /// Reads and changes the parts of an <see cref="AFValueStatus"/>: the quality (bits 7-8: bad,
    /// questionable or good), the substitution sub-status (bits 3-6) and the annotation flag.
    /// </summary>
    internal static class AFValueStatusExtensions
    {
        /// <summary>True unless the quality is bad; a questionable value is still usable.</summary>
        internal static bool IsGood(this AFValueStatus status)
        {
            return (status & AFValueStatus.QualityMask) != AFValueStatus.Bad;
        }

        /// <summary>True when the quality is questionable.</summary>
        internal static bool IsQuestionable(this AFValueStatus status)
        {
            return (status & AFValueStatus.QualityMask) == AFValueStatus.Questionable;
        }

        /// <summary>True when a substitution sub-status is set.</summary>
        internal static bool IsSubstituted(this AFValueStatus status)
        {
            return (status & AFValueStatus.UncertainSubstituteValue) != 0;
        }

        /// <summary>True when the value has an annotation.</summary>
        internal static bool IsAnnotated(this AFValueStatus status)
        {
            return (status & AFValueStatus.Annotated) != 0;
        }

        /// <summary>
        /// Makes the quality bad, or good when it was bad (a questionable quality stays).
        /// </summary>
        internal static AFValueStatus SetIsGood(this AFValueStatus status, bool isGood)
        {
            AFValueStatus others = status & ~AFValueStatus.QualityMask;
            if (!isGood)
                return others | AFValueStatus.Bad;
            return status.IsGood() ? status : others | AFValueStatus.Good;
        }

        /// <summary>
        /// Makes the quality questionable, or good again when it was questionable.
        /// </summary>
        internal static AFValueStatus SetIsQuestionable(this AFValueStatus status, bool isQuestionable)
        {
            AFValueStatus others = status & ~AFValueStatus.QualityMask;
            if (isQuestionable)
                return others | AFValueStatus.Questionable;
            return status.IsQuestionable() ? others | AFValueStatus.Good : status;
        }

        /// <summary>
        /// Sets the substituted sub-status, or clears every sub-status bit.
        /// </summary>
        internal static AFValueStatus SetIsSubstituted(this AFValueStatus status, bool isSubstituted)
        {
            if (isSubstituted)
                return status.IsSubstituted() ? status : status | AFValueStatus.Substituted;
            return status & ~AFValueStatus.SubstatusMask;
        }

        /// <summary>Sets or clears the annotation flag.</summary>
        internal static AFValueStatus SetIsAnnotated(this AFValueStatus status, bool isAnnotated)
        {
            return isAnnotated ? status | AFValueStatus.Annotated : status & ~AFValueStatus.Annotated;
        }
    }
}
