/*
 * Carries the one DateTime that DateWatcher's change events pass to subscribers.
 */
using System;

public class DateEventArgs
{
    private DateTime date;

    public DateTime Date
    {
        get => this.date;
        set => this.date = value;
    }
}
