using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI.Search;
using OSIsoft.AF.UI;

namespace OSIsoft.AF.UI.PropertyPage
{
    public class AFTableGridPage : AFGridPage
    {
        /// <summary>
        /// The value a new table cell of the type starts with: today for a date (an array of one date
        /// for a date array), else the type's default object.
        /// </summary>
        internal static object GetDefaultTableObject(AFType type)
        {
            if (type == null)
                return null;
            if (type.IsDate)
            {
                DateTime today = AFType.GetToday(false);
                return type.IsArray ? (object)new DateTime[] { today } : today;
            }
            return AFType.GetDefaultObject(type.VarType);
        }

        /// <summary>The value a new table cell of the .NET type starts with (see the <see cref="AFType"/> form).</summary>
        internal static object GetDefaultTableObject(Type type)
        {
            if (type == null)
                return null;
            return GetDefaultTableObject(new AFType(type.IsArray ? type.GetElementType() : type, type.IsArray));
        }
    }
}
