/*
 * Holds the drawing and state data for one button drawn by an AFCaseRunnerCtrl: its text and
 * measured text size, image index, focus, checked and button state, case state, and two
 * CaseRunnerButton values. Setting Text measures the string right away, using a Graphics created
 * from the parent control and the parent's font. RecalculateTextSize repeats that measurement on
 * demand. Width, Height and Bounds all read ButtonSize, which this class never computes, so it
 * stays 0 by 0 until the caller sets it. The parent must be assigned before Text, as the
 * constructor does, or no measurement happens.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Class AFCaseButton
    /// </summary>
    internal class AFCaseButton
    {
        #region "Instance Data"

        int mImageIndex = 0;
        bool mbFocused = false;
        bool mbChecked = false;

        bool mbSupportsCheckBox = true;
        /// <summary>
        /// Placeholder until the constructor's Text assignment replaces it; mTextSize stays 0 by 0
        /// until a measurement succeeds.
        /// </summary>
        string mText = "NOT SET";
        Size mTextSize = new Size(0, 0);
        Size mButtonSize = new Size(0, 0);
        ButtonState mButtonState;

        /// <summary>
        /// Set only by the constructor and exposed read-only through CaseButtonType.
        /// </summary>
        CaseRunnerButton mCaseButtonType;
        CaseStatesEnum mCaseState = CaseStatesEnum.NotRun;
        AFCaseRunnerCtrl mParent;
        /// <summary>
        /// Kept apart from mCaseButtonType and not set by the constructor, so it holds the enum's
        /// default until ButtonID is assigned; AFCaseButtons.FindIndex(CaseRunnerButton) matches on
        /// this field, not on CaseButtonType.
        /// </summary>
        CaseRunnerButton mButtonID;

        #endregion

        /// <summary>
        /// Construction.
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="text"></param>
        /// <param name="imageIndex"></param>
        /// <param name="eCaseButton"></param>
        public AFCaseButton(AFCaseRunnerCtrl parent,
                            string text,
                            int imageIndex,
                            CaseRunnerButton eCaseButton)
        {
            // Assigned before Text because the Text setter measures through mParent; with a null
            // parent the measurement is skipped and TextSize stays 0 by 0.
            mParent = parent;
            Text = text;
            ImageIndex = imageIndex;
            mCaseButtonType = eCaseButton;
        }

        /// <summary>
        /// Width
        /// </summary>
        internal int Width
        {
            get
            {
                return this.ButtonSize.Width;
            }
        }

        /// <summary>
        /// Height
        /// </summary>
        internal int Height
        {
            get
            {
                return this.ButtonSize.Height;
            }
        }

        /// <summary>
        /// ButtonID
        /// </summary>
        internal CaseRunnerButton ButtonID
        {
            get
            {
                return mButtonID;
            }
            set
            {
                mButtonID = value;
            }
        }
        
        /// <summary>
        /// CaseState
        /// </summary>
        internal CaseStatesEnum CaseState
        {
            get
            {
                return mCaseState;
            }

            set
            {
                mCaseState = value;
            }
        }

        /// <summary>
        /// CaseRunnerButtonType 
        /// </summary>
        internal CaseRunnerButton CaseButtonType
        {
            get
            {
                return mCaseButtonType;
            }
        }

        /// <summary>
        /// Bounds
        /// </summary>
        /// <param name="startingX"></param>
        /// <param name="startingY"></param>
        /// <returns></returns>
        internal Rectangle Bounds(int startingX, int startingY)
        {
            // Places the stored size at the given origin; for example, origin (10, 4) with
            // ButtonSize 80 by 24 gives a rectangle spanning x 10 to 90 and y 4 to 28.
            return new Rectangle(startingX, startingY, this.ButtonSize.Width, this.ButtonSize.Height);
        }

        /// <summary>
        /// Recalc Text Size.
        /// </summary>
        internal void RecalculateTextSize()
        {
            // Remeasures the current text with the parent's current font; apart from this, only
            // the Text setter triggers a measurement, so a font change alone leaves TextSize
            // stale.
            CalculateTextSize();
        }
        
        /// <summary>
        /// CalculateTextSize - prepare to actually draw our buttons.
        /// </summary>
        private void CalculateTextSize()
        {
            // Without a parent there is no control to create a Graphics from, so the previous text
            // size is kept.
            if (mParent != null)
            {
                // Any exception while measuring is caught and ignored, which leaves mTextSize at
                // its last value.
                try
                {
                    // The using block disposes the Graphics, so each measurement creates and
                    // releases its own.
                    using (Graphics g = mParent.CreateGraphics())
                    {
                        if (g != null)
                        {
                            // When DrawingHelper.IsVistaOSOrGreater is true the display-string
                            // measurement is used; otherwise the non-render measurement is bounded
                            // by the working-area size of the screen that holds the parent.
                            if (DrawingHelper.IsVistaOSOrGreater())
                                mTextSize = DrawingHelper.MeasureDisplayStringSize(g, mText, mParent.Font);
                            else
                            {
                                Rectangle screenRect = Screen.GetWorkingArea(mParent);
                                mTextSize = DrawingHelper.MeasureNonRenderDisplayStringSize(g, mText, mParent.Font, screenRect.Size);
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        #region "Properties"

        /// <summary>
        /// Checked
        /// </summary>
        internal bool Checked
        {
            get { return mbChecked; }
            set { mbChecked = value; }
        }
        
        /// <summary>
        /// Focused
        /// </summary>
        internal bool Focused
        {
            get { return mbFocused; }
            set { mbFocused = value; }
        }

        /// <summary>
        /// ImageIndex
        /// </summary>
        internal int ImageIndex
        {
            get { return mImageIndex; }
            set { mImageIndex = value; }
        }

        /// <summary>
        /// SupportsCheckBox
        /// </summary>
        internal bool SupportsCheckBox
        {
            get
            {
                return mbSupportsCheckBox;
            }
            set
            {
                mbSupportsCheckBox = value;
            }
        }

        /// <summary>
        /// Text
        /// </summary>
        internal string Text
        {
            get
            {
                return mText;
            }
            set
            {
                mText = value;
                // Every assignment remeasures, even when the text is unchanged, and so creates a
                // new Graphics each time.
                CalculateTextSize();
            }

        }

        /// <summary>
        /// TextSize
        /// </summary>
        internal Size TextSize
        {
            get
            {
                return mTextSize;
            }
        }

        /// <summary>
        /// ButtonSize
        /// </summary>
        internal Size ButtonSize
        {
            get
            {
                return mButtonSize;
            }
            set
            {
                mButtonSize = value;
            }
        }
        
        /// <summary>
        /// ButtonState
        /// </summary>
        internal ButtonState ButtonState
        {
            get
            {
                return mButtonState;
            }

            set
            {
                mButtonState = value;
            }
        }
        #endregion
    }
}
