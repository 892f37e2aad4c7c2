/*
 * Holds one search operator with a left and a right operand string. Setting TheOperator also sets
 * ValidOperator to true, so every newly constructed instance starts valid. ValidOperator can then
 * be cleared on its own to mark the operator unusable.
 */
using OSIsoft.AF.Search;

namespace OSIsoft.AF.UI.Search
{
    public class AFValueOperationCOPY
    {
        #region Private Member Variables

        bool mValidOperator;
        string mLeftOperand;
        string mRightOperand;
        AFSearchOperator mTheOperator;
        #endregion

        #region Construction

        public AFValueOperationCOPY(AFSearchOperator theOperator, string leftOperand, string rightOperand)
            : base()
        {
            TheOperator = theOperator;
            LeftOperand = leftOperand;
            RightOperand = rightOperand;
        }
        #endregion

        #region Properties

        public string LeftOperand
        {
            get { return mLeftOperand; }
            set { mLeftOperand = value; }
        }

        public string RightOperand
        {
            get { return mRightOperand; }
            set { mRightOperand = value; }
        }

        public AFSearchOperator TheOperator
        {
            get { return mTheOperator; }
            set
            {
                mTheOperator = value;
                // Any assignment, even of the same operator, sets the flag back to true, so a
                // cleared flag must be cleared again after the operator changes.
                mValidOperator = true;
            }
        }

        public bool ValidOperator
        {
            get { return mValidOperator; }
            set { mValidOperator = value; }
        }

        #endregion
    }
}
