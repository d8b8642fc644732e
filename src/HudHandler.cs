/*
 * Turns the game's HUD and radar on or off through two natives, and deletes every blip in a given
 * list before emptying it; SearchAreas is a shared list that can be passed in.
 */
using System.Collections.Generic;
using GTA;
using GTA.Native;

namespace The_Diamond_Confinement
{
    internal static class HudHandler
    {
        public static List<Blip> SearchAreas = new List<Blip>();

        public static void HudandRadar(bool hud, bool radar)
        {
            Function.Call(Hash.DISPLAY_HUD, hud);
            Function.Call(Hash.DISPLAY_RADAR, radar);
        }

        public static void RemoveBlips(List<Blip> blips)
        {
            foreach (Blip blip in blips)
            {
                // Null entries are skipped, but the Clear below still removes them along with the
                // rest.
                if (blip != null)
                {
                    blip.Delete();
                }
            }
            blips.Clear();
        }
    }
}
