namespace SetupDialogs
{
    /********************************************************************
     * NOTE - THIS ENUMERATION MUST STAY IN SYNC WITH THE NUMBERING INTENT OF THE SUCH
     *     NAMED ENUMERATION IN THE SETUPDIALOGS.DLL NAVTIVE C++ ASSEMBLY (SHAREDENUMS.H)
     *
     *********************************************************************/
    public enum FileInUseActionEnum
    {
        /// <summary>
        /// Values are 0 and 1 by position, matching the native enum, so insert nothing before
        /// Ignore.
        /// </summary>
        AutomaticallyRestart,
        Ignore
    }
}
