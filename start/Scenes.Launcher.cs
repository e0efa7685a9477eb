using System.Collections.Generic;
using Pelvavik;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Start
{
    /// <summary>The scene table's launch scene and Home (see Scenes.cs).</summary>
    public static partial class Scenes
    {
        /// <summary>The games whose code exists; the others stay off in GlobalGameConfig.</summary>
        static readonly GameType[] GamesOn =
        {
            GameType.BLOCKS, GameType.TANGRAM, GameType.BLENDOKU, GameType.ONESTROKE,
            GameType.NUMBERLINK, GameType.UNROLLBALL, GameType.PLUMBER, GameType.KAMI
        };

        static void Launcher()
        {
            Host.Scenes["GameLauncher"] = () =>
            {
                Camera();
                GameLauncher launcher = new GameObject("GameLauncher").AddComponent<GameLauncher>();
                Set(launcher, "key", LevelKey);
                Set(launcher, "iv", LevelIv);

                GlobalGameConfig games = ScriptableObject.CreateInstance<GlobalGameConfig>();
                var configs = new List<GameTypeConfig>();
                foreach (GameType type in System.Enum.GetValues(typeof(GameType)))
                    if (type != GameType.UNKNOW)
                        configs.Add(new GameTypeConfig { gameType = type, isOn = System.Array.IndexOf(GamesOn, type) >= 0 });
                Set(games, "gameTypeConfigs", configs);
                GameLauncherConfig config = ScriptableObject.CreateInstance<GameLauncherConfig>();
                config.globalGameConfig = games;
                config.isTest = false;
                config.devMode = false;
                new GameObject("GameLauncherConfigCtl").AddComponent<GameLauncherConfigCtl>().gameLauncherConfig = config;

                // Kept across scenes by UmengManager, so the store listener lives on in Home and the games.
                new GameObject("Sdk", typeof(UmengManager), typeof(IAPManager));

                GameObject view = new GameObject("LauncherView", typeof(RectTransform));
                view.AddComponent<LauncherView>().txtProgress = new GameObject("Progress").AddComponent<Text>();
                view.GetComponent<LauncherView>().txtProgress.transform.SetParent(view.transform);
            };
            Host.Scenes["Home"] = () => Camera();
        }

        /// <summary>The main camera and the event system that every scene has.</summary>
        static void Camera()
        {
            GameObject camera = new GameObject("Main Camera", typeof(Camera), typeof(AudioListener));
            camera.tag = "MainCamera";
            camera.GetComponent<Camera>().orthographic = true;
            new GameObject("EventSystem", typeof(EventSystem));
        }

        /// <summary>Sets a serialized field that the class keeps private, as the scene file would.</summary>
        static void Set(object target, string field, object value)
        {
            FieldOf(target, field).SetValue(target, value);
        }

        /// <summary>An instance field of the object's class or a base class, private too; null when none.</summary>
        static System.Reflection.FieldInfo FieldOf(object target, string field)
        {
            System.Reflection.FieldInfo info = null;
            for (System.Type type = target.GetType(); info == null && type != null; type = type.BaseType)
                info = type.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
            return info;
        }
    }
}
