/*
 * Describes either a service or an ordinary process that may need stopping, holding its name,
 * display name and PID, plus a ServiceController for services only.
 */
using System;
using System.ServiceProcess; //was added as a reference

namespace SetupDialogs
{
    public struct ProcessListItem
    {
        bool m_Ignorable;
        string m_Name;
        string m_DisplayName;
        int m_PID;
        ServiceController m_Service;
        

        public ProcessListItem(ServiceController service, bool ignorable)
        {
            m_Name = service.ServiceName;
            m_DisplayName = service.DisplayName;
            // The PID is read once, when the item is built.
            m_PID = ServicesHelper.GetPIDForService(service);
            m_Service = service;
            m_Ignorable = ignorable;
        }

        /// <summary>
        /// Items for processes holding files in use never carry a service and are always ignorable;
        /// their name is the file name of the holding process.
        /// </summary>
        public ProcessListItem(Int32 pid, FileInUseInfo info)
        {
            m_Name = info.FileNameOfProcessHoldingFileInUse;
            m_DisplayName = info.FileDescription;
            m_PID = pid;
            m_Service = null;
            m_Ignorable = true;
                
        }

        /// <summary>
        /// Copies every field, keeping the same ServiceController reference.
        /// </summary>
        public ProcessListItem(ProcessListItem stoplistitem)
        {
            m_Name = stoplistitem.Name;
            m_DisplayName = stoplistitem.DisplayName;
            m_PID = stoplistitem.PID;
            m_Service = stoplistitem.Service;
            m_Ignorable = stoplistitem.Ignorable;

        }

        public String Name
        {
            get
            {
                return m_Name;
            }
        }

        public String DisplayName
        {
            get
            {
                return m_DisplayName;
            }
        }

        public Int32 PID
        {
            get
            {
                return m_PID;
            }
        }

        /// <summary>
        /// True exactly when the item was built from a service.
        /// </summary>
        public Boolean IsService
        {
            get
            {
                return (m_Service != null);
            }
        }

        public ServiceController Service
        {
            get
            {
                return m_Service;
            }
        }

        public Boolean Ignorable
        {
            get
            {
                return m_Ignorable;
            }
        }

        
    }
}
