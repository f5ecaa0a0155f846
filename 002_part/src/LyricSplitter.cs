/*
 * Fetches a lyric file's text through TranslationService and splits it on '[' and ']' into a list
 * of pieces. The handling is chosen by which extension appears in the URL. The .trc and .xtrc
 * branches first strip numeric angle-bracket tags, while .lrc and .xlrc split the text as it is. A
 * URL containing none of the four extensions adds nothing to the list.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;


    
    public class LyricSplitter
    {
        // Fields
        private List<string> lines;
        private TranslationService service;
        /// <summary>
        /// Compared with url on each call. When they differ the instance list is replaced;
        /// otherwise new pieces are appended to the ones already held.
        /// </summary>
        private static string lastUrl = "";

        // Methods
        public LyricSplitter()
        {
            this.SetService(new TranslationService());
            this.lines = new List<string>();
        }

        public TranslationService GetService()
        {
            return this.service;
        }

        public List<string> SplitLyrics(string url)
        {
            if (LyricSplitter.lastUrl != url)
            {
                this.lines = new List<string>();
            }
            string content = this.GetService().GetLyricText(url);
            string path = url;
            // IndexOf searches the whole URL, so ".lrc" anywhere in it selects this branch.
            // ".xlrc" does not contain ".lrc", so the branches don't overlap.
            if (path.IndexOf(".lrc") > -1)
            {
                foreach (string part in content.Split(new char[] { '[', ']' }))
                {
                    this.lines.Add(part);
                }
            }
            else if (path.IndexOf(".trc") > -1)
            {
                Regex regex = new Regex("<\\d+>");
                Match match = null;
                // Each tag found is removed from the whole text before searching again, so
                // "<120>he<80>llo" becomes "hello".
                while ((match = regex.Match(content)).Success)
                {
                    content = content.Replace(match.Value, string.Empty);
                }
                foreach (string part in content.Split(new char[] { '[', ']' }))
                {
                    this.lines.Add(part);
                }
            }
            else if (path.IndexOf(".xtrc") > -1)
            {
                Regex regex = new Regex("<\\d+>");
                Match match = null;
                while ((match = regex.Match(content)).Success)
                {
                    content = content.Replace(match.Value, string.Empty);
                }
                foreach (string part in content.Split(new char[] { '[', ']' }))
                {
                    this.lines.Add(part);
                }
            }
            else if (path.IndexOf(".xlrc") > -1)
            {

                foreach (string part in content.Split(new char[] { '[', ']' }))
                {
                    this.lines.Add(part);
                }
            }
            return this.lines;
        }

        public void SetService(TranslationService value)
        {
            this.service = value;
        }
    }
