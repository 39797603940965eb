// Stand-in for the phone: starts the app's launcher activity (or the one --activity names, with --extra
// strings, as "am start" would) on the Android stand-in, then takes one command a line from standard
// input and prints the screen on "screen". The commands are listed in README.md.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.Host;

namespace Device
{
    /// <summary>
    /// The device console.
    /// </summary>
    public static class Program
    {
        private const string Usage = "usage: Device [--activity <full class name>] [--extra key=value]... [--data <folder>]\n  [--session <token>,<staff id>,<school code>,<school id>,<year id>,<user name>]";

        public static int Main(string[] args)
        {
            string activity = null;
            string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".gradebook-device");
            var extras = new Dictionary<string, string>();
            string[] session = null;
            for (int i = 0; i < args.Length; i += 2)
            {
                string value = i + 1 < args.Length ? args[i + 1] : null;
                switch (args[i])
                {
                    case "--activity" when value != null:
                        activity = value;
                        break;
                    case "--extra" when value != null:
                        string[] pair = value.Split('=', 2);
                        extras[pair[0]] = pair.Length > 1 ? pair[1] : "";
                        break;
                    case "--data" when value != null:
                        data = value;
                        break;
                    case "--session" when value != null && value.Split(',').Length == 6:
                        session = value.Split(',');
                        break;
                    default:
                        Console.Error.WriteLine(Usage);
                        return 2;
                }
            }
            using var host = new AppHost(Assembly.Load("Dralevik.GradeBook"), data);
            if (session != null)
            {
                Do(() => Session.Save(session[0], int.Parse(session[1]), session[2], int.Parse(session[3]), int.Parse(session[4]), session[5], DateTime.Now.AddHours(8)));
            }
            Do(() => host.Start(activity, extras));
            for (string line; (line = Console.ReadLine()) != null;)
            {
                string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0 || words[0].StartsWith("#"))
                {
                    continue;
                }
                if (words[0] == "quit")
                {
                    break;
                }
                string view = words.ElementAtOrDefault(1);
                int rest = view == null ? line.Length : line.IndexOf(view, line.IndexOf(words[0]) + words[0].Length) + view.Length + 1;
                string text = rest < line.Length ? line.Substring(rest) : "";
                Do(() => Command(host, words, view, text));
            }
            return 0;
        }

        private static void Command(AppHost host, string[] words, string view, string text)
        {
            int Number(int index) => int.Parse(words[index]);
            switch (words[0])
            {
                case "screen":
                    Console.Write(host.Screen());
                    break;
                case "click":
                    host.Click(view);
                    break;
                case "type":
                    host.Type(view, text);
                    break;
                case "key":
                    host.KeyAction(view, words[2]);
                    break;
                case "check":
                    host.Check(view, words.Length > 2 ? words[2] == "on" : null);
                    break;
                case "row":
                    host.Row(view, Number(2));
                    break;
                case "swipe":
                    host.Swipe(view, Number(2), string.Join(' ', words.Skip(3)));
                    break;
                case "menu":
                    host.Menu(text.Length > 0 ? view + " " + text : view);
                    break;
                case "dialog":
                case "button":
                    host.Button(text.Length > 0 ? view + " " + text : view);
                    break;
                case "date":
                    host.Date(DateTime.Parse(view, System.Globalization.CultureInfo.InvariantCulture), words.ElementAtOrDefault(2));
                    break;
                case "refresh":
                    host.Refresh(view);
                    break;
                case "page":
                case "tab":
                    host.Page(view, Number(2));
                    break;
                case "network":
                    host.Run(() => Android.Net.ConnectivityManager.Online = view == "on");
                    break;
                case "back":
                    host.Back();
                    break;
                case "up":
                    host.Up();
                    break;
                case "wait":
                    Thread.Sleep(TimeSpan.FromSeconds(view == null ? 0 : double.Parse(view, System.Globalization.CultureInfo.InvariantCulture)));
                    if (!host.WaitIdle())
                    {
                        Console.WriteLine("the app is still busy");
                    }
                    break;
                default:
                    throw new InvalidOperationException("unknown command " + words[0] + " (see README.md)");
            }
        }

        /// <summary>
        /// Runs a command; what goes wrong is printed, and the device goes on.
        /// </summary>
        private static void Do(Action command)
        {
            try
            {
                command();
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e.Message);
            }
        }
    }
}
