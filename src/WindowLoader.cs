/*
 * Shows a LoadingWindow on its own STA background thread while the real window is built on the
 * calling thread. Opening starts that thread, blocks until the loading window has loaded, posts
 * any queued progress messages, then creates and shows the target window; its Loaded handler
 * closes the loading window, which shuts down the thread's dispatcher. A Thread can be started
 * only once, so one instance serves one open call.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using Views;

public sealed class WindowLoader<TWindow> :
    IDisposable
    where TWindow :
        Window
{
    private bool disposed;
    private readonly Thread thread;
    private LoadingWindow loadingWindow;
    private readonly Dispatcher mainDispatcher;
    private readonly Func<TWindow> windowProvider;
    /// <summary>
    /// Each queued action receives a callback that posts a message to the loading window.
    /// </summary>
    private readonly List<Action<Action<string>>> updateMessageSetCalls;
    private readonly ManualResetEventSlim windowInitialized;

    public WindowLoader(Func<TWindow> windowProvider)
    {
        this.windowProvider = windowProvider;
        mainDispatcher = Dispatcher.CurrentDispatcher;

        thread = new Thread(CreateLoadingWindow);
        // WPF windows need an STA thread; the background flag keeps this thread from holding the
        // process open.
        thread.SetApartmentState(ApartmentState.STA);
        thread.IsBackground = true;

        windowInitialized = new ManualResetEventSlim();
        updateMessageSetCalls = new List<Action<Action<string>>>();
    }

    public void QueueAction(Action<Action<string>> call)
    {
        updateMessageSetCalls.Add(call);
    }

    public bool TryOpenWindowWithMessages(out TWindow window, Window owner)
    {
        windowInitialized.Reset();

        thread.Start();

        // Waiting here ensures loadingWindow is assigned and loaded before anything is posted to
        // its dispatcher.
        windowInitialized.Wait();

        foreach (var call in updateMessageSetCalls)
        {
            //Each message will be updated in turn.
            UpdateMessageSet(StringResolver.GetString(-997621358));
            // The callback may post several messages; each is queued at DataBind priority on the
            // loading window's dispatcher, so they apply in order.
            call((message) => UpdateMessageSet(message));
        }

        UpdateMessageSet(StringResolver.GetString(-997621371));

        //Create the actual window to be viewed by the user
        if (DialogHelper.TryShowWindow<TWindow>(() => CreateWindow(), out window, owner))
        {
            return true;
        }

        // On failure the loading window is closed here, since WindowLoaded may not run.
        CloseLoadingWindow();

        return false;
    }

    public void ShowWindow(Window owner)
    {
        TryOpenWindowWithMessages(out TWindow window, owner);
    }

    public bool TryOpenWindow(out TWindow window, Window owner)
    {
        windowInitialized.Reset();

        thread.Start();

        windowInitialized.Wait();

        //Create the actual window to be viewed by the user
        if (DialogHelper.TryShowDialog<TWindow>(() => CreateWindow(), out window, owner))
        {
            return true;
        }

        CloseLoadingWindow();

        return false;
    }

    public void OpenWindow(Window owner)
    {
        TryOpenWindow(out TWindow window, owner);
    }

    private TWindow CreateWindow()
    {
        var window = windowProvider();
        
        window.Loaded += WindowLoaded;

        return window;
    }

    private void WindowLoaded(object sender, RoutedEventArgs eventArgs)
    {
        var window = (Window)sender;

        // ContextIdle defers the close until the new window's dispatcher has finished its
        // higher-priority work; unsubscribing stops a later Loaded from closing again.
        window.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new Action(() => CloseLoadingWindow()));

        window.Loaded -= WindowLoaded;
    }

    private void CreateLoadingWindow()
    {
        // Installs a dispatcher context on this thread so async continuations here return to its
        // dispatcher.
        SynchronizationContext.SetSynchronizationContext(new DispatcherSynchronizationContext(Dispatcher.CurrentDispatcher));

        loadingWindow = new LoadingWindow();
        loadingWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;

        loadingWindow.Loaded += (source, e) => loadingWindow_Loaded();

        // Closing shuts down this thread's dispatcher, letting Dispatcher.Run return and the
        // thread end.
        loadingWindow.Closed += (source, e) => Dispatcher.CurrentDispatcher.BeginInvokeShutdown(DispatcherPriority.Background);

        loadingWindow.Show();

        Dispatcher.Run();
    }

    private void loadingWindow_Loaded()
    {
        windowInitialized.Set();
    }

    private void CloseLoadingWindow()
    {
        // loadingWindow belongs to the background thread, so it is closed through its own
        // dispatcher.
        loadingWindow.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => CloseLoadingWindow_UIThread()));
    }
    
    private void UpdateMessageSet(string message)
    {
        loadingWindow.Dispatcher.BeginInvoke(DispatcherPriority.DataBind, new Action(() => loadingWindow.LoadingMessage = message));
    }

    protected void ThrowIfDisposed()
    {
        if (disposed)
        {
            throw new ObjectDisposedException(GetType().FullName);
        }
    }

    public void Dispose()
    {
        DisposeResources(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Only the wait handle is released; the thread and windows are left as they are.
    /// </summary>
    protected void DisposeResources(bool disposing)
    {
        if (!disposed)
        {
            if (disposing)
            {
                windowInitialized.Dispose();
            }

            disposed = true;
        }
    }

    private void CloseLoadingWindow_UIThread()
    {
        loadingWindow.Close();
    }
}
