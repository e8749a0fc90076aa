/*
 * Checks how ExceptionUtils sorts exceptions into ExceptionType: Catch with a synchronous throw,
 * and CatchAsync with failures that are either wrapped in an AggregateException or thrown bare.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using ElvaFen.Forms.Common;
using Xunit;

namespace ElvaFen.Tests.Forms
{
    public class ExceptionUtilsTests
    {
        [Fact]
        public void CatchSortsTheExceptionFinishesAndReturnsTheFallback()
        {
            ExceptionType? Run(Exception exception)
            {
                ExceptionType? type = null;
                var finished = false;
                // The fallback -1 must come back, the handler must get the type, and the finishing
                // action must run, all for a throwing action.
                Assert.Equal(-1, ExceptionUtils.Catch<int>(() => throw exception, (t, e) => type = t, () => finished = true, -1));
                Assert.True(finished);
                return type;
            }
            // TaskCanceledException derives from OperationCanceledException, and
            // FileNotFoundException derives from IOException, which is how these map to Cancel and
            // FileIO.
            Assert.Equal(ExceptionType.Cancel, Run(new TaskCanceledException()));
            Assert.Equal(ExceptionType.FileIO, Run(new FileNotFoundException()));
            Assert.Equal(ExceptionType.General, Run(new InvalidOperationException()));
        }

        [Fact]
        public async Task CatchAsyncSortsTheFailuresAContinuationRethrows()
        {
            async Task<ExceptionType?> Run(Exception exception)
            {
                ExceptionType? type = null;
                await ExceptionUtils.CatchAsync(() => throw exception, (t, e) => { type = t; return Task.CompletedTask; });
                return type;
            }
            // The inner exception of the AggregateException decides the type. InvalidDataException
            // derives from SystemException, not IOException, so it is General.
            Assert.Equal(ExceptionType.FileIO, await Run(new AggregateException(new IOException())));
            Assert.Equal(ExceptionType.Cancel, await Run(new AggregateException(new OperationCanceledException())));
            Assert.Equal(ExceptionType.Cancel, await Run(new OperationCanceledException()));
            Assert.Equal(ExceptionType.General, await Run(new AggregateException(new InvalidDataException("no images"))));
        }
    }
}
