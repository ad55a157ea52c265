/*
 * These tests check task extension helpers that chain continuations, move work onto the main
 * thread, wait for frames or predicates, and copy outcomes into completion sources. Every
 * continuation tied to the main thread advances only when Frames runs the dispatcher added in the
 * constructor. Done and Fault wait at most two seconds and unwrap a result or the innermost
 * exception. Predicates and actions are given counters or flags, so the tests can show when each
 * one is skipped.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using DalbeVel.Utils.Tasks;
using UnityEngine;
using Xunit;

/// <summary>
/// The test's thread is the main thread: it runs the frames. It is a pool thread, so the scene
/// holds the dispatcher.
/// </summary>
public class TaskTests : SceneTest
{
    public TaskTests()
    {
        Add<UnityMainThreadTaskDispatcher>();
    }

    private static T Done<T>(Task<T> task)
    {
        // Fails the test instead of hanging when the task takes longer than 2 s.
        Assert.True(task.Wait(2000));
        return task.Result;
    }

    private class Failure : Exception
    {
        public Failure(string message = "failure") : base(message) { }
    }

    private static Exception Fault(Task task)
    {
        // Wait reports a fault as AggregateException, and GetBaseException digs out the innermost
        // exception, such as Failure.
        Assert.Throws<AggregateException>(() => task.Wait(2000));
        return task.Exception.GetBaseException();
    }

    /// <summary>Kept across scene loads; asks for a frame wait in its first Update.</summary>
    private class FrameWaiter : MonoBehaviour
    {
        public Task wait;

        private void Awake() => DontDestroyOnLoad(gameObject);

        /// <summary>
        /// ??= starts the frame wait only once, during the first Update the object receives.
        /// </summary>
        private void Update() => wait ??= TaskUtils.WaitOneFrame();
    }

    [Fact]
    public void ContinueWithOnMainThreadRunsOnTheMainThreadWhenAFrameRuns()
    {
        int mainThread = Environment.CurrentManagedThreadId;
        var ran = new List<int>();
        var source = new TaskCompletionSource();
        // Even a continuation on an already finished task waits for the next frame, and it runs on
        // the thread that runs Frames.
        source.Task.ContinueWithOnMainThread(t => ran.Add(Environment.CurrentManagedThreadId));
        Task<int> second = Task.FromResult(2).ContinueWithOnMainThread(t => t.Result * 10);
        source.SetResult();
        Assert.Empty(ran);
        Assert.False(second.IsCompleted);
        Frames(1);
        Assert.Equal(new[] { mainThread }, ran);
        Assert.Equal(20, Done(second));
    }

    [Fact]
    public void ContinueWithTaskFlattensTheInnerTaskAndPassesFaultsOn()
    {
        var inner = new TaskCompletionSource<int>();
        Task<int> flattened = Task.FromResult(1).ContinueWithTask(t => inner.Task);
        // The flattened task stays unfinished while the inner task is pending, then takes the
        // inner task's result, 5.
        Assert.False(flattened.Wait(50));
        inner.SetResult(5);
        Assert.Equal(5, Done(flattened));

        // A fault from the returned task and an exception thrown by the delegate both surface as
        // the Failure itself.
        Assert.IsType<Failure>(Fault(Task.CompletedTask.ContinueWithTask(t => Task.FromException(new Failure()))));
        Assert.IsType<Failure>(Fault(Task.CompletedTask.ContinueWithTask<int>(t => throw new Failure())));
    }

    [Fact]
    public void TryContinueWithTaskSkipsTheStepAfterAFaultOrACancellation()
    {
        bool called = false;
        // After a fault or a cancellation the delegate is never called, and the outcome passes
        // through unchanged. On success, 3 flows in and "3!" comes out.
        Task<int> afterFault = Task.FromException<int>(new Failure()).TryContinueWithTask(v => { called = true; return Task.FromResult(v); });
        Assert.IsType<Failure>(Fault(afterFault));
        Task afterCancel = Task.FromCanceled<int>(new CancellationToken(true)).TryContinueWithTask(v => { called = true; return Task.CompletedTask; });
        Assert.Throws<AggregateException>(() => afterCancel.Wait(2000));
        Assert.True(afterCancel.IsCanceled);
        Assert.False(called);
        Assert.Equal("3!", Done(Task.FromResult(3).TryContinueWithTask(v => Task.FromResult(v + "!"))));
    }

    [Fact]
    public void ContinueWithWaitOneFrameCompletesAFrameLater()
    {
        Task<int> generic = Task.FromResult(7).ContinueWithWaitOneFrame();
        Task plain = Task.CompletedTask.ContinueWithWaitOneFrame();
        Assert.False(generic.IsCompleted);
        Frames(1);
        Assert.Equal(7, Done(generic));
        // Before each frame, 20 ms pass without the plain task finishing, so only a frame can
        // complete it. The loop allows up to 20 frames.
        for (int frame = 0; frame < 20 && !plain.IsCompleted; frame++)
        {
            Assert.False(plain.Wait(20));
            Frames(1);
        }
        Assert.True(plain.Wait(1000));
        // Faults are not swallowed by the frame wait: both tasks end with the original Failure.
        Task<int> failed = Task.FromException<int>(new Failure()).ContinueWithWaitOneFrame();
        Task failedPlain = Task.FromException(new Failure()).ContinueWithWaitOneFrame();
        for (int frame = 0; frame < 20 && !failedPlain.IsCompleted; frame++)
        {
            Thread.Sleep(20);
            Frames(1);
        }
        Assert.IsType<Failure>(Fault(failed));
        Assert.IsType<Failure>(Fault(failedPlain));

        UnityEngine.SceneManagement.SceneManager.LoadScene("Next"); // The scene's dispatcher goes.
        var waiter = Add<FrameWaiter>();
        // After reading Instance, a dispatcher outlives the next scene load, so the action queued
        // below still runs in the following frame.
        _ = UnityMainThreadTaskDispatcher.Instance;
        UnityEngine.SceneManagement.SceneManager.LoadScene("Next");
        bool ran = false;
        TaskUtils.RunOnMainThread(() => ran = true);
        Frames(1);
        Assert.True(ran);
        // The waiter asks for its wait in its first Update during that frame, so the wait
        // completes only one frame later.
        Assert.False(waiter.wait.IsCompleted);
        Frames(1);
        Assert.True(waiter.wait.IsCompleted);
    }

    [Fact]
    public void ContinueWithWaitUntilTestsItsPredicateOnceAFrameUntilItHolds()
    {
        int calls = 0;
        // The predicate is tested once per frame. Calls 1 and 2 fail, call 3 completes the task,
        // and no later frame calls it again.
        Task<int> waited = Task.FromResult(5).ContinueWithWaitUntil(v => ++calls == 3);
        Frames(2);
        Assert.Equal(2, calls);
        Assert.False(waited.IsCompleted);
        Frames(1);
        Assert.Equal(5, Done(waited));
        Frames(2);
        Assert.Equal(3, calls);

        // A fault passes on without calling the predicate, so calls stays at 3.
        Assert.IsType<Failure>(Fault(Task.FromException<int>(new Failure()).ContinueWithWaitUntil(v => ++calls > 0)));
        Assert.Equal(3, calls);

        var late = new TaskCompletionSource();
        Task plain = late.Task.ContinueWithWaitUntil(() => true);
        var failure = new Failure();
        late.SetException(failure);
        Frames(1);
        // A fault arriving after the continuation was attached is passed on as the very same
        // exception object.
        Assert.Same(failure, Fault(plain));
        var cancelled = new TaskCompletionSource<int>();
        Task<int> generic = cancelled.Task.ContinueWithWaitUntil(v => true);
        cancelled.SetCanceled();
        Frames(1);
        Assert.Throws<AggregateException>(() => generic.Wait(2000));
        Assert.True(generic.IsCanceled);
    }

    [Fact]
    public void ApplyToTCSCopiesEachFinalStateAndRefusesAnUnfinishedTask()
    {
        var done = new TaskCompletionSource<int>();
        // The source takes the task's final state: a result, a cancellation or a fault. An
        // unfinished task throws InvalidTaskStateException.
        Task.FromResult(3).ApplyToTCS(done);
        Assert.Equal(3, Done(done.Task));
        var cancelled = new TaskCompletionSource();
        Task.FromCanceled(new CancellationToken(true)).ApplyToTCS(cancelled);
        Assert.True(cancelled.Task.IsCanceled);
        var faulted = new TaskCompletionSource<int>();
        Task.FromException<int>(new Failure()).ApplyToTCS(faulted);
        Assert.IsType<Failure>(Fault(faulted.Task));
        Assert.Throws<TaskExtensions.InvalidTaskStateException>(() => new TaskCompletionSource<int>().Task.ApplyToTCS(new TaskCompletionSource<int>()));
    }

    [Fact]
    public void TryContinueWithSkipsItsActionAfterAFaultAndReportsTheActionsOwnException()
    {
        var handled = new List<Exception>();
        // The handler is global, so the test restores it in finally.
        Action<Exception> original = TaskUtils.tryExceptionHandler;
        TaskUtils.tryExceptionHandler = handled.Add;
        try
        {
            bool ran = false;
            // A prior fault skips the action and is not reported. Only an exception thrown by the
            // action itself is reported, and it also faults the returned task.
            Assert.IsType<Failure>(Fault(Task.FromException(new Failure()).TryContinueWith(() => ran = true)));
            Assert.False(ran);
            Assert.Empty(handled);

            var own = new Failure("own");
            Assert.Same(own, Fault(Task.CompletedTask.TryContinueWith(() => throw own)));
            Assert.Equal(new Exception[] { own }, handled);
            // The value overload passes the result through the function: 2 becomes 6.
            Assert.Equal(6, Done(Task.FromResult(2).TryContinueWith(v => v * 3)));
        }
        finally
        {
            TaskUtils.tryExceptionHandler = original;
        }
    }

    [Fact]
    public void ContinueWithOutputFaultsToLogLogsAFaultThatComesLater()
    {
        var logged = new List<string>();
        // The listener may be called from another thread, so the list is locked on both add and
        // read.
        Application.LogCallback listener = (condition, stack, type) => { lock (logged) logged.Add(condition); };
        Application.logMessageReceived += listener;
        try
        {
            var source = new TaskCompletionSource();
            // The fault happens after the continuation is attached. SpinUntil polls for up to 2 s
            // because the log entry appears asynchronously.
            source.Task.ContinueWithOutputFaultsToLog();
            source.SetException(new Failure("late"));
            Assert.True(SpinWait.SpinUntil(() => { lock (logged) return logged.Exists(l => l.Contains("late")); }, 2000));
        }
        finally
        {
            Application.logMessageReceived -= listener;
        }
    }
}
