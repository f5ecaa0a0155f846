/*
 * Finds the window of a running media player and reads the current track title from its caption.
 * FindPlayerWindow first reuses the cached WindowHandle while IsWindow still accepts it, then
 * probes a fixed list of window class names in order, and finally walks the running processes and
 * the top-level windows for players that need a title or class test. Each hit stores both the
 * handle and playerName, so GetPlayerName and GetCurrentTitle depend on that side effect.
 * GetWindowTitle then strips the known player markers from the caption.
 */
using System;
using System.CodeDom;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

public class MusicWindowFinder
{
	/// <summary>
	/// Values 0 to 5 follow the order of the Win32 GetWindow command codes. Only Child (5) and
	/// HwndNext (2) are used: Child on the desktop window gives the first top-level window, and
	/// HwndNext walks its siblings.
	/// </summary>
	private enum WindowRelation : uint
	{
		HwndFirst,
		HwndLast,
		HwndNext,
		HwndPrev,
		Owner,
		Child,
		Max
	}

	/// <summary>
	/// Assigned only when FindPlayerWindow finds a window. It stays null until the first hit and
	/// keeps its last value when a later search finds nothing.
	/// </summary>
	private string playerName;

	/// <summary>
	/// Cached between calls and cleared by FindPlayerWindow once IsWindow rejects it.
	/// </summary>
	public IntPtr WindowHandle = IntPtr.Zero;

	[DllImport("user32.dll")]
	public static extern bool IsWindow(IntPtr hWnd);

	[DllImport("user32.dll")]
	private static extern IntPtr FindWindow(string className, string windowName);

	[DllImport("user32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
	private static extern int GetWindowText(IntPtr hWnd, StringBuilder text, int maxCount);

	[DllImport("user32.dll")]
	private static extern int GetClassName(IntPtr hWnd, StringBuilder className, int maxCount);

	[DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
	private static extern IntPtr GetDesktopWindow();

	[DllImport("user32.dll", SetLastError = true)]
	private static extern IntPtr GetWindow(IntPtr hWnd, WindowRelation relation);

	[DllImport("User32.dll", CharSet = CharSet.Auto)]
	public static extern int GetWindowThreadProcessId(IntPtr hWnd, out int processId);

	/// <summary>
	/// Returns text[1] of a split on separator with its last two characters dropped. For
	/// caller-tripled "Song - M" split on M, element [1] is "Song - ", which becomes "Song" after
	/// trimming. Any exception, such as a segment shorter than two characters, is logged and yields
	/// an empty string.
	/// </summary>
	private string ExtractTitle(string text, string separator)
	{
		try
		{
			string str = text.Split(new string[1] { separator }, StringSplitOptions.None)[1];
			return str.Substring(0, str.Length - 2).Trim();
		}
		catch (Exception ex)
		{
			GalriVia.Log.Write(ex, GalriVia.Log.LogType.Error);
			return string.Empty;
		}
	}

	public string GetCurrentTitle()
	{
		return GetWindowTitle(FindPlayerWindow());
	}

	/// <summary>
	/// Captions longer than the 1024-character buffer are truncated by GetWindowText.
	/// </summary>
	public string GetWindowTitle(IntPtr hWnd)
	{
		string title = string.Empty;
		StringBuilder stringBuilder = new StringBuilder(1024);
		GetWindowText(hWnd, stringBuilder, stringBuilder.Capacity);
		string repeated = stringBuilder.ToString();
		// Tripling the caption guarantees a second split segment whenever the marker occurs. That
		// segment joins the text after the first marker with the text before it in the next copy.
		repeated = repeated + repeated + repeated;
		if (repeated.IndexOf(GalriVia.Encrypt.TEXT("酷狗音乐")) >= 0)
		{
			title = ExtractTitle(repeated, GalriVia.Encrypt.TEXT("酷狗音乐"));
		}
		else
		{
			title = stringBuilder.ToString().Trim();
		}
		// This test looks for the marker with a leading dash, but the split below uses the bare
		// marker. For "Song - M" the split still yields "Song".
		if (repeated.IndexOf(GalriVia.Encrypt.TEXT("- 千千静听")) >= 0)
		{
			title = ExtractTitle(repeated, GalriVia.Encrypt.TEXT("千千静听"));
		}
		// Each of the next checks cuts the title at a known player suffix, keeping only the text
		// before it.
		if (title.IndexOf(GalriVia.Encrypt.TEXT(" - 百度音乐")) >= 0)
		{
			title = title.Substring(0, title.IndexOf(GalriVia.Encrypt.TEXT(" - 百度音乐")));
		}
		if (title.IndexOf(GalriVia.Encrypt.TEXT("- Winamp")) >= 0)
		{
			title = title.Substring(0, title.IndexOf(GalriVia.Encrypt.TEXT(" - Winamp")));
		}
		if (title.IndexOf(GalriVia.Encrypt.TEXT("- PotPlayer")) >= 0)
		{
			title = title.Substring(0, title.IndexOf(GalriVia.Encrypt.TEXT(" - PotPlayer")));
		}
		if (title.IndexOf(GalriVia.Encrypt.TEXT("[foobar")) >= 0)
		{
			int index = title.IndexOf("[foobar");
			// A title that starts with the marker (index 0) is left unchanged.
			if (index > 0)
			{
				title = title.Substring(0, index);
			}
		}
		return title.Trim();
	}

	public string GetPlayerName()
	{
		FindPlayerWindow();
		return playerName;
	}

	/// <summary>
	/// Always returns an empty string, and so does GetAlbum.
	/// </summary>
	public string GetArtist()
	{
		return "";
	}

	public string GetAlbum()
	{
		return "";
	}

	/// <summary>
	/// Returns IntPtr.Zero when nothing matches. A hit in an earlier probe wins, so the order of
	/// the checks decides which player is reported when several are running.
	/// </summary>
	public IntPtr FindPlayerWindow()
	{
		IntPtr handle = IntPtr.Zero;
		if (WindowHandle != IntPtr.Zero)
		{
			if (IsWindow(WindowHandle))
			{
				return WindowHandle;
			}
			WindowHandle = IntPtr.Zero;
		}
		// Each FindWindow call matches by class name only, because the window name is null.
		handle = FindWindow(GalriVia.Encrypt.TEXT("OrpheusBrowserHost"), null);
		if (handle != IntPtr.Zero)
		{
			playerName = GalriVia.Encrypt.TEXT("网易云音乐");
			WindowHandle = handle;
			return handle;
		}
		handle = FindWindow(GalriVia.Encrypt.TEXT("kwmusicmaindlg"), null);
		if (handle != IntPtr.Zero)
		{
			playerName = GalriVia.Encrypt.TEXT("酷我音乐");
			WindowHandle = handle;
			return handle;
		}
		handle = FindWindow(GalriVia.Encrypt.TEXT("ttpod_wnd_main"), null);
		if (handle != IntPtr.Zero)
		{
			playerName = GalriVia.Encrypt.TEXT("天天动听");
			WindowHandle = handle;
			return handle;
		}
		handle = FindWindow(GalriVia.Encrypt.TEXT("{97E27FAA-C0B3-4b8e-A693-ED7881E99FC1}"), null);
		if (handle != IntPtr.Zero)
		{
			playerName = GalriVia.Encrypt.TEXT("foobar2000");
			WindowHandle = handle;
			return handle;
		}
		handle = FindWindow(GalriVia.Encrypt.TEXT("TAIMPMainForm"), null);
		if (handle != IntPtr.Zero)
		{
			playerName = GalriVia.Encrypt.TEXT("AIMP播放器");
			WindowHandle = handle;
			return handle;
		}
		handle = FindWindow(GalriVia.Encrypt.TEXT("PotPlayer"), null);
		if (handle != IntPtr.Zero)
		{
			playerName = GalriVia.Encrypt.TEXT("PotPlayer播放器");
			WindowHandle = handle;
			return handle;
		}
		handle = FindWindow(GalriVia.Encrypt.TEXT("PotPlayer64"), null);
		if (handle != IntPtr.Zero)
		{
			playerName = GalriVia.Encrypt.TEXT("PotPlayer播放器");
			WindowHandle = handle;
			return handle;
		}
		handle = FindWindow(GalriVia.Encrypt.TEXT("QQMusic_Daemon_Wnd"), null);
		if (handle != IntPtr.Zero)
		{
			playerName = GalriVia.Encrypt.TEXT("QQ音乐");
			WindowHandle = handle;
			return handle;
		}
		handle = FindWindow(GalriVia.Encrypt.TEXT("Baofeng_StormPlayer"), null);
		if (handle != IntPtr.Zero)
		{
			playerName = GalriVia.Encrypt.TEXT("暴风影音");
			WindowHandle = handle;
			return handle;
		}
		handle = FindWindow(GalriVia.Encrypt.TEXT("TTPlayer_PlayerWnd"), null);
		if (handle != IntPtr.Zero)
		{
			playerName = GalriVia.Encrypt.TEXT("千千静听");
			WindowHandle = handle;
			return handle;
		}
		handle = FindWindow(GalriVia.Encrypt.TEXT("244BF600-9015-42B0-A566-67F4EF764FB6"), null);
		if (handle != IntPtr.Zero)
		{
			playerName = GalriVia.Encrypt.TEXT("爱奇艺万能播放器");
			WindowHandle = handle;
			return handle;
		}
		handle = FindWindow(GalriVia.Encrypt.TEXT("SpotifyMainWindow"), null);
		if (handle != IntPtr.Zero)
		{
			playerName = GalriVia.Encrypt.TEXT("Spotify");
			WindowHandle = handle;
			return handle;
		}
		// The fallback runs only when no class probe matched. For each process with a matching
		// name, it scans every top-level window on the desktop.
		Process[] processes = Process.GetProcesses();
		foreach (Process process in processes)
		{
			int id = process.Id;
			if (process.ProcessName == GalriVia.Encrypt.TEXT("XMusic"))
			{
				IntPtr window = GetDesktopWindow();
				for (window = GetWindow(window, WindowRelation.Child); window != IntPtr.Zero; window = GetWindow(window, WindowRelation.HwndNext))
				{
					StringBuilder titleBuilder = new StringBuilder(1024);
					StringBuilder classBuilder = new StringBuilder(1024);
					GetWindowText(window, titleBuilder, titleBuilder.Capacity);
					GetClassName(window, classBuilder, classBuilder.Capacity);
					string windowTitle = titleBuilder.ToString();
					if (classBuilder.ToString().Contains(GalriVia.Encrypt.TEXT("QWidget")))
					{
						int ownerProcessId = -1;
						GetWindowThreadProcessId(window, out ownerProcessId);
						// Only this branch checks that the window belongs to the matched process.
						// The branches below accept any top-level window whose title or class
						// passes their test.
						if (ownerProcessId > -1 && ownerProcessId == id && windowTitle.IndexOf(" ") > 0)
						{
							playerName = GalriVia.Encrypt.TEXT("虾米音乐");
							WindowHandle = window;
							return window;
						}
					}
				}
			}
			if (process.ProcessName == GalriVia.Encrypt.TEXT("KuGou"))
			{
				IntPtr window = GetDesktopWindow();
				for (window = GetWindow(window, WindowRelation.Child); window != IntPtr.Zero; window = GetWindow(window, WindowRelation.HwndNext))
				{
					StringBuilder titleBuilder = new StringBuilder(1024);
					GetWindowText(window, titleBuilder, titleBuilder.Capacity);
					string windowTitle = titleBuilder.ToString();
					// A window whose title is exactly the bare marker is skipped. A title
					// containing the marker plus more text, such as "Song - marker", is accepted.
					if (!windowTitle.Equals(GalriVia.Encrypt.TEXT("酷狗音乐")))
					{
						if (titleBuilder.ToString().Contains(GalriVia.Encrypt.TEXT("酷狗音乐")))
						{
							playerName = GalriVia.Encrypt.TEXT("酷狗音乐");
							WindowHandle = window;
							return window;
						}
					}
				}
			}
			if (process.ProcessName == GalriVia.Encrypt.TEXT("BaiduMusic"))
			{
				IntPtr window = GetDesktopWindow();
				for (window = GetWindow(window, WindowRelation.Child); window != IntPtr.Zero; window = GetWindow(window, WindowRelation.HwndNext))
				{
					StringBuilder titleBuilder = new StringBuilder(1024);
					GetWindowText(window, titleBuilder, titleBuilder.Capacity);
					if (titleBuilder.ToString().Contains(GalriVia.Encrypt.TEXT("- 百度音乐")))
					{
						playerName = GalriVia.Encrypt.TEXT("百度音乐");
						WindowHandle = window;
						return window;
					}
				}
			}
			if (process.ProcessName == GalriVia.Encrypt.TEXT("XMP"))
			{
				IntPtr window = GetDesktopWindow();
				for (window = GetWindow(window, WindowRelation.Child); window != IntPtr.Zero; window = GetWindow(window, WindowRelation.HwndNext))
				{
					StringBuilder titleBuilder = new StringBuilder(1024);
					StringBuilder classBuilder = new StringBuilder(1024);
					GetWindowText(window, titleBuilder, titleBuilder.Capacity);
					GetClassName(window, classBuilder, classBuilder.Capacity);
					if (classBuilder.ToString().Contains(GalriVia.Encrypt.TEXT("XLUEFrameHostWnd")))
					{
						string windowTitle = titleBuilder.ToString();
						// The title needs a dot after its first character, and the text from that
						// dot onward must not contain "Wnd". For example, "clip.mp4" passes and
						// "a.MainWnd" does not.
						if (windowTitle.IndexOf(".") > 0 && windowTitle.Substring(windowTitle.IndexOf(".")).IndexOf(GalriVia.Encrypt.TEXT("Wnd")) < 0)
						{
							playerName = GalriVia.Encrypt.TEXT("迅雷播放器");
							WindowHandle = window;
							return window;
						}
					}
				}
			}
			if (process.ProcessName == GalriVia.Encrypt.TEXT("winamp"))
			{
				IntPtr window = GetDesktopWindow();
				for (window = GetWindow(window, WindowRelation.Child); window != IntPtr.Zero; window = GetWindow(window, WindowRelation.HwndNext))
				{
					StringBuilder titleBuilder = new StringBuilder(1024);
					StringBuilder classBuilder = new StringBuilder(1024);
					GetWindowText(window, titleBuilder, titleBuilder.Capacity);
					GetClassName(window, classBuilder, classBuilder.Capacity);
					string windowTitle = titleBuilder.ToString().Trim();
					// IndexOf must return greater than 0, so a trimmed title that starts with the
					// marker is rejected.
					if (windowTitle.IndexOf(GalriVia.Encrypt.TEXT("- Winamp")) > 0)
					{
						playerName = GalriVia.Encrypt.TEXT("Winamp");
						WindowHandle = window;
						return window;
					}
				}
			}
		}
		return handle;
	}
}
