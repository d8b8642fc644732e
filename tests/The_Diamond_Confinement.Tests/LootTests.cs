/*
 * Checks grabbing loot: how each pile is blipped and locked, the cash and gold grabs from the
 * Context press through the Attack presses to the payout and cleanup, how often the gold prompt
 * shows, how clicks speed the grab and how models map to loot kinds. Progress is read from the
 * mod's static indices and from the scene that Playing returns.
 */
using System.Collections.Generic;
using System.Linq;
using GTA;
using GTA.Math;
using Xunit;

namespace The_Diamond_Confinement.Tests
{
    public class LootTests : ModTest
    {
        /// <summary>
        /// Starts the heist and puts the player on the first pile of the given model, ready for a
        /// Context press.
        /// </summary>
        static Prop Pile(string model)
        {
            StartHeist();
            Prop pile = Cash_Grab_Creator.LootSpawn.First(loot => loot.Model == model);
            Goto(pile);
            return pile;
        }

        [Fact]
        public void EveryPileIsBlippedByModelFrozenAndInvincible()
        {
            StartHeist();
            foreach (string model in new[] { "h4_prop_h4_coke_stack_01a", "h4_prop_h4_weed_stack_01a", "tr_prop_tr_corp_servercln_01a" })
            {
                // Piles added after the start still get blips and settings within two frames, so
                // these are applied while the mod runs and not only when piles spawn.
                Cash_Grab_Creator.LootSpawn.Add(World.CreateProp(new Model(model), new Vector3(0f, 0f, 0f), false, false));
            }
            Host.Frame();
            Host.Frame();
            // Expected blip sprite for each model; every loot blip also has color 2.
            var sprites = new Dictionary<string, int>
            {
                ["h4_prop_h4_cash_stack_01a"] = 500,
                ["h4_prop_h4_gold_stack_01a"] = 618,
                ["h4_prop_h4_coke_stack_01a"] = 514,
                ["h4_prop_h4_weed_stack_01a"] = 496,
                ["tr_prop_tr_corp_servercln_01a"] = 515,
            };
            foreach (Prop pile in Cash_Grab_Creator.LootSpawn)
            {
                Assert.Single(Host.Blips, blip => blip.Target == pile.Handle);
                Assert.Equal(sprites[pile.Model.Name], (int)pile.AttachedBlip.Sprite);
                Assert.Equal(2, (int)pile.AttachedBlip.Color);
                Assert.Equal("Loot", pile.AttachedBlip.Name);
                Assert.True(pile.IsPositionFrozen && pile.IsInvincible);
            }
        }

        [Fact]
        public void CashGrabPaysPotentialCutInTwelveStepsThenCleansUp()
        {
            // Slot 5 is set to 45 so the grab can be seen to clear it to 0 and put 45 back at the
            // end.
            Player.Drawables[5] = 45;
            Prop cash = Pile("h4_prop_h4_cash_stack_01a");
            Host.Frame();
            Assert.Contains("help: Press ~INPUT_CONTEXT~ to grab the loot.", Host.Screen);
            Press(Control.Context);
            // cashindex 1 marks a cash grab, the value loottype gives for cash; the gold grab
            // below gives 2.
            Assert.Equal(1, Cash_Grab_Creator.cashindex);
            Assert.Equal(0, Player.Drawables[5]);
            Assert.False(Host.HudShown || Host.RadarShown);
            Assert.Equal(The_Diamond_Confinement.CutsceneCam, World.RenderingCamera);
            Prop bag = Cash_Grab_Creator.Bag;

            // Attack before the enter scene ends does nothing.
            Press(Control.Attack);
            Assert.Equal(0, Cash_Grab_Creator.CashGrabIndex);
            // Once the enter scene's Phase reaches 1, a single Attack moves CashGrabIndex from 0
            // to 10.
            RunUntil(() => Playing.Phase >= 1f);
            Press(Control.Attack);
            Assert.Equal(10, Cash_Grab_Creator.CashGrabIndex);

            // Records each new take until the index reaches 20: thirteen values 0, 100000, …
            // 1200000, so the pile pays in twelve equal steps of 100000.
            List<float> takes = new List<float> { 0f };
            RunUntil(() =>
            {
                if (Heist_Hud.Actual_Take != takes.Last())
                {
                    takes.Add(Heist_Hud.Actual_Take);
                }
                return Cash_Grab_Creator.CashGrabIndex == 20;
            });
            Assert.Equal(Enumerable.Range(0, 13).Select(step => step * 100000f), takes);
            // At index 20 the pile is hidden but still exists; it is deleted once the index
            // returns to 0.
            Assert.False(cash.IsVisible);

            // Back at index 0 the take stays at 1200000 and the grab is undone: pile, blip and bag
            // gone, camera dropped, slot 5, control, HUD and radar restored, one item counted and
            // cashindex cleared.
            RunUntil(() => Cash_Grab_Creator.CashGrabIndex == 0);
            Assert.Equal(1200000f, Heist_Hud.Actual_Take);
            Assert.False(cash.Exists() || bag.Exists());
            Assert.DoesNotContain(Host.Blips, blip => blip.Target == cash.Handle);
            Assert.DoesNotContain(cash, Cash_Grab_Creator.LootSpawn);
            Assert.Null(The_Diamond_Confinement.CutsceneCam);
            Assert.Null(World.RenderingCamera);
            Assert.Null(Cash_Grab_Creator.Bag);
            Assert.Equal(45, Player.Drawables[5]);
            Assert.True(Game.Player.CanControlCharacter && Host.HudShown && Host.RadarShown);
            Assert.Equal(1, Cash_Grab_Creator.ItemsGrabbedCounter);
            Assert.Equal(0, Cash_Grab_Creator.cashindex);
        }

        [Fact]
        public void GoldGrabPaysTwentyFourIngotsFillsTheBagAndWaitsBeforeTheFinish()
        {
            // Gold pays 24 ingots of 40000, 960000 in all, and fills Bag_Capacity to 0.13,
            // compared to four decimals.
            Prop gold = Pile("h4_prop_h4_gold_stack_01a");
            Press(Control.Context);
            Assert.Equal(2, Cash_Grab_Creator.cashindex);
            Assert.Equal(The_Diamond_Confinement.CutsceneCam, World.RenderingCamera);
            RunUntil(() => Playing.Phase >= 1f);
            Press(Control.Attack);
            RunUntil(() => Cash_Grab_Creator.GoldGrabIndex == 20);
            Assert.Equal(24 * 40000f, Heist_Hud.Actual_Take);
            Assert.Equal(0.13f, Heist_Hud.Bag_Capacity, 4);

            // The frame after index 20 spends at least 2900 ms of game time, since the stub's Wait
            // runs world frames inside that one tick; the take does not change meanwhile.
            int before = Game.GameTime;
            Host.Frame();
            Assert.True(Game.GameTime - before >= 2900);
            Assert.Equal(0, Cash_Grab_Creator.GoldGrabIndex);
            Assert.Equal(960000f, Heist_Hud.Actual_Take);
            Assert.False(gold.Exists());
            Assert.Null(World.RenderingCamera);
            Assert.Equal(1, Cash_Grab_Creator.ItemsGrabbedCounter);
        }

        [Fact]
        public void GoldPromptShowsAtMostOncePerHelpInterval()
        {
            Pile("h4_prop_h4_gold_stack_01a");
            Press(Control.Context);
            List<int> shown = new List<int>();
            // Notes the game time of each Attack prompt; over 3500 ms there must be at least
            // three, each gap longer than helpInterval.
            Host.Show = line =>
            {
                if (line == "help: Press ~INPUT_ATTACK~ repeatedly to grab the loot.")
                {
                    shown.Add(Game.GameTime);
                }
            };
            Host.Run(3500);
            Assert.True(shown.Count >= 3);
            Assert.All(shown.Zip(shown.Skip(1), (first, next) => next - first), gap => Assert.True(gap > The_Diamond_Confinement.helpInterval));
        }

        [Fact]
        public void GrabSpeedRisesPerPressCapsAtSixAndFallsEveryHalfSecond()
        {
            Pile("h4_prop_h4_cash_stack_01a");
            Press(Control.Context);
            Host.Frame();
            // With no presses the grab scene plays at rate 0.55.
            Assert.Equal(0.55f, Playing.Rate);
            // CursorAccept and FrontendAccept both count: three presses make clickyint 3 and the
            // rate 0.9.
            Press(Control.CursorAccept);
            Press(Control.FrontendAccept);
            Press(Control.CursorAccept);
            Assert.Equal(3, Cash_Grab_Creator.clickyint);
            Assert.Equal(0.9f, Playing.Rate);
            // Five more presses would make 8, but clickyint stops at 6, with rate 1.12.
            for (int press = 0; press < 5; press++)
            {
                Press(Control.CursorAccept);
            }
            Assert.Equal(6, Cash_Grab_Creator.clickyint);
            Assert.Equal(1.12f, Playing.Rate);
            // Each 500 ms takes one press off; 2500 ms more brings 4 down to 0 and the rate back
            // to 0.55.
            Host.Run(500);
            Assert.Equal(5, Cash_Grab_Creator.clickyint);
            Host.Run(500);
            Assert.Equal(4, Cash_Grab_Creator.clickyint);
            Host.Run(2500);
            Assert.Equal(0, Cash_Grab_Creator.clickyint);
            Assert.Equal(0.55f, Playing.Rate);
        }

        [Fact]
        public void LootKindsSplitCashFromEverythingElse()
        {
            // Only the cash model counts as cash; every other model, an unrelated chair included,
            // gets the gold dictionary, name and type 2.
            Assert.Equal("anim@scripted@heist@ig1_table_grab@cash@male@", Cash_Grab_Creator.calclootdict("h4_prop_h4_cash_stack_01a"));
            Assert.Equal("cash", Cash_Grab_Creator.calclootname("h4_prop_h4_cash_stack_01a"));
            Assert.Equal(1, Cash_Grab_Creator.loottype("h4_prop_h4_cash_stack_01a"));
            foreach (string model in new[] { "h4_prop_h4_gold_stack_01a", "h4_prop_h4_weed_stack_01a", "prop_chair_01a" })
            {
                Assert.Equal("anim@scripted@heist@ig1_table_grab@gold@male@", Cash_Grab_Creator.calclootdict(model));
                Assert.Equal("gold", Cash_Grab_Creator.calclootname(model));
                Assert.Equal(2, Cash_Grab_Creator.loottype(model));
            }
            // RETURN_LOOT_TYPE gives 1 for the diamond, 2 for the necklace and 0 for both the
            // painting and any other prop.
            string[] models = { "h4_prop_h4_art_pant_01a", "h4_prop_h4_diamond_01a", "h4_prop_h4_necklace_01a", "prop_chair_01a" };
            int[] kinds = models.Select(model => Painting.RETURN_LOOT_TYPE(World.CreateProp(model, new Vector3(0f, 0f, 0f), false, false))).ToArray();
            Assert.Equal(new[] { 0, 1, 2, 0 }, kinds);
        }
    }
}
