using OSIsoft.PINotifications.DuckTypes;
using OSIsoft.PINotifications.Formatting;

namespace OSIsoft.PINotifications.UI.Compatibility
{
    public partial class Version285Adapter
    {
        /// <summary>
        /// Duck-types the server version's format context onto IMessageFormatContext, as GetFormatObject does with
        /// its formats, so callers get the Formatting type whatever concrete type the server returns.
        /// </summary>
        public object GetFormatContext(object formatContext)
        {
            if (formatContext == null || formatContext is IMessageFormatContext)
            {
                return formatContext;
            }
            return DuckType.Create<IMessageFormatContext>(formatContext);
        }
    }
}
