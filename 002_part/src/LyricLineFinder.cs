/*
 * Finds the lyric line, and an optional translation, that a player should show at a given time.
 * GetLyricAtTime has LyricSplitter fetch the lyric file and split it into the pieces between
 * square brackets. It then drops empty pieces and everything before the first timestamp, and walks
 * the pieces in order, converting each timestamp to seconds. If a timestamp equals the player
 * time, or is the last one and already passed, the piece after it is read. If a timestamp is the
 * first to pass the player time, the pieces before it are read instead. Pieces shaped like
 * word-hyphen-word change which neighbor counts as lyric or translation.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

public class LyricLineFinder
{
    /// <summary>
    /// playerTime is parsed with the invariant culture on every comparison, so it must use a dot as
    /// decimal separator. The result is "" when nothing should be shown. translation stays ""
    /// unless a lyric, a hyphenated piece and a further text piece sit together between two
    /// timestamps.
    /// </summary>
    public string GetLyricAtTime(string lyricUrl, string playerTime, out string translation)
    {
        string result = "";
        translation = string.Empty;
        // An empty URL returns at once, without creating the splitter or touching the network.
        if (lyricUrl == "")
        {
            return result;
        }
        LyricSplitter splitter = new LyricSplitter();
        List<string> parts = splitter.SplitLyrics(lyricUrl);
        // Empty pieces come from the start of the text and from adjacent brackets such as "][".
        // Dropping them keeps a timestamp's lyric at the next index.
        List<string> lines = new List<string>();
        foreach (string part in parts)
        {
            if (!string.IsNullOrEmpty(part))
            {
                lines.Add(part);
            }
        }

        // Removes everything before the first timestamp, so lines[0] is a timestamp whenever any
        // exists. The look-back code below relies on this. If no piece is a timestamp, the list is
        // left as it is.
        for (int i = 0; i < lines.Count(); i++)
        {
            // Matches pieces such as "01:23.45": two-digit groups, colons, then digits and dots. A
            // piece containing letters never matches.
            Regex regex = new Regex("^([0-9][0-9])+(:)+([0-9.]+)$", RegexOptions.Compiled);
            Match match = regex.Match(lines[i]);
            if (match.Success)
            {
                lines.RemoveRange(0, i);
                break;
            }
        }
        double time = 0.0;
        int index = 0;
        while (index < lines.Count())
        {
            Regex regex = new Regex("^([0-9][0-9])+(:)+([0-9.]+)$", RegexOptions.Compiled);
            Match match = regex.Match(lines[index]);
            int count = index;
            if (match.Success)
            {
                // Stripping the colons turns "01:23.45" into "0123.45". The substrings below split
                // that into minutes "01", seconds "23" and fraction ".45".
                string digits = "";
                string line = lines[index];
                for (int k = 0; k < line.Length; k++)
                {
                    char c = line[k];
                    if (c != ':')
                    {
                        digits += c;
                    }
                }

                double wholeSeconds = 0.0;
                time = 0.0;
                // Assumes exactly two minute digits and two second digits before any fraction.
                string minutes = digits.Substring(0, 2);
                string rest = digits.Substring(2);
                string seconds = rest.Substring(0, 2);
                string fraction = rest.Substring(2);

                // Worked example: 1 * 60 + 23 = 83 seconds, plus 0.45 parsed from ".45", gives
                // 83.45.
                wholeSeconds = int.Parse(minutes) * 60.0 + int.Parse(seconds);
                // A time with no fraction, such as "01:23", leaves the fraction empty.
                time = wholeSeconds + (fraction == "" ? 0.0 : Convert.ToDouble(fraction, CultureInfo.InvariantCulture));
                // An exact double comparison, so playerTime must carry the same digits as the
                // file's timestamp. A player past the last timestamp is taken to be at it.
                if (Convert.ToDouble(time) == Convert.ToDouble(playerTime, CultureInfo.InvariantCulture)
                    || (Convert.ToDouble(time) < Convert.ToDouble(playerTime, CultureInfo.InvariantCulture) && !lines.Skip(count + 1).Any(l => regex.IsMatch(l))))
                {
                    // The hyphen pattern is unanchored, so it matches any piece that contains word
                    // characters, a hyphen and word characters anywhere within it.
                    Regex creditRegex = new Regex("([\\w]+(-)[\\w]+)", RegexOptions.Compiled);
                    Regex timeRegex = new Regex("^([0-9][0-9])+(:)+([0-9.]+)$", RegexOptions.Compiled);
                    // Requires three pieces after the timestamp so that count + 3 is a valid
                    // index. Nearer the end of the list, the simpler branch below takes the next
                    // piece as the lyric.
                    if (count + 3 < lines.Count)
                    {
                         //如果是 唱作人 表达式，类似 编曲-某某某

                        Match nextIsCredit = creditRegex.Match(lines[count + 1]);
                        Match secondIsCredit = creditRegex.Match(lines[count + 2]);
                        Match thirdIsTime = timeRegex.Match(lines[count + 3]); //判断是否是另外一行的时间


                        Match nextIsTime = timeRegex.Match(lines[count + 1]);
                        // A timestamp followed directly by a hyphenated piece or by another
                        // timestamp has no lyric of its own, so both outputs stay empty.
                        if (nextIsCredit.Success)
                        {
                            result = "";
                            translation = "";
                        }
                        else
                        {
                            if (nextIsTime.Success)
                            {
                                result = "";
                                translation = "";
                            }
                            else
                            {
                                //如果又是 唱作人 表达式+时间
                                if (secondIsCredit.Success)
                                {
                                    // Pattern is timestamp, lyric, hyphenated piece, fourth piece.
                                    // If the fourth piece is another timestamp, the lyric has no
                                    // translation. Otherwise the fourth piece is returned as the
                                    // translation.
                                    if (thirdIsTime.Success)
                                    {
                                        result = lines[count + 1];
                                        translation = "";
                                    }
                                    else
                                    {
                                        result = lines[count + 1];
                                        translation = lines[count + 3];
                                    }
                                }
                                else
                                {
                                    result = lines[count + 1];
                                    translation = "";
                                }
                            }
                        }
                        break;

                    }
                    // result is still "" here, so this branch takes the next piece as the lyric,
                    // if there is one.
                    if (result != "x-trans" && count + 1 < lines.Count)
                    {
                        result = lines[count + 1];
                        translation = "";

                    }
                    else
                    {
                        // The matched timestamp is the last piece, so there is no text after it to
                        // show.
                        result = "";
                        translation = "";

                    }
                    break;
                }
                else
                {
                    
                    // A later timestamp still lies ahead, so the index advances here. Control then
                    // reaches the continue below, which skips the index++ at the end of the loop,
                    // so the step happens once.
                    if (Convert.ToDouble(time) < Convert.ToDouble(playerTime, CultureInfo.InvariantCulture))
                        index++;

                    // This is the first timestamp past the player time, so the lyric to show
                    // belongs to the timestamp before it. The pieces just before this one are
                    // read.
                    if (Convert.ToDouble(time) > Convert.ToDouble(playerTime, CultureInfo.InvariantCulture))
                    {

                        // count 0 means the player has not yet reached the first timestamp.
                        if (count == 0)
                        {
                            result = "";
                            translation = "";
                        }
                        else
                        {
                            Match previousIsTime = regex.Match(lines[count - 1]);
                            // The previous piece being a time means two timestamps share the text
                            // two places back. Stacked timestamps at the start have none before
                            // them, so nothing is shown yet.
                            if (previousIsTime.Success)
                            {
                                result = count > 1 ? lines[count - 2] : "";
                                translation = "";

                            }
                            else
                            {
                                Regex creditRegex = new Regex("([\\w]+(-)[\\w]+)", RegexOptions.Compiled);
                                Regex timeRegex = new Regex("^([0-9][0-9])+(:)+([0-9.]+)$", RegexOptions.Compiled);
                                // This branch needs count >= 2. lines[0] is a timestamp, so at
                                // count 1 the previous piece is a timestamp and the branch above
                                // is taken instead.
                                Match secondPreviousIsCredit = creditRegex.Match(lines[count - 2]);
                                Match previousIsCredit = creditRegex.Match(lines[count - 1]);
                                Match secondPreviousIsTime = timeRegex.Match(lines[count - 2]);
                                if (previousIsCredit.Success)
                                {
                                    // A hyphenated piece directly after a timestamp means that
                                    // timestamp had no lyric, so nothing is shown. Otherwise the
                                    // piece before the hyphenated one is the lyric.
                                    if (secondPreviousIsTime.Success)
                                    {
                                        result = "";
                                        translation = "";
                                    }
                                    else
                                    {
                                        result = lines[count - 2];
                                        translation = "";
                                    }
                                }
                                else
                                {
                                    // Pattern is lyric, hyphenated piece, text, then this
                                    // timestamp, and the text is returned as the translation.
                                    // count - 3 is valid here, because at count 2 lines[count - 2]
                                    // is the leading timestamp, which has no hyphen.
                                    if (secondPreviousIsCredit.Success)
                                    {
                                        result = lines[count - 3];
                                        translation = lines[count - 1];

                                    }
                                    else
                                    {
                                        // Plain case: the single piece before this timestamp is
                                        // the lyric.
                                        result = lines[count - 1];
                                        translation = "";


                                    }
                                }
                            }
                        }
                        break;

                    }
                 
                    else
                    {
                        continue;
                    }
                }
            }
            index++;


        }

        
        // With no timestamp pieces, the loop ends without a break and result is still "".
        return result;
    }
}
