/*
 * Starts the action as a task and chains a continuation that, if the action threw, logs the
 * failure and shows each inner exception's message in the main window. The continuation uses the
 * caller's synchronization context when there is one, so window calls run there.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

public static class BackgroundTaskRunner
{
    // Runs an action in the background; failures are logged and shown in the main window
    public static Task RunWithFaultLogging(Action action)
    {
        return Task.Factory.StartNew(
            action
        ).ContinueWith(delegate (Task task)
        {
            AggregateException aggregateException = task.Exception;
            // A null exception means the action finished without throwing.
            if (aggregateException == null)
            {
                return;
            }
            ErrorReporter.Log(aggregateException, StringTable.Get(493));
            foreach (Exception inner in aggregateException.InnerExceptions)
            {
                try
                {
                    MainWindow.Instance?.AddMessage(inner.Message);
                }
                catch (Exception ex)
                {
                    // Logging here instead of rethrowing lets the remaining messages still be
                    // shown.
                    ErrorReporter.Log(ex, StringTable.Get(493));
                }
            }
        }, CancellationToken.None, TaskContinuationOptions.None, SynchronizationContext.Current != null ? TaskScheduler.FromCurrentSynchronizationContext() : TaskScheduler.Default);
    }
}
