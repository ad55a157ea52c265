using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace DalbeVel.Utils.Tasks
{
    /// <summary>
    /// Runs tasks queued from any thread, in order, on the main thread, each frame in Update; and
    /// completes the frame waits of TaskUtils.WaitOneFrame in the first frame after the one they
    /// were asked in.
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
        private static readonly ConcurrentQueue<(TaskCompletionSource tcs, int frame)> _frameWaits = new ConcurrentQueue<(TaskCompletionSource, int)>();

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
            _frameWaits.Enqueue((tcs, UnityEngine.Time.frameCount));
            _ = taskScheduler;
            return tcs.Task;
        }

        private void Update()
        {
            while (_frameWaits.TryPeek(out var wait) && wait.frame != UnityEngine.Time.frameCount)
            {
                _frameWaits.TryDequeue(out _);
                wait.tcs.SetResult();
            }
            _taskScheduler.RunQueuedTasks();
        }
    }
}
