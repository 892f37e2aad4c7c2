/*
 * Provides PIServer lookup by name or Guid, a default server, caller validation and an
 * OnDisconnect hook.
 */
using System;

namespace OSIsoft.AF.PI
{
   #region PIServers interface

   interface IPIServerProvider
   {
      bool IsReadOnly { get; }
      bool IsShared { get; }
      PIServer DefaultPIServer { get; }
      PIServer this[String name] { get; }
      PIServer this[Guid id] { get; }

      void ValidateCaller( PIServer piServer );
      void OnDisconnect( PIServer piServer );
   }

   #endregion
}
