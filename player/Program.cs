using System;
using System.Linq;
using Newtonsoft.Json;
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
            if (args.Length < 1 || args.Skip(1).Any(a => !a.Contains("=")))
            {
                Console.Error.WriteLine("usage: dotnet run --project player -- <scene> [<parameter>=<value> ...]");
                return 2;
            }
            string scene = args[0];
            var parameters = args.Skip(1).ToDictionary(a => a.Substring(0, a.IndexOf('=')), a => a.Substring(a.IndexOf('=') + 1));
            using (var server = ContentServer.Start())
            {
                var app = PhoneApp.Start(server.Url);
                Engine.Reset();
                AppInitScene.Load();

                bool arrived;
                if (parameters.Count == 0)
                {
                    PhoneApp.SendMessageToGame("AppInit", scene);
                    arrived = Engine.RunUntil(() => Arrived(app, scene), 20000);
                }
                else
                {
                    // With parameters the app opens on its native home, then the user's choice
                    // navigates to the scene with them, as the phone app does.
                    PhoneApp.SendMessageToGame("AppInit", "Native");
                    Engine.RunUntil(() => app.Calls.Contains("navigate Native"), 20000);
                    PhoneApp.SendMessageToGame("NavigateWithParameters", JsonConvert.SerializeObject(new { scene, parameters }));
                    arrived = Engine.RunUntil(() => Engine.SceneName == scene || app.Calls.Any(c => c.StartsWith("navigate ") && c != "navigate Native"), 20000);
                }
                // The scene's own start-up: its requests and downloads.
                Engine.RunUntil(() => app.PendingRequests == 0 && Engine.PendingIO == 0, 2000);
                Engine.RunFrames(60);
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
