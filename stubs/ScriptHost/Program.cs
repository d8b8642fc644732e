// Stand-in for the host's loader (ScriptHookVDotNet): loads the built mod assembly named on the
// command line, creates every Script subclass in it, runs frames of the simulated world and reads
// commands from standard input, one a line.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using GTA;
using GTA.Math;

static class Program
{
    static void Main(string[] args)
    {
        Host.Show = Console.WriteLine;
        // Loads only the one assembly named by the first argument and reads commands from standard
        // input; ScriptHookVDotNet instead loads every script in its scripts folder inside the
        // running game.
        Host.Load(Assembly.LoadFrom(args[0]));
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            try
            {
                Run(words);
            }
            catch (Exception error) when (error is FormatException || error is ArgumentException || error is IndexOutOfRangeException)
            {
                Console.WriteLine("cannot read: " + line);
            }
        }
        Host.Abort();
        List();
    }

    static void Run(string[] words)
    {
        switch (words.FirstOrDefault())
        {
            case null:
                break;
            case "key":
                Host.Key((Keys)Enum.Parse(typeof(Keys), words[1], true));
                break;
            case "press":
                Host.Press(int.TryParse(words[1], out int id) ? id : (int)Enum.Parse(typeof(GTA.Control), words[1], true));
                break;
            case "goto":
                Game.Player.Character.Position = new Vector3(Number(words[1]), Number(words[2]), Number(words[3]));
                break;
            case "wait":
                Host.Run(int.Parse(words[1], CultureInfo.InvariantCulture));
                break;
            case "kill":
                foreach (Ped ped in Host.Entities.OfType<Ped>().Where(ped => ped != Game.Player.Character && !ped.IsDead))
                {
                    ped.Health = 0;
                }
                break;
            case "list":
                List();
                break;
            default:
                Console.WriteLine("unknown command: " + words[0]);
                break;
        }
    }

    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    static void List()
    {
        Ped player = Game.Player.Character;
        Console.WriteLine($"player at {player.Position} hud {(Host.HudShown ? "on" : "off")} radar {(Host.RadarShown ? "on" : "off")} camera {(World.RenderingCamera == null ? "gameplay" : "script " + World.RenderingCamera.Handle)}");
        foreach (Entity entity in Host.Entities.Where(entity => entity != player))
        {
            Console.WriteLine($"{entity.GetType().Name.ToLowerInvariant()} {entity.Handle} {entity.Model} at {entity.Position}{(entity.IsVisible ? "" : " hidden")}{(entity is Ped ped && ped.IsDead ? " dead" : "")}{BlipText(entity.Handle)}");
        }
        foreach (Pickup pickup in Host.Pickups)
        {
            Console.WriteLine($"pickup {pickup.Handle} {pickup.Model} at {pickup.Position}{(pickup.IsCollected ? " collected" : "")}{BlipText(pickup.Handle)}");
        }
        foreach (Blip blip in Host.Blips.Where(blip => !Host.Entities.Any(entity => entity.Handle == blip.Target) && !Host.Pickups.Any(pickup => pickup.Handle == blip.Target)))
        {
            Console.WriteLine($"blip {blip.Handle} of gone {blip.Target}{BlipText(blip.Target)}");
        }
    }

    static string BlipText(int target)
    {
        Blip blip = Host.Blips.FirstOrDefault(found => found.Target == target);
        return blip == null ? "" : $" blip {(int)blip.Sprite}/{(int)blip.Color} \"{blip.Name}\"";
    }
}
