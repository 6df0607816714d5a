/*
 * Runs one game instance as a console process. Main loads data, registers scenes, loads U_Preload,
 * then steps EngineLoop one frame at a time, paced to a stopwatch. A background thread queues
 * standard-input lines, and Commands takes them before each frame until it sets Quit.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Player
{
    /// <summary>
    /// Starts one copy of the game: registers the scenes and prefabs, loads U_Preload and runs the
    /// engine loop paced to the clock, taking typed commands from standard input.
    /// </summary>
    public static class Program
    {
        static readonly BlockingCollection<string> Lines = new BlockingCollection<string>();

        public static int Main(string[] args)
        {
            // An invariant culture keeps number parsing and formatting the same on every machine.
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            float speed = 1f;
            string env = Environment.GetEnvironmentVariable("GAME_SPEED");
            // For example, GAME_SPEED=2 halves the wall time per frame. Zero, negative or
            // unparsable values leave the speed at 1.
            if (!string.IsNullOrEmpty(env) && float.TryParse(env, NumberStyles.Float, CultureInfo.InvariantCulture, out float s) && s > 0)
            {
                speed = s;
            }

            GameAssets.LoadAll();
            Scenes.Registry.RegisterAll();
            SceneManager.LoadScene("U_Preload");

            // A background thread does not keep the process alive once Main returns.
            var reader = new Thread(ReadInput) { IsBackground = true, Name = "stdin" };
            reader.Start();

            var commands = new Commands();
            var clock = Stopwatch.StartNew();
            double frameSeconds = EngineLoop.FrameStep / speed;
            double next = 0;
            while (!commands.Quit)
            {
                // Queued commands are applied before each frame.
                commands.Take(Lines);
                EngineLoop.Frame();
                next += frameSeconds;
                // A positive value means the loop is early and sleeps. If it falls more than a
                // second behind, the schedule resets to now so frames do not run back to back to
                // catch up.
                double ahead = next - clock.Elapsed.TotalSeconds;
                if (ahead > 0)
                {
                    Thread.Sleep(TimeSpan.FromSeconds(ahead));
                }
                else if (ahead < -1)
                {
                    next = clock.Elapsed.TotalSeconds;
                }
            }
            Console.Out.Flush();
            return 0;
        }

        static void ReadInput()
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                Lines.Add(line);
            }
            // End of input queues "quit", so closing standard input stops the loop.
            Lines.Add("quit");
        }
    }
}
