    
    /// <summary>
    /// Pairs a lyric URL (Key) with the downloaded file text (Text).
    /// </summary>
    public class TranslationEntry
    {
        private string key;

        private string text;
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
        public string Text
        {
            get
            {
                return this.text;
            }
            set
            {
                this.text = value;
            }
        }
    }
