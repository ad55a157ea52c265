using System;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace DalbeVel.Utils.Tasks
{
    /// <summary>
    /// Task helpers for Unity's main thread, and the handler the Try* continuations report to.
    /// </summary>
    public static class TaskUtils
    {
        /// <summary>
        /// Told of each exception a Try* continuation's own code throws; logs it unless replaced.
        /// </summary>
        public static Action<Exception> tryExceptionHandler = Debug.LogException;

        /// <summary>
        /// Completes on the main thread one frame later.
        /// </summary>
        public static Task WaitOneFrame()
        {
            return UnityMainThreadTaskDispatcher.WaitOneFrame();
        }

        public static Task RunOnMainThread(Action action)
        {
            return Task.Factory.StartNew(action, CancellationToken.None, TaskCreationOptions.None, UnityMainThreadTaskDispatcher.taskScheduler);
        }

        /// <summary>
        /// Throws a faulted task's exception, or TaskCanceledException for a cancelled task.
        /// </summary>
        public static void DoTaskErrorPropogation(Task task)
        {
            if (task.IsFaulted)
            {
                throw task.Exception;
            }
            if (task.IsCanceled)
            {
                throw new TaskCanceledException(task);
            }
        }
    }
}
