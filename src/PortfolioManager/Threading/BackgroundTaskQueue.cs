/*
 * Runs work off the calling thread after an optional delay, with a timer doing the batching.
 * Callers enqueue items through AddTask into a concurrent queue. On each tick of a
 * MarketHoursTimer, TaskQueueTimerCallback moves those items into a pending list keyed by
 * StringKey, then starts every item whose delay has passed on a TaskFactory and removes it from
 * that list. A result goes to its completion callback through the dispatcher chosen when the item
 * was added, and StatusMessage reports progress while work runs. The key set is touched only
 * inside the timer callback, while AddTask may be called from any thread.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using PortfolioManager.Util.Binding;

namespace PortfolioManager.Threading {
    public class BackgroundTaskQueue : BindableObject, IDisposable {
        private bool IsDisposed;
        private readonly Dispatcher dispatcher;
        private readonly MarketHoursTimer taskQueueTimer;
        private readonly TaskFactory taskFactory;
        /// <summary>
        /// Hand-off point from AddTask callers; it is emptied on each timer tick.
        /// </summary>
        private readonly ConcurrentQueue<DispatchedWorkItem> backgroundTasksQueue;
        /// <summary>
        /// Keys of the items now pending in the list, so that an incoming item whose key is already
        /// pending can be dropped.
        /// </summary>
        private readonly HashSet<StringKey> backgroundTaskKeys;
        /// <summary>
        /// Items waiting for their delay to pass; exposed for binding through
        /// BackgroundTasksObservableCollection and counted for the status message.
        /// </summary>
        private readonly DispatchedList<DispatchedWorkItem> backgroundTasksObservableCollection;
        private string statusMessage;

        public BackgroundTaskQueue() {
            // Captured on the constructing thread and used for completion callbacks when AddTask
            // is called from a thread with no dispatcher.
            dispatcher = Dispatcher.CurrentDispatcher;
            backgroundTasksQueue = new ConcurrentQueue<DispatchedWorkItem>();
            backgroundTaskKeys = new HashSet<StringKey>();
            backgroundTasksObservableCollection = new DispatchedList<DispatchedWorkItem>();
            taskFactory = new TaskFactory();
            taskQueueTimer = new MarketHoursTimer(TaskQueueTimerCallback, 1000L);
            taskQueueTimer.Resume();
        }

        public DispatchedList<DispatchedWorkItem> BackgroundTasksObservableCollection {
            get { return backgroundTasksObservableCollection; }
        }

        public string StatusMessage {
            get { return statusMessage; }
            private set { SetProperty(ref statusMessage, value, () => NameOf(() => StatusMessage), new { StatusMessage }); }
        }

        #region AddTask

        public void AddTask(string description, Action task) {
            CheckIfDisposed();

            // Each overload without a key gets a fresh Guid key, so only the overloads that take a
            // StringKey can collide with an item already pending.
            var id = Guid.NewGuid();
            var backgroundTaskID = new StringKey(id.ToString());
            AddTask(backgroundTaskID, description, 0, task, null);
        }

        public void AddTask(string description, Action task, Action taskCompleted) {
            CheckIfDisposed();

            var id = Guid.NewGuid();
            var backgroundTaskID = new StringKey(id.ToString());
            AddTask(backgroundTaskID, description, 0, task, taskCompleted);
        }

        public void AddTask(string description, int secondsDelay, Action task) {
            CheckIfDisposed();

            var id = Guid.NewGuid();
            var backgroundTaskID = new StringKey(id.ToString());
            AddTask(backgroundTaskID, description, secondsDelay, task, null);
        }

        public void AddTask(string description, int secondsDelay, Action task, Action taskCompleted) {
            CheckIfDisposed();

            var id = Guid.NewGuid();
            var backgroundTaskID = new StringKey(id.ToString());
            AddTask(backgroundTaskID, description, secondsDelay, task, taskCompleted);
        }

        public void AddTask(StringKey backgroundTaskID, string description, int secondsDelay, Action task) {
            CheckIfDisposed();
            AddTask(backgroundTaskID, description, secondsDelay, task, null);
        }

        public void AddTask(StringKey backgroundTaskID, string description, int secondsDelay, Action task,
                            Action taskCompleted) {
            CheckIfDisposed();

            // Adapts the Action to the generic path with T = bool; the false result is never read,
            // because the completion wrapper ignores its argument.
            var wrappedTask = new Func<bool>(() => {
                task();
                return false;
            });

            Action<bool> wrappedTaskCompleted = null;
            if (taskCompleted != null) {
                wrappedTaskCompleted = t => { taskCompleted(); };
            }

            AddTask(backgroundTaskID, description, secondsDelay, wrappedTask, wrappedTaskCompleted);
        }

        public void AddTask<T>(string description, Func<T> task, Action<T> taskCompleted) {
            CheckIfDisposed();
            var id = Guid.NewGuid();
            var backgroundTaskID = new StringKey(id.ToString());
            AddTask(backgroundTaskID, description, 0, task, taskCompleted);
        }

        public void AddTask<T>(string description, int secondsDelay, Func<T> task, Action<T> taskCompleted) {
            CheckIfDisposed();
            var id = Guid.NewGuid();
            var backgroundTaskID = new StringKey(id.ToString());
            AddTask(backgroundTaskID, description, secondsDelay, task, taskCompleted);
        }

        public void AddTask<T>(StringKey backgroundTaskID, string description, int secondsDelay, Func<T> task,
                               Action<T> taskCompleted) {
            CheckIfDisposed();

            // Results are boxed to object so items of every T share one queue; the completion
            // wrapper casts back to T.
            var wrappedTask = new Func<object>(() => task());

            Action<object> wrappedTaskCompleted = null;
            if (taskCompleted != null) {
                wrappedTaskCompleted = o => taskCompleted((T)o);
            }

            // The calling thread's dispatcher, or the queue's own when that thread has none (a
            // pool thread), so the completion callback runs where a message loop serves it.
            var taskDispatcher = Dispatcher.FromThread(System.Threading.Thread.CurrentThread) ?? dispatcher;
            var queueItem = new DispatchedWorkItem(taskDispatcher, backgroundTaskID, description, secondsDelay, wrappedTask, wrappedTaskCompleted);
            backgroundTasksQueue.Enqueue(queueItem);
        }

        #endregion

        private void TaskQueueTimerCallback(object state) {
            DispatchedWorkItem backgroundTask;
            // An item whose key is already pending is discarded rather than merged, so the earlier
            // item's delay, work and callback are the ones kept.
            while (backgroundTasksQueue.TryDequeue(out backgroundTask)) {
                if (!backgroundTaskKeys.Contains(backgroundTask.GetKey())) {
                    backgroundTaskKeys.Add(backgroundTask.GetKey());
                    backgroundTasksObservableCollection.Add(backgroundTask);
                }
            }

            var now = DateTime.Now;
            // ToList takes a snapshot so items can be removed inside the loop. For example, an
            // item created at 10:00:00 with a 5 second delay starts on the first tick strictly
            // after 10:00:05; with a delay of 0 it starts on the next tick.
            foreach (var bkgTask in backgroundTasksObservableCollection.ToList()) {
                if (now > bkgTask.CreatedAt.AddSeconds(bkgTask.GetSecondsDelay())) {
                    backgroundTasksObservableCollection.Remove(bkgTask);
                    // The key is freed as the item starts, so the same key can be queued again
                    // while this item is still running.
                    backgroundTaskKeys.Remove(bkgTask.GetKey());
                    ExecuteBackgroundTask(bkgTask);
                }
            }
        }

        private void ExecuteBackgroundTask(DispatchedWorkItem backgroundTask) {
            var taskContext = new TaskContext(backgroundTasksObservableCollection, backgroundTask);
            taskFactory.StartNew(state => {
                var context = (TaskContext)state;
                // The count is taken after this item has left the list, so it shows only the items
                // still waiting.
                StatusMessage = ConstructStatusMessage(backgroundTask.Description, context.Tasks.Count);
                try {
                    // If the work throws, the callback is skipped and the exception stays in the
                    // started Task; the finally block still resets the status.
                    var result = context.GetWorkItem().GetValueFactory().Invoke();
                    if (backgroundTask.GetCallback() != null) {
                        // Dispatcher.Invoke is synchronous, so this worker thread waits until the
                        // callback has run on the dispatcher's thread.
                        backgroundTask.GetDispatcher().Invoke(backgroundTask.GetCallback(), new object[] { result });
                    }
                } finally {
                    StatusMessage = "Ready";
                }
            }, taskContext);
        }

        /// <summary>
        /// For example, "Quotes" with 2 items left gives "Processing Quotes (2 tasks left in
        /// queue)"; with 1 it says "task", and with 0 the suffix is left off.
        /// </summary>
        private static string ConstructStatusMessage(string taskDescription, int tasksInQueue) {
            var message = string.Format("Processing {0}", taskDescription);
            if (tasksInQueue > 0) {
                var pendingTasks = tasksInQueue > 1 ? "tasks" : "task";
                message += string.Format(" ({0} {1} left in queue)", tasksInQueue, pendingTasks);
            }
            return message;
        }

        protected virtual void CheckIfDisposed() {
            if (IsDisposed) {
                throw new ObjectDisposedException(GetType().FullName);
            }
        }

        #region IDisposable

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases the timer and the pending list only on the first call; after that, every
        /// AddTask overload throws ObjectDisposedException.
        /// </summary>
        protected virtual void Dispose(bool disposing) {
            if (!IsDisposed) {
                if (disposing) {
                    taskQueueTimer.Dispose();
                    backgroundTasksObservableCollection.Dispose();
                }
                IsDisposed = true;
            }
        }

        #endregion
    }
}
