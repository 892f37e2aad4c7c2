namespace SetupDialogs
{
    /********************************************************************
     * NOTE - THIS ENUMERATION MUST STAY IN SYNC
     *  WITH THE SIMILARLY NAMED ONE IN SharedEnums.H !!!!
     *********************************************************************/
    public enum IsValidViewEnum
    {
        /// <summary>
        /// Implicit values 0, 1, 2 must match the native header; append new members only at the
        /// end.
        /// </summary>
        Valid,
        Invalid,
        RequiresNextButtonValidation
    }
}
