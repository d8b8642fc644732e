/*
 * Snapshots the mod's writable static fields once and writes fresh copies back before each test,
 * then resets the host, sends shown lines to Shown and loads the mod. Since that state is static,
 * parallel test runs are turned off; the helpers drive the world a control, key or frame at a
 * time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GTA;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace The_Diamond_Confinement.Tests
{
    /// <summary>
    /// Each test begins in a new stand-in world with the mod's static state as it was first loaded,
    /// and with the mod's scripts created by the stand-in host as the console host creates them.
    /// </summary>
    public abstract class ModTest
    {
        static readonly Assembly Mod = typeof(Cash_Grab_Creator).Assembly;
        /// <summary>
        /// Const and readonly statics are left out and so never reset; types with open generic
        /// parameters are skipped, as their fields cannot be read.
        /// </summary>
        static readonly Dictionary<FieldInfo, object> Start = Mod.GetTypes()
            .Where(type => !type.ContainsGenericParameters)
            .SelectMany(type => type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            .Where(field => !field.IsLiteral && !field.IsInitOnly)
            .ToDictionary(field => field, field => Copy(field.GetValue(null)));

        protected readonly List<string> Shown = new List<string>();

        protected ModTest()
        {
            foreach (KeyValuePair<FieldInfo, object> field in Start)
            {
                // Copied again so a test that changes a list leaves the snapshot intact for the
                // next test.
                field.Key.SetValue(null, Copy(field.Value));
            }
            Host.Reset(1);
            Host.Show = Shown.Add;
            Host.Load(Mod);
        }

        /// <summary>
        /// A list is rebuilt through its type's constructor that takes the old list; any other
        /// value is reused as is.
        /// </summary>
        static object Copy(object value) => value is IList list ? Activator.CreateInstance(list.GetType(), list) : value;

        protected static Ped Player => Game.Player.Character;

        protected static void Press(Control control)
        {
            // A frame follows each press so the mod's tick sees it.
            Host.Press((int)control);
            Host.Frame();
        }

        protected static void StartHeist() => Host.Key(System.Windows.Forms.Keys.F10);

        protected static void Goto(Entity entity) => Player.Position = entity.Position;

        protected static Scene Playing => Host.Scenes[The_Diamond_Confinement.TestCutsceneAnim];

        protected static void RunUntil(Func<bool> done)
        {
            for (int frame = 0; !done(); frame++)
            {
                // Fails the test after 10000 frames rather than looping forever.
                Assert.True(frame < 10000, "the world ran 200 s without getting there");
                Host.Frame();
            }
        }
    }
}
