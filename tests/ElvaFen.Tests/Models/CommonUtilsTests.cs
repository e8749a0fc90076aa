using System;
using System.Collections.Generic;
using System.Threading;
using ElvaFen.Models.Common;
using Xunit;

namespace ElvaFen.Tests.Models
{
    public class CommonUtilsTests
    {
        // A task that ends while CancelTask is cancelling the others: its source is released after CancelTask, and every task is cancelled.
        [Fact]
        public void CancelTaskWhileATaskEnds()
        {
            var utils = new AsyncTaskUtils<int>();
            var started = new CountdownEvent(3);
            var gate = new ManualResetEventSlim();
            var ending = default(CancellationToken);
            Func<bool> released = () => { try { return ending.WaitHandle == null; } catch (ObjectDisposedException) { return true; } };
            var first = utils.RunTask((_, token) =>
            {
                // Runs inside CancelTask: lets the second task end, and waits (a while) for its source to be released.
                token.Register(() => { gate.Set(); SpinWait.SpinUntil(released, 1000); });
                started.Signal();
                return token.WaitHandle.WaitOne(10000) ? 1 : 0;
            }, null, CancellationToken.None);
            var second = utils.RunTask((_, token) => { ending = token; started.Signal(); gate.Wait(); return 2; }, null, CancellationToken.None);
            var third = utils.RunTask((_, token) => { started.Signal(); return token.WaitHandle.WaitOne(10000) ? 3 : 0; }, null, CancellationToken.None);
            started.Wait();

            utils.CancelTask();

            Assert.Equal(new[] { 1, 2, 3 }, new[] { first.Result, second.Result, third.Result });
            Assert.True(SpinWait.SpinUntil(released, 5000));
        }

        // A listener's action that adds a listener: every listener registered before Notify hears it, the new one the next time.
        [Fact]
        public void NotifyWhileAListenerAdds()
        {
            var messaging = new MessagingManager<object, string>();
            var heard = new List<string>();
            object first = new object(), second = new object(), added = new object();
            messaging.AddListener(first, arg => { heard.Add("first " + arg); messaging.AddListener(added, a => heard.Add("added " + a)); });
            messaging.AddListener(second, arg => heard.Add("second " + arg));

            messaging.Notify("a", _ => true);
            messaging.Notify("b", view => view != first);

            Assert.Equal(new[] { "first a", "second a", "second b", "added b" }, heard);
            GC.KeepAlive(new[] { first, second, added });
        }
    }
}
