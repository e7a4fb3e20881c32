// Stand-in for the host (VSTO runtime and the Office add-in loader), not the real API:
// Microsoft.Office.Tools.AddInBase, Microsoft.Office.Tools.Excel.ApplicationFactory,
// Microsoft.VisualStudio.Tools.Applications.Runtime.StartupObjectAttribute. (Extensibility.IDTExtensibility2
// and stdole.IPictureDisp come from the real interop types of the stdole NuGet package.)
// Written from the add-in's call sites plus the entry points the host program calls.
using System;
using Microsoft.Office.Tools.Ribbon;

namespace Microsoft.Office.Tools
{
    public abstract class AddInBase : IDisposable
    {
        readonly IServiceProvider serviceProvider;
        object automationObject;
        bool automationRequested;

        protected AddInBase(Microsoft.Office.Tools.Excel.ApplicationFactory factory, IServiceProvider serviceProvider, string primaryCookie, string identifier)
        {
            this.serviceProvider = serviceProvider;
        }

        public event EventHandler Startup;
        public event EventHandler Shutdown;

        protected virtual void Initialize() { }
        protected virtual void FinishInitialization() => OnStartup();
        protected virtual void OnStartup() => Startup?.Invoke(this, EventArgs.Empty);
        protected virtual void OnShutdown() => Shutdown?.Invoke(this, EventArgs.Empty);

        // Host items (the Application) come from the host's service provider.
        protected T GetHostItem<T>(Type type, string cookie) => (T)serviceProvider?.GetService(type);

        protected virtual object RequestComAddInAutomationService() => null;
        protected virtual IRibbonExtension[] CreateRibbonObjects() => new IRibbonExtension[0];

        // Entry points for the host program, in the order the VSTO loader uses them.
        public void HostInitialize() => Initialize();
        public void HostFinishInitialization() => FinishInitialization();
        public IRibbonExtension[] CreateRibbons() => CreateRibbonObjects() ?? new IRibbonExtension[0];
        public object GetAutomationObject()
        {
            if (!automationRequested) { automationObject = RequestComAddInAutomationService(); automationRequested = true; }
            return automationObject;
        }
        public void HostShutdown() => OnShutdown();

        public void Dispose() { Dispose(true); GC.SuppressFinalize(this); }
        protected virtual void Dispose(bool disposing) { }
    }
}

namespace Microsoft.Office.Tools.Excel
{
    public class ApplicationFactory
    {
        readonly RibbonFactory ribbonFactory = new RibbonFactory();
        public RibbonFactory GetRibbonFactory() => ribbonFactory;
    }
}

namespace Microsoft.VisualStudio.Tools.Applications.Runtime
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class StartupObjectAttribute : Attribute
    {
        public StartupObjectAttribute(int index) { Index = index; }
        public int Index { get; }
    }
}
