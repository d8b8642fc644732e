/*
 * Estimates how loud the player is by scaling the game's stealth noise value with a multiplier
 * built from the player's current action and vehicle, and PlayerGlobalNoise is the product of the
 * two.
 */
using GTA;
using GTA.Native;

namespace The_Diamond_Confinement
{
    public static class Noise
    {
        public static float PlayerStealthNoise => Function.Call<float>(Hash.GET_PLAYER_STEALTH_NOISE, Game.Player);

        public static float NoiseMultiplier
        {
            get
            {
                Ped playerPed = Game.Player.Character;
                // The base of 5 stays unchanged while shooting; otherwise only the first matching
                // action applies, so running gives 5 × 0.3 = 1.5 and speech gives 0.5.
                float multiplier = 5f;
                if (!playerPed.IsShooting)
                {
                    if (playerPed.IsRunning)
                        multiplier *= 0.3f;
                    else if (playerPed.IsJumping)
                        multiplier *= 0.4f;
                    else if (playerPed.IsAnySpeechPlaying)
                        multiplier *= 0.1f;
                    // The vehicle factor multiplies on top of any action factor. With no siren it
                    // scales with speed, so at speed 40 the multiplier is 5 × 0.4 × 40 / 80 = 1,
                    // and a stopped vehicle gives 0.
                    if (playerPed.CurrentVehicle != null)
                    {
                        Vehicle currentVehicle = playerPed.CurrentVehicle;
                        if (currentVehicle.IsSirenActive)
                            multiplier *= 2f;
                        else
                            multiplier *= 0.4f * currentVehicle.Speed / 80f;
                    }
                }
                return multiplier;
            }
        }

        public static float PlayerGlobalNoise => PlayerStealthNoise * NoiseMultiplier;
    }
}
