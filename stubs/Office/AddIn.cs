// Stand-in for the add-in runtime of the Visual Studio Tools for Office (Microsoft.Office.Tools,
// Microsoft.Office.Tools.Excel): the add-in base class, its factory and the host's start and stop calls.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using Microsoft.Office.Tools.Ribbon;
using XL = Microsoft.Office.Interop.Excel;

namespace Microsoft.Office.Tools
{
    /// <summary>The cached-data host of a document customization; add-ins have none.</summary>
    public interface IDataHost
    {
        bool IsCacheInitialized { get; }
        void FillCachedData(object hostItem);
        void StartCaching(object hostItem, string memberName);
        void StopCaching(object hostItem, string memberName);
        bool IsCached(object hostItem, string memberName);
        bool NeedsFill(object hostItem, string memberName);
    }

    public class CustomTaskPaneCollection : Component, ISupportInitialize
    {
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class SmartTagCollection : Component, ISupportInitialize
    {
        public void BeginInit() { }
        public void EndInit() { }
    }

    /// <summary>
    /// Base of ThisAddIn. The host creates the add-in with its factory, then calls Start (initialize,
    /// Startup, ribbons created and loaded) and at the end Stop (Shutdown).
    /// </summary>
    public abstract class AddInBase : Component, ISupportInitialize
    {
        private readonly Microsoft.Office.Tools.Excel.ApplicationFactory factory;

        protected AddInBase(Microsoft.Office.Tools.Excel.ApplicationFactory factory, IServiceProvider serviceProvider, string primaryCookie, string identifier)
        {
            this.factory = factory;
        }

        public event EventHandler Startup;
        public event EventHandler Shutdown;

        public IList<RibbonBase> Ribbons { get; } = new List<RibbonBase>();

        protected IDataHost DataHost => null;

        protected T GetHostItem<T>(Type type, string cookie) => (T)(object)factory.Application;

        protected virtual void Initialize() { }
        protected virtual void InitializeDataBindings() { }
        protected virtual void FinishInitialization() { }
        protected virtual void OnStartup() => Startup?.Invoke(this, EventArgs.Empty);
        protected virtual void OnShutdown() => Shutdown?.Invoke(this, EventArgs.Empty);

        /// <summary>The designer ribbons of the add-in's assembly, each made with its parameterless constructor.</summary>
        protected virtual IRibbonExtension[] CreateRibbonObjects()
        {
            List<IRibbonExtension> ribbons = new List<IRibbonExtension>();
            foreach (Type type in GetType().Assembly.GetTypes())
                if (typeof(RibbonBase).IsAssignableFrom(type) && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null)
                    ribbons.Add((IRibbonExtension)Activator.CreateInstance(type));
            return ribbons.ToArray();
        }

        public void BeginInit() { }
        public void EndInit() { }

        /// <summary>What the host does when it loads the add-in.</summary>
        public void Start()
        {
            Initialize();
            InitializeDataBindings();
            FinishInitialization();
            foreach (IRibbonExtension ribbon in CreateRibbonObjects())
            {
                Ribbons.Add((RibbonBase)ribbon);
                ((RibbonBase)ribbon).PerformLoad();
            }
        }

        /// <summary>What the host does when it closes.</summary>
        public void Stop() => OnShutdown();
    }
}

namespace Microsoft.Office.Tools.Excel
{
    /// <summary>Hands the add-in the host application and the ribbon factory.</summary>
    public class ApplicationFactory
    {
        private readonly RibbonFactory ribbonFactory = new RibbonFactory();

        public ApplicationFactory(XL.Application application) { Application = application; }

        public XL.Application Application { get; }

        public RibbonFactory GetRibbonFactory() => ribbonFactory;

        public CustomTaskPaneCollection CreateCustomTaskPaneCollection(IServiceProvider serviceProvider, object container, string primaryCookie, string identifier, object containerComponent) => new CustomTaskPaneCollection();

        public SmartTagCollection CreateSmartTagCollection(IServiceProvider serviceProvider, object container, string primaryCookie, string identifier, object containerComponent) => new SmartTagCollection();
    }
}

namespace Microsoft.VisualStudio.Tools.Applications.Runtime
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class StartupObjectAttribute : Attribute
    {
        public StartupObjectAttribute(int index) { }
    }
}
