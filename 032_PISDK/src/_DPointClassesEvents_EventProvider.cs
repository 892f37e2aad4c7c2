/*
 * Links .NET code to the point-class event interface of a COM object that exposes connection
 * points. The sink helper is what COM calls back, and it holds only the cookie identifying its
 * subscription. The provider stores three things: the container from its constructor, the
 * connection point Init looks up by interface ID, and a list of helpers.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;

// _DPointClassesEvents_SinkHelper sink helper implementation
// _DPointClassesEvents_EventProvider 

namespace PISDK
{
	[ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FHidden)]
	sealed public class _DPointClassesEvents_SinkHelper : _DPointClassesEvents
	{
		/// <summary>
		/// Cookie that Advise returns for this helper; it is zero until a subscription exists.
		/// </summary>
		public int m_dwCookie;
		internal _DPointClassesEvents_SinkHelper()
		{
			m_dwCookie = 0;
		}
	}

	// _DPointClassesEvents Event Provider class implementation

	sealed internal class _DPointClassesEvents_EventProvider : _DPointClassesEvents_Event, IDisposable
	{
		#region Member Variables
		System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
		ArrayList m_aEventSinkHelpers;
		System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;
		#endregion

		#region Implementation
		private void Init()
		{ 
			System.Runtime.InteropServices.ComTypes.IConnectionPoint tmp = null;
			Guid COMGUID = new Guid(new Byte[]{115, 169, 7, 178, 160, 243, 210, 17, 189, 113, 0, 192, 79, 119, 158, 178});
			// Finds the connection point for the GUID above and stores it, then resets the helper
			// list to empty.
			m_ConnectionPointContainer.FindConnectionPoint(ref COMGUID, out tmp);
			m_ConnectionPoint = tmp;
			m_aEventSinkHelpers = new ArrayList();
		}
        #endregion

        #region _DPointClassesEvents_EventProvider Members

        public _DPointClassesEvents_EventProvider(Object pContainer)
		{
			// The cast throws InvalidCastException when the object is not an
			// IConnectionPointContainer.
			m_ConnectionPointContainer = (System.Runtime.InteropServices.ComTypes.IConnectionPointContainer) pContainer;
		}

		public void Dispose()
		{
			typeof(object).GetMethod("Finalize", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(this, null);
			GC.SuppressFinalize(this);
		}
		#endregion
	}
}
