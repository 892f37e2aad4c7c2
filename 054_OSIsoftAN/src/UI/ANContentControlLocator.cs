using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Threading;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// A generic class that manages mapping from view models to views.
    /// </summary>
    /// <typeparam name="TViewModel">The type of view model.</typeparam>
    /// <typeparam name="TView">The type of the view.</typeparam>
    internal abstract class ANContentControlLocator<TViewModel, TView> where TView : ContentControl
    {
        /// <summary>
        /// If set to true, locator reuses a cached instance of the view instead of creating a new one every time it is requested
        /// </summary>
        private readonly bool _supportsCachingViews;
        
        /// <summary>
        /// Maps keys to view types so that instances don't need to be constructed every time
        /// </summary>
        private readonly Dictionary<object, ANViewMapping> _cachedViewMappings = new Dictionary<object, ANViewMapping>();

        /// <summary>
        /// Initializes a new instance of the <see cref="ANContentControlLocator{TViewModel, TView}"/> class.
        /// </summary>
        /// <param name="supportsCachingViews">if set to <c>true</c> [supports caching views].</param>
        public ANContentControlLocator(bool supportsCachingViews)
        {
            _supportsCachingViews = supportsCachingViews;
        }

        /// <summary>
        /// Looks up a view type for a given view model type
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        /// <returns>A view for provided viewModel</returns>
        public TView GetViewForViewModel(TViewModel viewModel)
        {
            return GetViewForViewModel(viewModel, null);
        }

        /// <summary>
        /// Looks up a view type for a given view model type
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        /// <param name="removeViewModel">Action to call when viewModel is removed from the view</param>
        /// <param name="enableCache">by default cache is enabled</param>
        /// <returns>A view for provided viewModel</returns>
        public TView GetViewForViewModel(TViewModel viewModel, Action<TView> removeViewModel, bool enableCache = true)
        {
            // Returns null, not an exception, when there is no view model or no key, so callers
            // must handle a null view.
            if (viewModel == null)
            {
                return null;
            }

            object key = GetKeyForViewModel(viewModel);
            if (key == null)
            {
                return null;
            }

            ANViewMapping viewMapping;

            // A cached mapping is reused whenever one exists, even if enableCache is false; the
            // flag only controls whether a new mapping is stored.
            if (!_cachedViewMappings.TryGetValue(key, out viewMapping))
            {
                viewMapping = GetViewMappingForViewModelType(viewModel);
                if (enableCache)
                {
                    // Null mappings are also cached, so the lookup for that key is not attempted
                    // again and later requests return null.
                    _cachedViewMappings.Add(key, viewMapping);
                }
            }

            // _supportsCachingViews decides here whether a single view instance is reused;
            // enableCache only affects caching of the mapping.
            return viewMapping != null
                ? viewMapping.GetView(viewModel, removeViewModel, _supportsCachingViews)
                : null;
        }

        /// <summary>
        /// Looks up the key to which view type to use for a view model that's requested
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        /// <returns>The key for the view model, or null if there is none</returns>
        protected abstract object GetKeyForViewModel(TViewModel viewModel);

        /// <summary>
        /// Looks up a view type for a given view model type
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        /// <returns>The view mapping for the view model</returns>
        protected abstract ANViewMapping GetViewMappingForViewModelType(TViewModel viewModel);

        /// <summary>
        /// Defines a mapping from a view model to a view
        /// </summary>
        internal class ANViewMapping
        {
           /// <summary>
           /// A way to construct a new instance of the view, if no cached views are supported
           /// </summary>
           private readonly Func<TView> _getNewInstance;

           /// <summary>
           /// Sets the view model on the view -- supplied as a delegate to avoid reflection if possible
           /// </summary>
           private readonly Action<TView, TViewModel> _setViewModelOnView;

           /// <summary>
           /// Instance of the view to support cached views
           /// </summary>
           private ViewWithRemoveAction _cachedInstance;

           /// <summary>
           /// Avoiding thread abort on first construct failure by only doing one construct implicitly
           /// </summary>
           private bool _initializationFails;

           /// <summary>
           /// Initializes a new instance of the <see cref="ANViewMapping"/> class.
           /// </summary>
           /// <param name="getNewInstance">The get new instance.</param>
           /// <param name="setViewModelOnView">The set view model on view.</param>
           public ANViewMapping(Func<TView> getNewInstance, Action<TView, TViewModel> setViewModelOnView)
            {
                // Both delegates are required, because GetView calls them without checking for
                // null.
                if (getNewInstance == null)
                {
                    throw new ArgumentNullException("getNewInstance");
                }

                if (setViewModelOnView == null)
                {
                    throw new ArgumentNullException("setViewModelOnView");
                }

                _setViewModelOnView = setViewModelOnView;
                _getNewInstance = getNewInstance;
            }

            /// <summary>
            /// Sets the current view model and RemoveAction on the cached instance.
            /// Defaults to caching the view and remove action unless specified to false.
            /// </summary>
            /// <param name="viewModel">new view model being set on the view</param>
            /// <param name="removeViewModel">RemoveAction to be called on the later view model</param>
            /// <param name="useCache">if set to <c>true</c> [use cache]</param>
            /// <returns>
            /// Updated cached instance
            /// </returns>
            public TView GetView(TViewModel viewModel, Action<TView> removeViewModel, bool useCache)
            {
                // get a view based on the request
                var viewWithRemoveAction = GetViewAndRemoveAction(useCache);

                // Null is returned once construction has failed, and also when the factory
                // returned a null view.
                if (viewWithRemoveAction == null || viewWithRemoveAction.View == null)
                {
                    return null;
                }

                // set the viewModel on the view
                // performed asynchronously to allow unrelated rendering to occur
                if (Dispatcher.CurrentDispatcher != viewWithRemoveAction.View.Dispatcher)
                {
                    if (viewWithRemoveAction.RemoveAction != null)
                    {
                        viewWithRemoveAction.View.Dispatcher.BeginInvoke(viewWithRemoveAction.RemoveAction, viewWithRemoveAction.View);
                    }

                    viewWithRemoveAction.View.Dispatcher.BeginInvoke(_setViewModelOnView, viewWithRemoveAction.View, viewModel);
                }
                else
                {
                    if (viewWithRemoveAction.RemoveAction != null)
                    {
                        // The previous caller's remove action runs against the view before it is
                        // rebound to the new view model.
                        viewWithRemoveAction.RemoveAction(viewWithRemoveAction.View);
                    }

                    _setViewModelOnView(viewWithRemoveAction.View, viewModel);
                }

                // Saved for the next request on this view. A fresh uncached view holds none, so no
                // remove action runs for it.
                viewWithRemoveAction.RemoveAction = removeViewModel;

                return viewWithRemoveAction.View;
            }

            /// <summary>
            /// Gets the view and remove action.
            /// </summary>
            /// <param name="useCache">if set to <c>true</c> [use cache].</param>
            /// <returns>
            /// A new View if appropriate, a cached view if possible, or an empty view
            /// </returns>
            private ViewWithRemoveAction GetViewAndRemoveAction(bool useCache)
            {
                if (_initializationFails)
                {
                    return null;
                }

                var viewWithRemoveAction = _cachedInstance;

                // A new view is built when caching is off, when there is no usable instance yet,
                // or when the cached view's dispatcher is shutting down.
                if (!useCache || viewWithRemoveAction == null || viewWithRemoveAction.View == null
                    || viewWithRemoveAction.View.Dispatcher.HasShutdownStarted)
                {
                    try
                    {
                        viewWithRemoveAction = new ViewWithRemoveAction(_getNewInstance());
                    }
                    catch
                    {
                        // After one failure, later calls return null and the constructor is not
                        // tried again; the first exception is still rethrown to the caller.
                        _initializationFails = true;
                        throw;
                    }
                }

                if (useCache)
                {
                    // Only cached requests replace the stored instance; uncached views are never
                    // kept.
                    _cachedInstance = viewWithRemoveAction;
                }

                return viewWithRemoveAction;
            }

            /// <summary>
            /// Class to bundle the view and remove action together
            /// </summary>
            private class ViewWithRemoveAction
            {
                /// <summary>
                /// The the view
                /// </summary>
                public readonly TView View;

                /// <summary>
                /// Initializes a new instance of the <see cref="ViewWithRemoveAction"/> class.
                /// </summary>
                /// <param name="view">The view.</param>
                public ViewWithRemoveAction(TView view)
                {
                    this.View = view;
                }

                /// <summary>
                /// Gets or sets the view model's remove action
                /// </summary>
                public Action<TView> RemoveAction { get; set; }
            }
        }
    }
}
