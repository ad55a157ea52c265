/*
 * Extension methods that chain follow-up work onto Task and Task<T> in a Unity program. The
 * OnMainThread forms schedule their continuations on UnityMainThreadTaskDispatcher.taskScheduler.
 * The ContinueWithTask forms flatten continuations that return tasks: they complete a
 * TaskCompletionSource from the inner task, and ApplyToTCS copies a finished task's status onto
 * it. ContinueWithWaitOneFrame delays an outcome by the wait that TaskUtils.WaitOneFrame provides,
 * and ContinueWithWaitUntil repeats that wait until a predicate holds. The TryContinueWith forms
 * hand the antecedent to TaskUtils.DoTaskErrorPropogation, and every Try form passes exceptions
 * thrown by the caller's code to TaskUtils.tryExceptionHandler.
 */
using System;
using System.Threading.Tasks;
using UnityEngine;
using DalbeVel.Utils.Tasks;

/**
 * A set of useful Extension Methods for dealing with Tasks - particularly in a Unity setting.
 * 
 * - ContinueWithOnMainThread: Runs continuation action on main thread.
 * 
 * - ContinueWithWaitOneFrame: Waits a frame in a Task.
 * 
 * - ContinueWithWaitUntil: Waits until a condition is fulfilled in a Task.
 * 
 * - TryContinueWith: Catches exceptions in continuation action properly. Normally, exceptions are handled as though the Task was faulted.
 * 
 **/

public static class TaskExtensions
{
    /// <summary>
    /// Schedules continuationAction on UnityMainThreadTaskDispatcher.taskScheduler instead of
    /// TaskScheduler.Current, which a plain ContinueWith would use. No continuation options are
    /// passed, so the action runs whether self succeeded, faulted or was canceled, and it must
    /// inspect the task it receives.
    /// </summary>
    public static Task ContinueWithOnMainThread(this Task self, Action<Task> continuationAction)
    {
        TaskScheduler scheduler = UnityMainThreadTaskDispatcher.taskScheduler;
        return self.ContinueWith(continuationAction, scheduler);
    }

    /// <summary>
    /// The action reads the value through its argument, whose Result rethrows if self faulted or
    /// was canceled.
    /// </summary>
    public static Task ContinueWithOnMainThread<T>(this Task<T> self, Action<Task<T>> continuationAction)
    {
        TaskScheduler scheduler = UnityMainThreadTaskDispatcher.taskScheduler;
        return self.ContinueWith(continuationAction, scheduler);
    }

    /// <summary>
    /// The returned Task&lt;RT&gt; carries the function's return value, and an exception thrown by
    /// the function faults it.
    /// </summary>
    public static Task<RT> ContinueWithOnMainThread<RT>(this Task self, Func<Task, RT> continuationAction)
    {
        TaskScheduler scheduler = UnityMainThreadTaskDispatcher.taskScheduler;
        return self.ContinueWith(continuationAction, scheduler);
    }

    public static Task<RT> ContinueWithOnMainThread<T, RT>(this Task<T> self, Func<Task<T>, RT> continuationAction)
    {
        TaskScheduler scheduler = UnityMainThreadTaskDispatcher.taskScheduler;
        return self.ContinueWith(continuationAction, scheduler);
    }


    /// <summary>
    /// Flattens a continuation that itself returns a task. ContinueWith alone would give a
    /// Task&lt;Task&lt;TR&gt;&gt;; here tcs.Task finishes only when the inner task does, and
    /// ApplyToTCS copies over its result, fault or cancellation. The outer continuation runs on any
    /// outcome of self, so continuationTaskAction gets the finished task and must handle a fault
    /// itself.
    /// </summary>
    public static Task<TR> ContinueWithTask<T, TR>(this Task<T> self, Func<Task<T>, Task<TR>> continuationTaskAction)
    {
        TaskCompletionSource<TR> tcs = new TaskCompletionSource<TR>();
        self.ContinueWith((tr) => {
            try
            {
                // ApplyToTCS is called from a continuation, so tr2 has finished and its default
                // branch is not reached from here. If continuationTaskAction returns null, this
                // line throws NullReferenceException, which the catch turns into a fault of tcs.
                continuationTaskAction(tr).ContinueWith((tr2) => {
                    tr2.ApplyToTCS(tcs);
                });
            }
            catch (Exception exceptionToPropogate)
            {
                // An exception thrown synchronously by continuationTaskAction, before it returns a
                // task, faults tcs directly.
                tcs.SetException(exceptionToPropogate);
            }
        });
        return tcs.Task;
    }

    /// <summary>
    /// Same flattening with a non-generic TaskCompletionSource, so only completion, fault or
    /// cancellation is passed on, never a value.
    /// </summary>
    public static Task ContinueWithTask<T>(this Task<T> self, Func<Task<T>, Task> continuationTaskAction)
    {
        TaskCompletionSource tcs = new TaskCompletionSource();
        self.ContinueWith((tr) => {
            try
            {
                continuationTaskAction(tr).ContinueWith((tr2) => {
                    tr2.ApplyToTCS(tcs);
                });
            }
            catch (Exception exceptionToPropogate)
            {
                tcs.SetException(exceptionToPropogate);
            }
        });
        return tcs.Task;
    }

    /// <summary>
    /// The source is a plain Task. continuationTaskAction still receives it finished, even when it
    /// faulted or was canceled.
    /// </summary>
    public static Task<TR> ContinueWithTask<TR>(this Task self, Func<Task, Task<TR>> continuationTaskAction)
    {
        TaskCompletionSource<TR> tcs = new TaskCompletionSource<TR>();
        self.ContinueWith((tr) => {
            try
            {
                continuationTaskAction(tr).ContinueWith((tr2) => {
                    tr2.ApplyToTCS(tcs);
                });
            }
            catch (Exception exceptionToPropogate)
            {
                tcs.SetException(exceptionToPropogate);
            }
        });
        return tcs.Task;
    }

    public static Task ContinueWithTask(this Task self, Func<Task, Task> continuationTaskAction)
    {
        TaskCompletionSource tcs = new TaskCompletionSource();
        self.ContinueWith((tr) => {
            try
            {
                continuationTaskAction(tr).ContinueWith((tr2) => {
                    tr2.ApplyToTCS(tcs);
                });
            }
            catch (Exception exceptionToPropogate)
            {
                tcs.SetException(exceptionToPropogate);
            }
        });
        return tcs.Task;
    }

    /// <summary>
    /// Same flattening as ContinueWithTask, except that both the call to continuationTaskAction and
    /// the copy of the inner task's outcome are scheduled on
    /// UnityMainThreadTaskDispatcher.taskScheduler, so tcs is set from a continuation on that
    /// scheduler.
    /// </summary>
    public static Task<TR> ContinueWithTaskOnMainThread<T, TR>(this Task<T> self, Func<Task<T>, Task<TR>> continuationTaskAction)
    {
        TaskCompletionSource<TR> tcs = new TaskCompletionSource<TR>();
        self.ContinueWithOnMainThread((tr) => {
            try
            {
                // The inner task may run on any scheduler of its own. Only the continuation that
                // applies its outcome is moved to the dispatcher's scheduler.
                continuationTaskAction(tr).ContinueWithOnMainThread((tr2) => {
                    tr2.ApplyToTCS(tcs);
                });
            }
            catch (Exception exceptionToPropogate)
            {
                tcs.SetException(exceptionToPropogate);
            }
        });
        return tcs.Task;
    }

    public static Task ContinueWithTaskOnMainThread<T>(this Task<T> self, Func<Task<T>, Task> continuationTaskAction)
    {
        TaskCompletionSource tcs = new TaskCompletionSource();
        self.ContinueWithOnMainThread((tr) => {
            try
            {
                continuationTaskAction(tr).ContinueWithOnMainThread((tr2) => {
                    tr2.ApplyToTCS(tcs);
                });
            }
            catch (Exception exceptionToPropogate)
            {
                tcs.SetException(exceptionToPropogate);
            }
        });
        return tcs.Task;
    }

    public static Task<TR> ContinueWithTaskOnMainThread<TR>(this Task self, Func<Task, Task<TR>> continuationTaskAction)
    {
        TaskCompletionSource<TR> tcs = new TaskCompletionSource<TR>();
        self.ContinueWithOnMainThread((tr) => {
            try
            {
                continuationTaskAction(tr).ContinueWithOnMainThread((tr2) => {
                    tr2.ApplyToTCS(tcs);
                });
            }
            catch (Exception exceptionToPropogate)
            {
                tcs.SetException(exceptionToPropogate);
            }
        });
        return tcs.Task;
    }

    public static Task ContinueWithTaskOnMainThread(this Task self, Func<Task, Task> continuationTaskAction)
    {
        TaskCompletionSource tcs = new TaskCompletionSource();
        self.ContinueWithOnMainThread((tr) => {
            try
            {
                continuationTaskAction(tr).ContinueWithOnMainThread((tr2) => {
                    tr2.ApplyToTCS(tcs);
                });
            }
            catch (Exception exceptionToPropogate)
            {
                tcs.SetException(exceptionToPropogate);
            }
        });
        return tcs.Task;
    }

    /// <summary>
    /// The wait from TaskUtils.WaitOneFrame starts only after self has finished, so the returned
    /// task ends at least one wait later than self.
    /// </summary>
    public static Task ContinueWithWaitOneFrame(this Task self)
    {
        TaskCompletionSource tcs = new TaskCompletionSource();
        // The source task's outcome, a fault or cancellation included, is passed on after one
        // frame.
        self.ContinueWith((result) => {
            // The outer ContinueWith discards the task returned here; the copy to tcs happens
            // inside it. The wait task's own outcome, named _, is ignored, so even a faulted wait
            // still lets self's outcome through.
            return TaskUtils.WaitOneFrame().ContinueWithOnMainThread((_) => {
                result.ApplyToTCS(tcs);
            });
        });
        return tcs.Task;
    }

    /// <summary>
    /// Unlike the non-generic overload, the wait starts at call time, and self's outcome is read
    /// only after the wait has ended. If self finishes within the wait, its outcome appears once
    /// the wait ends. If self takes longer, its outcome passes on as soon as self finishes, with no
    /// extra frame.
    /// </summary>
    public static Task<T> ContinueWithWaitOneFrame<T>(this Task<T> self)
    {
        TaskCompletionSource<T> tcs = new TaskCompletionSource<T>();
        TaskUtils.WaitOneFrame().ContinueWithOnMainThread((_) =>
        {
            self.ContinueWithOnMainThread((Task<T> result) =>
            {
                // A fault or cancellation is passed on as it is.
                result.ApplyToTCS(tcs);
            });
        });
        return tcs.Task;
    }

    /// <summary>
    /// Resolves once self has succeeded and pred returns true. pred is checked on
    /// UnityMainThreadTaskDispatcher.taskScheduler and, while it returns false, checked again after
    /// each one-frame wait. A fault or cancellation of self is passed on without calling pred.
    /// </summary>
    public static Task ContinueWithWaitUntil(this Task self, Func<bool> pred)
    {
        TaskCompletionSource tcs = new TaskCompletionSource();
        ContinueWithWaitUntil_Impl(self, tcs, pred);
        return tcs.Task;
    }

    /// <summary>
    /// pred receives self's result each round. When it returns true, that same value becomes the
    /// returned task's result.
    /// </summary>
    public static Task<T> ContinueWithWaitUntil<T>(this Task<T> self, Func<T, bool> pred)
    {
        TaskCompletionSource<T> tcs = new TaskCompletionSource<T>();
        ContinueWithWaitUntil_Impl(self, tcs, pred);
        return tcs.Task;
    }

    /// <summary>
    /// Recursive worker for each round of the generic wait. The first checks catch a task that has
    /// already failed. A task still running falls through to the continuation, which checks again
    /// once it has finished. An exception thrown by pred or while attaching continuations faults
    /// tcs instead of escaping.
    /// </summary>
    private static void ContinueWithWaitUntil_Impl<T>(Task<T> task, TaskCompletionSource<T> tcs, Func<T, bool> pred)
    {
        try
        {
            if (task.IsFaulted)
            {
                tcs.SetException(task.Exception);
            }
            else if (task.IsCanceled)
            {
                tcs.SetCanceled();
            }
            else
            {
                task.ContinueWithOnMainThread((result) =>
                {
                    try
                    {
                        if (result.IsFaulted)
                        {
                            tcs.SetException(result.Exception);
                        }
                        else if (result.IsCanceled)
                        {
                            tcs.SetCanceled();
                        }
                        else if (pred(result.Result))
                        {
                            tcs.SetResult(result.Result);
                        }
                        else
                        {
                            // The wait is attached to the original task, which has already
                            // succeeded, so the generic ContinueWithWaitOneFrame starts its wait
                            // now and its task carries the same value. The next round therefore
                            // hands pred the same result again, and only other state that pred
                            // reads can change the answer. Example: if pred also reads a flag set
                            // two frames later, pred runs three times before tcs gets the value.
                            task.ContinueWithWaitOneFrame()
                                .ContinueWithOnMainThread((result2) =>
                                {
                                    ContinueWithWaitUntil_Impl(result2, tcs, pred);
                                });
                        }
                    }
                    catch (Exception exToPropogate)
                    {
                        // Covers exceptions from pred and from attaching the next round's
                        // continuations, turning them into a fault of tcs.
                        tcs.SetException(exToPropogate);
                    }
                });
            }
        }
        catch (Exception exToPropogate)
        {
            // Reached if attaching the continuation itself throws, for example the
            // ArgumentNullException that ContinueWith raises for a null scheduler.
            tcs.SetException(exToPropogate);
        }
    }

    /// <summary>
    /// Non-generic counterpart. pred takes no argument, so it can only depend on state outside the
    /// task, and success ends with a SetResult that carries no value.
    /// </summary>
    private static void ContinueWithWaitUntil_Impl(Task task, TaskCompletionSource tcs, Func<bool> pred)
    {
        try
        {
            if (task.IsFaulted)
            {
                tcs.SetException(task.Exception);
            }
            else if (task.IsCanceled)
            {
                tcs.SetCanceled();
            }
            else
            {
                task.ContinueWithOnMainThread((result) =>
                {
                    try
                    {
                        if (result.IsFaulted)
                        {
                            tcs.SetException(result.Exception);
                        }
                        else if (result.IsCanceled)
                        {
                            tcs.SetCanceled();
                        }
                        else if (pred())
                        {
                            tcs.SetResult();
                        }
                        else
                        {
                            // Each retry waits one frame and then calls this method again with the
                            // wait task, which passes on this task's success, so the checks for
                            // fault and cancellation find nothing on later rounds.
                            task.ContinueWithWaitOneFrame()
                                .ContinueWithOnMainThread((result2) =>
                                {
                                    ContinueWithWaitUntil_Impl(result2, tcs, pred);
                                });
                        }
                    }
                    catch (Exception exToPropogate)
                    {
                        tcs.SetException(exToPropogate);
                    }
                });
            }
        }
        catch (Exception exToPropogate)
        {
            tcs.SetException(exToPropogate);
        }
    }

    /// <summary>
    /// Links self to targetTCS and also returns a task for chaining. targetTCS gets the exact
    /// outcome, but the returned task then reads result.Result, which rethrows. A faulted or
    /// canceled self therefore leaves the returned task Faulted in both cases, with an
    /// AggregateException.
    /// </summary>
    public static Task<TResult> ContinueWithApplyToTCS<TResult>(this Task<TResult> self, TaskCompletionSource<TResult> targetTCS)
    {
        return self.ContinueWith((result) => {
            result.ApplyToTCS(targetTCS);
            // Reached only after ApplyToTCS has returned. If ApplyToTCS threw, for example because
            // targetTCS had already completed, the returned task faults with that exception
            // instead.
            return result.Result;
        });
    }

    /// <summary>
    /// The returned task runs to completion whatever self's outcome, unless ApplyToTCS throws, so
    /// self's outcome can be seen only through targetTCS.Task.
    /// </summary>
    public static Task ContinueWithApplyToTCS(this Task self, TaskCompletionSource targetTCS)
    {
        return self.ContinueWith((result) => {
            result.ApplyToTCS(targetTCS);
        });
    }

    /// <summary>
    /// Logs the task's fault once it has finished, whenever that is.
    /// </summary>
    public static void ContinueWithOutputFaultsToLog(this Task self)
    {
        // The continuation task is not returned, so nothing awaits it. The catch makes an
        // exception from the logging call itself show up in the log too. A canceled task is not
        // logged.
        self.ContinueWith((_) => {
            try
            {
                if (self.IsFaulted)
                {
                    Debug.LogException(self.Exception);
                }
            }
            catch (Exception exc)
            {
                Debug.LogException(exc);
            }
        });
    }

    /// <summary>
    /// Copies a finished task's outcome onto targetTCS: the result for RanToCompletion, a
    /// cancellation for Canceled, the exception for Faulted. Any other status means the task has
    /// not finished, and InvalidTaskStateException is thrown. The callers in this class invoke it
    /// from continuations, where the task has already finished.
    /// </summary>
    public static void ApplyToTCS<TResult>(this Task<TResult> self, TaskCompletionSource<TResult> targetTCS)
    {
        try
        {
            switch (self.Status)
            {
                case (TaskStatus.RanToCompletion):
                    // If targetTCS has already been completed, SetResult throws
                    // InvalidOperationException, which the catch logs and rethrows.
                    targetTCS.SetResult(self.Result);
                    break;
                case (TaskStatus.Canceled):
                    // SetCanceled gives the target a new cancellation; the cancellation token self
                    // was canceled with is not carried over.
                    targetTCS.SetCanceled();
                    break;
                case (TaskStatus.Faulted):
                    // self.Exception is an AggregateException, so the target task's Exception
                    // becomes an AggregateException that wraps this one, and awaiting the target
                    // throws the inner AggregateException.
                    targetTCS.SetException(self.Exception);
                    break;
                default:
                    // Example: a task still Running or WaitingForActivation lands here, and the
                    // message names that status.
                    throw new TaskExtensions.InvalidTaskStateException("Apply Task state to TCS when in invalid state (" + self.Status.ToString() + ")");
            }
        }
        catch (Exception exc)
        {
            // Logging before the rethrow puts the error in the Unity log even where the calling
            // continuation's task is not observed, as in the ContinueWithTask methods.
            Debug.LogException(exc);
            throw;
        }
    }

    /// <summary>
    /// Non-generic counterpart; on success the target is set without a value.
    /// </summary>
    public static void ApplyToTCS(this Task self, TaskCompletionSource targetTCS)
    {
        try
        {
            switch (self.Status)
            {
                case (TaskStatus.RanToCompletion):
                    targetTCS.SetResult();
                    break;
                case (TaskStatus.Canceled):
                    targetTCS.SetCanceled();
                    break;
                case (TaskStatus.Faulted):
                    targetTCS.SetException(self.Exception);
                    break;
                default:
                    throw new TaskExtensions.InvalidTaskStateException("Apply Task state to TCS when in invalid state (" + self.Status.ToString() + ")");
            }
        }
        catch (Exception exc)
        {
            Debug.LogException(exc);
            throw;
        }
    }

    /// <summary>
    /// Runs completionAction after self, but first hands the finished task to
    /// TaskUtils.DoTaskErrorPropogation. An exception from that call skips both completionAction
    /// and tryExceptionHandler and faults the returned task directly. An exception from
    /// completionAction goes to TaskUtils.tryExceptionHandler and is then rethrown with throw;,
    /// which keeps its stack trace and faults the returned task.
    /// </summary>
    public static Task TryContinueWith(this Task self, Action completionAction)
    {
        // Without a scheduler argument, this continuation uses TaskScheduler.Current as it is at
        // the time of this call.
        return self.ContinueWith((result) =>
        {
            TaskUtils.DoTaskErrorPropogation(result);
            try
            {
                completionAction();
            } catch (Exception completionActionException)
            {
                TaskUtils.tryExceptionHandler(completionActionException);
                throw;
            }
        });
    }

    /// <summary>
    /// result.Result is read inside the try. If self faulted or was canceled and
    /// DoTaskErrorPropogation returned normally, the AggregateException thrown by Result therefore
    /// also passes through tryExceptionHandler.
    /// </summary>
    public static Task TryContinueWith<T>(this Task<T> self, Action<T> completionAction)
    {
        return self.ContinueWith((result) =>
        {
            TaskUtils.DoTaskErrorPropogation(result);
            try
            {
                completionAction(result.Result);
            }
            catch (Exception completionActionException)
            {
                TaskUtils.tryExceptionHandler(completionActionException);
                throw;
            }
        });
    }

    /// <summary>
    /// The value returned by completionAction becomes the result of the returned Task&lt;TR&gt;.
    /// </summary>
    public static Task<TR> TryContinueWith<TR>(this Task self, Func<TR> completionAction)
    {
        return self.ContinueWith((result) =>
        {
            TaskUtils.DoTaskErrorPropogation(result);
            try
            {
                return completionAction();
            } catch (Exception completionActionException)
            {
                TaskUtils.tryExceptionHandler(completionActionException);
                throw;
            }
        });
    }

    public static Task<TR> TryContinueWith<T, TR>(this Task<T> self, Func<T, TR> completionAction)
    {
        return self.ContinueWith((result) =>
        {
            TaskUtils.DoTaskErrorPropogation(result);
            try
            {
                return completionAction(result.Result);
            }
            catch (Exception completionActionException)
            {
                TaskUtils.tryExceptionHandler(completionActionException);
                throw;
            }
        });
    }

    /// <summary>
    /// Same as TryContinueWith, with the continuation scheduled on
    /// UnityMainThreadTaskDispatcher.taskScheduler, so both the error check and completionAction
    /// run there.
    /// </summary>
    public static Task TryContinueWithOnMainThread(this Task self, Action completionAction)
    {
        return self.ContinueWith((result) =>
        {
            TaskUtils.DoTaskErrorPropogation(result);
            try
            {
                completionAction();
            }
            catch (Exception completionActionException)
            {
                TaskUtils.tryExceptionHandler(completionActionException);
                throw;
            }
        }, UnityMainThreadTaskDispatcher.taskScheduler);
    }

    public static Task TryContinueWithOnMainThread<T>(this Task<T> self, Action<T> completionAction)
    {
        return self.ContinueWith((result) =>
        {
            TaskUtils.DoTaskErrorPropogation(result);
            try
            {
                completionAction(result.Result);
            }
            catch (Exception completionActionException)
            {
                TaskUtils.tryExceptionHandler(completionActionException);
                throw;
            }
        }, UnityMainThreadTaskDispatcher.taskScheduler);
    }

    public static Task<TR> TryContinueWithOnMainThread<TR>(this Task self, Func<TR> completionAction)
    {
        return self.ContinueWith((result) =>
        {
            TaskUtils.DoTaskErrorPropogation(result);
            try
            {
                return completionAction();
            }
            catch (Exception completionActionException)
            {
                TaskUtils.tryExceptionHandler(completionActionException);
                throw;
            }
        }, UnityMainThreadTaskDispatcher.taskScheduler);
    }

    public static Task<TR> TryContinueWithOnMainThread<T, TR>(this Task<T> self, Func<T, TR> completionAction)
    {
        return self.ContinueWith((result) =>
        {
            TaskUtils.DoTaskErrorPropogation(result);
            try
            {
                return completionAction(result.Result);
            }
            catch (Exception completionActionException)
            {
                TaskUtils.tryExceptionHandler(completionActionException);
                throw;
            }
        }, UnityMainThreadTaskDispatcher.taskScheduler);
    }

    /// <summary>
    /// Unlike ContinueWithTask, this checks the source's outcome first. A fault or cancellation is
    /// copied to tcs and continuationTaskAction never runs; on success the action receives only the
    /// value. Only an exception thrown synchronously by continuationTaskAction reaches
    /// tryExceptionHandler. A fault of the task it returns is copied to tcs by ApplyToTCS without
    /// passing through the handler.
    /// </summary>
    public static Task<TR> TryContinueWithTask<T, TR>(this Task<T> self, Func<T, Task<TR>> continuationTaskAction)
    {
        TaskCompletionSource<TR> tcs = new TaskCompletionSource<TR>();
        self.ContinueWith((tr) => {
            try
            {
                if (tr.IsFaulted)
                {
                    tcs.SetException(tr.Exception);
                }
                else if (tr.IsCanceled)
                {
                    tcs.SetCanceled();
                }
                else
                {
                    // Example: self yields 4 and continuationTaskAction starts a Task<string> that
                    // later yields "four"; tcs.Task then ends with "four" once that inner task
                    // finishes.
                    continuationTaskAction(tr.Result).ContinueWith((tr2) => {
                        tr2.ApplyToTCS(tcs);
                    });
                }
            }
            catch (Exception exToPropogate)
            {
                // The handler runs before tcs is faulted, so it sees the exception before any code
                // awaiting tcs.Task does.
                TaskUtils.tryExceptionHandler(exToPropogate);
                tcs.SetException(exToPropogate);
            }
        });
        return tcs.Task;
    }

    /// <summary>
    /// Non-generic result: only completion, fault or cancellation of the task that
    /// continuationTaskAction returns is passed on.
    /// </summary>
    public static Task TryContinueWithTask<T>(this Task<T> self, Func<T, Task> continuationTaskAction)
    {
        TaskCompletionSource tcs = new TaskCompletionSource();
        self.ContinueWith((tr) => {
            try
            {
                if (tr.IsFaulted)
                {
                    tcs.SetException(tr.Exception);
                }
                else if (tr.IsCanceled)
                {
                    tcs.SetCanceled();
                }
                else
                {
                    continuationTaskAction(tr.Result).ContinueWith((tr2) => {
                        tr2.ApplyToTCS(tcs);
                    });
                }
            }
            catch (Exception exToPropogate)
            {
                TaskUtils.tryExceptionHandler(exToPropogate);
                tcs.SetException(exToPropogate);
            }
        });
        return tcs.Task;
    }

    /// <summary>
    /// The source is a plain Task, so continuationTaskAction takes no argument and is called only
    /// after self has succeeded.
    /// </summary>
    public static Task<TR> TryContinueWithTask<TR>(this Task self, Func<Task<TR>> continuationTaskAction)
    {
        TaskCompletionSource<TR> tcs = new TaskCompletionSource<TR>();
        self.ContinueWith((tr) => {
            try
            {
                if (tr.IsFaulted)
                {
                    tcs.SetException(tr.Exception);
                }
                else if (tr.IsCanceled)
                {
                    tcs.SetCanceled();
                }
                else
                {
                    continuationTaskAction().ContinueWith((tr2) => {
                        tr2.ApplyToTCS(tcs);
                    });
                }
            }
            catch (Exception exToPropogate)
            {
                TaskUtils.tryExceptionHandler(exToPropogate);
                tcs.SetException(exToPropogate);
            }
        });
        return tcs.Task;
    }

    public static Task TryContinueWithTask(this Task self, Func<Task> continuationTaskAction)
    {
        TaskCompletionSource tcs = new TaskCompletionSource();
        self.ContinueWith((tr) => {
            try
            {
                if (tr.IsFaulted)
                {
                    tcs.SetException(tr.Exception);
                }
                else if (tr.IsCanceled)
                {
                    tcs.SetCanceled();
                }
                else
                {
                    continuationTaskAction().ContinueWith((tr2) => {
                        tr2.ApplyToTCS(tcs);
                    });
                }
            }
            catch (Exception exToPropogate)
            {
                TaskUtils.tryExceptionHandler(exToPropogate);
                tcs.SetException(exToPropogate);
            }
        });
        return tcs.Task;
    }

    /// <summary>
    /// Same checks as TryContinueWithTask, but the status check, the call to continuationTaskAction
    /// and the copy of its task's outcome all run as continuations on
    /// UnityMainThreadTaskDispatcher.taskScheduler.
    /// </summary>
    public static Task<TR> TryContinueWithTaskOnMainThread<T, TR>(this Task<T> self, Func<T, Task<TR>> continuationTaskAction)
    {
        TaskCompletionSource<TR> tcs = new TaskCompletionSource<TR>();
        self.ContinueWithOnMainThread((tr) => {
            try
            {
                if (tr.IsFaulted)
                {
                    tcs.SetException(tr.Exception);
                }
                else if (tr.IsCanceled)
                {
                    tcs.SetCanceled();
                }
                else
                {
                    continuationTaskAction(tr.Result).ContinueWithOnMainThread((tr2) => {
                        tr2.ApplyToTCS(tcs);
                    });
                }
            }
            catch (Exception exToPropogate)
            {
                TaskUtils.tryExceptionHandler(exToPropogate);
                tcs.SetException(exToPropogate);
            }
        });
        return tcs.Task;
    }

    public static Task TryContinueWithTaskOnMainThread<T>(this Task<T> self, Func<T, Task> continuationTaskAction)
    {
        TaskCompletionSource tcs = new TaskCompletionSource();
        self.ContinueWithOnMainThread((tr) => {
            try
            {
                if (tr.IsFaulted)
                {
                    tcs.SetException(tr.Exception);
                }
                else if (tr.IsCanceled)
                {
                    tcs.SetCanceled();
                }
                else
                {
                    continuationTaskAction(tr.Result).ContinueWithOnMainThread((tr2) => {
                        tr2.ApplyToTCS(tcs);
                    });
                }
            }
            catch (Exception exToPropogate)
            {
                TaskUtils.tryExceptionHandler(exToPropogate);
                tcs.SetException(exToPropogate);
            }
        });
        return tcs.Task;
    }

    public static Task<TR> TryContinueWithTaskOnMainThread<TR>(this Task self, Func<Task<TR>> continuationTaskAction)
    {
        TaskCompletionSource<TR> tcs = new TaskCompletionSource<TR>();
        self.ContinueWithOnMainThread((tr) => {
            try
            {
                if (tr.IsFaulted)
                {
                    tcs.SetException(tr.Exception);
                }
                else if (tr.IsCanceled)
                {
                    tcs.SetCanceled();
                }
                else
                {
                    continuationTaskAction().ContinueWithOnMainThread((tr2) => {
                        tr2.ApplyToTCS(tcs);
                    });
                }
            }
            catch (Exception exToPropogate)
            {
                TaskUtils.tryExceptionHandler(exToPropogate);
                tcs.SetException(exToPropogate);
            }
        });
        return tcs.Task;
    }

    public static Task TryContinueWithTaskOnMainThread(this Task self, Func<Task> continuationTaskAction)
    {
        TaskCompletionSource tcs = new TaskCompletionSource();
        self.ContinueWithOnMainThread((tr) => {
            try
            {
                if (tr.IsFaulted)
                {
                    tcs.SetException(tr.Exception);
                }
                else if (tr.IsCanceled)
                {
                    tcs.SetCanceled();
                }
                else
                {
                    continuationTaskAction().ContinueWithOnMainThread((tr2) => {
                        tr2.ApplyToTCS(tcs);
                    });
                }
            }
            catch (Exception exToPropogate)
            {
                TaskUtils.tryExceptionHandler(exToPropogate);
                tcs.SetException(exToPropogate);
            }
        });
        return tcs.Task;
    }

    /// <summary>
    /// Thrown by ApplyToTCS when asked to copy the outcome of a task that has not finished. It
    /// carries only the message built there, which names the task's status.
    /// </summary>
    public class InvalidTaskStateException : Exception
    {
        public InvalidTaskStateException(string reason) : base(reason)
        { }
    }
}
