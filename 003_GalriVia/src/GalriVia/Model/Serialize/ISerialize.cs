/*
 * Contract for objects that save themselves to text and restore from it.
 */
namespace GalriVia.Model.Serialize
{
    public interface ISerialize
    {
        string Serialize();
        void Deserialize(string text);
    }
}
