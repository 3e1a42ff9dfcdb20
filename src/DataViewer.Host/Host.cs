using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Hosting;

namespace DataViewer.Host
{
    /// <summary>
    /// Does what a MAUI platform does for the app, without a screen: a UI thread with its dispatcher,
    /// the file picker, the app built by MauiProgram, and its window with a handler on the app's services.
    /// </summary>
    public class FleetHost
    {
        readonly UiThread ui = new UiThread();

        public Window Window { get; private set; }

        public FleetHost()
        {
            DispatcherProvider.SetCurrent(ui);
            NamedFilePicker.Register();
            Run(() =>
            {
                MauiApp app = MauiProgram.CreateMauiApp();
                var context = new MauiContext(app.Services);
                var application = app.Services.GetRequiredService<IApplication>();
                Window = (Window)application.CreateWindow(new ActivationState(context));
                Window.Handler = new WindowHandler(context);
                // As a platform's shell renderer does: create the page of the shown shell content.
                if (Window.Page is Shell shell)
                    ((IShellContentController)shell.CurrentItem.CurrentItem.CurrentItem).GetOrCreateContent();
            });
        }

        /// <summary>
        /// The page the user sees: the top of the navigation stack.
        /// </summary>
        public Page CurrentPage => Run(() => Window.Page is Shell shell ? shell.CurrentPage : Window.Page);

        public void Run(Action action) => Run(() => { action(); return 0; });

        /// <summary>
        /// Runs the function on the UI thread and waits for its result.
        /// </summary>
        public T Run<T>(Func<T> function)
        {
            if (!ui.IsDispatchRequired)
                return function();
            var done = new TaskCompletionSource<T>();
            ui.Dispatch(() =>
            {
                try { done.SetResult(function()); }
                catch (Exception e) { done.SetException(e); }
            });
            return done.Task.GetAwaiter().GetResult();
        }

        /// <summary>
        /// Waits until the condition, checked on the UI thread, holds; false after the timeout.
        /// </summary>
        public bool WaitFor(Func<bool> condition, int milliseconds = 10000)
        {
            var until = DateTime.UtcNow.AddMilliseconds(milliseconds);
            while (!Run(condition))
            {
                if (DateTime.UtcNow > until)
                    return false;
                Thread.Sleep(20);
            }
            return true;
        }

        /// <summary>
        /// The window's handler: it only hands the MAUI context to the pages.
        /// </summary>
        class WindowHandler : IElementHandler
        {
            public WindowHandler(IMauiContext context) => MauiContext = context;

            public object PlatformView => null;
            public IElement VirtualView { get; private set; }
            public IMauiContext MauiContext { get; private set; }

            public void SetMauiContext(IMauiContext mauiContext) => MauiContext = mauiContext;
            public void SetVirtualView(IElement view) => VirtualView = view;
            public void UpdateValue(string property) { }
            public void Invoke(string command, object args = null) { }
            public void DisconnectHandler() { }
        }
    }
}
