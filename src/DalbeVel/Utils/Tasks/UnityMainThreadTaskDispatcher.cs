using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace DalbeVel.Utils.Tasks
{
    /// <summary>
    /// Runs tasks queued from any thread, in order, on the main thread, each frame in Update; and
    /// completes the frame waits of TaskUtils.WaitOneFrame one frame after they were asked for.
    /// </summary>
    public class UnityMainThreadTaskDispatcher : MonoSingleton<UnityMainThreadTaskDispatcher>
    {
        /// <summary>
        /// Queues tasks for the dispatcher; never runs one inline, so the order holds.
        /// </summary>
        private class MainThreadTaskScheduler : TaskScheduler
        {
            private readonly ConcurrentQueue<Task> _tasks = new ConcurrentQueue<Task>();

            protected override void QueueTask(Task task) => _tasks.Enqueue(task);
            protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued) => false;
            protected override IEnumerable<Task> GetScheduledTasks() => _tasks.ToArray();

            public void RunQueuedTasks()
            {
                while (_tasks.TryDequeue(out Task task))
                {
                    TryExecuteTask(task);
                }
            }
        }

        private static readonly MainThreadTaskScheduler _taskScheduler = new MainThreadTaskScheduler();
        private static readonly ConcurrentQueue<TaskCompletionSource> _frameWaits = new ConcurrentQueue<TaskCompletionSource>();

        /// <summary>
        /// Asked for on the main thread, it makes sure a dispatcher is live to run what is queued.
        /// </summary>
        public static TaskScheduler taskScheduler
        {
            get
            {
                if (!Thread.CurrentThread.IsThreadPoolThread)
                {
                    _ = Instance;
                }
                return _taskScheduler;
            }
        }

        internal static Task WaitOneFrame()
        {
            var tcs = new TaskCompletionSource();
            _frameWaits.Enqueue(tcs);
            _ = taskScheduler;
            return tcs.Task;
        }

        private void Update()
        {
            for (int waiting = _frameWaits.Count; waiting > 0 && _frameWaits.TryDequeue(out TaskCompletionSource tcs); waiting--)
            {
                tcs.SetResult();
            }
            _taskScheduler.RunQueuedTasks();
        }
    }
}
