using System;
using System.Drawing.Drawing2D;
using System.Data.OleDb;
using System.Timers;
using System.Windows.Forms;
using System.Windows.Automation;
using System.Windows.Automation.Provider;
using System.Windows.Interop;

using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.Data;
using OSIsoft.AF.UI;

namespace OSIsoft.AF.UI
{
	/// <summary>
	/// The TypedAFPorts class is a helper class used to generically hold and traverse a selected AFPort on a 
	/// specified AFElement or AFElementTemplate.
	/// </summary>
	internal class TypedAFPorts
	{
		/// <summary>
		/// Parameterized constructor for a TypedAFPorts
		/// </summary>
		/// <param name="baseElement">The AFBaseElement that contains the ports being traversed.</param>
		/// <param name="portType">Type of AFPort we are currently traveling.</param>
		/// <param name="targetPort">The AFPort that is the target of the travel component.</param>
		public TypedAFPorts(AFBaseElement baseElement, AFPortType portType, AFPort targetPort)
		{
			// With this constructor, the template and template port stay null, so users have to
			// check which of the two sources is set.
			mAFBaseElement = baseElement;
			mPortType = portType;
			// Ports are filtered once here, so ports added to the element later are missing from
			// Ports until a new instance is built.
			mPorts = GetPorts(mAFBaseElement, mPortType);
			mTargetPort = targetPort;	
		}

		/// <summary>
		/// Parameterized constructor for a TypedAFPorts
		/// </summary>
		/// <param name="template">The AFElementTemplate that contains the ports being traversed.</param>
		/// <param name="portType">Type of AFPort we are currently traveling.</param>
		/// <param name="targetPort">The AFPort that is the target of the travel component.</param>
		/// <param name="templatePort">The associated AFPort in the element template.</param>
		public TypedAFPorts(AFElementTemplate template, AFPortType portType, AFPort targetPort, AFPort templatePort)
		{
			// With this constructor, AFBaseElement stays null and Ports come from the template
			// only.
			mTemplate = template;
			mPortType = portType;
			mPorts = GetPorts(mTemplate, mPortType);
			mTargetPort = targetPort;
			mTemplatePort = templatePort;
		}
		/// <summary>
		/// AFPort that is the targeted AFPort.
		/// </summary>
		public AFPort TargetPort
		{
			get
			{
				return mTargetPort;
			}
		}

		/// <summary>
		/// The AFElement that the ports are being traversed from.
		/// </summary>
		public AFBaseElement AFBaseElement
		{
			get
			{
				return mAFBaseElement;
			}
		}

		/// <summary>
		/// The AFElementTemplate that the ports are being traversed from.
		/// </summary>
		public AFElementTemplate AFElementTemplate
		{
			get
			{
				return mTemplate;
			}
		}
		
		/// <summary>
		/// ElementTemplatePort is the AFPort in AFElement's AFElementTemplate that corresponds to
		/// TargetPort
		/// </summary>
		public AFPort ElementTemplatePort
		{
			get
			{
				return mTemplatePort;
			}
		}

		/// <summary>
		/// Ports of PortType on the element or template
		/// </summary>
		public AFNamedCollectionList<AFPort> Ports
		{
			get
			{
				// The list returned here is the filtered copy built in the constructor, never
				// null. It is empty when the source is null or has no ports of PortType.
				return mPorts;		
			}
		}

		/// <summary>
		/// PortType is the type of AFPort the Ports refer to.
		/// </summary>
		public AFPortType PortType
		{
			get
			{
				return mPortType;
			}
		}

		/// <summary>
		/// Retrieves the AFPorts of type type available from AFElement element
		/// </summary>
		/// <param name="element">AFElement to retrieve ports for</param>
		/// <param name="type">Type of port to retrieve</param>
		protected AFNamedCollectionList<AFPort> GetPorts(AFBaseElement element, AFPortType type)
		{
			// A new list is built on every call, so changes to it never touch element.Ports.
			AFNamedCollectionList<AFPort> filteredPorts = new AFNamedCollectionList<AFPort>();

			// A null element gives an empty list rather than an exception, so the constructor
			// accepts a null element.
			if (element == null) return filteredPorts;
			else
			{
				foreach (AFPort temp in element.Ports) 
				{
					// Null entries are skipped. Each port of the requested type is added once for
					// each time it appears in element.Ports, in that collection's order.
					if (temp != null && temp.Type == type)
						filteredPorts.Add(temp);
				}
			}

			return filteredPorts;
		}

		/// <summary>
		/// Retrieves the AFPorts of type type available from AFElementTemplate template.
		/// </summary>
		/// <param name="template">AFElementTemplate to retrieve ports for.</param>
		/// <param name="type">Type of port to retrieve.</param>
		protected AFNamedCollectionList<AFPort> GetPorts(AFElementTemplate template, AFPortType type)
		{
			AFNamedCollectionList<AFPort> filteredPorts = new AFNamedCollectionList<AFPort>();

			// A null template gives an empty list, mirroring the element overload.
			if (template == null) return filteredPorts;
			else
			{
				foreach (AFPort temp in template.Ports) 
				{
					if (temp != null && temp.Type == type)
						filteredPorts.Add(temp);
				}
			}

			return filteredPorts;
		}

		#region Protected members

        /// <summary>
        /// The element that contains the ports
        /// </summary>
        protected AFBaseElement mAFBaseElement;

        /// <summary>
        /// The ports of the selected type
        /// </summary>
        protected AFNamedCollectionList<AFPort> mPorts;

        /// <summary>
        /// The type of port used to organize the subelements
        /// </summary>
        protected AFPortType mPortType;

        /// <summary>
        /// The targeted port
        /// </summary>
        protected AFPort mTargetPort;

        /// <summary>
        /// The targeted template port (helpful for navigating element templates)
        /// </summary>
        protected AFPort mTemplatePort;

        /// <summary>
        /// The corresponding element's template (helpful for navigating element templates)
        /// </summary>
        protected AFElementTemplate mTemplate;		

		#endregion // Protected members
	}
}
