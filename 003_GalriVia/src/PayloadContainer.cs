/*
 * JSON-serializable envelope pairing a revision number with an EntryList, which stays null until
 * it is set or deserialized.
 */
using GalriVia.Model.Serialize;
using System.Windows;

public class PayloadContainer : JsonSerialize
{
    private int revision;
    private EntryList entries;

    public int Revision
    {
        get => this.revision;
        set => this.revision = value;
    }

    public EntryList Entries
    {
        get => this.entries;
        set => this.entries = value;
    }
}
