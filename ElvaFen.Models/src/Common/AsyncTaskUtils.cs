/*
 * Runs delegates on the task pool, each with its own CancellationTokenSource, and keeps every
 * source in a shared list until its task ends so that CancelTask can cancel all of them at once. A
 * continuation removes the source from the list and disposes it, together with any registration on
 * an outside token.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ElvaFen.Models.Log;

namespace ElvaFen.Models.Common
{
    public class AsyncTaskUtils<T>
    {
        /// <summary>
        /// Guarded by locking the list itself. It holds one source per task that has not yet
        /// finished.
        /// </summary>
        List<CancellationTokenSource> _tokenSources = new List<CancellationTokenSource>();

        public async Task<T> RunTaskAsync(System.Func<CancellationToken, T> cancellableDelegate)
        {
            // No outside token is passed, so only CancelTask can cancel this task.
            return await RunTask((_, token) => cancellableDelegate(token), null, CancellationToken.None)
                .ConfigureAwait(false);
        }

        public async Task<T> RunTaskAsync(System.Func<object, CancellationToken, T> cancellableDelegate, object param)
        {
            return await RunTask(cancellableDelegate, param, CancellationToken.None)
                .ConfigureAwait(false);
        }

        public Task<T> RunTask(System.Func<object, CancellationToken, T> cancellableDelegate, object param, CancellationToken optionToken)
        {
            var cancellationTokenSource = new CancellationTokenSource();
            // Cancelling the outside token also cancels this task's own source. The registration
            // is disposed when the task ends.
            var cancellationTokenRegistration = optionToken.Register(cancellationTokenSource.Cancel);
            lock (_tokenSources)
            {
                _tokenSources.Add(cancellationTokenSource);
            }
            var token = cancellationTokenSource.Token;
            // If the token is cancelled before the task starts, the delegate never runs and the
            // task ends as Canceled. Once it is running, the delegate must check the token itself.
            var task = Task.Factory.StartNew(input => cancellableDelegate(input, token), param, token);
            // The continuation runs for every outcome: completion, fault or cancellation.
            task.ContinueWith((_, input) =>
            {
                if (input is Tuple<CancellationTokenSource, CancellationTokenRegistration> c)
                {
                    // Removed under the lock before disposal, so CancelTask never cancels a disposed source.
                    lock (_tokenSources)
                    {
                        _tokenSources.Remove(c.Item1);
                    }
                    c.Item2.Dispose();
                    c.Item1.Dispose();
                }
            }, Tuple.Create(cancellationTokenSource, cancellationTokenRegistration)).ConfigureAwait(false);
            // The task itself is returned, not the continuation, so cleanup may still be pending
            // when an awaiter resumes.
            return task;
        }

        public void CancelTask()
        {
            lock (_tokenSources)
            {
                DebugLog.Info(this, $"Cancel Task Count={_tokenSources.Count}");
                // A copy is enumerated, so a task started from a cancellation callback does not break the loop.
                foreach (var tokenSource in _tokenSources.ToArray())
                {
                    // Cancels every unfinished task started by this instance, including those that
                    // were given an outside token.
                    tokenSource.Cancel();
                }
            }
        }
    }
}
