/*
 * Holds a pair of ports, or a pair of diagram cells, chosen for a connection, together with the
 * direction type of each side. One constructor fills the port fields and the other fills the cell
 * fields; the fields the chosen constructor does not set stay null unless set through the
 * properties. A side's type stays Undirected when its port or cell is null, or when the cell's Tag
 * is not an AFPort. SelectedPortElementCombination separately pairs a main port with the port
 * attached to it.
 */
using System;
using OSIsoft.AF.Modeling;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Class for storing two matching ports for two element templates.
    /// </summary>
	internal class SelectedConnection
	{
		private AFPort mMainPort = null;
		private AFPort mConnectedPort = null;
        private DiagramCell mMainCell = null;
        private DiagramCell mConnectedCell = null;
		/// <summary>
		/// Undirected is the fallback when no port is available to read a type from.
		/// </summary>
		private AFPortType mMainType = AFPortType.Undirected;
		private AFPortType mConnectedType = AFPortType.Undirected;

        /// <summary>
        /// Copies each port's Type when the port is present; MainCell and ConnectedCell stay null.
        /// </summary>
        public SelectedConnection(AFPort mainPort, AFPort connectedPort)
		{
			MainPort = mainPort;
            if (MainPort != null)
			    MainType = MainPort.Type;

			ConnectedPort = connectedPort;
            if (ConnectedPort != null)
			    ConnectedType = ConnectedPort.Type;
		}

        /// <summary>
        /// Reads each type from the cell's Tag rather than its Port property; MainPort and
        /// ConnectedPort stay null.
        /// </summary>
        public SelectedConnection(DiagramCell mainCell, DiagramCell connectedCell)
        {
            MainCell = mainCell;
            if (MainCell != null)
            {
                AFPort port = MainCell.Tag as AFPort;
                if (port != null)
                    MainType = port.Type;
            }

            ConnectedCell = connectedCell;
            if (ConnectedCell != null)
            {
                AFPort port = ConnectedCell.Tag as AFPort;
                if (port != null)
                    ConnectedType = port.Type;
            }
        }

		public AFPortType MainType
		{
			get
			{
				return mMainType;
			}
			set
			{
				mMainType = value;
			}
		}

		public AFPortType ConnectedType
		{
			get
			{
				return mConnectedType;
			}
			set
			{
				mConnectedType = value;
			}
		}

        public DiagramCell MainCell
        {
            get
            {
                return mMainCell;
            }
            set
            {
                mMainCell = value;
            }
        }

        public DiagramCell ConnectedCell
        {
            get
            {
                return mConnectedCell;
            }
            set
            {
                mConnectedCell = value;
            }
        }

        public AFPort ConnectedPort
        {
            get
            {
                return mConnectedPort;
            }
            set
            {
                mConnectedPort = value;
            }
        }

        public AFPort MainPort
        {
            get
            {
                return mMainPort;
            }
            set
            {
                mMainPort = value;
            }
        }
	}

    /// <summary>
    /// Class for storing a port and an element.
    /// </summary>
    internal class SelectedPortElementCombination
    {
        /// <summary>
        /// Holds the port returned by MainPort despite its name.
        /// </summary>
        private AFPort mMainPortCell;
        private AFPort mAttachedPort;

        public SelectedPortElementCombination(AFPort mainPort, AFPort attachedPort)
        {
            MainPort = mainPort;
            AttachedPort = attachedPort;
        }

        public AFPort MainPort
        {
            get
            {
                return mMainPortCell;
            }
            set
            {
                mMainPortCell = value;
            }
        }

        public AFPort AttachedPort
        {
            get
            {
                return mAttachedPort;
            }
            set
            {
                mAttachedPort = value;
            }
        }
    }
}
