/*
 * Tests painting loot against the simulated world. SPAWN_PAINTING fills the Painting lists with
 * one cabinet and one randomly chosen painting, and BlipUpPaintings marks each cabinet. The theft
 * test walks the player to the cabinet and presses one direction per cut. It checks that
 * ExtraLootSwitch climbs from 1 to 4 and drops back to 0, that the take is paid only at the end,
 * and that the props, blip, bag, blade and cutscene camera are all cleared and the HUD and radar
 * return.
 */
using System.Linq;
using System.Text.RegularExpressions;
using GTA;
using GTA.Math;
using Xunit;

namespace The_Diamond_Confinement.Tests
{
    public class PaintingTests : ModTest
    {
        [Fact]
        public void SpawnPaintingAttachesARandomPaintingToACabinetWithOneBlip()
        {
            Painting.SPAWN_PAINTING(new Vector3(10f, 20f, 30f), 90f);
            Prop cabinet = Assert.Single(Painting.PCSpawn);
            Prop painting = Assert.Single(Painting.LootSpawn);
            Assert.Equal("ch_prop_ch_sec_cabinet_02a", cabinet.Model.Name);
            Assert.Equal(90f, cabinet.Heading);
            Assert.Matches(new Regex("^ch_prop_vault_painting_01[a-j]$"), painting.Model.Name);
            Assert.Equal(cabinet, painting.AttachedTo);
            // The painting is expected at (9.5, 20, 31): half a unit along -X and one unit up from
            // the cabinet spawned at (10, 20, 30) with heading 90. The check allows three decimal
            // places.
            Assert.Equal(0f, painting.Position.DistanceTo(new Vector3(9.5f, 20f, 31f)), 3);

            // Two calls must still leave a single blip, so a cabinet that already has one gets no
            // second blip.
            Painting.BlipUpPaintings();
            Painting.BlipUpPaintings();
            Blip blip = Assert.Single(Host.Blips);
            Assert.Equal(blip, cabinet.AttachedBlip);
            Assert.Equal(776, (int)blip.Sprite);
            Assert.Equal(BlipColor.Green, blip.Color);
            Assert.Equal("Painting Display", blip.Name);
            Assert.True(cabinet.IsPositionFrozen && cabinet.IsInvincible);
        }

        [Fact]
        public void TheftCutsFourSidesInOrderThenPaysASixthOfPotentialCut()
        {
            StartHeist();
            Prop cabinet = Painting.PCSpawn[0];
            Prop painting = Painting.LootSpawn[0];
            Goto(cabinet);
            Host.Frame();
            Assert.Contains("help: Press ~INPUT_CONTEXT~ to cut the painting.", Host.Screen);
            Assert.Equal("Painting Display", cabinet.AttachedBlip.Name);
            Press(Control.Context);
            Assert.Equal(1, Painting.ExtraLootSwitch);
            Assert.Null(painting.AttachedTo);
            Assert.Equal(The_Diamond_Confinement.CutsceneCam, World.RenderingCamera);
            Assert.False(Host.HudShown);
            Prop bag = Painting.Bag;
            Prop blade = Painting.SwitchBlade;

            // Each stage waits for its own direction.
            Press(Control.MoveDownOnly);
            Assert.Equal(1, Painting.ExtraLootSwitch);
            // The cuts run right, down, left, down. A wrong press, such as down at stage 1 or left
            // at stage 2, leaves the stage where it was.
            Press(Control.MoveRightOnly);
            Assert.Equal(2, Painting.ExtraLootSwitch);
            Press(Control.MoveLeftOnly);
            Assert.Equal(2, Painting.ExtraLootSwitch);
            Press(Control.MoveDownOnly);
            Assert.Equal(3, Painting.ExtraLootSwitch);
            Press(Control.MoveLeftOnly);
            Assert.Equal(4, Painting.ExtraLootSwitch);
            // The painting idles in the same clip as the other five.
            Assert.Equal(Player.Clip.Name + "_ch_prop_vault_painting_01a", painting.Clip.Name);
            // Four cuts in, nothing has been paid yet.
            Assert.Equal(0f, Heist_Hud.Actual_Take);
            Press(Control.MoveDownOnly);

            Assert.Equal(0, Painting.ExtraLootSwitch);
            // 2,350,000 / 6 is about 391,666.67, which is added only once the fourth cut finishes.
            Assert.Equal(2350000f / 6f, Heist_Hud.Actual_Take);
            Assert.Empty(Painting.PCSpawn);
            Assert.Empty(Painting.LootSpawn);
            Assert.DoesNotContain(Host.Blips, found => found.Target == cabinet.Handle);
            // The bag and blade props are deleted, and the Painting fields that held them are set
            // back to null.
            Assert.False(bag.Exists() || blade.Exists());
            Assert.Null(Painting.Bag);
            Assert.Null(Painting.SwitchBlade);
            Assert.Null(The_Diamond_Confinement.CutsceneCam);
            Assert.Null(World.RenderingCamera);
            Assert.True(Host.HudShown && Host.RadarShown);
        }
    }
}
