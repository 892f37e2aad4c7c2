using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using OSIsoft.AF;

namespace OSIsoft.AN.Management
{
    /// <summary>
    /// View model class for filter types.
    /// </summary>
    internal class ANFilterTypeViewModel : ANNotifyPropertyChanged, IANFilterTypeViewModel
    {
        private Func<AFDatabase, object, IEnumerable<ANFilteredGroup>> _groupLoader;
        private List<ANFilteredGroup> _loadGroups;
        private bool _isLoading;

        /// <summary>
        /// Initialize an <c>ANFilterTypeViewModel</c>.
        /// </summary>
        /// <param name="groupLoader">The group loader.</param>
        /// <param name="displayName">The displayed text.</param>
        public ANFilterTypeViewModel(Func<AFDatabase, object, IEnumerable<ANFilteredGroup>> groupLoader, string displayName)
        {
            // Both arguments are required; DisplayName drives equality and hashing.
            if (groupLoader == null)
                throw new ArgumentNullException("groupLoader");

            if (displayName == null)
                throw new ArgumentNullException("displayName");

            this._loadGroups = new List<ANFilteredGroup>();
            this.DisplayName = displayName;
            this._groupLoader = groupLoader;
        }

        /// <summary>
        /// Gets whether or not this filter type is currently loading.
        /// </summary>
        public bool IsLoading
        {
            get { return this._isLoading; }
            internal set
            {
                if (this._isLoading != value)
                {
                    this._isLoading = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Gets the display name.
        /// </summary>
        public string DisplayName { get; private set; }

        /// <summary>
        /// Gets the loaded groups under this filter type.
        /// </summary>
        public IEnumerable<ANFilteredGroup> Groups
        {
            get { return this._loadGroups; }
        }

        /// <summary>
        /// Reset the groups; the groups will be loaded on demand.
        /// </summary>
        /// <param name="database">The AF database.</param>
        /// <param name="serviceContext">The context that defined the set of Analytics Services from which to obtain data</param>
        /// <param name="cancellationToken">Token to monitor for cancellation requests.</param>
        /// <returns>A task object.</returns>
        public async Task ReloadAsync(AFDatabase database, object serviceContext, CancellationToken cancellationToken)
        {
            // Existing groups are cleared and announced before loading, so the UI empties while
            // IsLoading is true.
            this._loadGroups.Clear();
            OnPropertyChanged("Groups");

            this.IsLoading = true;
            try
            {
                // A cancelled reload still ends with Groups empty and IsLoading set back to false.
                IEnumerable<ANFilteredGroup> loadedGroups = await LoadGroupsAsync(database, serviceContext);
                if (!cancellationToken.IsCancellationRequested && loadedGroups != null)
                {
                    this._loadGroups.AddRange(loadedGroups);
                }

                // Raised even when nothing was added, so bindings see the final state.
                OnPropertyChanged("Groups");
            }
            finally
            {
                // In finally so the loading flag is reset even if loading throws.
                this.IsLoading = false;
            }
        }

        public override string ToString()
        {
            return DisplayName;
        }

        /// <summary>
        /// Equality is by display name only, so two filter types with the same name are
        /// interchangeable.
        /// </summary>
        public override int GetHashCode()
        {
            return (DisplayName == null) ? string.Empty.GetHashCode() : DisplayName.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (this == obj) return true;
            if (obj == null) return false;

            if (!(obj is ANFilterTypeViewModel)) return false;

            return ((ANFilterTypeViewModel)obj).DisplayName == DisplayName;
        }

        private async Task<IEnumerable<ANFilteredGroup>> LoadGroupsAsync(AFDatabase database, object serviceContext)
        {
            // The loader runs on a worker thread to keep the UI responsive.
            return await Task.Run<IEnumerable<ANFilteredGroup>>(() =>
            {
                try
                {
                    return this._groupLoader(database, serviceContext);
                }
                catch
                {
                    // Any loader failure is swallowed and replaced by a single All group with no
                    // count, so the list is never left empty.
                    return new ANFilteredGroup[] { ANFilteredGroup.AllFilterWithoutCount() };
                }
            });
        }        
    }
}
