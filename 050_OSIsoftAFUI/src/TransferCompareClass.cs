/*
 * Orders AF attributes either by owning element name and then attribute name, or by attribute name
 * alone. Both orders compare names case-insensitively under the current culture, and the mode
 * passed to the constructor picks which one applies.
 */
using System.Collections;
using System.Collections.Generic;

using System.Windows;
using System.Windows.Controls;
using System.Globalization;

using OSIsoft.AF;

using OSIsoft.AF.Asset;
using OSIsoft.AF.PI;
using OSIsoft.AF.Data;

namespace OSIsoft.AF.UI
{
    class TransferCompareClass:IComparer<AFAttribute>
    {
        public AttributeSearchSortMode m_sortMode;

        public TransferCompareClass( AttributeSearchSortMode mSortMode)
        {
            m_sortMode = mSortMode;
        }

        public int Compare( AFAttribute xAttribute,  AFAttribute yAttribute)
        {
            int outComp = 0;
            // A null on either side returns 0, so the pair is treated as equal; a sort mode other
            // than the two handled below also returns 0.
            if ((xAttribute != null) && (yAttribute != null))
            {
                if (AttributeSearchSortMode.SortByElement == m_sortMode)
                {
                    outComp = new CaseInsensitiveComparer(CultureInfo.CurrentCulture).Compare(xAttribute.Element.Name, yAttribute.Element.Name);
                    // When element names tie, attribute names decide, so Pump/Flow sorts before
                    // Pump/Temp.
                    if (outComp == 0)
                        outComp = new CaseInsensitiveComparer(CultureInfo.CurrentCulture).Compare(xAttribute.Name, yAttribute.Name);
                }
                else if (AttributeSearchSortMode.SortByAttribute == m_sortMode)
                {
                    outComp = new CaseInsensitiveComparer(CultureInfo.CurrentCulture).Compare(xAttribute.Name, yAttribute.Name);
                }
            }

            return outComp;
        }
    }
}
