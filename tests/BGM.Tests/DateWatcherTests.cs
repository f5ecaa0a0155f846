using System;
using System.Threading;
using GalriVia.Async;
using Xunit;

namespace BGM.Tests
{
    public class DateWatcherTests
    {
        // Made off xunit's context, which would wait for the worker that never ends.
        private static DateWatcher Create()
        {
            SynchronizationContext context = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(null);
            try { return new DateWatcher(); }
            finally { SynchronizationContext.SetSynchronizationContext(context); }
        }

        private static void Poll(DateWatcher watcher, Func<bool> until)
        {
            watcher.PollInterval = 10;
            // the first poll may already sleep the constructor's 1 s
            Assert.True(SpinWait.SpinUntil(until, 3000));
            Thread.Sleep(150);
            watcher.PollInterval = 60000;
        }

        [Fact]
        public void RaisesDayChangedOnceWhenLastCheckIsADayBack()
        {
            DateWatcher watcher = Create();
            int days = 0;
            watcher.DayChanged += (s, e) => Interlocked.Increment(ref days);
            watcher.LastCheck = DateTime.Now.AddDays(-1);
            watcher.StopRequested = true;
            Poll(watcher, () => days > 0);
            Assert.Equal(1, days);
            Assert.False(watcher.StopRequested);
        }

        [Fact]
        public void WithLookbackSecondsEachPeriodChangeFiresOnce()
        {
            DateWatcher watcher = Create();
            // let the first poll, which runs at once, pass before the clock is shifted
            watcher.StopRequested = true;
            Assert.True(SpinWait.SpinUntil(() => !watcher.StopRequested, 3000));
            Thread.Sleep(50);
            int weeks = 0, months = 0, years = 0;
            watcher.WeekChanged += (s, e) => Interlocked.Increment(ref weeks);
            watcher.MonthChanged += (s, e) => Interlocked.Increment(ref months);
            watcher.YearChanged += (s, e) => Interlocked.Increment(ref years);
            // the shifted clock lies 400 days back: another week, month and year than the stamps
            watcher.LookbackSeconds = 400 * 86400;
            Poll(watcher, () => years > 0);
            Assert.Equal(new[] { 1, 1, 1 }, new[] { weeks, months, years });
        }
    }

    public class AsyncTaskTests
    {
        [Fact]
        public void RunsTheCallbackOnAWorker()
        {
            int caller = Environment.CurrentManagedThreadId, worker = caller;
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                AsyncTask.StartAsyncByBackgroundWorker(() => { worker = Environment.CurrentManagedThreadId; done.Set(); });
                Assert.True(done.Wait(5000));
            }
            Assert.NotEqual(caller, worker);
        }
    }
}
