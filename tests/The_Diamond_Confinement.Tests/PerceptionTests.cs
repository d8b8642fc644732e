/*
 * Checks the perception helpers and the Noise values: sight by area, facing and range, hearing by
 * range and stealth, what a deleted ped reports, and how the player's actions set the noise
 * multiplier. Distances follow the layout of Guard.
 */
using GTA;
using GTA.Math;
using Xunit;

namespace The_Diamond_Confinement.Tests
{
    public class PerceptionTests : ModTest
    {
        // The player at the origin, facing north (+Y); the guard 10 north of it, facing south.
        static Ped Guard()
        {
            Ped guard = World.CreatePed(new Model("s_m_m_security_01"), new Vector3(0f, 10f, 0f));
            guard.Heading = 180f;
            return guard;
        }

        [Fact]
        public void PedsSeeAlongTheirFacingWithinAngleAndDistance()
        {
            Ped guard = Guard();
            // The origin lies in the width-2 area from (-1,-1,-1) to (1,1,1) but not in the one
            // from (5,5,-1) to (9,9,1).
            Assert.True(Player.IsEntityInAngledArea(-1f, -1f, -1f, 1f, 1f, 1f, 2f));
            Assert.False(Player.IsEntityInAngledArea(5f, 5f, -1f, 9f, 9f, 1f, 2f));
            Assert.True(guard.IsPedFacingPed(Player, 30f));
            Assert.True(Player.IsPedVisibleToPed(guard));
            // With 90 and 5 passed as limits, the guard 10 away no longer sees the player.
            Assert.False(Player.IsPedVisibleToPed(guard, 90f, 5f));
            Assert.True(Player.IsPedVisibleToPedAccurate(guard));
            // A vision range of 8 is shorter than the 10 between them, so the check fails.
            guard.VisionRange = 8f;
            Assert.False(Player.IsPedVisibleToPedAccurateUseVisionRange(guard));
            // Heading 0 turns the guard north, away from the player, so facing and sight both
            // fail.
            guard.Heading = 0f;
            Assert.False(guard.IsPedFacingPed(Player, 30f));
            Assert.False(Player.IsPedVisibleToPed(guard));
        }

        [Fact]
        public void PedsHearWithinTheirHearingRangeUnlessTheTargetIsInStealth()
        {
            Ped guard = Guard();
            // Hearing range 12 covers the distance of 10; vision range stays at 60.
            guard.HearingRange = 12f;
            Assert.Equal(12f, guard.GetPedHearingRange());
            Assert.Equal(60f, guard.GetPedVisionRange());
            Assert.True(guard.CanPedHearPed(Player));
            Assert.True(guard.CanPedSeeAndHearPed(Player));
            // Stealth mode hides the player from hearing even within range.
            Player.IsInStealthMode = true;
            Assert.False(guard.CanPedHearPed(Player));
            Player.IsInStealthMode = false;

            // At range 5 only sight is left: see-and-hear fails, see-or-hear holds until the guard
            // turns away, and range 12 brings it back by hearing.
            guard.HearingRange = 5f;
            Assert.False(guard.CanPedHearPed(Player));
            Assert.False(guard.CanPedSeeAndHearPed(Player));
            Assert.True(guard.CanPedSeeOrHearPed(Player));
            guard.Heading = 0f;
            Assert.False(guard.CanPedSeeOrHearPed(Player));
            guard.HearingRange = 12f;
            Assert.True(guard.CanPedSeeOrHearPed(Player));
        }

        [Fact]
        public void AMissingPedSeesAndHearsNothing()
        {
            Ped guard = Guard();
            guard.Delete();
            // A deleted ped reports -1 for both ranges and false for every check, even facing
            // within 180.
            Assert.Equal(-1f, guard.GetPedHearingRange());
            Assert.Equal(-1f, guard.GetPedVisionRange());
            Assert.False(guard.IsPedFacingPed(Player, 180f));
            Assert.False(Player.IsEntityVisibleToEntityAccurate(guard));
            Assert.False(guard.CanPedSeeOrHearPed(Player));
            Assert.False(guard.CanPedHearPed(Player));
        }

        [Fact]
        public void NoiseScalesTheStealthNoiseByWhatThePlayerDoes()
        {
            // Stealth noise 2 with no action gives multiplier 5 and global noise 10, which is 2 ×
            // 5.
            Game.Player.StealthNoise = 2f;
            Assert.Equal(5f, Noise.NoiseMultiplier);
            Assert.Equal(10f, Noise.PlayerGlobalNoise);
            // The flags stay set, and each new one changes the multiplier: speech 0.5, jumping 2,
            // running 1.5.
            Player.IsAnySpeechPlaying = true;
            Assert.Equal(0.5f, Noise.NoiseMultiplier, 4);
            Player.IsJumping = true;
            Assert.Equal(2f, Noise.NoiseMultiplier, 4);
            Player.IsRunning = true;
            Assert.Equal(1.5f, Noise.NoiseMultiplier, 4);

            // In a vehicle at speed 40 it drops to 0.3, a siren raises it to 3, and shooting on
            // top gives 5.
            Player.CurrentVehicle = new Vehicle(new Model("police"), new Vector3(0f, 0f, 0f)) { Speed = 40f };
            Assert.Equal(0.3f, Noise.NoiseMultiplier, 4);
            Player.CurrentVehicle.IsSirenActive = true;
            Assert.Equal(3f, Noise.NoiseMultiplier, 4);
            Player.IsShooting = true;
            Assert.Equal(5f, Noise.NoiseMultiplier);
        }
    }
}
