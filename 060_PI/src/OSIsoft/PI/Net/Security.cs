using System.Runtime.CompilerServices;
using System.Security;
using System.Security.Principal;

namespace OSIsoft.PI.Net
{
}
