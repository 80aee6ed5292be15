using System;
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine.Hosting;

namespace Host
{
    /// <summary>
    /// Starts the game: boots the first scene, runs frames at the frame rate and reads typed
    /// commands from standard input between frames. End of input quits.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            var commands = new BlockingCollection<string>();
            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null) commands.Add(line);
                commands.CompleteAdding();
            }) { IsBackground = true }.Start();

            GameHost.RealTime = true;
            GameHost.Start(args);
            while (!Engine.QuitRequested)
            {
                if (commands.TryTake(out var command))
                {
                    Console.WriteLine("> " + command);
                    if (!GameHost.Execute(command)) break;
                }
                else if (commands.IsCompleted) break;
                else GameHost.RealFrame();
            }
            UnityEngine.Application.Quit();
        }
    }
}
