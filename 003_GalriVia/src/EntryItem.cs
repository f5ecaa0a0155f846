/*
 * One JSON-serializable entry record holding an id, title, enabled flag, path, URL and sort order
 * as plain get/set properties, so the JsonSerialize base reads and fills them with no checks and
 * no defaults beyond 0, false and null.
 */
using GalriVia.Model.Serialize;

public class EntryItem : JsonSerialize
{
    private int id;
    private string title;
    private bool enabled;
    private string path;
    private string url;
    private int sortOrder;

    public int Id
    {
        get => this.id;
        set => this.id = value;
    }

    public string Title
    {
        get => this.title;
        set => this.title = value;
    }

    public bool Enabled
    {
        get => this.enabled;
        set => this.enabled = value;
    }

    public string Path
    {
        get => this.path;
        set => this.path = value;
    }

    public string Url
    {
        get => this.url;
        set => this.url = value;
    }

    public int SortOrder
    {
        get => this.sortOrder;
        set => this.sortOrder = value;
    }
}
