/*
 * Tests the three pickups the heist starts with: a health pack, armour and a pistol, each blipped
 * with its own sprite, colour and name. Only a pickup the player stands within 1 unit of is
 * removed, together with its blip, while CLEAR_PICKUPS deletes the pickups still present and their
 * blips.
 */
using System.Linq;
using GTA;
using GTA.Math;
using Xunit;

namespace The_Diamond_Confinement.Tests
{
    public class PickupTests : ModTest
    {
        [Fact]
        public void SpawnedPickupsAreBlippedByModelAndLeaveOnceCollected()
        {
            StartHeist();
            Assert.Equal(new[] { "prop_ld_health_pack", "prop_armour_pickup", "WEAPON_PISTOL" }, Pickups.pickupList.Select(pickup => pickup.Model));
            string[] blips = Pickups.pickupList.Select(pickup => Host.Blips.Single(blip => blip.Target == pickup.Handle)).Select(blip => $"{(int)blip.Sprite}/{(int)blip.Color} {blip.Name}").ToArray();
            // Each entry reads sprite/colour as the enums' numeric values, then the blip's name.
            Assert.Equal(new[] { "153/2 Health", "175/3 Armour", "156/0 Pistol" }, blips);

            Pickup health = Pickups.pickupList[0];
            Pickup armour = Pickups.pickupList[1];
            Pickup pistol = Pickups.pickupList[2];
            // Near, but not within 1 unit: it stays, whether or not its object is gone.
            Player.Position = health.Position + new Vector3(1.5f, 0f, 0f);
            Host.Frame();
            Assert.Equal(3, Pickups.pickupList.Count);
            armour.IsCollected = true;
            Player.Position = armour.Position + new Vector3(1.5f, 0f, 0f);
            Host.Frame();
            Assert.Equal(3, Pickups.pickupList.Count);
            // Standing exactly on the health pack, at distance 0, removes it.
            Player.Position = health.Position;
            Host.Frame();
            Assert.DoesNotContain(health, Pickups.pickupList);
            Assert.False(health.Exists());
            Assert.DoesNotContain(Host.Blips, blip => blip.Target == health.Handle);
            Assert.Equal(2, Pickups.pickupList.Count);

            // CLEAR_PICKUPS deletes the rest, and leaves an entry whose pickup is gone.
            armour.Delete();
            Pickups.CLEAR_PICKUPS();
            Assert.Equal(armour, Assert.Single(Pickups.pickupList));
            Assert.Empty(Host.Pickups);
            // The armour's blip survives CLEAR_PICKUPS along with its entry, while the pistol's
            // blip is removed.
            Assert.Single(Host.Blips, blip => blip.Target == armour.Handle);
            Assert.DoesNotContain(Host.Blips, blip => blip.Target == pistol.Handle);
        }
    }
}
