using System;
using OSIsoft.PI.Net.UnsafeNativeMethods;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// The members of <see cref="PIStatus"/> that read the status code through the native library:
    /// the status type and description come from PIInterop, which knows every server code.
    /// </summary>
    public partial class PIStatus
    {
        /// <summary>
        /// The status code of a call that succeeded.
        /// </summary>
        public const int Success = 0;

        public PIStatus(int code, PIObjectType objectType)
        {
            _type = PIStatusType.Unknown;
            _code = code;
            _objectType = objectType;
            _description = null;
        }

        /// <summary>
        /// The kind of status; worked out once per code and kept until <see cref="Code"/> changes.
        /// </summary>
        public PIStatusType Type
        {
            get
            {
                if (_type == PIStatusType.Unknown)
                {
                    int code = _code;
                    _type = (PIStatusType)PIstatus.GetPIStatusType(ref code, (int)_objectType);
                }
                return _type;
            }
        }

        /// <summary>
        /// The server's text for the status code.
        /// </summary>
        public unsafe string Description
        {
            get
            {
                if (_description == null)
                {
                    _description = PIString.FromSBytePointer((sbyte*)PIstatus.GetDescription(_code)) ?? string.Empty;
                }
                return _description;
            }
        }

        /// <summary>
        /// True for codes the native library counts as good (success, information or warning).
        /// </summary>
        internal static bool IsGood(int code)
        {
            return code == Normal || !PIstatus.IsBad(code);
        }

        /// <summary>
        /// Throws the exception <see cref="ToException()"/> builds for a bad code; good codes return.
        /// </summary>
        internal static void ThrowIfBad(int code, PIObjectType objectType = PIObjectType.Unknown)
        {
            if (IsGood(code))
            {
                return;
            }

            var exception = new PIStatus(code, objectType).ToException();
            if (exception != null)
            {
                throw exception;
            }
        }
    }
}
