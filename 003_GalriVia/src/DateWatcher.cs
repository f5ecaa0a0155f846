/*
 * Polls the clock on a BackgroundWorker that the constructor starts, and raises DayChanged,
 * WeekChanged, MonthChanged and YearChanged when the reference time (now minus LookbackSeconds)
 * leaves the day, week, month or year of the stamps held by WatchWorkerState. previousStamp feeds
 * the day test and lastStamp feeds the other three. Each pass runs all four tests, resets both
 * stamps if any test fired, then sleeps PollInterval milliseconds. To replace the day stamp, set
 * LastCheck first and then StopRequested, which the next pass reads and clears.
 */
using GalriVia;
using System;
using System.ComponentModel;
using System.Threading;

public class DateWatcher : IDateWatch
{
    private bool stopRequested;
    private int createdStamp;
    private bool stopped;
    private int pollInterval;
    private int lookbackSeconds;
    private DateTime lastCheck;

    public event DateChangedHandler DayChanged;

    public event DateChangedHandler WeekChanged;

    public event DateChangedHandler MonthChanged;

    public event DateChangedHandler YearChanged;

    public DateWatcher()
    {
        this.createdStamp = DateTimeBLL.CurrentSecondStamp();
        this.PollInterval = 1000;
        // The stamps are taken here while LookbackSeconds is still 0, so a lookback set after
        // construction does not shift the first ones.
        this.StartWorker();
    }

    private void StartWorker()
    {
        BackgroundWorker worker;
        WatchWorkerState state = new WatchWorkerState();
        state.owner = this;
        state.lastStamp = this.GetReferenceTime();
        state.previousStamp = this.GetReferenceTime();
        worker = new BackgroundWorker();
        // DoWork runs on a thread-pool thread, so every event handler runs there and not on the
        // thread that created the watcher.
        worker.DoWork += new DoWorkEventHandler(state.Run);
        worker.RunWorkerAsync();
    }

    private bool CheckDay(DateTime date)
    {
        // Only the day-of-month numbers are compared, so day 5 of one month against day 5 of the
        // next does not fire here; CheckMonth catches that case.
        if (date.Day != this.GetReferenceTime().Day)
        {
            DateChangedHandler handler = this.DayChanged;
            if (handler != null)
            {
                DateEventArgs args = new DateEventArgs();
                args.Date = this.GetReferenceTime();
                handler(this, args);
            }
            // Returns true even when nobody subscribes, so the worker still resets its stamps.
            return true;
        }
        return false;
    }

    private bool CheckWeek(DateTime date)
    {
        // Like CheckDay, week, month and year compare against the shifted time the stamps are reset to.
        if (DateTimeBLL.WeekStartStampByDate(date) != DateTimeBLL.WeekStartStampByDate(this.GetReferenceTime()))
        {
            DateChangedHandler handler = this.WeekChanged;
            if (handler != null)
            {
                DateEventArgs args = new DateEventArgs();
                args.Date = DateTime.Now;
                handler(this, args);
            }
            return true;
        }
        return false;
    }

    private bool CheckMonth(DateTime date)
    {
        if (date.Month != this.GetReferenceTime().Month)
        {
            DateChangedHandler handler = this.MonthChanged;
            if (handler != null)
            {
                DateEventArgs args = new DateEventArgs();
                args.Date = DateTime.Now;
                handler(this, args);
            }
            return true;
        }
        return false;
    }

    private bool CheckYear(DateTime date)
    {
        if (date.Year != this.GetReferenceTime().Year)
        {
            DateChangedHandler handler = this.YearChanged;
            if (handler != null)
            {
                DateEventArgs args = new DateEventArgs();
                args.Date = DateTime.Now;
                handler(this, args);
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Example: with LookbackSeconds = 30, at 00:00:20 this gives 23:59:50 of the previous day, so
    /// day events come 30 seconds after midnight.
    /// </summary>
    private DateTime GetReferenceTime() => 
        DateTime.Now.AddSeconds(-1 * this.LookbackSeconds);

    public virtual int PollInterval
    {
        get => this.pollInterval;
        set => this.pollInterval = value;
    }

    /// <summary>
    /// The worker clears this flag after it copies LastCheck into its day stamp; the loop's exit
    /// test reads a different field.
    /// </summary>
    public bool StopRequested
    {
        set => this.stopRequested = value;
        get => this.stopRequested;
    }

    public DateTime LastCheck
    {
        set => this.lastCheck = value;
        get => this.lastCheck;
    }

    public int LookbackSeconds
    {
        get => this.lookbackSeconds;
        set => this.lookbackSeconds = value;
    }

    private sealed class WatchWorkerState
    {
        public DateTime lastStamp;
        public DateTime previousStamp;
        public DateWatcher owner;

        public void Run(object sender, DoWorkEventArgs e)
        {
            do
            {
                if (this.owner.StopRequested)
                {
                    this.previousStamp = this.owner.LastCheck;
                    this.owner.StopRequested = false;
                }
                int changes = 0;
                // All four tests run on every pass, so a single year boundary can raise Day,
                // Month, Year and possibly Week together before the reset below.
                if (this.owner.CheckDay(this.previousStamp))
                {
                    changes++;
                }
                if (this.owner.CheckWeek(this.lastStamp))
                {
                    changes++;
                }
                if (this.owner.CheckMonth(this.lastStamp))
                {
                    changes++;
                }
                if (this.owner.CheckYear(this.lastStamp))
                {
                    changes++;
                }
                if (changes != 0)
                {
                    // Without this reset, every later pass would see the same difference and fire
                    // the events again.
                    this.lastStamp = this.owner.GetReferenceTime();
                    this.previousStamp = this.owner.GetReferenceTime();
                }
                Thread.Sleep(this.owner.PollInterval);
            }
            while (!this.owner.stopped);
        }
    }
}
