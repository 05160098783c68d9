/*
 * Base for view models that build a data source of type T on a background task queue and show
 * progress in a MainBarView status object. RunTaskWithCompletion admits one task at a time through
 * a one-shot flag. It opens a read scope, runs the before-start step and queues the work. On
 * completion it runs the update step, closes the scope and clears the flag. LoadView follows this
 * path with CreateDataSource, switching the view state to Loading and then to View. Messages go
 * both to the status panel and to a file logger.
 */
using PropertyChangedLinker = PortfolioManager.Util.PropertyChangedLinker;
using System;
using System.Windows;
using System.Windows.Threading;
using DevExpress.Xpf.Core;
using PortfolioManager.Core;
using PortfolioManager.Util;
using PortfolioManager.Threading;
using Views;

public abstract class ViewModelBase<T> : ContextScopeBase, IDataRequest
{
    private readonly FileLabelFormatter m_Logger;
    private readonly PropertyChangedLinker.PropertyChangedLinks m_PropertyChangedLinks;
    private readonly Window m_Window;
    private readonly MainBarView m_ViewPanelState;
    /// <summary>
    /// Set while a task is in flight; a start request made while it is set is dropped, not queued.
    /// </summary>
    private readonly OneShotFlag m_TaskRunning;
    private readonly BackgroundTaskQueue m_BackgroundTaskQueue;

    protected abstract OptionalValue<T> CreateDataSource();

    protected ViewModelBase(Window window, BackgroundTaskQueue backgroundTaskQueue)
    {
        m_Logger = new FileLabelFormatter();
        // Any message routed to this callback throws NotSupportedException.
        m_PropertyChangedLinks = new PropertyChangedLinker.PropertyChangedLinks(message => { throw new NotSupportedException(); });
        m_TaskRunning = new OneShotFlag(false);
        m_BackgroundTaskQueue = backgroundTaskQueue;
        m_ViewPanelState = new MainBarView();
        m_Window = window;
    }

    protected FileLabelFormatter GetLogger()
    {
        return m_Logger;
    }

    protected PropertyChangedLinker.PropertyChangedLinks GetPropertyChangedLinks()
    {
        return m_PropertyChangedLinks;
    }

    protected Window GetWindow()
    {
        return m_Window;
    }

    protected Dispatcher GetDispatcher()
    {
        return GetWindow().Dispatcher;
    }

    public MainBarView ViewPanelState()
    {
        return m_ViewPanelState;
    }

    protected void LogMessage(string message, Exception exception)
    {
        ViewPanelState().AddStatusMessage(MessageType.Error, message);
        GetLogger().LogError(message, exception, StringResolver.GetString(-997567724), StringResolver.GetString(-997567576), 58);
    }

    protected void LogMessage(MessageType messageType, string message)
    {
        ViewPanelState().AddStatusMessage(messageType, message);
        // Only Error, Warning and Info are handled; any other value throws, after the status
        // message has already been added.
        switch (messageType)
        {
            case MessageType.Error:
                GetLogger().LogError(message, StringResolver.GetString(-997567724), StringResolver.GetString(-997567576), 68);
                break;
            case MessageType.Warning:
                GetLogger().LogWarning(message, StringResolver.GetString(-997567724), StringResolver.GetString(-997567576), 71);
                break;
            case MessageType.Info:
                GetLogger().LogInfo(message, StringResolver.GetString(-997567724), StringResolver.GetString(-997567576), 74);
                break;
            default: throw new InvalidEnumException(messageType, StringResolver.GetString(-997567576));
        }
    }

    protected void ShowErrorMessage(string title, string message)
    {
        // Posted to the window's dispatcher so it can be called from any thread; the call returns
        // before the box is shown.
        GetWindow().Dispatcher.BeginInvoke(new Action(() => DXMessageBox.Show(GetWindow(), message, title, MessageBoxButton.OK, MessageBoxImage.Hand)));
    }

    protected void RunTask(string beginMessage, Action action)
    {
        RunTaskWithCompletion(
            beginMessage,
            () => { },
            () =>
            {
                action();
                // A plain action yields no data, so the completion gets an empty result.
                return (OptionalValue<T>)ResultFactory.Empty();
            },
            result => { }
            );
    }

    protected void RunTaskWithCompletion(string beginMessage, Action beforeStart, Func<OptionalValue<T>> dataContextCreator, Action<OptionalValue<T>> updatedAction)
    {
        if (m_TaskRunning.TrySet())
        {
            BeginTask();
            beforeStart();
            m_BackgroundTaskQueue.AddTask<OptionalValue<T>>(beginMessage, dataContextCreator, result =>
            {
                updatedAction(result);
                EndTask();
            });
        }
    }

    private void BeginTask()
    {
        GetLogger().LogInfo(StringResolver.GetString(-997567599), StringResolver.GetString(-997567724), StringResolver.GetString(-997568394), 126);
        BeginReadScope();
    }

    private void EndTask()
    {
        GetLogger().LogInfo(StringResolver.GetString(-997568439), StringResolver.GetString(-997567724), StringResolver.GetString(-997568466), 134);
        // The scope is closed before the flag is cleared, so the next task cannot open its scope
        // while this one's is still open.
        EndScope();
        m_TaskRunning.TryReset();
    }

    public void LoadView()
    {
        RunTaskWithCompletion(StringResolver.GetString(-997568497), SetLoadingState, LoadDataSource, SetViewState);
    }

    protected virtual void SetLoadingState()
    {
        ViewPanelState().ViewPanelStateType = ViewState.Loading;
    }

    protected virtual void SetViewState(OptionalValue<T> result)
    {
        ViewPanelState().ViewPanelStateType = ViewState.View;
    }

    private OptionalValue<T> LoadDataSource()
    {
        try
        {
            return CreateDataSource();
        }
        catch (Exception exception)
        {
            // A failure is logged, shown in a dialog created through the dispatcher and returned
            // as an empty result instead of an exception, so the queued work returns normally to
            // its completion path.
            LogMessage(StringResolver.GetString(-997567680), exception);
            GetDispatcher().BeginInvoke(new Action(() =>
            {
                ErrorDialog errorDialog = new ErrorDialog(StringResolver.GetString(-997567680), exception, GetWindow());
                errorDialog.ShowDialog();
            }));
            return (OptionalValue<T>)ResultFactory.Empty();
        }
    }
}
