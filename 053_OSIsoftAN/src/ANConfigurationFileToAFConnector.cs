using System;
using System.Configuration;
using System.Xml;

using OSIsoft.AF.Asset;

namespace OSIsoft.AN
{
	/// <summary>
	/// Custom [protected] configuration provider to resolve AF Attribute references.
	/// Paths to AF attributes are provided in the XML configuration file while AN actual values
	/// can only be found [securely] in AF.
	/// 
	/// Contains actual providers implementation.
	/// </summary>
	internal class ANConfigurationFileToAFConnector : ProtectedConfigurationProvider
	{
		// path to the element in the XML configuration file that this provider is responsible for
		private const string PathToXmlConfigurationElement = "/EncryptedData/AFAttributeReference";

		// XML attribute name that contains AF path to the attribute with configuration
		// we do not verify if the attribute is a valid AF path -- [in any case, queries to AF will fail]
		private const string AFPathXmlAttributeName = "path";


		#region IProtectedConfigurationProvider implementation

		/// <summary>
		/// Name of the configuration provider.
		/// </summary>
		public override string Name
		{
			// Name and Description are constant text.
			get { return "AF Configuration Provider"; }
		}

		/// <summary>
		/// Descriptive short line of the configuration provider.
		/// </summary>
		public override string Description
		{
			get { return "A provider to read global configuration from AF Server"; }
		}

		/// <summary>
		/// Gets/Sets <see cref="IANGlobalConfigurationStore"/> that this provider reads global configuration from.
		/// </summary>
		internal static IANGlobalConfigurationStore ConfigurationStore { get; set; }

		/// <summary>
		/// Decrypts (means reads from AF in this provider implementation) the given XML node from the configuration file.
		/// Value of the given node has to be an AF Attribute path.
		/// </summary>
		/// <param name="encryptedNode">XML configuraiton file node, which should have
		/// AF attribute reference and will be converted into [clear] literal value from the AF attribute.</param>
		/// <returns>Configuration XmlNode object.</returns>
		public override XmlNode Decrypt(XmlNode encryptedNode)
		{
			// return if it's empty
			if (encryptedNode == null)
			{
				return null;
			}

			// have to explicitly forget about configuraiton elements in the file,
			// if we didn't successfully we really can't hadle them [as of now]
			bool replacedSuccessfully = false;

			if (ConfigurationStore != null)
			{
				// retrieve path to the AF attribute from the XML node
				XmlNode xmlValue = encryptedNode.SelectSingleNode(PathToXmlConfigurationElement);
				if (xmlValue != null)
				{
					XmlAttribute xmlPath = xmlValue.Attributes[AFPathXmlAttributeName];
					if (xmlPath != null)
					{
						string afConfigAttributePath = xmlPath.Value;

						// find root element with configuration
						AFElement root;
						ANGlobalConfigurationStore store = ConfigurationStore as ANGlobalConfigurationStore;
						// Only the concrete store type can locate the root element; any other
						// IANGlobalConfigurationStore implementation leads to the node being
						// emptied.
						if (store != null && store.TryGetStoreRootElement(out root, true))
						{
							// find configuration attribute PI AF
							var configurationAttribute = AFAttribute.FindAttribute(afConfigAttributePath, root);
							if (configurationAttribute != null)
							{
								// get value from the AF Attribute reference
								// copy Xml as-is, no other values invloved meaning we can reference one specific setting with one specific AF attribute
								// that will help to zoom in on settings in the future. Otherwise we would end up with an
								// converter that would parse AF attribute value and build XML configuration file element. This is too complicated
								// for this scenario.
								encryptedNode.InnerXml = (string)configurationAttribute.GetValue().Value;

								// mark that we still need to return a meaningful value from decrypting providers
								replacedSuccessfully = true;
							}
						}
					}
				}
			}

			// don't know what the value is, can't read it from AF -- just remove it
			if (!replacedSuccessfully)
			{
				// Emptying the node keeps the unresolved attribute reference from being read as a
				// setting value.
				encryptedNode.RemoveAll();
			}

			return encryptedNode;
		}

		/// <summary>
		/// Encrypting nodes is not supported, since we don't expect any ANs
		/// to use (save) configuraiton plugins.
		/// </summary>
		/// <param name="node">Not used.</param>
		/// <returns>Not used.</returns>
		public override XmlNode Encrypt(XmlNode node)
		{
			// This provider is read-only.
			throw new NotSupportedException();
		}

		#endregion // IProtectedConfigurationProvider implementation
	}
}
