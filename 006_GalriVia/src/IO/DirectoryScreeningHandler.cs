namespace GalriVia.IO
{
    /// <summary>
    /// A screening rule: true keeps the folder at the given path.
    /// </summary>
    public delegate bool DirectoryScreeningHandler(string path);
}
