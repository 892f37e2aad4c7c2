using OSIsoft.AF;
using OSIsoft.AF.Notification;

namespace OSIsoft.AN.Notification
{
	/// <summary>
	/// Class used to retrieve metadata about the Delivery Channels and contains a couple of hooks for custom
	/// Delivery Channel Configuration UI.  To create a custom UI, you will need to do the following:
	/// <para />
	/// 1) Create a class that derives from this one and provide it with the definition of your editor type.
	/// 2) Add a public static property called 'ConfigurationManagerType' to the plug-in that returns the type of your class.
	/// </summary>
	public abstract partial class ANDeliveryChannelConfigurationManager : ANDeliveryChannelConfigurationManagerBase, IANConvertableToTemplate
	{
		/// <summary>
		/// Provide an implementation of this method if your plug-in supports converting to and from a template Delivery Channel
		/// as part of the conversion utility.
		/// </summary>
		/// <param name="originalDeliveryChannel">
		/// The original Delivery Channel object from which to copy properties.  This is the Delivery Channel from 
		/// the non-template notification that we are converting.
		/// </param>
		/// <param name="newTemplateDeliveryChannel">
		/// The new Delivery Channel from the template that we're copying properties into.
		/// </param>
		public abstract void ConvertDeliveryChannelFromTemplate(AFDeliveryChannel originalDeliveryChannel, AFDeliveryChannel newTemplateDeliveryChannel);

		/// <summary>
		/// Called by the base class when the plug-in is internally set.
		/// </summary>
		protected sealed override void PlugInSet()
		{
			// Sealed so subclasses of this class cannot override the hook; the base implementation
			// still runs.
			base.PlugInSet();
		}
	}
}
