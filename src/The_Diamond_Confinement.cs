using System;
using System.Windows.Forms;
using GTA;
using GTA.Math;
using GTA.Native;
using static The_Diamond_Confinement.Groups;

namespace The_Diamond_Confinement
{
    /// <summary>
    /// The mod's main script and the state that its parts share. F10 starts the heist once: loot
    /// piles, a painting, pickups and enemies, and the grabs and take bar are switched on.
    /// </summary>
    internal class The_Diamond_Confinement : Script
    {
        public static bool DEBUG = false;
        public static bool HeistStarted = false;
        public static Camera CutsceneCam;
        /// <summary>
        /// The synchronized scene now playing.
        /// </summary>
        public static int TestCutsceneAnim;
        public static int lastHelpTime;
        public static int helpInterval = 1000;
        public static float Potential_Cut = 1200000f;
        public static string Player_Name;
        static int BagDrawable, BagTexture;

        public The_Diamond_Confinement()
        {
            Tick += onTick;
            Aborted += onShutdown;
            KeyDown += onKeyDown;
        }

        public void onTick(object sender, EventArgs e)
        {
            if (HeistStarted == true)
            {
                EnemyHandler.Spawn_Ai((int)Maze_Area.Maze);
                Pickups.CHECK_PICKUPS();
                Painting.BlipUpPaintings();
            }
        }

        public void onShutdown(object sender, EventArgs e)
        {
            EnemyHandler.RemoveEnemies();
            Pickups.CLEAR_PICKUPS();
        }

        public void onKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F10 && HeistStarted == false)
            {
                HeistStarted = true;
                Player_Name = Game.Player.Name;
                playersTeam = World.AddRelationshipGroup("PLAYERS_TEAM");
                AiTeam = World.AddRelationshipGroup("AI_TEAM");
                Game.Player.Character.RelationshipGroup = playersTeam;
                // The piles lie on the floor of the FIB building where the enemies spawn.
                Cash_Grab_Creator.LootSpawn.Add(Cash_Grab_Creator.RandomLoot(new Vector3(130f, -745f, 257.15f), 0f));
                Cash_Grab_Creator.LootSpawn.Add(Cash_Grab_Creator.RandomLoot2(new Vector3(134f, -748f, 257.15f), 90f));
                Cash_Grab_Creator.LootSpawn.Add(Cash_Grab_Creator.RandomLoot3(new Vector3(138f, -751f, 257.15f), 180f));
                Cash_Grab_Creator.LootSpawn.Add(Cash_Grab_Creator.RandomLoot4(new Vector3(142f, -754f, 257.15f), 270f));
                Painting.SPAWN_PAINTING(new Vector3(125f, -752f, 257.15f), 60f);
                Pickups.SPAWN_PICKUP(PickupType.HealthStandard, new Vector3(128f, -738f, 257.15f), new Vector3(0f, 0f, 0f), "prop_ld_health_pack", 50);
                Pickups.SPAWN_PICKUP(PickupType.ArmourStandard, new Vector3(131f, -738f, 257.15f), new Vector3(0f, 0f, 0f), "prop_armour_pickup", 50);
                Pickups.SPAWN_PICKUP(PickupType.WeaponPistol, new Vector3(134f, -738f, 257.15f), new Vector3(0f, 0f, 0f), "WEAPON_PISTOL", 50);
                EnemyHandler.Start();
                Cash_Grab_Creator.AllowLootGrab = true;
                Painting.AllowPaintingGrab = true;
                Heist_Hud.TAKE_BAR_SHOW = true;
            }
        }

        /// <summary>
        /// Requests the animation dictionary and returns its name once it has loaded.
        /// </summary>
        public static string LoadDict(string dict)
        {
            Function.Call(Hash.REQUEST_ANIM_DICT, dict);
            while (!Function.Call<bool>(Hash.HAS_ANIM_DICT_LOADED, dict))
            {
                Script.Wait(0);
            }
            return dict;
        }

        public static Model RequestModel(string name)
        {
            Model model = new Model(name);
            model.Request(10000);
            return model;
        }

        /// <summary>
        /// The worn bag is ped component 5: it comes off while the Bag prop plays in a scene, and
        /// GetPedDuffelBagOn puts the same one back.
        /// </summary>
        public static void GetPedDuffelBagOff(Ped ped)
        {
            BagDrawable = Function.Call<int>(Hash.GET_PED_DRAWABLE_VARIATION, ped, 5);
            BagTexture = Function.Call<int>(Hash.GET_PED_TEXTURE_VARIATION, ped, 5);
            Function.Call(Hash.SET_PED_COMPONENT_VARIATION, ped, 5, 0, 0, 0);
        }

        public static void GetPedDuffelBagOn(Ped ped)
        {
            Function.Call(Hash.SET_PED_COMPONENT_VARIATION, ped, 5, BagDrawable, BagTexture, 0);
        }

        public static void SetRelationshipBetweenGroups(Relationship relationship, RelationshipGroup group1, RelationshipGroup group2)
        {
            Function.Call(Hash.SET_RELATIONSHIP_BETWEEN_GROUPS, (int)relationship, group1, group2);
        }
    }
}
