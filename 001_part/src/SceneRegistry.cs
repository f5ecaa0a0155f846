using System.Collections.Generic;

namespace CalabashPlatformsModel
{
    /// <summary>
    /// 一个场景的来源记录：场景 GUID、来源名和插件类型
    /// </summary>
    public class SceneRegistry
    {
        public class PluginKinds
        {
            /// <summary>
            /// 数值经启动参数 args[3] 和单实例传递的文本跨进程传递
            /// </summary>
            public enum PluginKind
            {
                Song = 11,  // 歌名
                Lyric = 12  // 歌词
            }
        }

        public string SceneGuid;
        public string SourceName;
        public PluginKinds.PluginKind Kind;

        /// <summary>
        /// 场景已在列表中则更新其来源名和类型，否则添加
        /// </summary>
        public static void AddOrUpdate(ref List<SceneRegistry> list, string sceneGuid, string sourceName, PluginKinds.PluginKind kind)
        {
            // The list is passed by ref so that a null list can be replaced by a new one the
            // caller keeps.
            if (list == null)
            {
                list = new List<SceneRegistry>();
            }
            // Exact, case-sensitive GUID text, so the same GUID in another case makes a second
            // entry.
            SceneRegistry scene = list.Find(item => item.SceneGuid == sceneGuid);
            if (scene == null)
            {
                scene = new SceneRegistry();
                scene.SceneGuid = sceneGuid;
                list.Add(scene);
            }
            // Overwritten on every call, for a new entry and an existing one alike.
            scene.SourceName = sourceName;
            scene.Kind = kind;
        }
    }
}
