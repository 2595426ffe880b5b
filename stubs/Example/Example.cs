// The example: plays GTA IV's part beside the stand-in of its .NET ScriptHook. Run in the game folder, it creates
// every GTA.Script class of scripts/*.net.dll (or those named on the command line), then reads commands, one a line:
// car <hash>, getin <hash>, leave, speed <n>, lights on|off, hold|release <GameKey>, down|up <Keys>, tick [n].
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using GTA;

static class Example
{
    static readonly List<Script> scripts = new List<Script>();

    static void Main(string[] names)
    {
        foreach (var file in Directory.GetFiles("scripts", "*.net.dll"))
            foreach (var type in Assembly.LoadFrom(file).GetTypes())
                if (type.IsSubclassOf(typeof(Script)) && (names.Length == 0 || names.Contains(type.FullName)))
                    Run(type.FullName, () => scripts.Add((Script)Activator.CreateInstance(type, true)));
        var player = Game.Player.Character;
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            var words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            Run(line, () =>
            {
                switch (words[0])
                {
                    case "car": player.SetVehicle(new Vehicle(int.Parse(words[1])), false); break;
                    case "getin": player.SetVehicle(new Vehicle(int.Parse(words[1])), true); break;
                    case "leave": player.SetVehicle(null, false); break;
                    case "speed": player.CurrentVehicle.Speed = float.Parse(words[1]); break;
                    case "lights": player.CurrentVehicle.LightsOn = words[1] == "on"; break;
                    case "hold": case "release": Game.HoldGameKey((GameKey)Enum.Parse(typeof(GameKey), words[1]), words[0] == "hold"); break;
                    case "down": case "up":
                        var key = (Keys)Enum.Parse(typeof(Keys), words[1]);
                        ForEach(s => { if (words[0] == "down") s.DoKeyDown(key); else s.DoKeyUp(key); });
                        break;
                    case "tick":
                        for (int n = words.Length > 1 ? int.Parse(words[1]) : 1; n > 0; n--) ForEach(s => s.DoTick());
                        break;
                    default: throw new ArgumentException("unknown command");
                }
            });
            var car = player.CurrentVehicle;
            Console.WriteLine(car == null ? "on foot" : "car " + car.Model.Hash + " speed " + car.Speed + " lights " + car.LightsOn
                + " hazard " + car.HazardLightsOn + " doors" + string.Concat(car.Doors.Select(d => " " + d.Key + ":" + d.Value.Angle)));
        }
    }

    static void ForEach(Action<Script> action)
    {
        foreach (var script in scripts) Run(script.GetType().FullName, () => action(script));
    }

    static void Run(string who, Action action)
    {
        try { action(); }
        catch (Exception e)
        {
            e = (e as TargetInvocationException)?.InnerException ?? e;
            Console.WriteLine(who + ": " + e.GetType().Name + ": " + e.Message);
        }
    }
}
