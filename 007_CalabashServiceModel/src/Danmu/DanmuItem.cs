/*
 * Represents a chat message. The constructor fills the base fields, removes line breaks from the
 * content and uses the current stamp for missing timestamps. Output renders role, device, titles,
 * name and text as a single line. Generate rebuilds an instance from JSON and returns null rather
 * than throwing.
 */
using GalriVia;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace CalabashServiceModel.Danmu
{
    /// <summary>
    /// 弹幕
    /// </summary>
    public class DanmuItem : BaseItem
    {
        /// <summary>
        /// 弹幕内容
        /// 注意，此项不要保持原样，需要禁止斜杠N的换行，不允许换行
        /// </summary>
        public string content = "";

        public DanmuItem(string origin, Audience audience, ClientDevice device, string content, long sendTimestamp = -1, long recvTimestamp = -1)
        {
            this.origin = origin;
            this.audience = audience;
            this.device = device;
            if (!string.IsNullOrEmpty(content))
            {
                // Content keeps its empty-string initializer when the argument is null or empty;
                // otherwise all carriage returns and line feeds are removed, so a two-line message
                // is joined with no separator.
                this.content = content.Replace(Encrypt.TEXT("\r"), "").Replace(Encrypt.TEXT("\n"), "");
            }
            if (sendTimestamp <= 0)
            {
                this.sendTimestamp = DateTimeBLL.CurrentSecondStamp();
            }
            else
            {
                this.sendTimestamp = sendTimestamp;
            }
            if (recvTimestamp <= 0)
            {
                this.recvTimestamp = DateTimeBLL.CurrentSecondStamp();
            }
            else
            {
                this.recvTimestamp = recvTimestamp;
            }
            this.danmuTitles = new List<DanmuTitle>();
        }

        public override string Output()
        {
            if (this.audience == null)
            {
                return "";
            }
            string roleName = "";
            // Ordinary viewers get no role tag; other roles show the enum member name in brackets,
            // not the text from GetAudienceRoleName.
            if (this.audience.role != Audience.AudienceRole.观众)
            {
                roleName = string.Format("[{0}]", this.audience.role.ToString());
            }
            string deviceName = "";
            if (this.device != ClientDevice.未知)
            {
                deviceName += string.Format("[{0}]", this.device.ToString());
            }
            string titleNameList = "";
            // Null entries are skipped. A title with text adds that text; otherwise a positive
            // level adds its number; an entry with neither adds nothing. Commas go only between
            // added parts.
            foreach (DanmuTitle item in this.danmuTitles)
            {
                if (item == null)
                {
                    continue;
                }
                if (!string.IsNullOrEmpty(item.title))
                {
                    if (!string.IsNullOrEmpty(titleNameList))
                    {
                        titleNameList += ",";
                    }
                    titleNameList += item.title;
                }
                else if (item.level > 0)
                {
                    if (!string.IsNullOrEmpty(titleNameList))
                    {
                        titleNameList += ",";
                    }
                    titleNameList += item.level.ToString();
                }
            }
            // Example: role 房管, device 安卓, titles [粉丝] and [no text, level 5], name A and content
            // hi give "[房管][安卓]粉丝,5A:hi"; nothing separates the title list from the name.
            return string.Format("{0}{1}{2}{3}:{4}", roleName, deviceName, titleNameList, this.audience.name, this.content);
        }

        /// <summary>
        /// 通过json构造实例化未免太浪费资源，但是考虑到很少有爷碰这种错误，因此是可行的。
        /// 如果考虑资源，可以考虑不要传json对象过来，因为C#调用方法时不可以直接读取首个参数，因此没法传为一个匿名类型
        /// </summary>
        public static DanmuItem Generate(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            try
            {
                JsonSerializer serializer = new JsonSerializer();
                var sr = new System.IO.StringReader(json);
                // There is no parameterless constructor, so Json.NET builds the object through the
                // one above, and its newline stripping and timestamp rules also apply to parsed
                // data. Any parse error yields null.
                var result = serializer.Deserialize(new JsonTextReader(sr), typeof(DanmuItem));

                return result as DanmuItem;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
