/*
 * Keeps downloaded lyric texts keyed by URL in one static list shared by every instance, so a text
 * fetched once is served from memory afterwards. Callers check HasEntry, call Download when it
 * returns false, and then read with GetText. The first constructor call creates the list, and
 * later calls reuse it.
 */
using System;
using System.Collections.Generic;
using System.Linq;


    
    public class TranslationCache
    {
        private static List<TranslationEntry> entries;

        // Methods
        public TranslationCache()
        {
            if (TranslationCache.GetEntries() == null)
            {
                TranslationCache.SetEntries(new List<TranslationEntry>());
            }
        }

        /// <summary>
        /// Adds an entry without checking for an existing key, so calling it twice for one URL
        /// stores two entries, and lookups return the first. A failed download is stored too,
        /// holding whatever text was read before the failure. That URL then counts as cached and is
        /// not fetched again.
        /// </summary>
        public void Download(string key)
        {
            TranslationEntry entry = new TranslationEntry();
            entry.Key = key;
            WebDownloader downloader = new WebDownloader();
            entry.Text = downloader.DownloadText(key);
            TranslationCache.GetEntries().Add(entry);
        }

        /// <summary>
        /// The key must already be cached, because a missing key makes FirstOrDefault return null
        /// and reading Text from it throws.
        /// </summary>
        public string GetText(string key)
        {
            TranslationCache.TranslationLookup lookup = new TranslationCache.TranslationLookup();
            lookup.Text = key;
            TranslationCache.GetEntries().FirstOrDefault<TranslationEntry>(new Func<TranslationEntry, bool>(lookup.MatchesText));
            // Keys are compared with string ==, which is ordinal and case-sensitive, so the URL
            // must match exactly.
            return TranslationCache.GetEntries().FirstOrDefault<TranslationEntry>(new Func<TranslationEntry, bool>(lookup.MatchesTextAlternate)).Text;
        }

        public bool HasEntry(string key)
        {
            TranslationCache.EntryLookup lookup = new TranslationCache.EntryLookup();
            lookup.Text = key;
            // Uses the same exact key comparison as GetText, so true here means GetText will find
            // an entry for this key.
            return (TranslationCache.GetEntries().FirstOrDefault<TranslationEntry>(new Func<TranslationEntry, bool>(lookup.MatchesText)) != null);
        }

        private static List<TranslationEntry> GetEntries()
        {
            return TranslationCache.entries;
        }

        private static void SetEntries(List<TranslationEntry> value)
        {
            TranslationCache.entries = value;
        }

        // Nested Types
        private sealed class TranslationLookup
        {
            // Methods
            public TranslationLookup()
            {
            }

            public bool MatchesText(TranslationEntry entry)
            {
                return (entry.Key == this.Text);
            }

            public bool MatchesTextAlternate(TranslationEntry entry)
            {
                return (entry.Key == this.Text);
            }

            // Fields
            public string Text;
        }

        private sealed class EntryLookup
        {
            // Methods
            public EntryLookup()
            {
            }

            public bool MatchesText(TranslationEntry entry)
            {
                return (entry.Key == this.Text);
            }

            // Fields
            public string Text;
        }
    }
