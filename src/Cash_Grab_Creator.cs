/*
 * Runs a table-grab loot minigame as a ScriptHookVDotNet script. Each tick, loot props kept in
 * LootSpawn get blips. When the player stands at one, CashGrabMethod2 drives a state machine, one
 * step per call, through enter, grab and exit synchronized scenes that involve a bag prop and a
 * cutscene camera. All state lives in static fields, so the step counters carry a grab from one
 * call to the next and are shared with any other code that reads them. While a grab scene plays,
 * checkpoints at fixed scene phases add to Heist_Hud.Actual_Take, and quick presses of two
 * controls speed the scene up. The RandomLoot helpers spawn loot props, and the Remove, Recycle
 * and abort handlers clear what was spawned.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using GTA;
using UI = GTA.UI;
using GTA.Native;
using GTA.Math;
using System.IO.Ports;

namespace The_Diamond_Confinement
{
    /// <summary>
    /// Almost every member is static, including all grab state, so any instance and any other
    /// script read and change the same counters, bag and prop lists.
    /// </summary>
    internal class Cash_Grab_Creator : Script
    {
        /// <summary>
        /// Selects the grab flow. With 1, CashGrabMethod2 runs its state machine. With any other
        /// value, that method returns before touching animations, scene rate or take.
        /// </summary>
        public static int ExtraLootSwitch = 1;
        /// <summary>
        /// Top-level grab stage. 0 waits for the context press, 1 runs the cash-style grab (used
        /// for cash, coke and weed stacks), and 2 runs the gold grab. Reset to 0 when a grab
        /// finishes.
        /// </summary>
        public static int cashindex = 0;
        /// <summary>
        /// Chooses which take table runs at the end of CashGrabMethod2. 1 tallies cash checkpoints
        /// and 2 tallies gold ones. 0 and -1 match no case, so nothing is added.
        /// </summary>
        public static int cayoloottype = 0;
        /// <summary>
        /// Sub-step of the cash-style grab. 0 waits for the attack press, 10 waits to start the
        /// exit scene, and 20 waits for the exit to finish and then cleans up.
        /// </summary>
        public static int CashGrabIndex = 0;
        /// <summary>
        /// Sub-step of the gold grab, using the same 0/10/20 meaning as CashGrabIndex.
        /// </summary>
        public static int GoldGrabIndex = 0;
        /// <summary>
        /// Next cash take checkpoint, from 0 to 12. It becomes -1 once the final checkpoint passes,
        /// and that value is what CashGrabIndex step 10 waits for.
        /// </summary>
        public static int cashindexcayo = 0;
        /// <summary>
        /// Next gold take checkpoint, from 0 to 10. It becomes -1 after the last one, and
        /// GoldGrabIndex step 10 waits for that.
        /// </summary>
        public static int goldindexcayo = 0;
        public static int cashamountperpile = 40000;
        /// <summary>
        /// Value of one ingot in the gold tally. The checkpoints add 24 multiples of it in all, so
        /// one full gold grab adds 24 × 40000 = 960000.
        /// </summary>
        public static int goldamountperingot = 40000;
        public static int paintingamountperroll = 50000;
        public static int take = 0;
        /// <summary>
        /// Count of completed grabs, incremented once at the end of each cash-style or gold
        /// cleanup.
        /// </summary>
        public static int ItemsGrabbedCounter = 0;
        /// <summary>
        /// Game time in ms at which clickyint next drops by one. It is pushed 500 ms ahead on every
        /// press and every drop.
        /// </summary>
        public static int clickytimer;
        /// <summary>
        /// Recent-press level from 0 to 6 that selects the synchronized scene rate. Each press
        /// raises it by one and it falls by one every 500 ms.
        /// </summary>
        public static int clickyint;
        /// <summary>
        /// Gate for the proximity loop in onTick. While false, no grab can start or advance, but
        /// BlipUpLoot still marks the loot.
        /// </summary>
        public static bool AllowLootGrab = false;
        /// <summary>
        /// Bag prop used only by the grab clips. It is spawned at the first context press if null,
        /// and deleted and nulled at the end of either grab flow or on abort.
        /// </summary>
        public static Prop Bag;
        /// <summary>
        /// Spawned loot props waiting to be grabbed. onTick checks each one for proximity and
        /// BlipUpLoot marks them. A finished grab deletes its prop and removes it from this list.
        /// </summary>
        public static List<Prop> LootSpawn = new List<Prop>();
        /// <summary>
        /// Table props tracked so that RemoveTables can delete them or RecycleTables can release
        /// them.
        /// </summary>
        public static List<Prop> TableSpawn = new List<Prop>();

        public Cash_Grab_Creator()
        {
            // Tick runs onTick on every script tick. Aborted runs onShutdown so that spawned
            // props, the bag and the search blips are removed when the script stops.
            Tick += onTick;
            Aborted += onShutdown;
        }
        /// <summary>
        /// Per-tick driver. It first refreshes loot blips, then, while AllowLootGrab is set, passes
        /// every loot prop the player is at to CashGrabMethod2.
        /// </summary>
        public void onTick(object sender, EventArgs e)
        {
            // Runs before the grab check, so newly added loot is marked and frozen even while
            // grabbing is switched off.
            BlipUpLoot();
            if (The_Diamond_Confinement.DEBUG)
            {
                if (Game.IsControlJustPressed(GTA.Control.VehicleDuck))
                {
                }
            }
            if (AllowLootGrab == true)
            {
                // Iterates a copy because a finished grab removes its prop from LootSpawn inside
                // CashGrabMethod2. Removing from the list being enumerated would throw.
                foreach (Prop Cash in LootSpawn.ToList())
                {
                    // Only loot the player is at, with radius 1, advances the grab. If the player
                    // moves away, the method stops being called, and the step counters stay where
                    // they were until the player returns.
                    if (Groups.IS_PED_AT_DESTINATION(Game.Player.Character, Cash.Position, 1))
                    {
                        // Called once per tick for each prop in range. If two loot props are both
                        // in range, both calls drive the same static step counters.
                        CashGrabMethod2(Cash);
                    }
                }
            }
        }

        /// <summary>
        /// Abort cleanup. It deletes the bag if one exists, then all loot and table props, then the
        /// search-area blips that HudHandler holds.
        /// </summary>
        public void onShutdown(object sender, EventArgs e)
        {
            // Bag is non-null when a grab was started and its cleanup step never ran.
            if (Bag != null)
            {
                Bag.Delete();
            }
            RemoveLoot();
            RemoveTables();
            HudHandler.RemoveBlips(HudHandler.SearchAreas);
        }

        /// <summary>
        /// Advances the current grab by one tick, so it must be called every tick while the player
        /// stands at the loot, because each step tests its condition only once per call. The first
        /// switch moves cashindex, CashGrabIndex and GoldGrabIndex through enter, grab, exit and
        /// cleanup. The code after it sets the scene rate from recent presses and uses cayoloottype
        /// to add take at fixed scene phases. Since no state is keyed by prop, one grab is in
        /// progress at a time.
        /// </summary>
        public static void CashGrabMethod2(Prop Cash)
        {
            switch (ExtraLootSwitch)
            {
                case 1:
                    // cashindex picks the stage: 0 shows the start prompt, 1 runs the cash-style
                    // grab, and 2 runs the gold grab.
                    switch (cashindex)
                    {
                        case 0:
                            // A second check that the player is less than 1 unit from the prop
                            // itself, on top of the destination check in onTick, before the prompt
                            // appears.
                            if (Game.Player.Character.Position.DistanceTo(Cash.Position) < 1)
                            {
                                // The game replaces ~INPUT_CONTEXT~ with the button bound to the
                                // context control, which is the control tested on the next line.
                                UI.Screen.ShowHelpTextThisFrame("Press ~INPUT_CONTEXT~ to grab the loot.");
                                if (Game.IsControlJustPressed(GTA.Control.Context))
                                {
                                    // Loads the cash and gold animation dictionaries and requests
                                    // the audio banks before the scenes below use them. The 50 ms
                                    // wait lets those requests progress before the scene starts.
                                    The_Diamond_Confinement.LoadDict("anim@scripted@heist@ig1_table_grab@cash@male@");
                                    The_Diamond_Confinement.LoadDict("anim@scripted@heist@ig1_table_grab@cash@male@");
                                    The_Diamond_Confinement.LoadDict("anim@scripted@heist@ig1_table_grab@gold@male@");
                                    The_Diamond_Confinement.LoadDict("anim@scripted@heist@ig1_table_grab@gold@male@");
                                    Function.Call(Hash.REQUEST_SCRIPT_AUDIO_BANK, "DLC_HEIST3/HEIST_FINALE_STEAL_PAINTINGS", false);
                                    Function.Call(Hash.REQUEST_SCRIPT_AUDIO_BANK, "DLC_HEI4/DLCHEI4_GENERIC_01", false);
                                    Function.Call(Hash.REQUEST_SCRIPT_AUDIO_BANK, "HUD_FRONTEND_CUSTOM_SOUNDSET", 1);
                                    Function.Call(Hash.REQUEST_SCRIPT_AUDIO_BANK, "HUD_FRONTEND_CUSTOM_SOUNDSET", 1);
                                    Script.Wait(50);
                                    // Holsters weapons and hides the HUD and radar for the
                                    // cutscene. Cleanup in step 20 of either flow turns the HUD
                                    // and radar back on.
                                    Game.Player.Character.Weapons.Select(WeaponHash.Unarmed);
                                    HudHandler.HudandRadar(false, false);
                                    // A bag left over from an unfinished earlier grab is reused;
                                    // otherwise a new one spawns at the player's position.
                                    if (Bag == null)
                                    {
                                        Bag = World.CreateProp(The_Diamond_Confinement.RequestModel("hei_p_m_bag_var22_arm_s"), Game.Player.Character.Position, false, false);
                                    }
                                    if (Bag != null)
                                    {
                                        // Hand picks one of two camera framings. 0 places a
                                        // 60-degree camera at offset (-1, -1, 0.3) from the
                                        // player, aimed at the player. 1 places a 30-degree camera
                                        // at (-1, -1, 1), aimed at the loot. The draw range is 0
                                        // to 2, and only 0 and 1 are handled.
                                        int Hand = Function.Call<int>(Hash.GET_RANDOM_INT_IN_RANGE, 0, 2);
                                        // Removes the player's own duffel bag for the length of
                                        // the grab. GetPedDuffelBagOn puts it back during cleanup.
                                        The_Diamond_Confinement.GetPedDuffelBagOff(Game.Player.Character);
                                        // The loot model decides the flow. The cash stack uses the
                                        // cash dictionary and cashindex 1, and gold uses the gold
                                        // dictionary and cashindex 2. Coke and weed reuse the cash
                                        // dictionary and cashindex 1. Any other model starts
                                        // nothing, so each later press just repeats the setup
                                        // above.
                                        if (Cash.Model == "h4_prop_h4_cash_stack_01a")
                                        {
                                            // An existing camera is kept rather than replaced, so
                                            // a camera left from an unfinished grab keeps its old
                                            // position.
                                            if (The_Diamond_Confinement.CutsceneCam == null)
                                            {
                                                if (Hand == 0)
                                                {
                                                    The_Diamond_Confinement.CutsceneCam = World.CreateCamera(Game.Player.Character.Position + new Vector3(-1, -1, 0.3f), new Vector3(0, 0, 0), 60f);
                                                }
                                                else if (Hand == 1)
                                                {
                                                    The_Diamond_Confinement.CutsceneCam = World.CreateCamera(Game.Player.Character.Position + new Vector3(-1, -1, 1f), new Vector3(0, 0, 0), 30f);
                                                }
                                            }
                                            // If there is no camera, pointing, shake and the view
                                            // switch are skipped, and the scene still plays from
                                            // the normal view.
                                            if (The_Diamond_Confinement.CutsceneCam != null)
                                            {
                                                if (Hand == 0)
                                                {
                                                    The_Diamond_Confinement.CutsceneCam.PointAt(Game.Player.Character, new Vector3(0, 0, 0));
                                                }
                                                else if (Hand == 1)
                                                {
                                                    The_Diamond_Confinement.CutsceneCam.PointAt(Cash, new Vector3(0, 0, 0));
                                                }
                                                // Hand-held shake at amplitude 1 applies to both
                                                // framings.
                                                The_Diamond_Confinement.CutsceneCam.Shake(CameraShake.Hand, 1f);
                                                // Cash-style branches switch the view by setting
                                                // World.RenderingCamera. Step 20 of the cash flow
                                                // sets it back to null.
                                                World.RenderingCamera = The_Diamond_Confinement.CutsceneCam;
                                            }
                                            // Creates a synchronized scene anchored at the loot,
                                            // with the loot's heading as its Z rotation. The id is
                                            // stored in the shared TestCutsceneAnim, which every
                                            // later phase and rate call reads.
                                            The_Diamond_Confinement.TestCutsceneAnim = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, Cash.Position.X, Cash.Position.Y, Cash.Position.Z, 0f, 0f, Cash.Heading, 2);
                                            // The player plays the enter clip and the bag plays
                                            // enter_bag under the same scene id, so both follow
                                            // one timeline.
                                            Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, The_Diamond_Confinement.TestCutsceneAnim, The_Diamond_Confinement.LoadDict("anim@scripted@heist@ig1_table_grab@cash@male@"), "enter", 0.0, 0.0, 0, 0, 1148846080, 0);
                                            Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, Bag, The_Diamond_Confinement.TestCutsceneAnim, "enter_bag", The_Diamond_Confinement.LoadDict("anim@scripted@heist@ig1_table_grab@cash@male@"), 1000f, 0.0f, 0, 1000f);
                                            // Moves to the cash-style grab. CashGrabIndex is still
                                            // 0, so the next call waits for an attack press.
                                            cashindex = 1;
                                        }
                                        else if (Cash.Model == "h4_prop_h4_gold_stack_01a")
                                        {
                                            // Camera setup here repeats the cash branch exactly;
                                            // only the view switch below differs.
                                            if (The_Diamond_Confinement.CutsceneCam == null)
                                            {
                                                if (Hand == 0)
                                                {
                                                    The_Diamond_Confinement.CutsceneCam = World.CreateCamera(Game.Player.Character.Position + new Vector3(-1, -1, 0.3f), new Vector3(0, 0, 0), 60f);
                                                }
                                                else if (Hand == 1)
                                                {
                                                    The_Diamond_Confinement.CutsceneCam = World.CreateCamera(Game.Player.Character.Position + new Vector3(-1, -1, 1f), new Vector3(0, 0, 0), 30f);
                                                }
                                            }
                                            if (The_Diamond_Confinement.CutsceneCam != null)
                                            {
                                                if (Hand == 0)
                                                {
                                                    The_Diamond_Confinement.CutsceneCam.PointAt(Game.Player.Character, new Vector3(0, 0, 0));
                                                }
                                                else if (Hand == 1)
                                                {
                                                    The_Diamond_Confinement.CutsceneCam.PointAt(Cash, new Vector3(0, 0, 0));
                                                }
                                                The_Diamond_Confinement.CutsceneCam.Shake(CameraShake.Hand, 1f);
                                                // The gold branch switches the view with
                                                // RENDER_SCRIPT_CAMS and a 1000 ms blend instead.
                                                // Gold step 20 turns script cameras off the same
                                                // way.
                                                Function.Call(Hash.RENDER_SCRIPT_CAMS, true, true, 1000, false, false, false);
                                            }
                                            The_Diamond_Confinement.TestCutsceneAnim = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, Cash.Position.X, Cash.Position.Y, Cash.Position.Z, 0f, 0f, Cash.Heading, 2);
                                            Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, The_Diamond_Confinement.TestCutsceneAnim, The_Diamond_Confinement.LoadDict("anim@scripted@heist@ig1_table_grab@gold@male@"), "enter", 0.0, 0.0, 0, 0, 1148846080, 0);
                                            Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, Bag, The_Diamond_Confinement.TestCutsceneAnim, "enter_bag", The_Diamond_Confinement.LoadDict("anim@scripted@heist@ig1_table_grab@gold@male@"), 1000f, 0.0f, 0, 1000f);
                                            // Gold moves to stage 2, which is driven by
                                            // GoldGrabIndex instead of CashGrabIndex.
                                            cashindex = 2;
                                        }
                                        else if (Cash.Model == "h4_prop_h4_coke_stack_01a")
                                        {
                                            if (The_Diamond_Confinement.CutsceneCam == null)
                                            {
                                                if (Hand == 0)
                                                {
                                                    The_Diamond_Confinement.CutsceneCam = World.CreateCamera(Game.Player.Character.Position + new Vector3(-1, -1, 0.3f), new Vector3(0, 0, 0), 60f);
                                                }
                                                else if (Hand == 1)
                                                {
                                                    The_Diamond_Confinement.CutsceneCam = World.CreateCamera(Game.Player.Character.Position + new Vector3(-1, -1, 1f), new Vector3(0, 0, 0), 30f);
                                                }
                                            }
                                            if (The_Diamond_Confinement.CutsceneCam != null)
                                            {
                                                if (Hand == 0)
                                                {
                                                    The_Diamond_Confinement.CutsceneCam.PointAt(Game.Player.Character, new Vector3(0, 0, 0));
                                                }
                                                else if (Hand == 1)
                                                {
                                                    The_Diamond_Confinement.CutsceneCam.PointAt(Cash, new Vector3(0, 0, 0));
                                                }
                                                The_Diamond_Confinement.CutsceneCam.Shake(CameraShake.Hand, 1f);
                                                World.RenderingCamera = The_Diamond_Confinement.CutsceneCam;
                                            }
                                            The_Diamond_Confinement.TestCutsceneAnim = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, Cash.Position.X, Cash.Position.Y, Cash.Position.Z, 0f, 0f, Cash.Heading, 2);
                                            Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, The_Diamond_Confinement.TestCutsceneAnim, The_Diamond_Confinement.LoadDict("anim@scripted@heist@ig1_table_grab@cash@male@"), "enter", 0.0, 0.0, 0, 0, 1148846080, 0);
                                            Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, Bag, The_Diamond_Confinement.TestCutsceneAnim, "enter_bag", The_Diamond_Confinement.LoadDict("anim@scripted@heist@ig1_table_grab@cash@male@"), 1000f, 0.0f, 0, 1000f);
                                            cashindex = 1;
                                        }
                                        else if (Cash.Model == "h4_prop_h4_weed_stack_01a")
                                        {
                                            if (The_Diamond_Confinement.CutsceneCam == null)
                                            {
                                                if (Hand == 0)
                                                {
                                                    The_Diamond_Confinement.CutsceneCam = World.CreateCamera(Game.Player.Character.Position + new Vector3(-1, -1, 0.3f), new Vector3(0, 0, 0), 60f);
                                                }
                                                else if (Hand == 1)
                                                {
                                                    The_Diamond_Confinement.CutsceneCam = World.CreateCamera(Game.Player.Character.Position + new Vector3(-1, -1, 1f), new Vector3(0, 0, 0), 30f);
                                                }
                                            }
                                            if (The_Diamond_Confinement.CutsceneCam != null)
                                            {
                                                if (Hand == 0)
                                                {
                                                    The_Diamond_Confinement.CutsceneCam.PointAt(Game.Player.Character, new Vector3(0, 0, 0));
                                                }
                                                else if (Hand == 1)
                                                {
                                                    The_Diamond_Confinement.CutsceneCam.PointAt(Cash, new Vector3(0, 0, 0));
                                                }
                                                The_Diamond_Confinement.CutsceneCam.Shake(CameraShake.Hand, 1f);
                                                World.RenderingCamera = The_Diamond_Confinement.CutsceneCam;
                                            }
                                            The_Diamond_Confinement.TestCutsceneAnim = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, Cash.Position.X, Cash.Position.Y, Cash.Position.Z, 0f, 0f, Cash.Heading, 2);
                                            Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, The_Diamond_Confinement.TestCutsceneAnim, The_Diamond_Confinement.LoadDict("anim@scripted@heist@ig1_table_grab@cash@male@"), "enter", 0.0, 0.0, 0, 0, 1148846080, 0);
                                            Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, Bag, The_Diamond_Confinement.TestCutsceneAnim, "enter_bag", The_Diamond_Confinement.LoadDict("anim@scripted@heist@ig1_table_grab@cash@male@"), 1000f, 0.0f, 0, 1000f);
                                            cashindex = 1;
                                        }
                                    }
                                }
                            }
                            break;
                        // Cash-style grab, used for cash, coke and weed stacks.
                        case 1:
                            switch (CashGrabIndex)
                            {
                                case 0:
                                    // Step 0. The attack press starts the grab only after the
                                    // enter scene has reached phase 1, so presses made during the
                                    // enter clip are ignored.
                                    UI.Screen.ShowHelpTextThisFrame("Press ~INPUT_ATTACK~ repeatedly to grab the loot.");
                                    if (Game.IsControlJustPressed(GTA.Control.Attack))
                                    {
                                        if (Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, The_Diamond_Confinement.TestCutsceneAnim) >= 1f)
                                        {
                                            // A fresh scene at the same anchor plays grab_cash on
                                            // the loot prop, grab on the player and grab_bag on
                                            // the bag. Each FORCE_ENTITY_AI_AND_ANIMATION_UPDATE
                                            // applies its new clip at once instead of on a later
                                            // frame.
                                            The_Diamond_Confinement.TestCutsceneAnim = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, Cash.Position.X, Cash.Position.Y, Cash.Position.Z, 0f, 0f, Cash.Heading, 2);
                                            Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, Cash, The_Diamond_Confinement.TestCutsceneAnim, "grab_cash", The_Diamond_Confinement.LoadDict("anim@scripted@heist@ig1_table_grab@cash@male@"), 1.0f, -1.0f, 0, 1148846080);
                                            Function.Call(Hash.FORCE_ENTITY_AI_AND_ANIMATION_UPDATE, Cash);
                                            Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, The_Diamond_Confinement.TestCutsceneAnim, The_Diamond_Confinement.LoadDict("anim@scripted@heist@ig1_table_grab@cash@male@"), "grab", 4.0f, -4.0f, 1033, 0, 1000f, 0);
                                            Function.Call(Hash.FORCE_ENTITY_AI_AND_ANIMATION_UPDATE, Game.Player.Character);
                                            Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, Bag, The_Diamond_Confinement.TestCutsceneAnim, "grab_bag", The_Diamond_Confinement.LoadDict("anim@scripted@heist@ig1_table_grab@cash@male@"), 1f, -1f, 0, 1148846080);
                                            Function.Call(Hash.FORCE_ENTITY_AI_AND_ANIMATION_UPDATE, Bag);
                                            // Setting this here starts the cash tally. The take
                                            // block at the end of this same call already tests the
                                            // first checkpoint against the new scene.
                                            cayoloottype = 1;
                                            CashGrabIndex = 10;
                                        }
                                    }
                                    break;
                                case 10:
                                    UI.Screen.ShowHelpTextThisFrame("Press ~INPUT_ATTACK~ repeatedly to grab the loot.");
                                    // No input is needed here; the exit starts as soon as the grab
                                    // scene ends and its last take step has run.
                                    if (Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, The_Diamond_Confinement.TestCutsceneAnim) >= 1f && cashindexcayo == -1)
                                    {
                                        // The exit scene replaces the finished grab scene. The
                                        // loot is only hidden here and is deleted in step 20,
                                        // after the exit clip ends.
                                        The_Diamond_Confinement.TestCutsceneAnim = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, Cash.Position.X, Cash.Position.Y, Cash.Position.Z, 0f, 0f, Cash.Heading, 2);
                                        Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, The_Diamond_Confinement.TestCutsceneAnim, The_Diamond_Confinement.LoadDict("anim@scripted@heist@ig1_table_grab@cash@male@"), "exit", 4.0f, -4.0f, 1033, 0, 1000f, 0);
                                        Function.Call(Hash.FORCE_ENTITY_AI_AND_ANIMATION_UPDATE, Game.Player.Character);
                                        Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, Bag, The_Diamond_Confinement.TestCutsceneAnim, "exit_bag", The_Diamond_Confinement.LoadDict("anim@scripted@heist@ig1_table_grab@cash@male@"), 1f, -1f, 0, 1148846080);
                                        Function.Call(Hash.FORCE_ENTITY_AI_AND_ANIMATION_UPDATE, Bag);
                                        if (Cash != null)
                                        {
                                            Cash.IsVisible = false;
                                        }
                                        // -1 matches no take case, so no more take is added while
                                        // the exit clip plays.
                                        cayoloottype = -1;
                                        CashGrabIndex = 20;
                                    }
                                    break;
                                case 20:
                                    // Step 20 waits for the exit clip to reach phase 1 and then
                                    // tears down in order: camera, bag, duffel bag, control and
                                    // HUD, counters, and finally the loot prop and its blip.
                                    if (Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, The_Diamond_Confinement.TestCutsceneAnim) >= 1f)
                                    {
                                        // The field is nulled after deletion, so the next grab
                                        // creates a new camera rather than reusing a deleted one.
                                        if (The_Diamond_Confinement.CutsceneCam != null)
                                        {
                                            The_Diamond_Confinement.CutsceneCam.Delete();
                                            The_Diamond_Confinement.CutsceneCam = null;
                                            // Setting RenderingCamera to null returns the view to
                                            // the gameplay camera.
                                            World.RenderingCamera = null;
                                        }
                                        if (Bag != null)
                                        {
                                            Bag.Delete();
                                            // Nulled so that the next grab spawns a fresh bag.
                                            Bag = null;
                                        }
                                        The_Diamond_Confinement.GetPedDuffelBagOn(Game.Player.Character);
                                        // Gives control back and clears the player's tasks, so the
                                        // synchronized scene no longer holds the player.
                                        Game.Player.CanControlCharacter = true;
                                        Game.Player.Character.Task.ClearAll();
                                        HudHandler.HudandRadar(true, true);
                                        ItemsGrabbedCounter++;
                                        // Resetting the counters lets the next loot prop start
                                        // again from the prompt. cayoloottype stays -1 here, which
                                        // still matches no take case until the next grab sets it.
                                        CashGrabIndex = 0;
                                        cashindexcayo = 0;
                                        cashindex = 0;
                                        if (Cash != null)
                                        {
                                            if (Cash.AttachedBlip != null)
                                            {
                                                Cash.AttachedBlip.Delete();
                                            }
                                            // The prop is deleted and removed from LootSpawn.
                                            // After that, onTick no longer passes it to this
                                            // method and BlipUpLoot no longer marks it.
                                            Cash.Delete();
                                            if (LootSpawn.Count > 0)
                                            {
                                                if (LootSpawn.Contains(Cash))
                                                {
                                                    LootSpawn.Remove(Cash);
                                                }
                                            }
                                        }
                                    }
                                    break;
                            }
                            break;
                        // Gold grab. It has the same three steps as the cash flow, but uses gold
                        // clips, throttled help text and a timed cleanup.
                        case 2:
                            switch (GoldGrabIndex)
                            {
                                case 0:
                                    // Help text appears for one frame at most once per
                                    // helpInterval, using the lastHelpTime stamp held on
                                    // The_Diamond_Confinement.
                                    if (Game.GameTime > The_Diamond_Confinement.lastHelpTime + The_Diamond_Confinement.helpInterval)
                                    {
                                        The_Diamond_Confinement.lastHelpTime = Game.GameTime;
                                        UI.Screen.ShowHelpTextThisFrame("Press ~INPUT_ATTACK~ repeatedly to grab the loot.");
                                    }
                                    if (Game.IsControlJustPressed(GTA.Control.Attack))
                                    {
                                        if (Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, The_Diamond_Confinement.TestCutsceneAnim) >= 1f)
                                        {
                                            // Same pattern as the cash grab, with grab_gold on the
                                            // loot. Setting cayoloottype to 2 starts the gold
                                            // tally.
                                            The_Diamond_Confinement.TestCutsceneAnim = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, Cash.Position.X, Cash.Position.Y, Cash.Position.Z, 0f, 0f, Cash.Heading, 2);
                                            Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, Cash, The_Diamond_Confinement.TestCutsceneAnim, "grab_gold", The_Diamond_Confinement.LoadDict("anim@scripted@heist@ig1_table_grab@gold@male@"), 1.0f, -1.0f, 0, 1148846080);
                                            Function.Call(Hash.FORCE_ENTITY_AI_AND_ANIMATION_UPDATE, Cash);
                                            Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, The_Diamond_Confinement.TestCutsceneAnim, The_Diamond_Confinement.LoadDict("anim@scripted@heist@ig1_table_grab@gold@male@"), "grab", 4.0f, -4.0f, 1033, 0, 1000f, 0);
                                            Function.Call(Hash.FORCE_ENTITY_AI_AND_ANIMATION_UPDATE, Game.Player.Character);
                                            Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, Bag, The_Diamond_Confinement.TestCutsceneAnim, "grab_bag", The_Diamond_Confinement.LoadDict("anim@scripted@heist@ig1_table_grab@gold@male@"), 1f, -1f, 0, 1148846080);
                                            Function.Call(Hash.FORCE_ENTITY_AI_AND_ANIMATION_UPDATE, Bag);
                                            cayoloottype = 2;
                                            GoldGrabIndex = 10;
                                        }
                                    }
                                    break;
                                case 10:
                                    if (Game.GameTime > The_Diamond_Confinement.lastHelpTime + The_Diamond_Confinement.helpInterval)
                                    {
                                        The_Diamond_Confinement.lastHelpTime = Game.GameTime;
                                        UI.Screen.ShowHelpTextThisFrame("Press ~INPUT_ATTACK~ repeatedly to grab the loot.");
                                    }
                                    // The exit starts once the grab clip has ended and
                                    // goldindexcayo has reached -1 after its last checkpoint.
                                    if (Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, The_Diamond_Confinement.TestCutsceneAnim) >= 1f && goldindexcayo == -1)
                                    {
                                        // The finished grab scene is disposed before its id is
                                        // overwritten by the exit scene.
                                        Function.Call(Hash.DISPOSE_SYNCHRONIZED_SCENE, The_Diamond_Confinement.TestCutsceneAnim);
                                        The_Diamond_Confinement.TestCutsceneAnim = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, Cash.Position.X, Cash.Position.Y, Cash.Position.Z, 0f, 0f, Cash.Heading, 2);
                                        Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, The_Diamond_Confinement.TestCutsceneAnim, The_Diamond_Confinement.LoadDict("anim@scripted@heist@ig1_table_grab@gold@male@"), "exit", 4.0f, -4.0f, 1033, 0, 1000f, 0);
                                        Function.Call(Hash.FORCE_ENTITY_AI_AND_ANIMATION_UPDATE, Game.Player.Character);
                                        Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, Bag, The_Diamond_Confinement.TestCutsceneAnim, "exit_bag", The_Diamond_Confinement.LoadDict("anim@scripted@heist@ig1_table_grab@gold@male@"), 1f, -1f, 0, 1148846080);
                                        Function.Call(Hash.FORCE_ENTITY_AI_AND_ANIMATION_UPDATE, Bag);
                                        if (Cash != null)
                                        {
                                            Cash.IsVisible = false;
                                        }
                                        // Stops the gold tally while the exit clip plays.
                                        cayoloottype = -1;
                                        GoldGrabIndex = 20;
                                    }
                                    break;
                                case 20:
                                    // Step 20 does not read the scene phase. It pauses this script
                                    // for 2900 ms with Script.Wait while the game keeps running,
                                    // then cleans up in the same call.
                                    Script.Wait(2900);
                                    if (The_Diamond_Confinement.CutsceneCam != null)
                                    {
                                        The_Diamond_Confinement.CutsceneCam.Delete();
                                        The_Diamond_Confinement.CutsceneCam = null;
                                        // Turns script cameras off with the same 1000 ms blend
                                        // that turned them on.
                                        Function.Call(Hash.RENDER_SCRIPT_CAMS, false, true, 1000, false, false, false);
                                    }
                                    if (Bag != null)
                                    {
                                        Bag.Delete();
                                        Bag = null;
                                    }
                                    // Same restore sequence as the cash cleanup: duffel bag,
                                    // control, tasks, HUD and radar, then the grab counter.
                                    The_Diamond_Confinement.GetPedDuffelBagOn(Game.Player.Character);
                                    Game.Player.CanControlCharacter = true;
                                    Game.Player.Character.Task.ClearAll();
                                    HudHandler.HudandRadar(true, true);
                                    ItemsGrabbedCounter++;
                                    // Besides the stage counters, gold cleanup also resets
                                    // cayoloottype and goldindexcayo to 0.
                                    GoldGrabIndex = 0;
                                    cashindexcayo = 0;
                                    cashindex = 0;
                                    cayoloottype = 0;
                                    goldindexcayo = 0;
                                    if (Cash != null)
                                    {
                                        if (Cash.AttachedBlip != null)
                                        {
                                            Cash.AttachedBlip.Delete();
                                        }
                                        // The prop is deleted and removed from LootSpawn, so it
                                        // drops out of onTick and BlipUpLoot.
                                        Cash.Delete();
                                        if (LootSpawn.Count > 0)
                                        {
                                            if (LootSpawn.Contains(Cash))
                                            {
                                                LootSpawn.Remove(Cash);
                                            }
                                        }
                                    }
                                    break;
                            }
                            break;
                    }
                    break;
                // Any ExtraLootSwitch other than 1 returns here and skips the rate and take code
                // below.
                default:
                    return;
            }
            // Press counter. Each just-pressed of either of the two raw controls raises clickyint
            // by one, but only while it is below 6.
            if (clickyint < 6)
            {
                if (Function.Call<bool>(Hash.IS_CONTROL_JUST_PRESSED, 2, 237) || Function.Call<bool>(Hash.IS_CONTROL_JUST_PRESSED, 2, 201))
                {
                    clickyint++;
                    // Every press restarts the 500 ms window, so steady pressing holds the level
                    // up.
                    clickytimer = Game.GameTime + 500;
                }
            }
            // Decay. Once 500 ms pass without a press, clickyint drops by one and the timer
            // restarts. Example: three quick presses give 3 (rate 0.9), and after stopping it is
            // back at 0 (rate 0.55) about 1.5 s later.
            if (clickyint > 0)
            {
                if (Game.GameTime > clickytimer)
                {
                    clickyint--;
                    clickytimer = Game.GameTime + 500;
                }
            }
            // Maps clickyint to a scene rate: 0→0.55, 1→0.6, 2→0.75, 3→0.9, 4→1.0, 5→1.05, 6→1.12.
            // Each rate is written only when it differs from the current one. This runs on every
            // call with ExtraLootSwitch 1, so it applies to whatever scene TestCutsceneAnim holds,
            // including the enter and exit scenes.
            switch (clickyint)
            {
                case 0:
                    if (Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_RATE, The_Diamond_Confinement.TestCutsceneAnim) != 0.55f)
                    {
                        Function.Call(Hash.SET_SYNCHRONIZED_SCENE_RATE, The_Diamond_Confinement.TestCutsceneAnim, 0.55f);
                    }
                    break;
                case 1:
                    if (Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_RATE, The_Diamond_Confinement.TestCutsceneAnim) != 0.6f)
                    {
                        Function.Call(Hash.SET_SYNCHRONIZED_SCENE_RATE, The_Diamond_Confinement.TestCutsceneAnim, 0.6f);
                    }
                    break;
                case 2:
                    if (Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_RATE, The_Diamond_Confinement.TestCutsceneAnim) != 0.75f)
                    {
                        Function.Call(Hash.SET_SYNCHRONIZED_SCENE_RATE, The_Diamond_Confinement.TestCutsceneAnim, 0.75f);
                    }
                    break;
                case 3:
                    if (Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_RATE, The_Diamond_Confinement.TestCutsceneAnim) != 0.9f)
                    {
                        Function.Call(Hash.SET_SYNCHRONIZED_SCENE_RATE, The_Diamond_Confinement.TestCutsceneAnim, 0.9f);
                    }
                    break;
                case 4:
                    if (Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_RATE, The_Diamond_Confinement.TestCutsceneAnim) != 1.0f)
                    {
                        Function.Call(Hash.SET_SYNCHRONIZED_SCENE_RATE, The_Diamond_Confinement.TestCutsceneAnim, 1.0);
                    }
                    break;
                case 5:
                    if (Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_RATE, The_Diamond_Confinement.TestCutsceneAnim) != 1.05f)
                    {
                        Function.Call(Hash.SET_SYNCHRONIZED_SCENE_RATE, The_Diamond_Confinement.TestCutsceneAnim, 1.05);
                    }
                    break;
                case 6:
                    if (Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_RATE, The_Diamond_Confinement.TestCutsceneAnim) != 1.12f)
                    {
                        Function.Call(Hash.SET_SYNCHRONIZED_SCENE_RATE, The_Diamond_Confinement.TestCutsceneAnim, 1.12);
                    }
                    break;
            }
            // Take tally. Each case tests one phase threshold of the current scene and, once it is
            // passed, adds take and advances to the next checkpoint. Only one checkpoint can fire
            // per call, so if several thresholds pass in one tick, the rest fire on following
            // calls.
            switch (cayoloottype)
            {
                case 1:
                    // Cash tally. Checkpoints 0 to 11 each add Potential_Cut / 12, so a full grab
                    // adds exactly Potential_Cut. For example, 120000 adds 10000 at each of 12
                    // checkpoints. Checkpoint 12 only plays the sound and sets -1, which lets step
                    // 10 start the exit.
                    switch (cashindexcayo)
                    {
                        case 0:
                            // The first cash threshold is phase 0.0674. Each later case needs a
                            // higher phase, up to 0.948 for the last paying checkpoint.
                            if (Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, The_Diamond_Confinement.TestCutsceneAnim) >= 0.0674)
                            {
                                // Divides by 12f, which is float division, so a Potential_Cut that
                                // is not a multiple of 12 keeps its fractional twelfths.
                                Heist_Hud.Actual_Take += The_Diamond_Confinement.Potential_Cut / 12f;
                                // The first two checkpoints request the sound bank again before
                                // playing ROBBERY_MONEY_TOTAL. Later ones only play the sound.
                                Function.Call(Hash.REQUEST_SCRIPT_AUDIO_BANK, "HUD_FRONTEND_CUSTOM_SOUNDSET", 1);
                                Function.Call(Hash.PLAY_SOUND_FRONTEND, -1, "ROBBERY_MONEY_TOTAL", "HUD_FRONTEND_CUSTOM_SOUNDSET", 1);
                                cashindexcayo = 1;
                            }
                            break;
                        case 1:
                            if (Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, The_Diamond_Confinement.TestCutsceneAnim) >= 0.185)
                            {
                                Heist_Hud.Actual_Take += The_Diamond_Confinement.Potential_Cut / 12f;
                                Function.Call(Hash.REQUEST_SCRIPT_AUDIO_BANK, "HUD_FRONTEND_CUSTOM_SOUNDSET", 1);
                                Function.Call(Hash.PLAY_SOUND_FRONTEND, -1, "ROBBERY_MONEY_TOTAL", "HUD_FRONTEND_CUSTOM_SOUNDSET", 1);
                                cashindexcayo = 2;
                            }
                            break;
                        case 2:
                            if (Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, The_Diamond_Confinement.TestCutsceneAnim) >= 0.287)
                            {
                                Heist_Hud.Actual_Take += The_Diamond_Confinement.Potential_Cut / 12f;
                                Function.Call(Hash.PLAY_SOUND_FRONTEND, -1, "ROBBERY_MONEY_TOTAL", "HUD_FRONTEND_CUSTOM_SOUNDSET", 1);
                                cashindexcayo = 3;
                            }
                            break;
                        case 3:
                            if (Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, The_Diamond_Confinement.TestCutsceneAnim) >= 0.374)
                            {
                                Heist_Hud.Actual_Take += The_Diamond_Confinement.Potential_Cut / 12f;
                                Function.Call(Hash.PLAY_SOUND_FRONTEND, -1, "ROBBERY_MONEY_TOTAL", "HUD_FRONTEND_CUSTOM_SOUNDSET", 1);
                                cashindexcayo = 4;
                            }
                            break;
                        case 4:
                            if (Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, The_Diamond_Confinement.TestCutsceneAnim) >= 0.443)
                            {
                                Heist_Hud.Actual_Take += The_Diamond_Confinement.Potential_Cut / 12f;
                                Function.Call(Hash.PLAY_SOUND_FRONTEND, -1, "ROBBERY_MONEY_TOTAL", "HUD_FRONTEND_CUSTOM_SOUNDSET", 1);
                                cashindexcayo = 5;
                            }
                            break;
                        case 5:
                            if (Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, The_Diamond_Confinement.TestCutsceneAnim) >= 0.535)
                            {
                                Heist_Hud.Actual_Take += The_Diamond_Confinement.Potential_Cut / 12f;
                                Function.Call(Hash.PLAY_SOUND_FRONTEND, -1, "ROBBERY_MONEY_TOTAL", "HUD_FRONTEND_CUSTOM_SOUNDSET", 1);
                                cashindexcayo = 6;
                            }
                            break;
                        case 6:
                            if (Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, The_Diamond_Confinement.TestCutsceneAnim) >= 0.628)
                            {
                                Heist_Hud.Actual_Take += The_Diamond_Confinement.Potential_Cut / 12f;
                                Function.Call(Hash.PLAY_SOUND_FRONTEND, -1, "ROBBERY_MONEY_TOTAL", "HUD_FRONTEND_CUSTOM_SOUNDSET", 1);
                                cashindexcayo = 7;
                            }
                            break;
                        case 7:
                            if (Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, The_Diamond_Confinement.TestCutsceneAnim) >= 0.754)
                            {
                                Heist_Hud.Actual_Take += The_Diamond_Confinement.Potential_Cut / 12f;
                                Function.Call(Hash.PLAY_SOUND_FRONTEND, -1, "ROBBERY_MONEY_TOTAL", "HUD_FRONTEND_CUSTOM_SOUNDSET", 1);
                                cashindexcayo = 8;
                            }
                            break;
                        case 8:
                            if (Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, The_Diamond_Confinement.TestCutsceneAnim) >= 0.78)
                            {
                                Heist_Hud.Actual_Take += The_Diamond_Confinement.Potential_Cut / 12f;
                                Function.Call(Hash.PLAY_SOUND_FRONTEND, -1, "ROBBERY_MONEY_TOTAL", "HUD_FRONTEND_CUSTOM_SOUNDSET", 1);
                                cashindexcayo = 9;
                            }
                            break;
                        case 9:
                            if (Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, The_Diamond_Confinement.TestCutsceneAnim) >= 0.862)
                            {
                                Heist_Hud.Actual_Take += The_Diamond_Confinement.Potential_Cut / 12f;
                                Function.Call(Hash.PLAY_SOUND_FRONTEND, -1, "ROBBERY_MONEY_TOTAL", "HUD_FRONTEND_CUSTOM_SOUNDSET", 1);
                                cashindexcayo = 10;
                            }
                            break;
                        case 10:
                            if (Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, The_Diamond_Confinement.TestCutsceneAnim) >= 0.876)
                            {
                                Heist_Hud.Actual_Take += The_Diamond_Confinement.Potential_Cut / 12f;
                                Function.Call(Hash.PLAY_SOUND_FRONTEND, -1, "ROBBERY_MONEY_TOTAL", "HUD_FRONTEND_CUSTOM_SOUNDSET", 1);
                                cashindexcayo = 11;
                            }
                            break;
                        case 11:
                            if (Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, The_Diamond_Confinement.TestCutsceneAnim) >= 0.948)
                            {
                                Heist_Hud.Actual_Take += The_Diamond_Confinement.Potential_Cut / 12f;
                                Function.Call(Hash.PLAY_SOUND_FRONTEND, -1, "ROBBERY_MONEY_TOTAL", "HUD_FRONTEND_CUSTOM_SOUNDSET", 1);
                                cashindexcayo = 12;
                            }
                            break;
                        case 12:
                            // The final cash checkpoint adds no take. Its -1 is what ends the grab
                            // step.
                            if (Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, The_Diamond_Confinement.TestCutsceneAnim) >= 0.9899)
                            {
                                Function.Call(Hash.PLAY_SOUND_FRONTEND, -1, "ROBBERY_MONEY_TOTAL", "HUD_FRONTEND_CUSTOM_SOUNDSET", 1);
                                cashindexcayo = -1;
                            }
                            break;
                    }
                    break;
                case 2:
                    // Gold tally. Eleven checkpoints add 2,2,2,2,4,1,3,2,2,2,2 ingots, 24 in all.
                    // Each raises Bag_Capacity by 0.01 except the last, which adds 0.03, for 0.13
                    // in total. With goldamountperingot at 40000, a full grab adds 960000. No
                    // sound is played.
                    switch (goldindexcayo)
                    {
                        case 0:
                            // The first gold threshold is phase 0.090. Later thresholds rise to
                            // 0.988.
                            if (Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, The_Diamond_Confinement.TestCutsceneAnim) >= 0.090f)
                            {
                                // Two ingots' worth, which is 80000 at the default ingot value.
                                Heist_Hud.Actual_Take += 2 * goldamountperingot;
                                Heist_Hud.Bag_Capacity += 0.01f;
                                goldindexcayo = 1;
                            }
                            break;
                        case 1:
                            if (Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, The_Diamond_Confinement.TestCutsceneAnim) >= 0.180f)
                            {
                                Heist_Hud.Actual_Take += 2 * goldamountperingot;
                                Heist_Hud.Bag_Capacity += 0.01f;
                                goldindexcayo = 2;
                            }
                            break;
                        case 2:
                            if (Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, The_Diamond_Confinement.TestCutsceneAnim) >= 0.202f)
                            {
                                Heist_Hud.Actual_Take += 2 * goldamountperingot;
                                Heist_Hud.Bag_Capacity += 0.01f;
                                goldindexcayo = 3;
                            }
                            break;
                        case 3:
                            if (Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, The_Diamond_Confinement.TestCutsceneAnim) >= 0.288f)
                            {
                                Heist_Hud.Actual_Take += 2 * goldamountperingot;
                                Heist_Hud.Bag_Capacity += 0.01f;
                                goldindexcayo = 4;
                            }
                            break;
                        case 4:
                            if (Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, The_Diamond_Confinement.TestCutsceneAnim) >= 0.409f)
                            {
                                // This checkpoint counts four ingots, 160000 at the default value.
                                Heist_Hud.Actual_Take += 4 * goldamountperingot;
                                Heist_Hud.Bag_Capacity += 0.01f;
                                goldindexcayo = 5;
                            }
                            break;
                        case 5:
                            if (Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, The_Diamond_Confinement.TestCutsceneAnim) >= 0.522f)
                            {
                                // One ingot here and three at the next checkpoint.
                                Heist_Hud.Actual_Take += 1 * goldamountperingot;
                                Heist_Hud.Bag_Capacity += 0.01f;
                                goldindexcayo = 6;
                            }
                            break;
                        case 6:
                            if (Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, The_Diamond_Confinement.TestCutsceneAnim) >= 0.614f)
                            {
                                Heist_Hud.Actual_Take += 3 * goldamountperingot;
                                Heist_Hud.Bag_Capacity += 0.01f;
                                goldindexcayo = 7;
                            }
                            break;
                        case 7:
                            if (Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, The_Diamond_Confinement.TestCutsceneAnim) >= 0.761f)
                            {
                                Heist_Hud.Actual_Take += 2 * goldamountperingot;
                                Heist_Hud.Bag_Capacity += 0.01f;
                                goldindexcayo = 8;
                            }
                            break;
                        case 8:
                            if (Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, The_Diamond_Confinement.TestCutsceneAnim) >= 0.797f)
                            {
                                Heist_Hud.Actual_Take += 2 * goldamountperingot;
                                Heist_Hud.Bag_Capacity += 0.01f;
                                goldindexcayo = 9;
                            }
                            break;
                        case 9:
                            if (Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, The_Diamond_Confinement.TestCutsceneAnim) >= 0.931f)
                            {
                                Heist_Hud.Actual_Take += 2 * goldamountperingot;
                                Heist_Hud.Bag_Capacity += 0.01f;
                                goldindexcayo = 10;
                            }
                            break;
                        case 10:
                            // Last gold checkpoint. It adds a larger Bag_Capacity step, and its -1
                            // lets GoldGrabIndex step 10 start the exit.
                            if (Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, The_Diamond_Confinement.TestCutsceneAnim) >= 0.988f)
                            {
                                Heist_Hud.Actual_Take += 2 * goldamountperingot;
                                Heist_Hud.Bag_Capacity += 0.03f;
                                goldindexcayo = -1;
                            }
                            break;
                    }
                    break;
            }
        }
        /// <summary>
        /// Deletes each non-null table prop and removes it from TableSpawn. Iterating the ToList
        /// copy allows removal during the loop.
        /// </summary>
        public static void RemoveTables()
        {
            if (TableSpawn.Count > 0)
            {
                foreach (Prop Cash in TableSpawn.ToList())
                {
                    if (Cash != null)
                    {
                        Cash.Delete();
                        TableSpawn.Remove(Cash);
                    }
                }
            }
        }
        /// <summary>
        /// Works like RemoveTables, but marks each prop as no longer needed instead of deleting it.
        /// The game can then remove it when it chooses, and the prop is no longer tracked here.
        /// </summary>
        public static void RecycleTables()
        {
            if (TableSpawn.Count > 0)
            {
                foreach (Prop Cash in TableSpawn.ToList())
                {
                    if (Cash != null)
                    {
                        Cash.MarkAsNoLongerNeeded();
                        TableSpawn.Remove(Cash);
                    }
                }
            }
        }
        /// <summary>
        /// Deletes each non-null loot prop and removes it from LootSpawn. onShutdown calls it
        /// during abort cleanup.
        /// </summary>
        public static void RemoveLoot()
        {
            if (LootSpawn.Count > 0)
            {
                foreach (Prop Cash in LootSpawn.ToList())
                {
                    if (Cash != null)
                    {
                        Cash.Delete();
                        LootSpawn.Remove(Cash);
                    }
                }
            }
        }
        /// <summary>
        /// Runs every tick from onTick. It gives each loot prop a blip if it lacks one, then
        /// freezes the prop, makes it invincible, and sets the blip's sprite by model, its color
        /// and its name. These properties are written again on every tick, not only when the blip
        /// is made.
        /// </summary>
        public static void BlipUpLoot()
        {
            if (LootSpawn.Count > 0)
            {
                // Enumerates LootSpawn directly because nothing in this loop adds to or removes
                // from the list.
                foreach (Prop Cash in LootSpawn)
                {
                    if (Cash != null)
                    {
                        if (Cash.AttachedBlip == null)
                        {
                            Cash.AddBlip();
                        }
                        // AttachedBlip is read again after AddBlip, so if no blip is attached the
                        // styling is skipped this tick and retried on the next.
                        if (Cash.AttachedBlip != null)
                        {
                            Cash.IsInvincible = true;
                            Cash.IsPositionFrozen = true;
                            // Each of five known models gets its own sprite id. Any other model
                            // keeps the default sprite but still gets the color and name.
                            if (Cash.Model == "h4_prop_h4_cash_stack_01a")
                            {
                                Cash.AttachedBlip.Sprite = (BlipSprite)500;
                            }
                            else if (Cash.Model == "h4_prop_h4_gold_stack_01a")
                            {
                                Cash.AttachedBlip.Sprite = (BlipSprite)618;
                            }
                            else if (Cash.Model == "h4_prop_h4_coke_stack_01a")
                            {
                                Cash.AttachedBlip.Sprite = (BlipSprite)514;
                            }
                            else if (Cash.Model == "h4_prop_h4_weed_stack_01a")
                            {
                                Cash.AttachedBlip.Sprite = (BlipSprite)496;
                            }
                            else if (Cash.Model == "tr_prop_tr_corp_servercln_01a")
                            {
                                Cash.AttachedBlip.Sprite = (BlipSprite)515;
                            }

                            // Every loot blip gets the same color and the name "Loot".
                            Cash.AttachedBlip.Color = (BlipColor)2;
                            Cash.AttachedBlip.Name = "Loot";
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Returns the cash animation dictionary for the cash stack model and the gold dictionary
        /// for every other model, including coke and weed stacks.
        /// </summary>
        public static string calclootdict(Model lootmod)
        {
            // Model equality compares model hashes, so a Model built from the same name matches
            // the prop's model.
            if (lootmod == new Model("h4_prop_h4_cash_stack_01a"))
            {
                return "anim@scripted@heist@ig1_table_grab@cash@male@";
            }
            else
            {
                return "anim@scripted@heist@ig1_table_grab@gold@male@";
            }
        }
        /// <summary>
        /// Uses the same test as calclootdict: "cash" for the cash stack and "gold" for anything
        /// else.
        /// </summary>
        public static string calclootname(Model lootmod)
        {
            if (lootmod == new Model("h4_prop_h4_cash_stack_01a"))
            {
                return "cash";
            }
            else
            {
                return "gold";
            }
        }
        /// <summary>
        /// Uses the same test again, as a number: 1 for the cash stack and 2 otherwise, matching
        /// the cash and gold values of cayoloottype.
        /// </summary>
        public static int loottype(Model lootmod)
        {

            if (lootmod == new Model("h4_prop_h4_cash_stack_01a"))
            {
                return 1;
            }
            else
            {
                return 2;
            }
        }
        /// <summary>
        /// Spawns one loot prop at pposition, turned to HHeading around Z, choosing cash, gold,
        /// coke or weed at random. Before the draw, a cash prop is created at the world origin and
        /// deleted at once.
        /// </summary>
        public static Prop RandomLoot(Vector3 pposition, float HHeading)
        {
            Prop Box;
            Model model = new Model("h4_prop_h4_cash_stack_01a");
            Box = World.CreateProp(model, new Vector3(0f, 0f, 0f), false, false);
            if (Box != null)
            {
                // The prop created at the origin is marked as no longer needed and then deleted
                // straight away.
                Box.MarkAsNoLongerNeeded();
                Box.Delete();
            }
            // Draws in the range 1 to 5. Cases 1 to 4 give cash, gold, coke and weed, and any
            // other value falls to default, which gives gold.
            int Loot = Function.Call<int>(Hash.GET_RANDOM_INT_IN_RANGE, 1, 5);
            switch (Loot)
            {
                case 1:
                    model = new Model("h4_prop_h4_cash_stack_01a");
                    // Requests the model with a 10000 ms timeout. If the model is valid and in the
                    // game's files, the loop waits in 50 ms steps until it is loaded before
                    // spawning.
                    model.Request(10000);
                    if (model.IsValid && model.IsInCdImage)
                    {
                        while (!model.IsLoaded) Script.Wait(50);
                        // Spawns at pposition and sets only the Z angle of the rotation to
                        // HHeading.
                        Box = World.CreateProp(model, pposition, false, false);
                        Box.Rotation = new Vector3(0f, 0f, HHeading);
                        return Box;
                    }
                    // Reached when the model is not valid or not in the game's files; the case
                    // spawns nothing.
                    break;
                case 2:
                    model = new Model("h4_prop_h4_gold_stack_01a");
                    model.Request(10000);
                    if (model.IsValid && model.IsInCdImage)
                    {
                        while (!model.IsLoaded) Script.Wait(50);
                        Box = World.CreateProp(model, pposition, false, false);
                        Box.Rotation = new Vector3(0f, 0f, HHeading);
                        return Box;
                    }
                    break;
                case 3:
                    model = new Model("h4_prop_h4_coke_stack_01a");
                    model.Request(10000);
                    if (model.IsValid && model.IsInCdImage)
                    {
                        while (!model.IsLoaded) Script.Wait(50);
                        Box = World.CreateProp(model, pposition, false, false);
                        Box.Rotation = new Vector3(0f, 0f, HHeading);
                        return Box;
                    }
                    break;
                case 4:
                    model = new Model("h4_prop_h4_weed_stack_01a");
                    model.Request(10000);
                    if (model.IsValid && model.IsInCdImage)
                    {
                        while (!model.IsLoaded) Script.Wait(50);
                        Box = World.CreateProp(model, pposition, false, false);
                        Box.Rotation = new Vector3(0f, 0f, HHeading);
                        return Box;
                    }
                    break;
                default:
                    model = new Model("h4_prop_h4_gold_stack_01a");
                    model.Request(10000);
                    if (model.IsValid && model.IsInCdImage)
                    {
                        while (!model.IsLoaded) Script.Wait(50);
                        Box = World.CreateProp(model, pposition, false, false);
                        Box.Rotation = new Vector3(0f, 0f, HHeading);
                        return Box;
                    }
                    break;
            }
            // Reached only when the chosen model failed its check. Box then still refers to the
            // prop deleted at the start.
            return Box;
        }
        /// <summary>
        /// Same as RandomLoot but never gold. It draws from 1 to 4 over cash, coke and weed, with
        /// cash as the default.
        /// </summary>
        public static Prop RandomLoot2(Vector3 pposition, float HHeading)
        {
            Prop Box;
            Model model = new Model("h4_prop_h4_cash_stack_01a");
            Box = World.CreateProp(model, new Vector3(0f, 0f, 0f), false, false);
            if (Box != null)
            {
                Box.MarkAsNoLongerNeeded();
                Box.Delete();
            }
            // Draw range 1 to 4: 1 gives cash, 2 coke and 3 weed.
            int Loot = Function.Call<int>(Hash.GET_RANDOM_INT_IN_RANGE, 1, 4);
            switch (Loot)
            {
                case 1:
                    model = new Model("h4_prop_h4_cash_stack_01a");
                    model.Request(10000);
                    if (model.IsValid && model.IsInCdImage)
                    {
                        while (!model.IsLoaded) Script.Wait(50);
                        Box = World.CreateProp(model, pposition, false, false);
                        Box.Rotation = new Vector3(0f, 0f, HHeading);
                        return Box;
                    }
                    break;
                case 2:
                    model = new Model("h4_prop_h4_coke_stack_01a");
                    model.Request(10000);
                    if (model.IsValid && model.IsInCdImage)
                    {
                        while (!model.IsLoaded) Script.Wait(50);
                        Box = World.CreateProp(model, pposition, false, false);
                        Box.Rotation = new Vector3(0f, 0f, HHeading);
                        return Box;
                    }
                    break;
                case 3:
                    model = new Model("h4_prop_h4_weed_stack_01a");
                    model.Request(10000);
                    if (model.IsValid && model.IsInCdImage)
                    {
                        while (!model.IsLoaded) Script.Wait(50);
                        Box = World.CreateProp(model, pposition, false, false);
                        Box.Rotation = new Vector3(0f, 0f, HHeading);
                        return Box;
                    }
                    break;
                default:
                    model = new Model("h4_prop_h4_cash_stack_01a");
                    model.Request(10000);
                    if (model.IsValid && model.IsInCdImage)
                    {
                        while (!model.IsLoaded) Script.Wait(50);
                        Box = World.CreateProp(model, pposition, false, false);
                        Box.Rotation = new Vector3(0f, 0f, HHeading);
                        return Box;
                    }
                    break;
            }
            return Box;
        }
        /// <summary>
        /// Same structure as RandomLoot, but every case spawns the gold stack, so the draw does not
        /// change the result.
        /// </summary>
        public static Prop RandomLoot3(Vector3 pposition, float HHeading)
        {
            Prop Box;
            // In RandomLoot3 the prop created and deleted at the origin is a gold stack.
            Model model = new Model("h4_prop_h4_gold_stack_01a");
            Box = World.CreateProp(model, new Vector3(0f, 0f, 0f), false, false);
            if (Box != null)
            {
                Box.MarkAsNoLongerNeeded();
                Box.Delete();
            }
            int Loot = Function.Call<int>(Hash.GET_RANDOM_INT_IN_RANGE, 1, 4);
            switch (Loot)
            {
                case 1:
                    model = new Model("h4_prop_h4_gold_stack_01a");
                    model.Request(10000);
                    if (model.IsValid && model.IsInCdImage)
                    {
                        while (!model.IsLoaded) Script.Wait(50);
                        Box = World.CreateProp(model, pposition, false, false);
                        Box.Rotation = new Vector3(0f, 0f, HHeading);
                        return Box;
                    }
                    break;
                case 2:
                    model = new Model("h4_prop_h4_gold_stack_01a");
                    model.Request(10000);
                    if (model.IsValid && model.IsInCdImage)
                    {
                        while (!model.IsLoaded) Script.Wait(50);
                        Box = World.CreateProp(model, pposition, false, false);
                        Box.Rotation = new Vector3(0f, 0f, HHeading);
                        return Box;
                    }
                    break;
                case 3:
                    model = new Model("h4_prop_h4_gold_stack_01a");
                    model.Request(10000);
                    if (model.IsValid && model.IsInCdImage)
                    {
                        while (!model.IsLoaded) Script.Wait(50);
                        Box = World.CreateProp(model, pposition, false, false);
                        Box.Rotation = new Vector3(0f, 0f, HHeading);
                        return Box;
                    }
                    break;
                default:
                    model = new Model("h4_prop_h4_gold_stack_01a");
                    model.Request(10000);
                    if (model.IsValid && model.IsInCdImage)
                    {
                        while (!model.IsLoaded) Script.Wait(50);
                        Box = World.CreateProp(model, pposition, false, false);
                        Box.Rotation = new Vector3(0f, 0f, HHeading);
                        return Box;
                    }
                    break;
            }
            return Box;
        }
        /// <summary>
        /// Same structure as RandomLoot, but every case spawns the cash stack, so the draw does not
        /// change the result.
        /// </summary>
        public static Prop RandomLoot4(Vector3 pposition, float HHeading)
        {
            Prop Box;
            Model model = new Model("h4_prop_h4_cash_stack_01a");
            Box = World.CreateProp(model, new Vector3(0f, 0f, 0f), false, false);
            if (Box != null)
            {
                Box.MarkAsNoLongerNeeded();
                Box.Delete();
            }
            int Loot = Function.Call<int>(Hash.GET_RANDOM_INT_IN_RANGE, 1, 4);
            switch (Loot)
            {
                case 1:
                    model = new Model("h4_prop_h4_cash_stack_01a");
                    model.Request(10000);
                    if (model.IsValid && model.IsInCdImage)
                    {
                        while (!model.IsLoaded) Script.Wait(50);
                        Box = World.CreateProp(model, pposition, false, false);
                        Box.Rotation = new Vector3(0f, 0f, HHeading);
                        return Box;
                    }
                    break;
                case 2:
                    model = new Model("h4_prop_h4_cash_stack_01a");
                    model.Request(10000);
                    if (model.IsValid && model.IsInCdImage)
                    {
                        while (!model.IsLoaded) Script.Wait(50);
                        Box = World.CreateProp(model, pposition, false, false);
                        Box.Rotation = new Vector3(0f, 0f, HHeading);
                        return Box;
                    }
                    break;
                case 3:
                    model = new Model("h4_prop_h4_cash_stack_01a");
                    model.Request(10000);
                    if (model.IsValid && model.IsInCdImage)
                    {
                        while (!model.IsLoaded) Script.Wait(50);
                        Box = World.CreateProp(model, pposition, false, false);
                        Box.Rotation = new Vector3(0f, 0f, HHeading);
                        return Box;
                    }
                    break;
                default:
                    model = new Model("h4_prop_h4_cash_stack_01a");
                    model.Request(10000);
                    if (model.IsValid && model.IsInCdImage)
                    {
                        while (!model.IsLoaded) Script.Wait(50);
                        Box = World.CreateProp(model, pposition, false, false);
                        Box.Rotation = new Vector3(0f, 0f, HHeading);
                        return Box;
                    }
                    break;
            }
            return Box;
        }
    }
}
