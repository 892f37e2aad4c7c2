/*
 * Mirror a native scope initialization layout: each dsopScopeInitInfo embeds a dsopFilter, which
 * nests uplevel flags split by domain mode beside one downlevel flag word.
 */
namespace OSIsoft.AF.UI.ActiveDirectory
{
    internal struct dsopScopeInitInfo
    {
        public int cbSize;
        public int flType; //MULTIPLE_SCOPE_TYPE-> ADScopeType flags
        public int flScope; //INIT_INFO_FLAGS -> ADInitInfoFlags
        public dsopFilter FilterFlags;
        /// <summary>
        /// Raw pointer fields require compiling with unsafe code enabled.
        /// </summary>
        public unsafe short* pwzDcName;
        public unsafe short* pwzADZPath;
        public unsafe void* hr;
    }

    internal struct dsopUplevelFilter
    {
        public int flBothModes;
        public int flMixedModeOnly;
        public int flNativeModeOnly;
    }

    internal struct dsopFilter
    {
        public dsopUplevelFilter Uplevel;
        public int flDownlevel;
    }
}
