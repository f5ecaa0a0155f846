namespace GalriVia.Model.Serialize
{
    /// <summary>
    /// ISerialize for JSON text.
    /// </summary>
    public interface IJsonSerialize : ISerialize
    {
    }
}
