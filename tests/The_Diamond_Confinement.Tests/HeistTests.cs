/*
 * Checks the heist as a whole: F10 lays out the loot, painting and pickups and raises the start
 * flags only once, the take bar draws the take while shown, an abort deletes every entity, pickup
 * and blip the scripts made and empties their lists, and RecycleTables releases tables.
 */
using System.Linq;
using GTA;
using GTA.Math;
using Xunit;

namespace The_Diamond_Confinement.Tests
{
    public class HeistTests : ModTest
    {
        [Fact]
        public void F10StartsTheHeistOnce()
        {
            Game.Player.Name = "Lester";
            StartHeist();
            // Four piles: the second is one of three kinds, the third gold and the fourth cash,
            // and each sits within 0.1 of the height of the first FIB_Building point.
            string[] models = Cash_Grab_Creator.LootSpawn.Select(pile => pile.Model.Name).ToArray();
            Assert.Equal(4, models.Length);
            Assert.Contains(models[1], new[] { "h4_prop_h4_cash_stack_01a", "h4_prop_h4_coke_stack_01a", "h4_prop_h4_weed_stack_01a" });
            Assert.Equal("h4_prop_h4_gold_stack_01a", models[2]);
            Assert.Equal("h4_prop_h4_cash_stack_01a", models[3]);
            Assert.All(Cash_Grab_Creator.LootSpawn, pile => Assert.True(System.Math.Abs(pile.Position.Z - EnemyHandler.FIB_Building[0].Z) < 0.1f));
            Assert.Single(Painting.PCSpawn);
            Assert.Single(Painting.LootSpawn);
            Assert.Equal(3, Pickups.pickupList.Count);
            Assert.True(EnemyHandler.Started && Cash_Grab_Creator.AllowLootGrab && Painting.AllowPaintingGrab && Heist_Hud.TAKE_BAR_SHOW);
            Assert.Equal("Lester", The_Diamond_Confinement.Player_Name);

            // A second F10 creates nothing and leaves four piles.
            int entities = Host.Entities.Count;
            StartHeist();
            Assert.Equal(entities, Host.Entities.Count);
            Assert.Equal(4, Cash_Grab_Creator.LootSpawn.Count);
        }

        [Fact]
        public void TheTakeBarDrawsTheTakeEachTickWhileShown()
        {
            // The take is drawn rounded to whole dollars with a thousands separator, 391666.67
            // giving $391,667; nothing is drawn until TAKE_BAR_SHOW is set.
            Heist_Hud.Actual_Take = 391666.67f;
            Host.Frame();
            Assert.DoesNotContain(Host.Screen, line => line.StartsWith("text:"));
            Heist_Hud.TAKE_BAR_SHOW = true;
            Host.Frame();
            Assert.Contains("text: TAKE $391,667", Host.Screen);
            // Host.Screen holds one frame's lines, so finding the text again after another frame
            // shows it is redrawn each tick.
            Host.Frame();
            Assert.Contains("text: TAKE $391,667", Host.Screen);
        }

        [Fact]
        public void AbortDeletesEverythingTheScriptsMade()
        {
            StartHeist();
            // 8100 ms lets two enemies spawn; the two Context presses then leave a switchblade and
            // a bag for the abort to remove.
            Host.Run(8100);
            Goto(Painting.PCSpawn[0]);
            Press(Control.Context);
            Goto(Cash_Grab_Creator.LootSpawn[3]);
            Press(Control.Context);
            Assert.NotNull(Painting.SwitchBlade);
            Assert.NotNull(Cash_Grab_Creator.Bag);
            Assert.NotEmpty(EnemyHandler.Enemies);
            // A table and a search-area blip are added by hand, so the abort must empty these
            // lists whatever filled them.
            Cash_Grab_Creator.TableSpawn.Add(World.CreateProp(new Model("h4_prop_h4_table_isl_01a"), new Vector3(1f, 1f, 1f), false, false));
            HudHandler.SearchAreas.Add(Player.AddBlip());

            Host.Abort();
            Assert.Equal(Player, Assert.Single(Host.Entities));
            Assert.Empty(Host.Pickups);
            Assert.Empty(Host.Blips);
            Assert.Empty(Cash_Grab_Creator.LootSpawn);
            Assert.Empty(Cash_Grab_Creator.TableSpawn);
            Assert.Empty(HudHandler.SearchAreas);
            Assert.Empty(Painting.PCSpawn);
            Assert.Empty(Painting.LootSpawn);
            Assert.Empty(EnemyHandler.Enemies);
            Assert.Empty(Pickups.pickupList);
        }

        [Fact]
        public void RecycleTablesHandsTheTablesBackToTheGame()
        {
            Prop table = World.CreateProp(new Model("h4_prop_h4_table_isl_01a"), new Vector3(1f, 1f, 1f), false, false);
            Cash_Grab_Creator.TableSpawn.Add(table);
            Cash_Grab_Creator.RecycleTables();
            Assert.Empty(Cash_Grab_Creator.TableSpawn);
            Assert.True(table.IsNoLongerNeeded);
        }
    }
}
