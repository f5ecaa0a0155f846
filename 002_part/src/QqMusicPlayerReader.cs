/// <summary>
/// Stand-in: nothing in the code base shows this player's memory layout or lyric source, so this
/// reader gives no lyric and leaves the progress unknown.
/// </summary>
public class QqMusicPlayerReader : PlayerBase
{
	public override bool AttachToProcess(int processId)
	{
		return true;
	}

	public override bool SetTitle(string title)
	{
		return true;
	}

	public override string GetTrackInfo(ref string translation, ref double duration, ref double position)
	{
		return "";
	}
}
