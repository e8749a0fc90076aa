/*
 * Runs a caller-supplied action, function or task inside a try block. Any exception is sorted into
 * one of three ExceptionType buckets (Cancel, FileIO, General) and passed, with the exception, to
 * an optional error callback instead of being rethrown. Catch clauses run from most to least
 * specific, so an IOException never reaches the General branch. The finish callback runs in
 * finally on every path, success or failure. Value-returning overloads give back the function's
 * result on success and the caller's catchResult (default(TResult) unless given) after a caught
 * exception. The async overloads await the error callback before finish runs.
 */
using System;
using System.Threading.Tasks;

namespace ElvaFen.Forms.Common
{
    public static class ExceptionUtils
    {
        /// <summary>
        /// Catch the specified action and error and finish.
        /// </summary>
        /// <param name="action">Action.</param>
        /// <param name="error">Error.</param>
        /// <param name="finish">Finish.</param>
        public static void Catch (Action action, Action<ExceptionType, Exception> error = null, Action finish = null)
        {
            try
            {
                action();
                // Returning inside try still runs the finally block, so finish is invoked whether
                // the action succeeds or throws.
                return;
            }
            catch (OperationCanceledException e)
            {
                // Also catches derived types such as TaskCanceledException, because this clause is
                // tested before the general one.
                error?.Invoke(ExceptionType.Cancel, e);
            }
            catch (System.IO.IOException e)
            {
                error?.Invoke(ExceptionType.FileIO, e);
            }
            catch (Exception e)
            {
                error?.Invoke(ExceptionType.General, e);
            }
            finally
            {
                // Runs after the error callback, and still runs if that callback itself throws.
                finish?.Invoke();
            }
        }

        /// <summary>
        /// Catch the specified func and error and finish and catchResult.
        /// </summary>
        /// <param name="func">Func.</param>
        /// <param name="error">Error.</param>
        /// <param name="finish">Finish.</param>
        /// <param name="catchResult">Catch result.</param>
        /// <typeparam name="TResult">The 1st type parameter.</typeparam>
        public static TResult Catch<TResult> (Func<TResult> func, Action<ExceptionType, Exception> error = null, Action finish = null, TResult catchResult = default(TResult))
        {
            try
            {
                return func();
            }
            catch (OperationCanceledException e)
            {
                error?.Invoke(ExceptionType.Cancel, e);
            }
            catch (System.IO.IOException e)
            {
                error?.Invoke(ExceptionType.FileIO, e);
            }
            catch (Exception e)
            {
                error?.Invoke(ExceptionType.General, e);
            }
            finally
            {
                finish?.Invoke();
            }
            // Reached only after an exception was caught, since a successful call returns from
            // inside try. For example, Catch(() => int.Parse("x"), catchResult: -1) reports
            // General and returns -1.
            return catchResult;
        }

        /// <summary>
        /// Catch the specified funcAsync and errorAsync and finish.
        /// </summary>
        /// <param name="funcAsync">Func async.</param>
        /// <param name="errorAsync">Error async.</param>
        /// <param name="finish">Finish.</param>
        public static async Task CatchAsync (Func<Task> funcAsync, Func<ExceptionType, Exception, Task> errorAsync = null, Action finish = null)
        {
            try
            {
                // Awaiting a faulted task rethrows its first inner exception, so the typed catches
                // below see the real exception rather than an AggregateException wrapper.
                await funcAsync();
            }
            catch (AggregateException e)
            {
                // Handle calls the lambda for each inner exception, and returning true marks every
                // one handled, so nothing is rethrown. This clause runs when the awaited code
                // throws an AggregateException directly, for example from a blocking Wait inside
                // it.
                e.Handle(excp => {
                    AggregateExcHandler(excp, errorAsync);
                    return true;
                });
            }
            catch (OperationCanceledException e)
            {
                if (errorAsync != null)
                {
                    await errorAsync(ExceptionType.Cancel, e);
                }
            }
            catch (System.IO.IOException e)
            {
                if (errorAsync != null)
                {
                    await errorAsync(ExceptionType.FileIO, e);
                }
            }
            catch (Exception e)
            {
                if (errorAsync != null)
                {
                    await errorAsync(ExceptionType.General, e);
                }
            }
            finally
            {
                finish?.Invoke();
            }
        }

        /// <summary>
        /// Catch the specified funcAsync and errorAsync and finish and catchResult.
        /// </summary>
        /// <param name="funcAsync">Func async.</param>
        /// <param name="errorAsync">Error async.</param>
        /// <param name="finish">Finish.</param>
        /// <param name="catchResult">Catch result.</param>
        /// <typeparam name="TResult">The 1st type parameter.</typeparam>
        public static async Task<TResult> CatchAsync<TResult> (Func<Task<TResult>> funcAsync, Func<ExceptionType, Exception, Task> errorAsync = null, Action finish = null, TResult catchResult = default(TResult))
        {
            try
            {
                return await funcAsync();
            }
            catch (OperationCanceledException e)
            {
                if (errorAsync != null)
                {
                    await errorAsync(ExceptionType.Cancel, e);
                }
            }
            catch (System.IO.IOException e)
            {
                if (errorAsync != null)
                {
                    await errorAsync(ExceptionType.FileIO, e);
                }
            }
            catch (Exception e)
            {
                if (errorAsync != null)
                {
                    await errorAsync(ExceptionType.General, e);
                }
            }
            finally
            {
                finish?.Invoke();
            }
            // Returned only when an exception was caught; nothing is rethrown, so callers tell
            // failure apart only through errorAsync or a distinctive catchResult.
            return catchResult;
        }

        /// <summary>
        /// Declared async void, so the Handle loop above does not wait for errorAsync to complete,
        /// and finish can run before these callbacks end. It matches exact runtime types, unlike
        /// the catch clauses, so a FileNotFoundException or TaskCanceledException lands in General
        /// here.
        /// </summary>
        private static async void AggregateExcHandler(Exception e, Func<ExceptionType, Exception, Task> errorAsync = null)
        {
            if (errorAsync == null)
            {
                return;
            }

            if (e.GetType() == typeof(OperationCanceledException))
            {
                await errorAsync(ExceptionType.Cancel, e);
            }
            else if (e.GetType() == typeof(System.IO.IOException))
            {
                await errorAsync(ExceptionType.FileIO, e);
            }
            else
            {
                await errorAsync(ExceptionType.General, e);
            }
        }
    }
}
