/// <summary>
/// Marker for the date watchers.
/// </summary>
public interface IDateWatch
{
}
