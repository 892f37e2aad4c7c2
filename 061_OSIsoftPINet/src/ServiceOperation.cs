using System.ServiceModel;
using OSIsoft.PI.Resources;

namespace OSIsoft.PI.Net
{
  /// <summary>
  /// May be used as the base class for all services contracts implementing the <see cref="IServiceOperation"/> contract.
  /// </summary>
  internal partial class ServiceOperation : IServiceOperation
  {
    #region IServiceOperation Members

    /// <summary>
    /// Gets the sub-system information.
    /// </summary>
    /// <param name="handle">The handle.</param>
    /// <param name="subsystem">The sub-system.</param>
    /// <param name="options">The options.</param>
    /// <param name="query">The custom query.</param>
    /// <param name="result">The reply.</param>
    public virtual void GetSubsystemInfo(OperationHandle handle, Subsystem subsystem, SubsystemQueryOptions options, VariantTableTable query, out IVariantTableTable result)
    {
      // The enum is cast to int to call the overload that takes raw option flags.
      this.GetSubsystemInfo(handle, subsystem, (int)options, query, out result);
    }

    /// <summary>
    /// Gets the sub-system custom query.
    /// </summary>
    /// <param name="subsystem">The sub-system.</param>
    /// <returns>Returns the sub-system query.</returns>
    private static string GetSubsysQuery(Subsystem subsystem)
    {
      // The subsystem name goes into a format string from the resources.
      return
        string.Format
        (
          PISubsystem.SubsystemQuery,
          SubsystemNames.GetName(subsystem)
        );
    } 
    #endregion IServiceOperation Members
  }
}
