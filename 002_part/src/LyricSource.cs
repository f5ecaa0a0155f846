/*
 * Shows the lyric line being sung in a running desktop music player by pairing a cached lyric file
 * with the playback position read from the player's memory. AttachToProcess and SetTitle record
 * which process and song to follow. GetTrackInfo then loads the lyric file for that title on
 * demand, reads the position, and walks the timed lines to pick the current one and its
 * translation. The lyric folder comes from the player's ini settings. The memory address is
 * resolved once per process as a module base plus an offset, which may be fetched over HTTP for
 * the player's file version. LyricFile turns the decoded text into timed lines, translations and a
 * total duration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Security.Permissions;
using System.IO;
using Microsoft.Win32;
using GalriVia;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Diagnostics;
using System.ComponentModel;

public class LyricSource : PlayerBase  //KGGEC MEMORY
{
    private string title = "";

    private string lyricDirectory = "";

    private IntPtr scannerAddress = IntPtr.Zero;
    private IntPtr positionAddress = IntPtr.Zero;
    private int processId;
    /// <summary>
    /// Default offset from the player module's base to the playback position. It stays in use when
    /// the per-version lookup in GetPlaybackPosition fails or the module has no file version.
    /// </summary>
    private int positionOffset = 3442856;

    /// <summary>
    /// Title with every space removed, so SetTitle can ignore changes that only differ in spacing.
    /// </summary>
    private string normalizedTitle = "";

    /// <summary>
    /// Parsed lyric for the current title, or null when none could be loaded. Its songKey is
    /// compared with title to decide whether a reload is needed.
    /// </summary>
    private LyricFile lyricFile;
    private ProcessMemoryScanner memoryScanner;
    private FileVersionInfo playerVersion;

    /// <summary>
    /// Re-attaching to the same pid changes nothing. A new pid drops the cached addresses so they
    /// are resolved again against the new process, and it re-reads the lyric folder. It returns
    /// true in every case.
    /// </summary>
    public override bool AttachToProcess(int pid)
    {
        if (processId != pid)
        {
            scannerAddress = IntPtr.Zero;
            positionAddress = IntPtr.Zero;
            ReadLyricPathFromConfig();
            processId = pid;
        }

        return true;
    }

    /// <summary>
    /// Returns the current lyric text, filling translation, duration and position (both in
    /// milliseconds) through the ref arguments. A load failure returns its error message, which may
    /// be empty. An unknown position returns an empty string with duration 0 and position -1.
    /// </summary>
    public override string GetTrackInfo(ref string translation, ref double duration, ref double position)
    {
        string errorMessage = "";
        if (!TryLoadLyric(ref errorMessage))
        {
            return errorMessage;
        }

        // ReadDouble is taken as seconds and scaled to milliseconds, so that it matches the
        // startTime and endTime units of the lyric lines. An unknown position (-1) stays -1.
        double playerPosition = GetPlaybackPosition();
        if (playerPosition != -1.0)
        {
            playerPosition *= 1000.0;
        }
        string result = "";
        duration = 0.0;
        position = playerPosition;
        if (playerPosition != -1.0)
        {
            if (lyricFile != null && lyricFile.Lines != null)
            {
                duration = lyricFile.totalDuration;
                // Lines are scanned in order, and each one overwrites result, so the first line
                // whose endTime is at or after the position wins. Example: lines ending at 3500
                // and 7000 with position 5000 pick the second line. A position past every line
                // leaves the last line shown.
                for (int i = 0; i < lyricFile.Lines.Count; i++)
                {
                    LyricSource.LyricFile.LyricLine item = lyricFile.Lines[i];
                    LyricSource.LyricFile.TranslationLine translationLine = null;
                    // Translations are matched to lyric lines by list position only. A line with
                    // no translation at that index gets an empty translation.
                    if (lyricFile.Translations.Count > i)
                    {
                        translationLine = lyricFile.Translations[i];
                    }

                    result = item.text;
                    translation = "";
                    if (translationLine != null)
                    {
                        translation = translationLine.text;
                    }

                    if (playerPosition <= item.endTime)
                    {
                        break;
                    }
                }
            }
            else
            {
                return "";
            }
        }

        return result;
    }

    public override bool SetTitle(string songTitle)
    {
        // Comparing without spaces means " A B" and "AB" count as the same song, so the stored
        // title is kept and no reload is caused.
        if (songTitle.Replace(" ", "") != normalizedTitle)
        {
            title = songTitle.Trim();
            normalizedTitle = title.Replace(" ", "");
        }

        return true;
    }

    private void ClearLyric()
    {
        if (lyricFile != null && lyricFile.Lines != null)
        {
            lyricFile.Lines.Clear();
        }

        lyricFile = null;
    }

    private bool TryLoadLyric(ref string errorMessage)
    {
        // The cached lyric is reused only while it was built for exactly the current trimmed
        // title. Any title change forces a fresh search of the folder.
        if (lyricFile != null && string.Equals(lyricFile.songKey, title))
        {
            return true;
        }

        string bareTitle = title.Replace(" ", "");
        if (string.IsNullOrEmpty(title))
        {
            ClearLyric();
            return false;
        }

        // The folder is looked up again when it is unknown or no longer exists, e.g. after the
        // user moved the cache in the player.
        if (string.IsNullOrEmpty(lyricDirectory) || !Directory.Exists(lyricDirectory))
        {
            ReadLyricPathFromConfig();
        }

        if (!string.IsNullOrEmpty(lyricDirectory) && Directory.Exists(lyricDirectory))
        {
            DirectoryInfo directoryInfo = new DirectoryInfo(lyricDirectory);
            FileInfo fileInfo = null;
            FileInfo[] files = directoryInfo.GetFiles();
            foreach (FileInfo candidate in files)
            {
                // The first file in directory order whose space-stripped name starts with the
                // space-stripped title is taken. A title that is a prefix of another song's name
                // can therefore match that song's file.
                if (candidate.Name.Replace(" ", "").StartsWith(bareTitle))
                {
                    fileInfo = candidate;
                    break;
                }
            }

            if (fileInfo == null)
            {
                ClearLyric();
                return false;
            }

            var decoder = new LyricFileDecoder();
            string content = "";
            try
            {
                content = decoder.Decode(fileInfo.FullName);
                if (string.IsNullOrEmpty(content))
                {
                    return false;
                }
            }
            catch (UnauthorizedAccessException)
            {
                // Access to the cache folder was denied. The message returned asks the user to
                // pick another location in the player.
                errorMessage = Encrypt.TEXT("酷狗歌词缓存位置无权限打开，请在播放器中修改位置");
                return false;
            }

            lyricFile = new LyricSource.LyricFile(title, content);
            return true;
        }

        ClearLyric();
        return false;
    }

    /// <summary>
    /// Returns the value read at the player's position address, or -1 when the process is gone, its
    /// modules can't be read, or the player module isn't loaded. GetTrackInfo treats this value as
    /// seconds.
    /// </summary>
    public double GetPlaybackPosition()
    {
        Process processById;
        try
        {
            processById = Process.GetProcessById(processId);
        }
        catch (ArgumentException)
        {
            // The player has exited since AttachToProcess, so the id names no process.
            return -1.0;
        }
        if (processId == 0)
        {
            return -1.0;
        }

        // The address is resolved only while it is zero. After that it is reused until
        // AttachToProcess resets it.
        if (positionAddress == IntPtr.Zero)
        {
            try
            {
                playerVersion = processById.MainModule.FileVersionInfo;
            }
            catch (ArgumentException)
            {
                return -1.0;
            }
            catch (Win32Exception)
            {
                // Reading the player's modules is denied, or its bitness differs from ours.
                return -1.0;
            }

            int i;
            for (i = 0; i < processById.Modules.Count; i++)
            {
                string moduleName = processById.Modules[i].ModuleName;
                if (moduleName.ToLower().Equals("kgplayer.dll"))
                {
                    positionAddress = processById.Modules[i].BaseAddress;
                    break;
                }
            }

            if (positionAddress == IntPtr.Zero)
            {
                return -1.0;
            }
            // The reply is parsed as hexadecimal, so "1A" gives an offset of 26. A failed request
            // or parse is only logged, and the previous offset value is kept.
            if (playerVersion != null && !string.IsNullOrEmpty(playerVersion.FileVersion))
            {
                try
                {
                    string url = string.Format(Encrypt.TEXT("http://offsets.example/bgm/query.php?a={0}&b={1}"), "2", playerVersion.FileVersion);
                    string reply = Network.HttpGetConnectToServer(url, 15000);
                    positionOffset = Convert.ToInt32(reply.Trim(), 16);
                }
                catch (Exception ex)
                {
                    Log.Write(ex, Log.LogType.Error);
                }
            }

            // The position address is the base of the player module plus an offset, so it is only
            // valid while that module stays loaded in the same process. AttachToProcess clears it when the
            // process id changes.
            positionAddress = positionAddress + positionOffset;
        }

        // scannerAddress is only ever zero here, so a new scanner for the process is created on
        // each call.
        if (scannerAddress == IntPtr.Zero)
        {
            memoryScanner = new ProcessMemoryScanner((uint)processId);
        }

        return memoryScanner.ReadDouble(positionAddress);
    }

    //KuGou8
    public void ReadLyricPathFromConfig()
    {
        // Settings are read from the player's ini file under the user's roaming application data
        // folder, using the GB2312 encoding.
        string folderPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
        string iniPath = Path.Combine(folderPath, Encrypt.TEXT("KuGou8"), Encrypt.TEXT("KuGou.ini"));
        if (!File.Exists(iniPath))
        {
            return;
        }

        foreach (var line in File.ReadLines(iniPath, Encoding.GetEncoding("gb2312")))
        {
            // Only the first line containing the key is used. Everything after the key becomes the
            // folder, and an empty value leaves the previous folder unchanged.
            if (line.IndexOf(Encrypt.TEXT("LyricPath=")) >= 0)
            {
                string path = line.Substring(line.IndexOf(Encrypt.TEXT("LyricPath=")) + Encrypt.TEXT("LyricPath=").Length);
                if (!string.IsNullOrEmpty(path))
                {
                    lyricDirectory = path;
                }
                break;
            }
        }
    }

    /// <summary>
    /// Parsed form of one decoded lyric file. Timed lines and translations are kept in separate
    /// lists that GetTrackInfo pairs by index.
    /// </summary>
    public class LyricFile
    {
        public class LyricLine
        {
            public int index;

            public int startTime;

            public int endTime;

            public string text = string.Empty;
        }

        public class TranslationLine
        {
            public int index;

            public string text = string.Empty;
        }

        public int totalDuration;

        public List<LyricSource.LyricFile.LyricLine> Lines = new List<LyricSource.LyricFile.LyricLine>();

        public List<LyricSource.LyricFile.TranslationLine> Translations = new List<LyricSource.LyricFile.TranslationLine>();

        public string songKey = "";

        ~LyricFile()
        {
            Lines.Clear();
            Translations.Clear();
        }

        /// <summary>
        /// The content is split on CRLF, with empty lines dropped. Timed lines are collected only
        /// after the language line has been seen. Lines before it are skipped, apart from the
        /// total-duration tag.
        /// </summary>
        public LyricFile(string key, string content)
        {
            songKey = key;
            string[] lines = content.Split(new string[1] { Encrypt.TEXT("\r\n") }, StringSplitOptions.RemoveEmptyEntries);
            bool languageSeen = false;
            int lineIndex = 0;
            Lines.Clear();
            Translations.Clear();
            foreach (string line in lines)
            {
                // The language line carries base64-encoded JSON after the tag. The closing
                // character is cut off before decoding.
                if (line.StartsWith(Encrypt.TEXT("[language:")) && line.Length > Encrypt.TEXT("[language:").Length)
                {
                    string json = line.Substring(Encrypt.TEXT("[language:").Length);
                    json = json.Substring(0, json.Length - 1);
                    json = Encrypt.FromBase64(json);
                    JObject jObject = (JObject)JsonConvert.DeserializeObject(json);
                    Translations.Clear();
                    if (jObject[Encrypt.TEXT("content")].Count() > 0)
                    {
                        int contentIndex = 0;
                        // The first content entry whose type is "1" is used. If none matches, contentIndex
                        // stays 0 and the first entry is taken.
                        for (int j = 0; j < jObject[Encrypt.TEXT("content")].Count(); j++)
                        {
                            if (jObject[Encrypt.TEXT("content")][j][Encrypt.TEXT("type")].ToString() == "1")
                            {
                                contentIndex = j;
                                break;
                            }
                        }

                        // Each entry of lyricContent becomes one translation line, and its first
                        // element is the text.
                        JArray jArray = (JArray)jObject[Encrypt.TEXT("content")][contentIndex][Encrypt.TEXT("lyricContent")];
                        int translationIndex = 0;
                        foreach (JToken item in jArray)
                        {
                            LyricSource.LyricFile.TranslationLine translationLine = new LyricSource.LyricFile.TranslationLine();
                            translationLine.index = translationIndex;
                            translationLine.text = item[0].ToString();
                            translationIndex++;
                            Translations.Add(translationLine);
                        }
                    }

                    languageSeen = true;
                }
                else
                {
                    if (line.StartsWith(Encrypt.TEXT("[total:")))
                    {
                        Regex regex = new Regex(Encrypt.TEXT("\\[total:(\\d+)\\]"));
                        if (regex.IsMatch(line))
                        {
                            // Example: "[total:215000]" sets totalDuration to 215000.
                            totalDuration = int.Parse(regex.Match(line).Groups[1].ToString().Trim());
                        }
                    }

                    if (!languageSeen)
                    {
                        continue;
                    }

                    LyricSource.LyricFile.LyricLine lyricLine = new LyricSource.LyricFile.LyricLine();
                    lyricLine.index = lineIndex;
                    lyricLine.startTime = 0;
                    lyricLine.text = "";
                    string input = line;
                    // A timed line begins with "[start,length]". Example: "[1000,2500]" gives
                    // startTime 1000 and endTime 3500. The bracket tags and any <...> word-timing
                    // tags are removed from the text.
                    Match match = Regex.Match(line, Encrypt.TEXT("^\\[(\\d+),(\\d+)\\]"));
                    input = Regex.Replace(input, Encrypt.TEXT("\\[\\d+,\\d+\\]"), "");
                    input = Regex.Replace(input, Encrypt.TEXT("<[^>]+>"), "");
                    input = Regex.Replace(input, Encrypt.TEXT("\r|\n"), "");
                    // Lines without a leading timing tag are dropped and do not advance lineIndex.
                    if (!match.Success)
                    {
                        continue;
                    }

                    lyricLine.startTime = int.Parse(match.Groups[1].ToString());
                    lyricLine.endTime = lyricLine.startTime + int.Parse(match.Groups[2].ToString());
                    lyricLine.text = input;
                    Lines.Add(lyricLine);
                    lineIndex++;
                }
            }

            // Without a positive total tag, the duration falls back to the end time of the last
            // timed line.
            if (totalDuration <= 0 && Lines.LastOrDefault() != null)
            {
                totalDuration = Lines.Last().endTime;
            }
        }
    }
}
