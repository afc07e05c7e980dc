/*
 * Checks config loading and saving, the mapping of folder types to paths, and the serializers of
 * the framework's example types. The tests work in the folder given by DataDir: Data/Config there
 * holds the config files, Data is the DATA folder, and DataDir itself is the persistent one.
 */
using System.IO;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.Frameworks.MonoMVC.ConfigExamples;
using CYDAVIK.Core.V1.Frameworks.Serialization;
using CYDAVIK.Core.V1.WebServices;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ConfigAndFilesTests : SceneTest
    {
        string DataFile(string name) { return Path.Combine(DataDir, "Data", "Config", name); }

        [Fact]
        public void J09_ConfigFiles_LoadLaysDebugFileOverMainAndSaveWritesItBack()
        {
            // Only the folder of DataFile("x"), which is Data/Config, is wanted here.
            Directory.CreateDirectory(Path.GetDirectoryName(DataFile("x")));
            File.WriteAllText(DataFile("Login.json"), "{\"url\":\"http://main\",\"username\":\"kid\",\"manualLogin\":\"false\"}");
            // The debug file sets username and user_id but no url, so after loading, url must come
            // from the main file and username from the debug file laid over it.
            File.WriteAllText(DataFile("Login.debug.json"), "{\"username\":\"tester\",\"user_id\":\"7\"}");

            var config = new ConfigLogin();
            config.ConfigLoad();

            Assert.Equal("http://main", config.url);
            Assert.Equal("tester", config.username);
            Assert.Equal("7", config.userId);
            // The string "false" in the file is read into a bool.
            Assert.False(config.manualLogin);
            // manualInit is not in the file: it keeps its default.
            Assert.True(config.manualInit);

            config.url = "http://saved";
            config.ConfigSave();
            // A fresh instance shows that the saved url came back from disk and not from the
            // object in memory.
            var again = new ConfigLogin();
            again.ConfigLoad();
            Assert.Equal("http://saved", again.url);
        }

        [Fact]
        public void ConfigLoad_SkipsMalformedAndMissingFiles()
        {
            var config = new ConfigLogin();
            config.ConfigLoad();
            // No Login.json exists yet, so the url keeps its default.
            Assert.Equal(ConfigLogin.CONFIG_URL_DEFAULT, config.url);

            Directory.CreateDirectory(Path.GetDirectoryName(DataFile("x")));
            File.WriteAllText(DataFile("Login.json"), "{ broken");
            config.ConfigLoad();
            // The malformed file leaves the url at its default and is reported in the log rather
            // than thrown.
            Assert.Equal(ConfigLogin.CONFIG_URL_DEFAULT, config.url);
            Assert.True(Logged("Config File: Config/Login.json is malformed."));
        }

        [Fact]
        public void FileSystem_MapsEachFolderType()
        {
            var fs = FileSystem.instance;
            fs.SaveFile(DocumentFolderType.DATA, "a/b.txt", "data", false);
            fs.SaveFile(DocumentFolderType.PERSISTENT_DATA, "p.txt", "persistent");
            fs.SaveFile("r.txt", "relative", false);

            // DATA files land under Data in DataDir, while PERSISTENT_DATA files land in DataDir
            // itself.
            Assert.Equal("data", File.ReadAllText(Path.Combine(DataDir, "Data", "a", "b.txt")));
            Assert.Equal("persistent", File.ReadAllText(Path.Combine(DataDir, "p.txt")));
            // SaveFile with no folder type writes to the persistent folder, which is where this
            // read finds it.
            Assert.Equal("relative", fs.GetFileContent(DocumentFolderType.PERSISTENT_DATA, "r.txt"));
            Assert.True(fs.IsFileExist("p.txt"));
            // IsFileExist with no folder type looks in the persistent folder, so p.txt is found
            // there and not under DATA.
            Assert.False(fs.IsFileExist(DocumentFolderType.DATA, "p.txt"));
            // A missing file gives null rather than an error.
            Assert.Null(fs.GetFileContent(DocumentFolderType.DATA, "m", "s", "d", "main.json"));
            Assert.Equal(Application.streamingAssetsPath, fs.GetFolder(DocumentFolderType.STREAMING_ASSETS));
        }

        [Fact]
        public void SaverAndLoader_RoundTripANestedContainer()
        {
            var container = new ChlidContainerExample();
            var first = new ChlidElementExample(new Vector2(1.5f, -2), 3, new Color(1, 0.5f, 0, 1));
            container.Add(first);
            container.Add(new ChlidElementExample(Vector2.zero, 4, Color.black));

            string text = Saver.instance.ConvertObjectToString(container);
            var back = Loader.instance.LoadObjectFromString(text) as ChlidContainerExample;

            Assert.NotNull(back);
            Assert.Equal(container.id, back.id);
            Assert.Equal(2, back.count);
            var element = (ChlidElementExample)back.GetById(first.id);
            // The values 1.5, -2 and 0.5 are exact in binary floating point, so exact equality
            // holds after the round trip through text.
            Assert.Equal(new Vector2(1.5f, -2), element.position);
            Assert.Equal(3, element.number);
            Assert.Equal(new Color(1, 0.5f, 0, 1), element.color);
            Assert.Equal(4, ((ChlidElementExample)back.GetElementByIndex(1)).number);

            // The saved form names only the framework's types.
            Assert.Null(Loader.instance.LoadObjectFromString("{\"$type\":\"System.IO.FileInfo\",\"fileName\":\"x\"}"));
        }

        [Fact]
        public void CustomTypeDescriptor_FindsTheConvertersOfTheExample()
        {
            var converter = CustomTypeDescriptor.GetCustomConverter(typeof(SipmpleElementExample));
            // The text is position, number and colour separated by semicolons, each with
            // comma-separated parts: 1,2 gives the position (1, 2), 3 the number, and 1,1,1,1
            // white.
            var element = (SipmpleElementExample)converter.ConvertFrom(null, null, "1,2;3;1,1,1,1");
            Assert.Equal(new Vector2(1, 2), element.position);
            Assert.Equal(3, element.number);
            Assert.Equal(Color.white, element.color);

            var list = new ListSimpleElementExampleConverter();
            var items = new System.Collections.Generic.List<SipmpleElementExample> { element, element };
            var text = (string)list.ConvertTo(null, null, items, typeof(string));
            // The elements of a list are joined with a vertical bar, so two copies of the same
            // element give the same text twice.
            Assert.Equal("1,2;3;1,1,1,1|1,2;3;1,1,1,1", text);
            Assert.Equal(2, ((System.Collections.Generic.List<SipmpleElementExample>)list.ConvertFrom(null, null, text)).Count);
            // ChlidElementExample has no custom converter, so the lookup gives null.
            Assert.Null(CustomTypeDescriptor.GetCustomConverter(typeof(ChlidElementExample)));
        }
    }
}
