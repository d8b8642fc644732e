// Stand-in for the game and ScriptHookVDotNet: the simulated world that the stand-in's members read
// and write, and the host's part: it creates the mod's scripts, runs frames of a fixed game time,
// hands keys and controls to them and aborts them. The console host and the tests drive it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using GTA.Math;

namespace GTA
{
    public sealed class Scene
    {
        public Vector3 Position;
        public Vector3 Rotation;
        public float Phase;
        public float Rate = 1f;
        public bool Looped;
    }

    public static class Host
    {
        public const int FrameMs = 20;
        /// <summary>
        /// Length of every clip at rate 1.
        /// </summary>
        public const int ClipMs = 4000;

        public static int GameTime;
        public static Player Player;
        public static List<Script> Scripts;
        public static List<Entity> Entities;
        public static List<Blip> Blips;
        public static List<Pickup> Pickups;
        public static List<Camera> Cameras;
        public static Camera ActiveCamera;
        public static bool ScriptCamsRendering;
        public static bool HudShown;
        public static bool RadarShown;
        public static Dictionary<int, Scene> Scenes;
        public static Dictionary<int, List<Vector3>> Sequences;
        public static int OpenSequence;
        public static HashSet<int> LoadedModels;
        public static HashSet<string> LoadedDictionaries;
        public static HashSet<string> AudioBanks;
        public static Dictionary<(int, int), Relationship> Relationships;
        public static Random Random;
        public static string BlipName;
        /// <summary>
        /// Controls pressed in this frame.
        /// </summary>
        public static HashSet<int> Pressed;
        /// <summary>
        /// What the scripts put on screen in this frame.
        /// </summary>
        public static List<string> Screen;
        /// <summary>
        /// Called with each screen line that was not on screen the frame before.
        /// </summary>
        public static Action<string> Show = line => { };
        static HashSet<int> pending;
        static List<string> lastScreen;
        static int lastHandle;

        static Host()
        {
            Reset(0);
        }

        /// <summary>
        /// A new world: time 0, only the player in it, and the random draws seeded with seed.
        /// </summary>
        public static void Reset(int seed)
        {
            GameTime = 0;
            Scripts = new List<Script>();
            Entities = new List<Entity>();
            Blips = new List<Blip>();
            Pickups = new List<Pickup>();
            Cameras = new List<Camera>();
            ActiveCamera = null;
            ScriptCamsRendering = false;
            HudShown = true;
            RadarShown = true;
            Scenes = new Dictionary<int, Scene>();
            Sequences = new Dictionary<int, List<Vector3>>();
            LoadedModels = new HashSet<int>();
            LoadedDictionaries = new HashSet<string>();
            AudioBanks = new HashSet<string>();
            Relationships = new Dictionary<(int, int), Relationship>();
            Random = new Random(seed);
            Pressed = new HashSet<int>();
            pending = new HashSet<int>();
            Screen = new List<string>();
            lastScreen = new List<string>();
            GameplayCamera.RelativeHeading = 0f;
            Player = new Player(new Ped(new Model("mp_m_freemode_01"), new Vector3(0f, 0f, 0f)), "Player");
        }

        /// <summary>
        /// Creates every Script subclass in the assembly, public or not, as the real host does.
        /// </summary>
        public static void Load(Assembly assembly)
        {
            foreach (Type type in assembly.GetTypes().Where(type => type.IsSubclassOf(typeof(Script)) && !type.IsAbstract))
            {
                Scripts.Add((Script)Activator.CreateInstance(type, true));
            }
        }

        /// <summary>
        /// One frame: the world moves on, then every script ticks.
        /// </summary>
        public static void Frame()
        {
            NextFrame();
            foreach (Script script in Scripts.ToList())
            {
                script.RaiseTick();
            }
        }

        public static void Run(int ms)
        {
            for (int time = 0; time < ms; time += FrameMs)
            {
                Frame();
            }
        }

        /// <summary>
        /// The control counts as pressed in the next frame.
        /// </summary>
        public static void Press(int control) => pending.Add(control);

        public static void Key(Keys key)
        {
            foreach (Script script in Scripts.ToList())
            {
                script.RaiseKeyDown(key);
            }
        }

        public static void Abort()
        {
            foreach (Script script in Scripts.ToList())
            {
                script.RaiseAborted();
            }
            ShowNewLines();
        }

        /// <summary>
        /// Ends the frame and begins the next: time, controls, scenes, sequences, pickups and the
        /// entities handed back to the game.
        /// </summary>
        public static void NextFrame()
        {
            ShowNewLines();
            GameTime += FrameMs;
            Pressed = pending;
            pending = new HashSet<int>();
            foreach (Scene scene in Scenes.Values)
            {
                scene.Phase += FrameMs * scene.Rate / ClipMs;
                if (scene.Phase >= 1f)
                {
                    scene.Phase = scene.Looped ? scene.Phase - 1f : 1f;
                }
            }
            foreach (Ped ped in Entities.OfType<Ped>().Where(ped => ped.Sequence != null))
            {
                if (ped.Sequence.Count > 0)
                {
                    ped.Position = ped.Sequence.Dequeue();
                }
                else
                {
                    ped.Sequence = null;
                }
            }
            foreach (Pickup pickup in Pickups.Where(pickup => pickup.Position.DistanceTo(Player.Character.Position) < 1f))
            {
                pickup.IsCollected = true;
            }
            foreach (Entity entity in Entities.Where(entity => entity.IsNoLongerNeeded).ToList())
            {
                entity.Delete();
            }
        }

        static void ShowNewLines()
        {
            foreach (string line in Screen.Distinct().Where(line => !lastScreen.Contains(line)))
            {
                Show(line);
            }
            lastScreen = Screen;
            Screen = new List<string>();
        }

        public static int NewHandle() => ++lastHandle;

        /// <summary>
        /// The game's name hash: Jenkins one-at-a-time over the lower-case name.
        /// </summary>
        public static int NameHash(string name)
        {
            uint hash = 0;
            foreach (byte c in Encoding.UTF8.GetBytes(name.ToLowerInvariant()))
            {
                hash += c;
                hash += hash << 10;
                hash ^= hash >> 6;
            }
            hash += hash << 3;
            hash ^= hash >> 11;
            hash += hash << 15;
            return unchecked((int)hash);
        }
    }
}
