// The start: plays the engine's part. Builds each scene the code loads, loads SceneBooting and runs frames in real
// time; reads commands (look, tap, type, move, wait, quit) from the console between frames.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace GameHost
{
    public static class Program
    {
        const float FrameTime = 1f / 30f;

        public static int Main(string[] args)
        {
            string dataPath = args.Length > 0 ? args[0] : StartUp.FindData();
            if (dataPath == null)
            {
                Console.Error.WriteLine("No data/ folder (with Config.dat) here or above; give its path as the argument.");
                return 1;
            }
            Console.WriteLine("Data: " + dataPath);
            string logPath = Path.Combine(dataPath, "host.log");
            var log = new StreamWriter(logPath, false) { AutoFlush = true };
            // An error repeated each frame is printed the first time only; the log has them all.
            var printed = new System.Collections.Generic.HashSet<string>();
            UnityEngine.Debug.Sink = (type, text) =>
            {
                log.WriteLine(type + ": " + text);
                if ((type == UnityEngine.LogType.Error || type == UnityEngine.LogType.Exception || text.StartsWith("[host]"))
                    && printed.Add(type + ": " + FirstLine(text)))
                    Console.Error.WriteLine(type + ": " + FirstLine(text));
            };
            Console.WriteLine("The game's log: " + logPath);
            Console.WriteLine("Commands: look | tap <button> | type <input> <text> | move <dx> <dy> <seconds> | wait <seconds> | quit");
            // A scene name after the data path starts at that scene, as the editor plays it (OfflineStart).
            if (args.Length > 1)
                OfflineStart.Begin(dataPath, args[1]);
            else
                StartUp.Begin(dataPath, dataPath);

            var commands = new BlockingCollection<string>();
            var reader = new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                    commands.Add(line);
                commands.Add("quit");
            });
            reader.IsBackground = true;
            reader.Start();

            var clock = Stopwatch.StartNew();
            double next = 0;
            double resumeAt = 0;
            while (!UnityEngine.Host.QuitRequested)
            {
                UnityEngine.Host.Step(FrameTime);
                next += FrameTime;
                string command;
                while (clock.Elapsed.TotalSeconds >= resumeAt && commands.TryTake(out command))
                {
                    float seconds = Commands.Run(command);
                    if (seconds > 0)
                        resumeAt = clock.Elapsed.TotalSeconds + seconds;
                }
                double wait = next - clock.Elapsed.TotalSeconds;
                if (wait > 0)
                    Thread.Sleep(TimeSpan.FromSeconds(wait));
            }
            return 0;
        }

        static string FirstLine(string text)
        {
            int end = text.IndexOf('\n');
            return end < 0 ? text : text.Substring(0, end);
        }
    }
}
