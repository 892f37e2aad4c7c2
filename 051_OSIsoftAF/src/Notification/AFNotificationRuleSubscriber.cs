/*
 * Defines the XML and CSV column names used to export and import subscribers, and builds the CSV
 * column list from them.
 */
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;
using OSIsoft.AF.Support;
using OSIsoft.AF.Data;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.EventFrame;

using AF = OSIsoft.AF;
using AFASSET = OSIsoft.AF.Asset;
using AFDATA = OSIsoft.AF.Data;
using AFSUPPORT = OSIsoft.AF.Support;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.PI;
using OSIsoft.AF.Search;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Data.SqlClient;

namespace OSIsoft.AF.Notification
{
    // XML serialization methods
    public sealed partial class AFNotificationRuleSubscriber : AFObject, IAFNamedObject
    {
        private const string XML_DESCRIPTION_COL = "Description";
        private const string XML_RETRYINTERVAL_COL = "RetryInterval";
        private const string XML_ESCALATIONTIMEOUT_COL = "EscalationTimeout";
        /// <summary>
        /// The older spelling of the retries column. Import reads it only when the current column
        /// name is missing.
        /// </summary>
        private const string XML_LEGACY_MAXIMUMRETRIES_COL = "MaxmimumRetries";
        private const string XML_MAXIMUMRETRIES_COL = "MaximumRetries";
        private const string XML_NOTIFYOPTION_COL = "NotifyOption";
        private const string XML_CONFIGSTRING_COL = "ConfigString";
        private const string XML_DELIVERYFORMAT_COL = "DeliveryFormat";

        private const string CSV_SUBSCRIBER_PREFIX = "Subscriber";
        /// <summary>
        /// GetTemplateColumnName replaces this with BaseTemplate when the subscriber belongs to a
        /// rule template.
        /// </summary>
        internal const string CSV_TEMPLATE_COL = "Template";
        internal const string CSV_DESCRIPTION_COL = "Description";
        /// <summary>
        /// The CSV names add a Subscriber prefix to the XML names, so RetryInterval becomes
        /// SubscriberRetryInterval.
        /// </summary>
        internal const string CSV_RETRYINTERVAL_COL = "SubscriberRetryInterval";
        internal const string CSV_ESCALATIONTIMEOUT_COL = "SubscriberEscalationTimeout";
        internal const string CSV_MAXIMUMRETRIES_COL = "SubscriberMaximumRetries";
        internal const string CSV_LEGACY_MAXIMUMRETRIES_COL = "SubscriberMaxmimumRetries";
        internal const string CSV_NOTIFYOPTION_COL = "SubscriberNotifyOption";
        internal const string CSV_CONFIGSTRING_COL = "SubscriberConfigString";
        internal const string CSV_DELIVERYFORMAT_COL = "SubscriberDeliveryFormat";

        /// <summary>
        /// Returns common CSV element names used for import and export.
        /// </summary>
        internal static AFCsvColumns GetCsvColumns(bool subscriberIsForTemplate)
        {
            // Starts from the standard object columns and appends the subscriber columns. Each
            // column carries its value type, such as double for the timing columns in seconds and
            // int for retries.
            AFCsvColumns columnNames = AFObject.GetStandardCsvColumns(true);
            if (columnNames == null)
            {
                columnNames = new AFCsvColumns();
            }
            if (columnNames != null)
            {
                // Edit/Add CSV columns in this section
                string templateColName = GetTemplateColumnName(true, subscriberIsForTemplate);
                // The template column name depends on subscriberIsForTemplate, in the same way as
                // on export.
                columnNames.Add(new AFCsvColumn(false, string.Empty, templateColName, Properties.Resources.CSVCOL_DESC_DESCRIPTION, typeof(AFNotificationRuleSubscriber), typeof(string)));
                columnNames.Add(new AFCsvColumn(false, string.Empty, CSV_RETRYINTERVAL_COL, Properties.Resources.CSVCOL_DESC_NOTIFRULESUBSCRIBER_RETRYINTERVAL, typeof(AFNotificationRuleSubscriber), typeof(double)));
                columnNames.Add(new AFCsvColumn(false, string.Empty, CSV_ESCALATIONTIMEOUT_COL, Properties.Resources.CSVCOL_DESC_NOTIFRULESUBSCRIBER_ESCALATIONTIMEOUT, typeof(AFNotificationRuleSubscriber), typeof(double)));
                columnNames.Add(new AFCsvColumn(false, string.Empty, CSV_MAXIMUMRETRIES_COL, Properties.Resources.CSVCOL_DESC_NOTIFRULESUBSCRIBER_MAXIMUMRETRIES, typeof(AFNotificationRuleSubscriber), typeof(int)));
                columnNames.Add(new AFCsvColumn(false, string.Empty, CSV_NOTIFYOPTION_COL, Properties.Resources.CSVCOL_DESC_NOTIFRULESUBSCRIBER_NOTIFYOPTION, typeof(AFNotificationRuleSubscriber), typeof(AFNotifyOption)));
                columnNames.Add(new AFCsvColumn(false, string.Empty, CSV_CONFIGSTRING_COL, Properties.Resources.CSVCOL_DESC_NOTIFRULESUBSCRIBER_CONFIGSTRING, typeof(AFNotificationRuleSubscriber), typeof(string)));
                columnNames.Add(new AFCsvColumn(false, string.Empty, CSV_DELIVERYFORMAT_COL, Properties.Resources.CSVCOL_DESC_NOTIFRULESUBSCRIBER_DELIVERYFORMAT, typeof(AFNotificationRuleSubscriber), typeof(AFDeliveryFormat)));

                // End of CSV column edit section
                // Do not modify the following line (to preserve the type restriction)
                columnNames.SetType(typeof(AFNotificationRuleSubscriber));
            }
            return columnNames;
        }
    }

}
