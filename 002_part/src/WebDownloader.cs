/*
 * Downloads a URL's body as UTF-8 text. If the request or the reading fails, it returns the empty
 * or partial text read so far instead of throwing.
 */
using System.IO;
using System.Net;
using System.Text;


    
    public class WebDownloader
    {
        // Methods
        public string DownloadText(string url)
        {
            StringBuilder builder = new StringBuilder("");
            try
            {
                HttpWebRequest webRequest =  (HttpWebRequest)(WebRequest.Create(url));
                // Timeout is in milliseconds, so the response gets one second.
                webRequest.Timeout = 1000;
                using (WebResponse response = webRequest.GetResponse())
                {
                    using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.GetEncoding("UTF-8")))
                    {
                        while (reader.Peek() >= 0)
                        {
                            // ReadLine drops line breaks, so lines are joined with no separator,
                            // and lyric pieces stay apart only through their brackets.
                            builder.Append(reader.ReadLine());
                        }
                    }
                }
                return builder.ToString();
            }
            catch
            {
                return builder.ToString();
            }
        }
    }
