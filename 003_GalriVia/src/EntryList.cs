/*
 * JSON-serializable holder for a list of EntryItem; Items stays null until it is assigned or
 * filled by Deserialize.
 */
using GalriVia.Model.Serialize;
using System.Collections.Generic;
using System.Windows;

public class EntryList : JsonSerialize
{
    private List<EntryItem> items;

    public List<EntryItem> Items
    {
        get => this.items;
        set => this.items = value;
    }
}
