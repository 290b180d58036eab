/*
 * Lets a task started on one side of a remoting boundary be awaited and cancelled from the other
 * side. ServerStart runs the function at once, passing a token from the remote task's own
 * CancellationTokenSource. ClientComplete links the caller's token to Cancel, hands a by-reference
 * completion source to Complete and awaits it. The continuation then copies the fault,
 * cancellation or result back across.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Priveno.Net.Fp
{
    public static class FpRemoteTask
    {
        public static async Task<T> ClientComplete<T>(FpRemoteTask<T> remoteTask, CancellationToken cancellationToken)
        {
            T result;
            using (cancellationToken.Register(remoteTask.Cancel))
            {
                var tcs = new FpRemoteTaskCompletionSource<T>();
                remoteTask.Complete(tcs);
                result = await tcs.Task;
            }
            // The source is completed inline by an ExecuteSynchronously continuation, so the
            // caller could otherwise resume on that thread. Yielding reschedules the rest of the
            // method.
            await Task.Yield();
            return result;
        }

        public static FpRemoteTask<T> ServerStart<T>(Func<CancellationToken, Task<T>> func)
        {
            return new FpRemoteTask<T>(func);
        }
    }

    public class FpRemoteTask<T> : MarshalByRefObject
    {
        private readonly Task<T> task;
        private readonly CancellationTokenSource cts = new CancellationTokenSource();

        internal FpRemoteTask(Func<CancellationToken, Task<T>> starter)
        {
            task = starter.Invoke(cts.Token);
        }

        internal void Complete(FpRemoteTaskCompletionSource<T> tcs)
        {
            // Faults are checked before cancellation. The whole AggregateException is passed on,
            // so awaiting callers catch that wrapper rather than the inner exception.
            task.ContinueWith(t =>
            {
                if (t.IsFaulted)
                {
                    tcs.TrySetException(t.Exception);
                    return;
                }

                if (t.IsCanceled)
                {
                    tcs.TrySetCancelled();
                    return;
                }

                tcs.TrySetResult(t.Result);
            }, TaskContinuationOptions.ExecuteSynchronously);
        }

        internal void Cancel()
        {
            cts.Cancel();
        }
    }

    public class FpRemoteTaskCompletionSource<T> : MarshalByRefObject
    {
        private readonly TaskCompletionSource<T> tcs = new TaskCompletionSource<T>();

        public bool TrySetResult(T result)
        {
            return tcs.TrySetResult(result);
        }

        public bool TrySetCancelled()
        {
            return tcs.TrySetCanceled();
        }

        public bool TrySetException(Exception ex)
        {
            return tcs.TrySetException(ex);
        }

        public Task<T> Task => tcs.Task;
    }
}
