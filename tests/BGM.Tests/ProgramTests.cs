using System.Collections.Generic;
using CalabashPlatformsModel;
using Xunit;

namespace BGM.Tests
{
    public class ProgramTests
    {
        [Fact]
        public void SceneRegistryAddsAndUpdatesAScene()
        {
            List<SceneRegistry> scenes = null;
            SceneRegistry.smethod_0(ref scenes, "g1", "song source", SceneRegistry.PluginKinds.PluginKind.const_11);
            SceneRegistry.smethod_0(ref scenes, "g2", "other", SceneRegistry.PluginKinds.PluginKind.const_11);
            SceneRegistry.smethod_0(ref scenes, "g1", "lyric source", SceneRegistry.PluginKinds.PluginKind.const_12);

            Assert.Equal(2, scenes.Count);
            SceneRegistry scene = scenes.Find(s => s.SceneGuid == "g1");
            Assert.Equal("lyric source", scene.SourceName);
            Assert.Equal(12, (int)scene.Kind);
        }
    }
}
