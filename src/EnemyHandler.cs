/*
 * Spawns and tracks hostile peds for the maze area at fixed points inside the building, sets their
 * combat behaviour and removes dead or vanished ones. Spawn_Ai does the spawning and then always
 * calls CheckPeds, which prunes the shared Enemies list. Shared static state (Started, SpawnLoc,
 * random_pos, Time) carries the spawn schedule from one call to the next. Start must be called
 * before Spawn_Ai spawns anything, and RemoveEnemies deletes every tracked ped.
 */
using GTA;
using GTA.Math;
using GTA.Native;
using GTA.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using static The_Diamond_Confinement.Groups;
namespace The_Diamond_Confinement
{
    class EnemyHandler
    {
        /// <summary>
        /// Candidate spawn points; random_pos picks which one is used.
        /// </summary>
        public static List<Vector3> FIB_Building = new List<Vector3>() {
                                                                new Vector3(147.3096f, -735.8924f, 257.1519f),
                                                                new Vector3(127.3787f, -762.3614f, 257.1518f),
                                                                new Vector3(114.3168f, -746.5663f, 257.1522f) };

        /// <summary>
        /// Live enemies spawned here; its count is checked against MaxPeds, so pruning dead peds
        /// frees slots.
        /// </summary>
        public static List<Ped> Enemies = new List<Ped>();

        public static int MaxPeds = 8;
        /// <summary>
        /// Counts spawns at the current point; reaching FIB_Building.Count triggers a new random
        /// point.
        /// </summary>
        public static int SpawnLoc = 0;
        public static int TimeBetweenSpawns = 4000;

        public static bool Started { get; private set; } = false;

        public static List<PedHash> FIBPeds = new List<PedHash>() { PedHash.Pros01SMM, PedHash.FiboffHiEC, PedHash.Agent, PedHash.Agent14 };

        public static Random Rand = new Random();
        public static Random Rand_Weapon = new Random();
        public static Random Rand_Pos = new Random();
        public static int random_pos;
        /// <summary>
        /// Game time of the last spawn; it starts at 0, so the first spawn waits until GameTime
        /// passes TimeBetweenSpawns.
        /// </summary>
        public static int Time;


        public EnemyHandler() { }

        /// <summary>
        /// Each call spawns at most one enemy. Only the Maze area value spawns, and only while
        /// Started, but CheckPeds runs for every value.
        /// </summary>
        public static void Spawn_Ai(int Areas)
        {
            switch (Areas)
            {
                case (int)Maze_Area.Maze:
                    if (Started == true)
                    {
                        // While started, every call unfreezes all props of this door model.
                        foreach (Prop p in World.GetAllProps(The_Diamond_Confinement.RequestModel("v_ilev_fib_door1")))
                        {
                            if (p != null)
                            { p.IsPositionFrozen = false; }
                        }

                        // Spawns come in batches per point: random_pos starts at 0, so the first
                        // three spawns use index 0. The next call then rolls a new index and
                        // resets the count.
                        if (SpawnLoc >= FIB_Building.Count)
                        {
                            random_pos = Rand_Pos.Next(0, FIB_Building.Count);
                            SpawnLoc = 0;
                        }

                        // With the defaults, a spawn needs more than 4000 ms since the last one
                        // and fewer than 8 live enemies.
                        if (Game.GameTime > Time + TimeBetweenSpawns && Enemies.Count < MaxPeds)
                        {
                            Ped ped = null;
                            int r = Rand.Next(0, FIBPeds.Count);

                            if (SpawnLoc < FIB_Building.Count)
                            {
                                // Creation is retried and the script yields between attempts, so
                                // the game can keep running until a ped is returned.
                                while (ped == null)
                                {
                                    ped = World.CreatePed(FIBPeds[r], FIB_Building[random_pos]);
                                    Script.Yield();
                                }
                                ped.AddBlip();
                                ped.Weapons.Give(WeaponHash.CarbineRifleMk2, 10000, true, true);
                                ped.AttachedBlip.Sprite = BlipSprite.Enemy;
                                ped.AttachedBlip.Color = BlipColor.Red;
                                ped.AttachedBlip.Name = "Enemy";
                                ped.FiringPattern = FiringPattern.BurstFire;
                                // Gives the ped a fixed weapon and combat setup. Blocking
                                // permanent events and always keeping the task keeps it fighting
                                // the player instead of reacting to its surroundings.
                                Function.Call(Hash.SET_PED_COMBAT_ABILITY, ped, 50);
                                ped.Accuracy = 40;
                                ped.Armor = 100;
                                ped.Health = 250;
                                ped.RelationshipGroup = Groups.AiTeam;
                                ped.Task.FightAgainst(Game.Player.Character);
                                ped.BlockPermanentEvents = true;
                                ped.AlwaysKeepTask = true;
                                Function.Call(Hash.SET_PED_CAN_SWITCH_WEAPON, ped, false);

                                Enemies.Add(ped);

                                SpawnLoc += 1;

                                // Both directions are set to Hate, so each team treats the other
                                // as hostile.
                                The_Diamond_Confinement.SetRelationshipBetweenGroups(Relationship.Hate, playersTeam, AiTeam);
                                The_Diamond_Confinement.SetRelationshipBetweenGroups(Relationship.Hate, AiTeam, playersTeam);

                                Time = Game.GameTime;
                            }
                        }
                    }
                    break;
            }
            CheckPeds();

        }

        public static void Start() => Started = true;
        public static void Stop() => Started = false;

        /// <summary>
        /// Removes peds that no longer exist. Dead peds also lose their blip and are released to
        /// the game.
        /// </summary>
        public static void CheckPeds()
        {
            if (Enemies.Count > 0)
            {
                foreach (Ped ped in Enemies.ToList()) //ToList to be able to remove peds from list
                {
                    if (ped == null || !ped.Exists())
                    {
                        Enemies.Remove(ped);
                        continue;
                    }
                    else if (ped.IsDead == true)
                    {
                        if (ped.AttachedBlip != null)
                        {
                            ped.AttachedBlip.Delete();
                        }

                        // When the dead ped's model hash matches this fixed value, a notification
                        // credits the player.
                        if (ped.Model.Hash == -1863364300)
                        {
                            Notification.Show($"~b~{The_Diamond_Confinement.Player_Name}~w~ took out a ~b~Juggernaut.~w~");
                        }
                        // Releases script ownership, so the game may clean up the body later.
                        ped.MarkAsNoLongerNeeded();
                        Enemies.Remove(ped);
                    }
                }
            }
        }

        /// <summary>
        /// Deletes every tracked ped and its blip outright and leaves the list empty.
        /// </summary>
        public static void RemoveEnemies()
        {
            foreach (Ped ped in Enemies.ToList()) //ToList to be able to remove peds from list
            {
                if (ped.AttachedBlip != null)
                {
                    ped.AttachedBlip.Delete();
                }
                ped.Delete();
                Enemies.Remove(ped);
            }
        }
    }
}
