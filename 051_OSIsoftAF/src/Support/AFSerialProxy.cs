/*
 * Sends requests to an AF server over a non-streamed WCF channel and turns the replies into return
 * values and out parameters. Each server method builds its arguments, writes an ETW trace when
 * server tracing is on, and runs the remote call through Call. Call connects, retries once after a
 * reconnect on a communication failure, and logs the elapsed time to PISystem.RpcMetrics. The
 * delegate's firstAttempt flag is passed on to PISystem.CheckServerError. Feature checks go to
 * ProxyManager.CheckFeatureSupported, and the Set helpers read values out of the dcServerError the
 * server returns.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Net;
using System.Security.Principal;
using System.ServiceModel;

using OSIsoft.AF;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Properties;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.Support
{
  internal partial class AFSerialProxy : AFProxy, IDisposable
  {
    public AFSerialProxy(AFProxyManager proxyManager)
      : base(proxyManager)
    { }

    /// <summary>
    /// Disposing does not close the channel. It hands this proxy back to its ProxyManager, so a
    /// using block around a borrowed proxy gives it back for reuse.
    /// </summary>
    void IDisposable.Dispose()
    {
      ProxyManager.ReturnProxy(this);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// The protocol enum is cast by numeric value, so AFConnectionProtocol and dcConnectionProtocol
    /// members must keep matching values.
    /// </summary>
    public static Service.IAFServerChannel CreateProxy(AFConnectionProtocol protocol, string host, int port, string accountName, TimeSpan timeout, int maxSize, NetworkCredential credential)
    {
      return Service.dcServerCommon.GetProxy((Service.dcServerCommon.dcConnectionProtocol)protocol, host, port, accountName, timeout, maxSize, credential);
    }

    /// <summary>
    /// Returning false marks this as the serial (non-streamed) proxy kind.
    /// </summary>
    public override bool IsStreamed
    {
      get { return false; }
    }

    /// <summary>
    /// Looked up again on every access from the base class's current channel, so after a reconnect
    /// it returns the new channel. The as-cast gives null when the channel does not implement
    /// IAFServer.
    /// </summary>
    private Service.IAFServer ServerProxy
    {
      [DebuggerStepThrough]
      get
      {
        return this.GetServerCommunicationProxy() as Service.IAFServer;
      }
    }

    /// <summary>
    /// Factory hook the base class uses to build its channel. It passes every argument through
    /// unchanged to the static CreateProxy.
    /// </summary>
    protected override ICommunicationObject CreateServerProxy(AFConnectionProtocol protocol, string host, int port, string accountName, TimeSpan timeout, int maxSize, NetworkCredential credential)
    {
      return AFSerialProxy.CreateProxy(protocol, host, port, accountName, timeout, maxSize, credential);
    }

    /// <summary>
    /// Returns true only when a server proxy exists, after CheckGetSystemVersions has checked the
    /// reply. With no proxy, both out arrays are null and the result is false. The finally block
    /// logs the timing even when the call or the check throws.
    /// </summary>
    protected override bool GetSystemVersions(out int[] compatibilityNumbers, out string[] versionStrings)
    {
      long start = AFRpcMetrics.QueryPerformanceCounter();
      try
      {
        bool result = false;
        Service.IAFServer proxy = this.ServerProxy;
        if (proxy != null)
        {
          int actualServerCompatibilityNumber;
          bool retVal = proxy.GetSystemVersions(out compatibilityNumbers, out versionStrings, out actualServerCompatibilityNumber, 210000090);

          CheckGetSystemVersions(retVal, actualServerCompatibilityNumber, compatibilityNumbers, versionStrings);

          result = true;
        }
        else
        {
          compatibilityNumbers = null;
          versionStrings = null;
        }
        return result;
      }
      finally
      {
        this.PISystem.RpcMetrics.LogRpc("GetSystemVersions", AFRpcMetrics.QueryPerformanceCounter() - start);
      }
    }

    /// <summary>
    /// After the base reconnect, the proxy manager is asked to update its collective information
    /// for this proxy, which now talks to the newly connected server.
    /// </summary>
    protected override void AfterReconnect()
    {
      base.AfterReconnect();
      this.ProxyManager.UpdateCollectiveInformation(this);
    }

    #region async helpers

    /// <summary>
    /// Runs codeBlock(true) after AutoConnect. On a CommunicationException it traces the error,
    /// reconnects and runs codeBlock(false) exactly once, so a delegate may run twice and must
    /// tolerate that. The retry runs inside the catch block, so anything it throws leaves Call
    /// unchanged. An AFSqlCommunicationException from the first attempt is rethrown as a
    /// communication exception. The logged time covers both attempts.
    /// </summary>
    void Call(string rpcName, ProxyDelegate codeBlock)
    {
      long start = AFRpcMetrics.QueryPerformanceCounter();
      try
      {
        this.AutoConnect();
        codeBlock(true);
      }
      catch (CommunicationException e)
      {
        if (AFETWTrace.IsErrorEnabled)
          AFETWTrace.WriteError(e);
        this.Reconnect();
        codeBlock(false);
      }
      catch (AFSqlCommunicationException e)
      {
        throw e.ConvertToCommunicationException();
      }
      finally
      {
        this.PISystem.RpcMetrics.LogRpc(rpcName, AFRpcMetrics.QueryPerformanceCounter() - start);
      }
    }

    /// <summary>
    /// Same as Call when attemptReconnect is true. When it is false, AutoConnect is skipped and a
    /// CommunicationException is rethrown at once, with no reconnect or retry.
    /// </summary>
    void Call(string rpcName, bool attemptReconnect, ProxyDelegate codeBlock)
    {
      long start = AFRpcMetrics.QueryPerformanceCounter();
      try
      {
        if (attemptReconnect)
          this.AutoConnect();
        codeBlock(true);
      }
      catch (CommunicationException e)
      {
        if (!attemptReconnect)
          throw;
        if (AFETWTrace.IsErrorEnabled)
          AFETWTrace.WriteError(e);
        this.Reconnect();
        codeBlock(false);
      }
      catch (AFSqlCommunicationException e)
      {
        throw e.ConvertToCommunicationException();
      }
      finally
      {
        this.PISystem.RpcMetrics.LogRpc(rpcName, AFRpcMetrics.QueryPerformanceCounter() - start);
      }
    }

    #endregion

    #region CheckFeature Methods

    /// <summary>
    /// Each bool helper returns the proxy manager's answer for one PISystemFeatures flag. The void
    /// helpers always pass true and ignore the result.
    /// </summary>
    private bool CheckCollectivesSupported(bool throwOnError = true)
    {
      return this.ProxyManager.CheckFeatureSupported(this, PISystemFeatures.HighAvailability, throwOnError);
    }

    private bool CheckAnalysesSupported(bool throwOnError = true)
    {
      return this.ProxyManager.CheckFeatureSupported(this, PISystemFeatures.Analysis, throwOnError);
    }

    private void CheckEventFramesSupported()
    {
      this.ProxyManager.CheckFeatureSupported(this, PISystemFeatures.EventFrame, true);
    }

    private void CheckModelsSupported()
    {
      this.ProxyManager.CheckFeatureSupported(this, PISystemFeatures.Model, true);
    }

    private bool CheckNotificationsSupported(bool throwOnError = true)
    {
      return this.ProxyManager.CheckFeatureSupported(this, PISystemFeatures.Notification, throwOnError);
    }
    /// <summary>
    /// Only the first entry whose instance type is NotificationTemplateInstance triggers a throwing
    /// notification check. A null array, or one without such entries, needs no check.
    /// </summary>
    private void CheckNotificationsSupported(Service.dcElementTemplate[] changes)
    {
      if (changes != null)
      {
        foreach (Service.dcElementTemplate change in changes)
        {
          if (change.Header.InstanceType == Service.dcInstanceType.NotificationTemplateInstance)
          {
            this.CheckNotificationsSupported(true);
            break;
          }
        }
      }
    }

    private bool CheckNotificationRulesSupported(bool throwOnError = true)
    {
      return this.ProxyManager.CheckFeatureSupported(this, PISystemFeatures.NotificationRule, throwOnError);
    }
    /// <summary>
    /// Same scan for categories: only the first CategoryNotificationRule category triggers a
    /// throwing check, and a null array skips it.
    /// </summary>
    private void CheckNotificationRulesSupported(Service.dcCategory[] changes)
    {
      if (changes != null)
      {
        foreach (Service.dcCategory category in changes)
        {
          if (category.CategoryType == Service.dcCategoryType.CategoryNotificationRule)
          {
            this.CheckNotificationRulesSupported(true);
            break;
          }
        }
      }
    }

    private bool CheckOwnerSecuritySupported(bool throwOnError = true)
    {
      return this.ProxyManager.CheckFeatureSupported(this, PISystemFeatures.OwnerSecurity, throwOnError);
    }

    private bool CheckQuerySearchSupported(bool throwOnError = true)
    {
      return this.ProxyManager.CheckFeatureSupported(this, PISystemFeatures.QuerySearch, throwOnError);
    }

    private bool CheckQuerySearchAnalysisSupported(bool throwOnError = true)
    {
      return this.ProxyManager.CheckFeatureSupported(this, PISystemFeatures.QuerySearchAnalysis, throwOnError);
    }

    private bool CheckQuerySearchAttributesSupported(bool throwOnError = true)
    {
      return this.ProxyManager.CheckFeatureSupported(this, PISystemFeatures.QuerySearchAttribute, throwOnError);
    }

    private bool CheckSecurityIdentitySupported(bool throwOnError = true)
    {
      return this.ProxyManager.CheckFeatureSupported(this, PISystemFeatures.SecurityIdentity, throwOnError);
    }

    private bool CheckTableConnectionsSupported(bool throwOnError = true)
    {
      return this.ProxyManager.CheckFeatureSupported(this, PISystemFeatures.TableConnection, throwOnError);
    }

    private void CheckTableParametersSupported()
    {
      this.ProxyManager.CheckFeatureSupported(this, PISystemFeatures.TableParameters, true);
    }

    private bool CheckTransfersSupported(bool throwOnError = true)
    {
      return this.ProxyManager.CheckFeatureSupported(this, PISystemFeatures.Transfer, throwOnError);
    }

    private void CheckVersionSupported()
    {
      this.ProxyManager.CheckFeatureSupported(this, PISystemFeatures.Versioning, true);
    }

    #endregion

    #region SetXXX Methods
    /// <summary>
    /// Returns the first security id. It returns 0 when the error object is null, its SecurityId
    /// array is null, or the array is empty.
    /// </summary>
    private static long SetSecurityId(Service.dcServerError err)
    {
      if (err == null || err.SecurityId == null)
        return 0;

      if (err.SecurityId.Length == 0)
        return 0;

      return err.SecurityId[0];
    }

    /// <summary>
    /// Returns the whole SecurityId array as the server sent it, or null when no error object came
    /// back.
    /// </summary>
    private static long[] SetSecurityIds(Service.dcServerError err)
    {
      if (err == null)
        return null;

      return err.SecurityId;
    }

    /// <summary>
    /// DateTime.MinValue stands in for "no modify date" when the server returned no error object.
    /// </summary>
    private static DateTime SetModifyDate(Service.dcServerError err)
    {
      if (err == null)
        return DateTime.MinValue;

      return err.ModifyDate;
    }

    /// <summary>
    /// Returns 0 when err is null. A server whose compatibility number is below
    /// minServerCompatibilityNumber gets the array's length as the count. For example, with the
    /// default 2200000, a server at 2100000 that returned 5 items gives 5, and a null array gives
    /// 0. Newer servers give err.TotalCount.
    /// </summary>
    private int SetTotalCount(Service.dcServerError err, Array array, int minServerCompatibilityNumber = 2200000)
    {
      if (err == null)
        return 0;

      if (this.ServerCompatibilityNumber < minServerCompatibilityNumber)
      {
        if (array == null)
          return 0;
        return array.Length;
      }

      return err.TotalCount;
    }

    /// <summary>
    /// Uses the same default minimum of 2200000 as SetTotalCount.
    /// </summary>
    private int WriteSetTotalCount(Service.dcServerError err, object[] array, string format, params object[] args)
    {
      return this.WriteSetTotalCount(err, array, 2200000, format, args);
    }

    /// <summary>
    /// Writes the array and the server's TotalCount to an ETW trace buffer, with no IsServerEnabled
    /// check. Only then does it pick the count through SetTotalCount.
    /// </summary>
    private int WriteSetTotalCount(Service.dcServerError err, object[] array, int minServerCompatibilityNumber, string format, params object[] args)
    {
      var buffer = new AFETWTraceBuffer();
      AFETWTrace.AddObjectArray(buffer, array, AFSupport.FormatString(format, args));
      buffer.Indent();
      buffer.AppendLine("Returned TotalCount = {0}", err.TotalCount);
      buffer.Flush();

      return this.SetTotalCount(err, array, minServerCompatibilityNumber);
    }
    #endregion

    #region Conversion Methods
    /// <summary>
    /// A null input gives null. Otherwise each element becomes a new dcDurationQuery with the same
    /// Duration and the Operator narrowed to a byte, keeping index order.
    /// </summary>
    private static Service.dcDurationQuery[] ConvertToDCDurationQuery(AFDurationQuery[] afDurationQuery)
    {
      if (afDurationQuery == null)
        return null;
      Service.dcDurationQuery[] dcDurationQueryFilter = new Service.dcDurationQuery[afDurationQuery.Length];
      for (int index = 0; index < afDurationQuery.Length; index++)
      {
        AFDurationQuery af = afDurationQuery[index];
        Service.dcDurationQuery dcDuratonQuery = new Service.dcDurationQuery();
        dcDuratonQuery.Duration = af.Duration;
        dcDuratonQuery.Operator = (byte)af.Operator;
        dcDurationQueryFilter[index] = dcDuratonQuery;
      }
      return dcDurationQueryFilter;
    }

    /// <summary>
    /// All three outputs stay null when no identity is given.
    /// </summary>
    private static void GetSecurityIdentityInfo(WindowsIdentity userIdentity, out string upn, out string userSid, out string[] groups)
    {
      upn = null;
      groups = null;
      userSid = null;

      if (userIdentity != null)
      {
        userSid = userIdentity.User.Value;

        // The name is split on UserIdentityNameSeparator into at most two parts, which are swapped
        // into part2@part1. For example, parts "A" and "b" give "b@A". A name without the
        // separator leaves upn null.
        string[] parts = userIdentity.Name.Split(UserIdentityNameSeparator, 2);
        if (parts.Length == 2)
          upn = string.Format(CultureInfo.InvariantCulture, "{0}@{1}", parts[1], parts[0]);

        List<string> groupsList = new List<string>();

        // Only the World SID, the Anonymous SID and account SIDs are kept. Other group SIDs are
        // dropped from the list sent to the server.
        foreach (SecurityIdentifier sid in userIdentity.Groups)
        {
          if (sid.IsWellKnown(WellKnownSidType.WorldSid) || sid.IsWellKnown(WellKnownSidType.AnonymousSid) || sid.IsAccountSid())
            groupsList.Add(sid.Value);
        }

        groups = groupsList.ToArray();
      }
    }
    #endregion

    #region — Direct PI AF Server Calls —

    /// <summary>
    /// Gets check out information for the specified database or collective.
    /// </summary>
    /// <param name="database">The AFDatabase to check out, can be null to check out a collective.</param>
    /// <param name="allDatabases">
    /// true to include all databases, false to just specified database when database is not null,
    /// this parameter is ignored if database is null.
    /// </param>
    /// <param name="allUsers">true to include all users, false to just include the requesting user.</param>
    /// <returns>A list of check out information.</returns>
    internal Service.dcCheckOutInfo[] GetCheckOutInfo(AFDatabase database = null, bool allDatabases = false, bool allUsers = true)
    {
      Service.dcObjectIdentity objIdentity;
      AFTime queryDate;

      // With no database, the check-out query covers the whole PISystem at AFTime.MaxValue.
      if (database == null)
      {
        objIdentity = new Service.dcObjectIdentity(PISystem);
        queryDate = AFTime.MaxValue;
      }
      else
      {
        objIdentity = new Service.dcObjectIdentity(database);
        queryDate = database.QueryDate;
      }

      // Servers at 210000050 or above get GetCheckOutInfo2, which takes allDatabases and no query
      // date. Older servers get the query date, and allDatabases has no effect for them.
      bool supportsGetCheckOutInfo2 = ServerCompatibilityNumber >= 210000050;

      if (AFETWTrace.IsServerEnabled)
      {
        if (supportsGetCheckOutInfo2)
          AFETWTrace.Write(NonTranslatable.ETW_GETCHECKOUTINFO2,
            allUsers, allDatabases, AFETWTrace.Format(objIdentity));
        else
          AFETWTrace.Write(NonTranslatable.ETW_GETCHECKOUTINFO,
            allUsers, queryDate, AFETWTrace.Format(objIdentity));
      }

      Service.dcCheckOutInfo[] retVal = null;
      // retVal is captured by the delegate, so a retry overwrites whatever the first attempt
      // assigned.
      Call("GetCheckOutInfo", delegate(bool firstAttempt)
      {
        Service.dcServerError err;

        if (supportsGetCheckOutInfo2)
          retVal = this.ServerProxy.GetCheckOutInfo2(
            out err, 210000090, allUsers, allDatabases, objIdentity);
        else
          retVal = this.ServerProxy.GetCheckOutInfo(
            out err, 210000090, allUsers, objIdentity, queryDate.UtcTime);

        // The firstAttempt flag tells CheckServerError whether this is the first try or the retry
        // after a reconnect.
        PISystem.CheckServerError(err, firstAttempt);
      });

      if (AFETWTrace.IsServerEnabled)
        AFETWTrace.WriteObjectArray((object[])retVal, NonTranslatable.ETW_GETCHECKOUTINFO_RETURN);

      return retVal;
    }

    /// <summary>
    /// A null or empty identity array returns false with DateTime.MinValue and makes no server
    /// call. The bool returned is the server's reply to CheckIn.
    /// </summary>
    internal bool CheckIn(Service.dcObjectIdentity[] objIdentity, out DateTime modifyDate)
    {
      if (objIdentity == null || objIdentity.Length == 0)
      {
        modifyDate = DateTime.MinValue;
        return false;
      }

      if (AFETWTrace.IsServerEnabled)
        AFETWTrace.WriteObjectArray((object[])objIdentity, NonTranslatable.ETW_CHECKIN);

      // The local machine name is read once before Call, so both attempts send the same value.
      string machineName = Environment.MachineName;
      bool updatedUOM = false;
      Service.dcServerError err = null;
      Call("CheckIn", delegate(bool firstAttempt)
      {
        updatedUOM = this.ServerProxy.CheckIn(out err, 210000090, objIdentity, machineName);
        this.PISystem.CheckServerError(err, firstAttempt);
      });
      // err is declared outside the delegate so its modify date can be read after Call returns.
      // This line is not reached if Call throws.
      modifyDate = SetModifyDate(err);

      if (AFETWTrace.IsServerEnabled)
        AFETWTrace.Write(NonTranslatable.ETW_CHECKIN_RETURN, updatedUOM);

      return updatedUOM;
    }

    internal void UndoCheckOut(AFIdentity identity, Guid id, string objectName, bool force)
    {
      Service.dcObjectIdentity objIdentity = new Service.dcObjectIdentity(identity, id, objectName);

      if (AFETWTrace.IsServerEnabled)
        AFETWTrace.Write(NonTranslatable.ETW_UNDOCHECKOUT, force, AFETWTrace.Format(objIdentity));

      Call("UndoCheckOut", delegate(bool firstAttempt)
      {
        // UndoCheckOut returns its error object directly instead of through an out parameter.
        Service.dcServerError err = this.ServerProxy.UndoCheckOut(210000090, objIdentity, force);
        PISystem.CheckServerError(err, firstAttempt);
      });
    }

    internal string ReserveName(AFIdentity identity, Guid parentID, string baseName)
    {
      // patch to use the element identity for serialization purpose.
      switch (identity)
      {
        case AFIdentity.BaseElement:
        case AFIdentity.Model:
          identity = AFIdentity.Element;
          break;
        case AFIdentity.NotificationTemplate:
          identity = AFIdentity.ElementTemplate;
          break;
      }

      // name starts empty and is replaced by the server's reserved name inside the call.
      string name = string.Empty;
      Call("ReserveName", delegate(bool firstAttempt)
      {
        Service.dcServerError err;

        name = this.ServerProxy.ReserveName(out err, 210000090, parentID, (byte)AFSerialize.AFIdentityToDCIdentity(identity), baseName);
        PISystem.CheckServerError(err, firstAttempt);
      });

      if (AFETWTrace.IsServerEnabled)
        AFETWTrace.Write(NonTranslatable.ETW_RESERVENAME, identity, parentID, baseName, name);

      return name;
    }

    internal long GetReservedKeys(AFIdentity identity, int blockSize)
    {
      if (AFETWTrace.IsServerEnabled)
        AFETWTrace.Write(NonTranslatable.ETW_GETRESERVEDKEYS, identity, blockSize);

      // The identity is converted once outside the delegate, so a retry reuses the same byte.
      byte dcIdentity = (byte)AFSerialize.AFIdentityToDCIdentity(identity);
      long startKey = 0;
      Call("GetReservedKeys", delegate(bool firstAttempt)
      {
        Service.dcServerError err;

        // The server returns the starting key of a block of blockSize reserved keys. The method
        // returns that key unchanged.
        startKey = this.ServerProxy.GetReservedKeys(out err, 210000090, blockSize, dcIdentity);
        PISystem.CheckServerError(err, firstAttempt);
      });

      if (AFETWTrace.IsServerEnabled)
        AFETWTrace.Write(NonTranslatable.ETW_GETRESERVEDKEYS_RETURN, startKey);

      return startKey;
    }

    internal Service.dcRpcMetric[] GetRpcMetrics()
    {
      if (AFETWTrace.IsServerEnabled)
        AFETWTrace.Write(NonTranslatable.ETW_GETRPCMETRICS);

      Service.dcRpcMetric[] retVal = null;

      Call("GetRpcMetrics", delegate(bool firstAttempt)
      {
        Service.dcServerError err;

        retVal = this.ServerProxy.GetRpcMetrics(out err, 210000090);
        PISystem.CheckServerError(err, firstAttempt);
      });

      if (AFETWTrace.IsServerEnabled)
        AFETWTrace.WriteObjectArray((object[])retVal, NonTranslatable.ETW_GETRPCMETRICS_RETURN);

      return retVal;
    }

    internal Service.dcObjectCount[] GetObjectCounts(AFObject parent)
    {
      // Counts are asked for under the parent's identity. The result array is passed through as
      // the server sent it.
      Service.dcObjectIdentity parentIdentity = new Service.dcObjectIdentity(parent);

      if (AFETWTrace.IsServerEnabled)
        AFETWTrace.Write(NonTranslatable.ETW_GETOBJECTCOUNTS, AFETWTrace.Format(parentIdentity));

      Service.dcObjectCount[] retVal = null;
      Call("GetObjectCounts", delegate(bool firstAttempt)
      {
        Service.dcServerError err;

        retVal = this.ServerProxy.GetObjectCounts(out err, 210000090, parentIdentity);
        PISystem.CheckServerError(err, firstAttempt);
      });

      if (AFETWTrace.IsServerEnabled)
        AFETWTrace.WriteObjectArray((object[])retVal, NonTranslatable.ETW_GETOBJECTCOUNTS_RETURN);

      return retVal;
    }

    internal Service.dcSystemDiagnostic[] GetDiagnostics()
    {
      // Servers below 210000050 get a NotSupportedException before any trace or server call.
      if (ServerCompatibilityNumber < 210000050)
        throw new NotSupportedException(AFSupport.FormatString(Properties.Resources.ERR_METHOD_NOT_SUPPORTED, "GetDiagnostics"));

      if (AFETWTrace.IsServerEnabled)
        AFETWTrace.Write(NonTranslatable.ETW_GETDIAGNOSTICS);

      Service.dcServerError err = null;
      Service.dcSystemDiagnostic[] retVal = null;
      Call("GetDiagnostics", delegate(bool firstAttempt)
      {
        retVal = this.ServerProxy.GetDiagnostics(out err, 210000090);
        PISystem.CheckServerError(err, firstAttempt);
      });

      if (AFETWTrace.IsServerEnabled)
        AFETWTrace.WriteObjectArray((object[])retVal, NonTranslatable.ETW_GETDIAGNOSTICS_RETURN);

      return retVal;
    }

    internal Service.dcObjectChange[] FindChanges(AFObject parent, AFIdentity findType, bool searchSandBox, int maxCount, DateTime sinceDate, out DateTime lastUpdateTime)
    {
      Service.dcObjectIdentity parentIdentity = new Service.dcObjectIdentity(parent);
      // AFIdentity.None asks for all top-level object types. Any other identity is converted to
      // its single dcTopObjects value.
      Service.dcTopObjects dcFindType = (findType == AFIdentity.None) ? Service.dcTopObjects.All : AFSerialize.AFIdentityToDCTopObjects(findType);

      if (AFETWTrace.IsServerEnabled)
        AFETWTrace.Write(NonTranslatable.ETW_FINDCHANGES, dcFindType, searchSandBox, sinceDate, AFETWTrace.Format(parentIdentity));

      Service.dcObjectChange[] retVal = null;
      // The delegate cannot assign lastUpdateTime directly, because C# anonymous methods cannot
      // use out parameters. The value goes through this local and is copied out after Call.
      DateTime retLastUpdateTime = DateTime.MinValue;
      Call("FindChanges", delegate(bool firstAttempt)
      {
        Service.dcServerError err;

        // The server's reply depends on maxCount, the type filter, sinceDate and whether the
        // sandbox is searched. The last update time comes back through the first out argument.
        retVal = this.ServerProxy.FindChanges(out retLastUpdateTime, out err, 210000090, parentIdentity, maxCount, (byte)dcFindType, sinceDate, searchSandBox);
        PISystem.CheckServerError(err, firstAttempt);
      });

      lastUpdateTime = retLastUpdateTime;

      if (AFETWTrace.IsServerEnabled)
        AFETWTrace.WriteObjectArray((object[])retVal, NonTranslatable.ETW_FINDCHANGES_RETURN, lastUpdateTime);

      return retVal;
    }

    #endregion
  }
}
