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
    public class AFAttributesPage : AFGridPage
    {
        /// <summary>
        /// Whether the user may write values of the attribute even where its configuration is locked:
        /// its data reference takes values and the user has the write-data right on its element (the right of other owners is checked by the server).
        /// </summary>
        internal static bool CanWriteTheData(AFAttribute attribute)
        {
            if (!AFValid(attribute))
                return false;
            if (attribute.DataReferencePlugIn != null && (attribute.SupportedMethods & AFDataReferenceMethod.SetValue) == AFDataReferenceMethod.None)
                return false;
            try
            {
                AFElement element = attribute.Element as AFElement;
                return element == null || element.Security == null || element.Security.CanWriteData;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Whether giving the attribute the date type should start its value at today: only for a
        /// changed, static (not data-referenced) value that does not already hold a date text.
        /// </summary>
        internal static bool ConvertToDefaultTime(AFAttribute attribute, AFType newType, object context)
        {
            if (!AFValid(attribute) || newType == null || !newType.IsDate)
                return false;
            if (attribute.DataReference != null || attribute.Type == newType.VarType)
                return false;
            if (newType.IsArray)
                return true;
            AFValue value = GetValue(attribute, context, null);
            string text = value != null ? value.Value as string : null;
            DateTime date;
            return !(text != null && DateTime.TryParse(text, out date));
        }

        /// <summary>Gives a static date attribute today as its value when it has none yet.</summary>
        internal static void SetDefaultTime(AFAttribute attribute, object context)
        {
            if (!AFValid(attribute) || attribute.DataReference != null)
                return;
            AFType type = new AFType(attribute.Type);
            if (!type.IsDate)
                return;
            AFValue value = GetValue(attribute, context, null);
            object current = value != null ? value.Value : null;
            if (current == null || AFAttributeTemplatesPage.IsMinimumAFSDKDateTime(current))
            {
                DateTime today = AFType.GetToday(false);
                object newValue = type.IsArray ? (object)new DateTime[] { today } : today;
                SetValue(attribute, newValue, context, null);
            }
        }

        /// <summary>Shows scroll bars in a settings text box only when its text needs more than one line.</summary>
        internal static void SetScrollBars(TextBox textBox)
        {
            if (textBox == null || !textBox.Multiline)
                return;
            Size size = TextRenderer.MeasureText(textBox.Text ?? string.Empty, textBox.Font);
            bool tooWide = size.Width > textBox.ClientSize.Width;
            bool tooHigh = size.Height > textBox.ClientSize.Height || (textBox.Text ?? string.Empty).IndexOf('\n') >= 0;
            ScrollBars bars = ScrollBars.None;
            if (tooWide && !textBox.WordWrap)
                bars |= ScrollBars.Horizontal;
            if (tooHigh || (tooWide && textBox.WordWrap))
                bars |= ScrollBars.Vertical;
            if (textBox.ScrollBars != bars)
                textBox.ScrollBars = bars;
        }
    }
}
