/*
 * Base for the SQC pattern tests. Each subclass supplies its Pattern name and a Run check over
 * PatternTestsData, while this class holds the shared X (values that must match), Y (newest values
 * examined), Side and IsEnabled settings.
 */
using OSIsoft.AF.Asset;
    
namespace OSIsoft.AF.Analysis.AnalysisRule
{
internal abstract class PatternTest
    {
        /// <summary>
        /// Both is 0, so a new test's Side is Both until it is set.
        /// </summary>
        public enum SideOfCenterLine
        {
            Both = 0,
            Above = 1,
            Below = 2,
        };

        private int _x;
        private int _y;
        private SideOfCenterLine _side;

        public abstract string Pattern{get;}

        public abstract bool Run(PatternTestsData testData);

        public int X
        {
            get => _x;
            set
            {
                if (_x != value)
                {
                    _x = value;
                }
            }
        }

        public int Y
        {
            get => _y;
            set
            {
                if (_y != value)
                {
                    _y = value;
                }
            }
        }

        public SideOfCenterLine Side
        {
            get => _side;
            set
            {
                if (_side != value)
                {
                    _side = value;
                }
            }
        }


        public bool IsEnabled
        {
            get; 
            set;
        }

        public override string ToString()
        {
            // Produces text such as "<pattern> 4 of 5 (Above)", with Side printed as its enum
            // name.
            return string.Format("{0} {1} of {2} ({3})", Pattern, X, Y, Side);
        }
    }


}
