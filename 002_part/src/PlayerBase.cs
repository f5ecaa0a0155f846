/// <summary>
/// Contract for player readers: attach by process id, set titles, report track details by ref.
/// </summary>
public abstract class PlayerBase
{
	public PlayerBase()
	{
	}

	public abstract bool AttachToProcess(int processId);

	public abstract bool SetTitle(string title);

	public abstract string GetTrackInfo(ref string translation, ref double duration, ref double position);
}
