/*
 * Holds what .NET code needs to reach the point-attribute event interface of a COM object. It
 * keeps the container passed to the constructor, the connection point that Init finds by interface
 * ID, and a list meant for sink helpers.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;

namespace PISDK
{
    sealed internal class _DPointAttributesEvents_EventProvider : _DPointAttributesEvents_Event, IDisposable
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
			Guid COMGUID = new Guid(new Byte[]{47, 252, 189, 229, 100, 244, 210, 17, 189, 114, 0, 192, 79, 119, 158, 178});
			m_ConnectionPointContainer.FindConnectionPoint(ref COMGUID, out tmp);
			// Each time Init runs, it replaces both the stored connection point and the helper
			// list.
			m_ConnectionPoint = tmp;
			m_aEventSinkHelpers = new ArrayList();
		}
        #endregion

        #region _DPointAttributesEvents_EventProvider Members

        public _DPointAttributesEvents_EventProvider(Object pContainer)
		{
			// The cast throws InvalidCastException if the object does not implement
			// IConnectionPointContainer.
			m_ConnectionPointContainer = (System.Runtime.InteropServices.ComTypes.IConnectionPointContainer) pContainer;
		}

		public void Dispose()
		{
			// Invokes object's Finalize on this instance by reflection, then suppresses
			// finalization so the garbage collector does not run it again.
			typeof(object).GetMethod("Finalize", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(this, null);
			GC.SuppressFinalize(this);
		}
		#endregion
	}
}
