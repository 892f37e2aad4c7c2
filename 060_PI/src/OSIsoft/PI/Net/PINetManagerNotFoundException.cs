using System;
 
using System.Runtime.CompilerServices;
using System.Security;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// The exception that is thrown when PI Network Manager cannot be located.
    /// </summary>
    /// <remarks>
    /// See class <see cref="OSIsoft.PI.Net.PISubsystemException"/> for explanation how to resolve this exception.
    /// </remarks>
    /// <example>
    /// <code>
    /// <![CDATA[
    /// using System;
    /// using System.Collections.Generic;
    /// using System.Linq;
    /// using System.Text;
    /// using OSIsoft.PI.Net;
    /// using System.Diagnostics;
    /// 
    /// namespace ExceptionTest
    /// {
    ///     class Program
    ///     {
    ///         static void Main(string[] args)
    ///         {
    ///             Connection connection = null;
    ///             try
    ///             {
    ///                 // note that you do not need the connection here, 
    ///                 // as you already have one.
    ///                 ConnectionInfo info = (ConnectionInfo)connection;
    ///                 var status = new PIStatus();
    ///                 Collective collective = info.RequestCollective(status);
    ///                 ServiceEntityCollection entities = collective.Services;
    ///             }
    ///             catch (PINetManagerNotFoundException six)
    ///             {
    ///                 // data server is not running or access is denied
    ///                 switch (six.Message)
    ///                 {
    ///                     case ("PI Network Manager deamon not running on server."):
     ///                            {
    ///                            // should start service
    ///                            break;
    ///                            }
    ///                        case ("Login failed for user."):
    ///                            {
    ///                            // the login credentials do not exist on the remote computer
    ///                            // or the credentials are incorrect.
    ///                            break;
    ///                            }
    ///                    }
    ///                }
    ///            }
    ///        }
    ///    }
    ///}
    /// ]]>
    /// </code>
    /// </example>
    [Serializable]
    public class PINetManagerNotFoundException : PIException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PINetManagerNotFoundException"/> class using the specified structure.
        /// </summary>
        /// <param name="status">
        /// The status message to include in the exception thrown. If the value of <b>status</b> is <b>null</b>, then the exception will use the parameterless class constructor. 
        /// </param>
        /// <seealso cref="PIStatus"/>
        /// <seealso cref="PIException"/>
#if NATIVE_STATUS // C++/CLI build only: PIstatus is a native type of that generation
        internal unsafe PINetManagerNotFoundException(PIstatus *status)
            : base(status)
        {
        }
#endif

        /// <summary>
        /// Initializes a new instance of the <see cref="PINetManagerNotFoundException"/> class
        /// with a specified error message.
        /// </summary>
        internal PINetManagerNotFoundException()
            : base("Could not establish a connection to PI Network Manager.")
        {
        }
    }
}
