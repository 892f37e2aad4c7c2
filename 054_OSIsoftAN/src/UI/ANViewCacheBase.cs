/*
 * Maps view-model types to views by reflecting over the executing assembly once, at construction.
 * Each type assignable to TView that implements IANView<T> adds one mapping per T. A mapping pairs
 * a factory that creates the view by its full name with a setter that assigns the view model. A
 * lookup takes the first mapping whose T is assignable from the view model's runtime type, so a
 * mapping for a base view-model class also serves derived ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace OSIsoft.AN.UI
{
    internal abstract class ANViewCacheBase<TView> : ANContentControlLocator<object, TView> where TView : ContentControl
    {
        protected ANViewCacheBase(bool supportsCachingViews) : base(supportsCachingViews)
        {
            _viewModelTypeToViewMappingList = GetViewMappings();
        }

        /// <summary>
        /// The key is the exact runtime type, so distinct view-model classes give distinct keys
        /// even when they resolve to the same mapping.
        /// </summary>
        protected override object GetKeyForViewModel(object viewModel)
        {
            if (viewModel == null)
            {
                throw new ArgumentNullException("viewModel");
            }

            return viewModel.GetType();
        }

        /// <summary>
        /// The first match in list order wins, and that order follows reflection order over types
        /// and interfaces. It returns null when no mapping fits.
        /// </summary>
        protected override ANViewMapping GetViewMappingForViewModelType(object viewModel)
        {
            if (viewModel == null)
            {
                throw new ArgumentNullException("viewModel");
            }

            Type viewModelType = viewModel.GetType();
            foreach (var mapping in _viewModelTypeToViewMappingList)
            {
                if (mapping.Item1.IsAssignableFrom(viewModelType))
                {
                    return mapping.Item2;
                }
            }

            return null;
        }

        private static List<Tuple<Type, ANViewMapping>> GetViewMappings()
        {
            var viewModelToViewMappingList = new List<Tuple<Type, ANViewMapping>>();

            IEnumerable<Type> viewTypes = Assembly.GetExecutingAssembly().GetTypes().Where(type => 
            typeof(TView).IsAssignableFrom(type) && 
            type.GetInterfaces().Any(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IANView<>)));

            foreach (Type typeWithInterface in viewTypes)
            {
                IEnumerable<Type> viewModelTypes = typeWithInterface.GetInterfaces().Where(interfaceType =>
                    interfaceType.IsGenericType &&
                    interfaceType.GetGenericTypeDefinition() == typeof(IANView<>)).Select(interfaceType =>
                        interfaceType.GetGenericArguments()[0]);

                // The setter is generic in the view-model type, which is only known at run time,
                // so it is fetched by reflection and closed with MakeGenericMethod for each T.
                MethodInfo getViewModelMethod = typeof(ANViewCacheBase<TView>).GetMethod("GetViewModelSetterForView", BindingFlags.Static | BindingFlags.NonPublic);

                foreach (Type viewModelType in viewModelTypes)
                {
                    Action<TView, object> viewModelSetter = getViewModelMethod.MakeGenericMethod(viewModelType).Invoke(null, new object[] { }) as Action<TView, object>;
                    string viewTypeName = typeWithInterface.FullName;
                    // Captures the type and builds a new view through its public parameterless
                    // constructor on every call.
                    Func<TView> viewConstructor = () => typeWithInterface.Assembly.CreateInstance(viewTypeName) as TView;

                    viewModelToViewMappingList.Add(new Tuple<Type, ANViewMapping>(viewModelType, new ANViewMapping(viewConstructor, viewModelSetter)));
                }
            }

            return viewModelToViewMappingList;
        }

        /// <summary>
        /// The returned setter does nothing when the view or the view model is not of the expected
        /// type.
        /// </summary>
        private static Action<TView, object> GetViewModelSetterForView<TViewModel>()
        {
            return (view, viewModel) =>
            {
                if (view is IANView<TViewModel> && viewModel is TViewModel)
                {
                    (view as IANView<TViewModel>).ViewModel = (TViewModel)viewModel;
                }
            };
        }

        private readonly List<Tuple<Type, ANViewMapping>> _viewModelTypeToViewMappingList;
    }
}
