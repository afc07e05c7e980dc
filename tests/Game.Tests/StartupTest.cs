using System;
using System.IO;
using System.Linq;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.DalneTia;
using GameServer;
using NativeHost;
using Player;
using UnityEngine;

namespace Game.Tests
{
    /// <summary>A test with the game-server and phone-app stand-ins running, as the start has them.</summary>
    public abstract class StartupTest : SceneTest
    {
        protected ContentServer Server;
        protected PhoneApp App;

        protected StartupTest() { Serve(ContentServer.DefaultDataDir); }

        /// <summary>Serves a copy of the default data, changed by the test.</summary>
        protected string ServeCopy(Action<string> change)
        {
            var dir = Path.Combine(DataDir, "server");
            foreach (var file in Directory.GetFiles(ContentServer.DefaultDataDir, "*", SearchOption.AllDirectories))
            {
                var target = Path.Combine(dir, Path.GetRelativePath(ContentServer.DefaultDataDir, file));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
            change(dir);
            Serve(dir);
            return dir;
        }

        void Serve(string dataDir)
        {
            if (Server != null) Server.Dispose();
            Server = ContentServer.Start("http://127.0.0.1:0", dataDir);
            App = PhoneApp.Start(Server.Url);
            // The setting that points the hosts the code names at this server.
            Environment.SetEnvironmentVariable("GAME_SERVER", Server.Url);
        }

        public override void Dispose()
        {
            base.Dispose();
            Server.Dispose();
        }

        /// <summary>Loads AppInitMain as the player does.</summary>
        protected AppInit LoadAppInitScene()
        {
            return AppInitScene.Load();
        }

        /// <summary>The phone app's AppInit(goTo), then frames until the start-up is over.</summary>
        protected AppInit StartApp(string goTo)
        {
            var appInit = LoadAppInitScene();
            PhoneApp.SendMessageToGame("AppInit", goTo);
            Engine.RunUntil(() => Field<bool>(appInit, "m_wasInitialized"), 5000);
            Engine.Step();
            return appInit;
        }

        protected static string ShownPersistentScene()
        {
            var container = PersistentContainer.instance;
            return container == null || container.lastNavigatePersistentSceneSC == null ? null : container.lastNavigatePersistentSceneSC.scene;
        }

        /// <summary>A persistent scene's object under the container, by its scene name.</summary>
        protected static GameObject PersistentScene(string scene)
        {
            return PersistentContainer.instance.GetComponentsInChildren<PersistentContainerChild>(true).First(c => c.sceneName == scene).gameObject;
        }

        protected int CallCount(string prefix) { return App.Calls.Count(c => c.StartsWith(prefix)); }
    }
}
