/*
 * Carries the result of locating a point among the case runner's buttons: the matched AFCaseButton
 * and its CaseRunnerButton type, a bounds rectangle, a starting x position, and whether the point
 * fell on the check box. It holds no logic; each property just stores what the caller assigns.
 */
using System.Drawing;
using System.Windows.Forms;
using OSIsoft.AF.Asset;
using OSIsoft.AF.UI;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Class AFCaseButtonHitTest
    /// </summary>
    class AFCaseButtonHitTest
    {

        /// <summary>
        /// Default Constructor.
        /// </summary>
        internal AFCaseButtonHitTest()
        {
            
        }

        // Instance Data

        Rectangle mBounds = new Rectangle(0, 0, 0, 0);
        /// <summary>
        /// Defaults to 0 until assigned.
        /// </summary>
        int mStartingXLocation;
        /// <summary>
        /// False until set, so a fresh result reads as not on a check box.
        /// </summary>
        bool mbOnCheckBox;
        
        /// <summary>
        /// Null until a button is assigned, so a reader must check it before use.
        /// </summary>
        AFCaseButton mAFCaseButton;
        /// <summary>
        /// Stored separately from mAFCaseButton.CaseButtonType, so the two can differ if only one
        /// is updated.
        /// </summary>
        CaseRunnerButton mCaseButtonType;
        
        /// <summary>
        /// CasesRunnerButtonType
        /// </summary>
        internal CaseRunnerButton CaseButtonType
        {
            get { return mCaseButtonType; }
            set { mCaseButtonType = value; }
        }
  
        /// <summary>
        /// Bounds
        /// </summary>
        internal Rectangle Bounds
        {
            get
            {
                return mBounds;
            }
            set
            {
                mBounds = value;
            }
        }

        /// <summary>
        /// OnCheckBox
        /// </summary>
        internal bool OnCheckBox
        {
            get
            {
                return mbOnCheckBox;
            }
            set
            {
                mbOnCheckBox = value;
            }
        }

        /// <summary>
        /// StartingXLocation
        /// </summary>
        internal int StartingXLocation
        {
            get
            {
                return mStartingXLocation;
            }
            set
            {
                mStartingXLocation = value;
            }
        }

        /// <summary>
        /// AFCaseButton
        /// </summary>
        internal AFCaseButton AFCaseButton
        {
            get
            {
                return mAFCaseButton;
            }
            set
            {
                mAFCaseButton = value;
            }
        }


    }
}
