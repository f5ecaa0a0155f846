    
    /// <summary>
    /// Pairs a lyric URL (Key) with the downloaded file text (Translation).
    /// </summary>
    public class TranslationEntry
    {
        private string key;

        private string translation;
        public string Key
        {
            get
            {
                return this.key;
            }
            set
            {
                this.key = value;
            }
        }
        public string Translation
        {
            get
            {
                return this.translation;
            }
            set
            {
                this.translation = value;
            }
        }
    }
