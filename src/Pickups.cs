/*
 * Spawns rotated game pickups, gives each a labelled map blip, keeps them in a shared static list,
 * and later removes them one at a time near the player or all at once. SPAWN_PICKUP creates the
 * pickup and its blip, yielding until both exist. It styles the blip by matching the model string,
 * then appends the pickup to pickupList. CHECK_PICKUPS and CLEAR_PICKUPS both walk a copy of that
 * list, remove each matching pickup's blip, delete the entity and drop it from the list. All three
 * call Script.Yield, so they must run on a script's own thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GTA;
using GTA.UI;
using GTA.Math;
using GTA.Native;
using System.Windows.Forms;

namespace The_Diamond_Confinement
{
    class Pickups
    {
        /// <summary>
        /// Shared by all three methods: only SPAWN_PICKUP adds entries and only CHECK_PICKUPS or
        /// CLEAR_PICKUPS remove them, so a pickup that is never reached stays listed until
        /// CLEAR_PICKUPS runs.
        /// </summary>
        public static List<Pickup> pickupList = new List<Pickup>();
        public static List<Blip> blipList = new List<Blip>();


        /// <summary>
        /// pickupmodel serves twice, as the model passed to CREATE_PICKUP_ROTATE and as the key
        /// that picks the blip style below; a model matching none of the branches keeps the default
        /// blip look but is still tracked.
        /// </summary>
        public static void SPAWN_PICKUP(PickupType pickuptype, Vector3 positiontospawn, Vector3 rotationtospawn, String pickupmodel, int ammountworth)
        {
            Pickup pickup = Function.Call<Pickup>(Hash.CREATE_PICKUP_ROTATE, pickuptype, positiontospawn.X, positiontospawn.Y, positiontospawn.Z, rotationtospawn.X,rotationtospawn.Y, rotationtospawn.Z, 512, ammountworth, 0, 0, pickupmodel);
            // Waits a frame at a time until the game reports the pickup exists; a null result
            // skips the wait entirely and is still added to pickupList, where both removal loops
            // skip it.
            while (pickup != null && !pickup.Exists())
            {
                Script.Yield();
            }
            // The blip is attached to the pickup entity rather than stored, which is why the
            // removal methods recover it with GET_BLIP_FROM_ENTITY.
            Blip pickupblip = Function.Call<Blip>(Hash.ADD_BLIP_FOR_PICKUP, pickup);
            while (pickupblip != null && !pickupblip.Exists())
            {
                Script.Yield();
            }
            // Each branch is a separate if with an exact, case-sensitive string comparison, and
            // the strings all differ, so at most one branch styles the blip; for example
            // "prop_armour_pickup" gets the "Armour" name and nothing else runs.
            if (pickupmodel == "prop_ld_health_pack")
            {
                Function.Call(Hash.SET_BLIP_SPRITE, pickupblip, 153);
                Function.Call(Hash.SET_BLIP_COLOUR, pickupblip, 2);
                // The blip name is set by a BEGIN, ADD, END text-command sequence that has to run
                // in this order, with the END call naming the blip that receives the text.
                Function.Call(Hash.BEGIN_TEXT_COMMAND_SET_BLIP_NAME, "STRING");
                Function.Call(Hash.ADD_TEXT_COMPONENT_SUBSTRING_PLAYER_NAME, "Health");
                Function.Call(Hash.END_TEXT_COMMAND_SET_BLIP_NAME, pickupblip);
            }
            if (pickupmodel == "prop_armour_pickup")
            {
                Function.Call(Hash.SET_BLIP_SPRITE, pickupblip, 175);
                Function.Call(Hash.SET_BLIP_COLOUR, pickupblip, 3);
                Function.Call(Hash.BEGIN_TEXT_COMMAND_SET_BLIP_NAME, "STRING");
                Function.Call(Hash.ADD_TEXT_COMPONENT_SUBSTRING_PLAYER_NAME, "Armour");
                Function.Call(Hash.END_TEXT_COMMAND_SET_BLIP_NAME, pickupblip);
            }
            if (pickupmodel == "WEAPON_MINISMG")
            {
                Function.Call(Hash.SET_BLIP_SPRITE, pickupblip, 159);
                Function.Call(Hash.SET_BLIP_COLOUR, pickupblip, 0);
                Function.Call(Hash.BEGIN_TEXT_COMMAND_SET_BLIP_NAME, "STRING");
                Function.Call(Hash.ADD_TEXT_COMPONENT_SUBSTRING_PLAYER_NAME, "SMG");
                Function.Call(Hash.END_TEXT_COMMAND_SET_BLIP_NAME, pickupblip);
            }
            if (pickupmodel == "WEAPON_SAWNOFFSHOTGUN")
            {
                Function.Call(Hash.SET_BLIP_SPRITE, pickupblip, 158);
                Function.Call(Hash.SET_BLIP_COLOUR, pickupblip, 0);
                Function.Call(Hash.BEGIN_TEXT_COMMAND_SET_BLIP_NAME, "STRING");
                Function.Call(Hash.ADD_TEXT_COMPONENT_SUBSTRING_PLAYER_NAME, "Shotgun");
                Function.Call(Hash.END_TEXT_COMMAND_SET_BLIP_NAME, pickupblip);
            }
            if (pickupmodel == "WEAPON_PISTOL")
            {
                Function.Call(Hash.SET_BLIP_SPRITE, pickupblip, 156);
                Function.Call(Hash.SET_BLIP_COLOUR, pickupblip, 0);
                Function.Call(Hash.BEGIN_TEXT_COMMAND_SET_BLIP_NAME, "STRING");
                Function.Call(Hash.ADD_TEXT_COMPONENT_SUBSTRING_PLAYER_NAME, "Pistol");
                Function.Call(Hash.END_TEXT_COMMAND_SET_BLIP_NAME, pickupblip);
            }
            if (pickupmodel == "WEAPON_COMBATMG")
            {
                Function.Call(Hash.SET_BLIP_SPRITE, pickupblip, 150);
                Function.Call(Hash.SET_BLIP_COLOUR, pickupblip, 0);
                Function.Call(Hash.BEGIN_TEXT_COMMAND_SET_BLIP_NAME, "STRING");
                Function.Call(Hash.ADD_TEXT_COMPONENT_SUBSTRING_PLAYER_NAME, "Machine Gun");
                Function.Call(Hash.END_TEXT_COMMAND_SET_BLIP_NAME, pickupblip);
            }
            if (pickupmodel == "WEAPON_HEAVYSNIPER")
            {
                Function.Call(Hash.SET_BLIP_SPRITE, pickupblip, 160);
                Function.Call(Hash.SET_BLIP_COLOUR, pickupblip, 0);
                Function.Call(Hash.BEGIN_TEXT_COMMAND_SET_BLIP_NAME, "STRING");
                Function.Call(Hash.ADD_TEXT_COMPONENT_SUBSTRING_PLAYER_NAME, "Sniper");
                Function.Call(Hash.END_TEXT_COMMAND_SET_BLIP_NAME, pickupblip);
            }
            // From here on the keys use PICKUP_ prefixed names while the earlier weapon keys use
            // WEAPON_ names, so a caller must pass exactly the spelling used here to get a label.
            if (pickupmodel == "PICKUP_WEAPON_CARBINERIFLE_MK2")
            {
                Function.Call(Hash.SET_BLIP_SPRITE, pickupblip, 150);
                Function.Call(Hash.SET_BLIP_COLOUR, pickupblip, 0);
                Function.Call(Hash.BEGIN_TEXT_COMMAND_SET_BLIP_NAME, "STRING");
                Function.Call(Hash.ADD_TEXT_COMPONENT_SUBSTRING_PLAYER_NAME, "Carbine Rifle");
                Function.Call(Hash.END_TEXT_COMMAND_SET_BLIP_NAME, pickupblip);
            }
            // Shares its sprite and its "Machine Gun" label with the WEAPON_COMBATMG case, so the
            // two look the same on the map.
            if (pickupmodel == "PICKUP_WEAPON_COMBATMG_MK2")
            {
                Function.Call(Hash.SET_BLIP_SPRITE, pickupblip, 150);
                Function.Call(Hash.SET_BLIP_COLOUR, pickupblip, 0);
                Function.Call(Hash.BEGIN_TEXT_COMMAND_SET_BLIP_NAME, "STRING");
                Function.Call(Hash.ADD_TEXT_COMPONENT_SUBSTRING_PLAYER_NAME, "Machine Gun");
                Function.Call(Hash.END_TEXT_COMMAND_SET_BLIP_NAME, pickupblip);
            }
            if (pickupmodel == "PICKUP_WEAPON_GRENADELAUNCHER")
            {
                Function.Call(Hash.SET_BLIP_SPRITE, pickupblip, 174);
                Function.Call(Hash.SET_BLIP_COLOUR, pickupblip, 0);
                Function.Call(Hash.BEGIN_TEXT_COMMAND_SET_BLIP_NAME, "STRING");
                Function.Call(Hash.ADD_TEXT_COMPONENT_SUBSTRING_PLAYER_NAME, "Grenade Launcher");
                Function.Call(Hash.END_TEXT_COMMAND_SET_BLIP_NAME, pickupblip);
            }
            if (pickupmodel == "PICKUP_WEAPON_RPG")
            {
                Function.Call(Hash.SET_BLIP_SPRITE, pickupblip, 157);
                Function.Call(Hash.SET_BLIP_COLOUR, pickupblip, 0);
                Function.Call(Hash.BEGIN_TEXT_COMMAND_SET_BLIP_NAME, "STRING");
                Function.Call(Hash.ADD_TEXT_COMPONENT_SUBSTRING_PLAYER_NAME, "RPG");
                Function.Call(Hash.END_TEXT_COMMAND_SET_BLIP_NAME, pickupblip);
            }
            if (pickupmodel == "PICKUP_WEAPON_ASSAULTRIFLE")
            {
                Function.Call(Hash.SET_BLIP_SPRITE, pickupblip, 150);
                Function.Call(Hash.SET_BLIP_COLOUR, pickupblip, 0);
                Function.Call(Hash.BEGIN_TEXT_COMMAND_SET_BLIP_NAME, "STRING");
                Function.Call(Hash.ADD_TEXT_COMPONENT_SUBSTRING_PLAYER_NAME, "Assault Rifle");
                Function.Call(Hash.END_TEXT_COMMAND_SET_BLIP_NAME, pickupblip);
            }
            if (pickupmodel == "PICKUP_WEAPON_MINIGUN")
            {
                Function.Call(Hash.SET_BLIP_SPRITE, pickupblip, 173);
                Function.Call(Hash.SET_BLIP_COLOUR, pickupblip, 0);
                Function.Call(Hash.BEGIN_TEXT_COMMAND_SET_BLIP_NAME, "STRING");
                Function.Call(Hash.ADD_TEXT_COMPONENT_SUBSTRING_PLAYER_NAME, "MiniGun");
                Function.Call(Hash.END_TEXT_COMMAND_SET_BLIP_NAME, pickupblip);
            }
            if (pickupmodel == "PICKUP_WEAPON_GRENADE")
            {
                Function.Call(Hash.SET_BLIP_SPRITE, pickupblip, 152);
                Function.Call(Hash.SET_BLIP_COLOUR, pickupblip, 0);
                Function.Call(Hash.BEGIN_TEXT_COMMAND_SET_BLIP_NAME, "STRING");
                Function.Call(Hash.ADD_TEXT_COMPONENT_SUBSTRING_PLAYER_NAME, "Grenade");
                Function.Call(Hash.END_TEXT_COMMAND_SET_BLIP_NAME, pickupblip);
            }

            // Listed last, after the blip is styled, so a pickup only enters the list once its
            // blip setup has finished.
            pickupList.Add(pickup);
        }
        /// <summary>
        /// Marked unsafe because REMOVE_BLIP is handed the address of a local handle.
        /// </summary>
        public static unsafe void CHECK_PICKUPS()
        {
            if (pickupList.Count > 0)
            {
                // Iterates over a copy because entries are removed from pickupList inside the
                // loop, which would otherwise invalidate the enumerator.
                foreach (Pickup pickup in pickupList.ToList<Pickup>())
                {
                    if (pickup != null)
                    {
                        // Only pickups within one unit of the player are considered, so a pickup
                        // whose object vanished while the player stood farther away stays listed
                        // until a later call finds the player close.
                        if (pickup.Position.DistanceTo(Game.Player.Character.Position) < 1)
                        {
                            // Both conditions must hold: the player is beside the pickup and its
                            // object is gone; a pickup still present next to the player is left
                            // alone.
                            if (!pickup.ObjectExists())
                            {
                                Blip blip = Function.Call<Blip>(Hash.GET_BLIP_FROM_ENTITY, pickup);
                                while (blip != Function.Call<Blip>(Hash.GET_BLIP_FROM_ENTITY, pickup))
                                {
                                    blip = Function.Call<Blip>(Hash.GET_BLIP_FROM_ENTITY, pickup);
                                    Script.Yield();
                                }
                                int handle = blip.Handle;
                                while (handle != blip.Handle)
                                {
                                    handle = blip.Handle;
                                    Script.Yield();
                                }
                                // REMOVE_BLIP takes a pointer to the handle; a local's address
                                // needs no pinning, so the handle copy is passed directly.
                                Function.Call(Hash.REMOVE_BLIP, &handle);
                                // Deleted only once its marker is found and removed.
                                pickup.Delete();

                                // Removing the entry keeps the same pickup from being processed
                                // again on the next call.
                                pickupList.Remove(pickup);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Clears every listed pickup that still exists regardless of distance, using the same blip
        /// lookup and removal steps as CHECK_PICKUPS.
        /// </summary>
        public static unsafe void CLEAR_PICKUPS()
        {

            if (pickupList.Count > 0)
            {
                foreach (Pickup pickup in pickupList.ToList<Pickup>())
                {
                    // Null entries and pickups that no longer exist fail this test and are left in
                    // pickupList untouched.
                    if (pickup != null && pickup.Exists())
                    {
                        Blip blip = Function.Call<Blip>(Hash.GET_BLIP_FROM_ENTITY, pickup);
                        while (blip != Function.Call<Blip>(Hash.GET_BLIP_FROM_ENTITY, pickup))
                        {
                            blip = Function.Call<Blip>(Hash.GET_BLIP_FROM_ENTITY, pickup);
                            Script.Yield();
                        }
                        int handle = blip.Handle;
                        while (handle != blip.Handle)
                        {
                            handle = blip.Handle;
                            Script.Yield();
                        }
                        Function.Call(Hash.REMOVE_BLIP, &handle);
                        // The blip is removed before the entity is deleted, because the lookup
                        // above needs the live entity to find its blip.
                        pickup.Delete();

                        pickupList.Remove(pickup);
                    }
                }
            }
        }
    }
}
