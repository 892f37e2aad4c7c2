namespace SetupDialogs
{
    /********************************************************************
     * NOTE - THIS ENUMERATION MUST STAY IN SYNC
     *  WITH THE SIMILARLY NAMED ONE IN SharedEnums.H !!!!
     *********************************************************************/

    public enum WizardTraverseDirection
    {
        /// <summary>
        /// ForwardTraverse is 0 and BackwardTraverse is 1, matching the shared native header.
        /// </summary>
        ForwardTraverse,
        BackwardTraverse
    }
}
