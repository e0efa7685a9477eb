using System;
using System.Globalization;
using UnityEngine;

namespace Start
{
    /// <summary>
    /// What the player itself does: loads the first scene ("GameLauncher" unless named) and runs frames
    /// on the simulated clock for some seconds. Usage: Program [scene] [seconds].
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            string scene = args.Length > 0 ? args[0] : "GameLauncher";
            float seconds = args.Length > 1 ? float.Parse(args[1], CultureInfo.InvariantCulture) : 10f;
            System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);
            // The game's server stand-in on this machine; the networking setting points every request at it.
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("UNITY_NET_HOST")))
                Environment.SetEnvironmentVariable("UNITY_NET_HOST", GameServer.Start());
            Scenes.Register();
            Host.LoadFirstScene(scene);
            Host.Run(seconds);
            Host.Quit();
            int errors = Host.Log.FindAll(l => l.StartsWith("Error: ") || l.StartsWith("Exception: ")).Count;
            Console.WriteLine("Ran " + Time.frameCount + " frames of scene " + scene + "; " + errors + " errors logged.");
            return 0;
        }
    }
}
