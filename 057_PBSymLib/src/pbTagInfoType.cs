using System.Runtime.InteropServices;

namespace PBSymLib {
    /// <summary>
    /// Specifies the Tag Source type of a Tag
    /// </summary>
    [Guid("A35BDB03-04E0-445F-830E-37F02F16944A")]
    public enum pbTagInfoType
    {
        /// <summary>
        /// A RDBA Tag
        /// </summary>
        pbPITag = 0,
        /// <summary>
        /// A PIDataSet Tag
        /// </summary>
        pbDataSet = 1,
        /// <summary>
        /// A PIContext Tag
        /// </summary>
        pbContext = 2,
        /// <summary>
        /// Can't determine the type of Tag
        /// </summary>
        pbUndetermined = 3
    }
}
