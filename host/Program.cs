/*
 * Reads command-line options, builds the scene, then runs the main loop on this thread. A
 * background thread copies standard-input lines into a blocking collection, so frames keep running
 * while no command arrives. Each pass steps one frame, resets the frame's input, and waits up to
 * one step for a line. The loop ends on "quit", when the application requests quitting, or when
 * input has closed and the queue is empty.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// dotnet run --project host -- --home http://127.0.0.1:8080 --model http://127.0.0.1:8080 --data DIR
    /// [--location LAT,LON,...] [--picture FILE (the picture the avatar picker hands back)]
    /// then type commands (Commands) on standard input.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            string home = "http://127.0.0.1:8080", model = null, data = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "prinovio-host");
            // Options are read as name-value pairs. An unknown name skips its value, and a
            // trailing name without a value is ignored.
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--home") home = args[i + 1];
                else if (args[i] == "--model") model = args[i + 1];
                else if (args[i] == "--data") data = args[i + 1];
                else if (args[i] == "--picture") NativeHandle.PickedPicture = args[i + 1];
                else if (args[i] == "--location")
                {
                    string[] fix = args[i + 1].Split(',');
                    // Needs at least eight comma-separated fields: latitude and longitude as
                    // invariant-culture numbers, then six strings passed as they are.
                    LocationDevice.Set(double.Parse(fix[0], System.Globalization.CultureInfo.InvariantCulture), double.Parse(fix[1], System.Globalization.CultureInfo.InvariantCulture), fix[2], fix[3], fix[4], fix[5], fix[6], fix[7]);
                }
            }
            // Without --model, models are fetched from the home server.
            Scene.Build(home, model ?? home, data);

            var lines = new BlockingCollection<string>();
            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null) lines.Add(line);
                lines.CompleteAdding();
            }) { IsBackground = true }.Start();

            while (!Application.quitRequested)
            {
                EngineLoop.Frame();
                Input.EndFrame();
                // Waiting at most one step in milliseconds keeps roughly one frame per step while
                // idle.
                if (lines.TryTake(out string command, (int)(Time.step * 1000)))
                {
                    // quit is handled here, not in Commands, so it can end the loop.
                    if (command.Trim() == "quit") break;
                    Console.WriteLine("> " + command);
                    string output = Commands.Run(command);
                    if (output.Length > 0) Console.WriteLine(output);
                }
                else if (lines.IsCompleted) break;
            }
        }
    }
}
