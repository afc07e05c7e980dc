using System;
using System.Linq;
using CYDAVIK.Core.V1.Scenes;
using GameServer;
using NativeHost;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// dotnet run --project player -- &lt;scene&gt;: opens the app as the phone would and runs frames
    /// until the scene is shown or the app was asked to navigate natively.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: dotnet run --project player -- <scene>");
                return 2;
            }
            string scene = args[0];
            using (var server = ContentServer.Start())
            {
                var app = PhoneApp.Start(server.Url);
                Engine.Reset();
                AppInitScene.Load();

                PhoneApp.SendMessageToGame("AppInit", scene);
                bool arrived = Engine.RunUntil(() => Arrived(app, scene), 20000);
                Engine.RunFrames(2);
                Console.WriteLine(arrived ? "[Player] arrived: " + Describe(app, scene) : "[Player] did not arrive at " + scene);
                return arrived ? 0 : 1;
            }
        }

        static bool Arrived(PhoneApp app, string scene)
        {
            var container = PersistentContainer.instance;
            return Engine.SceneName == scene
                || (container != null && container.lastNavigatePersistentSceneSC != null && container.lastNavigatePersistentSceneSC.scene == scene)
                || app.Calls.Any(c => c.StartsWith("navigate "));
        }

        static string Describe(PhoneApp app, string scene)
        {
            if (Engine.SceneName == scene) return "scene " + scene + " loaded";
            var native = app.Calls.LastOrDefault(c => c.StartsWith("navigate "));
            return native != null ? "native navigation (" + native + ")" : "persistent scene " + scene + " shown";
        }
    }
}
