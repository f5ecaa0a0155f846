    
    /// <summary>
    /// Returns a lyric file's text for a URL. It downloads through TranslationCache on the first
    /// request for that URL and serves the cached copy afterwards. Because the cache list is
    /// static, any service instance sees texts that another instance downloaded.
    /// </summary>
    public class TranslationService
    {
        // Fields
        private TranslationCache cache;
        private TranslationEntry entry = new TranslationEntry();

        // Methods
        public TranslationService()
        {
            this.SetCache(new TranslationCache());
        }

        public string GetLyricText(string key)
        {
            if (this.GetCache().HasEntry(key))
            {
                return this.GetCache().GetText(key);
            }
            this.GetCache().Download(key);
            return this.GetCache().GetText(key);
        }

        private TranslationCache GetCache()
        {
            return this.cache;
        }

        private void SetCache(TranslationCache value)
        {
            this.cache = value;
        }
    }
