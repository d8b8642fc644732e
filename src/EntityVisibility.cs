/*
 * Decides whether one ped or entity can perceive another by combining distance limits with game
 * natives for facing, line of sight and hearing, plus two raw memory reads for a ped's hearing and
 * vision ranges. The see/hear checks call IsPedVisibleToPed on otherPed with ped as the argument,
 * so ped is the one that must face otherPed. The Accurate variants replace the facing test with a
 * line-of-sight test from ped to otherPed.
 */
using GTA;
using GTA.Math;
using GTA.Native;

namespace The_Diamond_Confinement
{
    internal static class EntityVisibility
    {
        /// <summary>
        /// Passes the two points and the angle straight to the native with fixed trailing flags,
        /// and does no existence check of its own.
        /// </summary>
        public static bool IsEntityInAngledArea(this Entity entity, float originx, float originy, float originz, float endx, float endy, float endz, float angle) => 
            Function.Call<bool>(Hash.IS_ENTITY_IN_ANGLED_AREA, entity, originx, originy, originz, endx, endy, endz, angle, false, true, false);

        public static bool IsPedFacingPed(this Ped ped, Ped otherPed, float angle)
        {
            if (!ped.Exists() || !otherPed.Exists()) return false;
            return Function.Call<bool>(Hash.IS_PED_FACING_PED, ped, otherPed, angle);
        }

        /// <summary>
        /// True only when the two are within distance and otherPed faces ped within angle, so
        /// visibility here means otherPed is looking toward ped, not that a line of sight exists.
        /// </summary>
        public static bool IsPedVisibleToPed(this Ped ped, Ped otherPed, float angle = 90f, float distance = 30f) =>
            ped.Position.DistanceTo(otherPed.Position) <= distance && otherPed.IsPedFacingPed(ped, angle);
        public static bool IsPedVisibleToPedAccurate(this Ped ped, Ped otherPed, float distance = 30f) =>
            ped.Position.DistanceTo(otherPed.Position) <= distance && ped.IsEntityVisibleToEntityAccurate(otherPed);
        /// <summary>
        /// Uses otherPed's own vision range as the limit; if otherPed does not exist that range is
        /// -1, so the distance test fails and the result is false.
        /// </summary>
        public static bool IsPedVisibleToPedAccurateUseVisionRange(this Ped ped, Ped otherPed) =>
            ped.Position.DistanceTo(otherPed.Position) <= otherPed.GetPedVisionRange() && ped.IsEntityVisibleToEntityAccurate(otherPed);
        public static bool IsEntityVisibleToEntityAccurate(this Entity entity1, Entity entity2)
        {
            if (!entity1.Exists() || !entity2.Exists()) return false;
            return Function.Call<bool>(Hash.HAS_ENTITY_CLEAR_LOS_TO_ENTITY, entity1, entity2, 17);
        }

        public static bool CanPedSeeAndHearPed(this Ped ped, Ped otherPed, float angle = 90f, float distance = 30f)
        {
            // ped is the observer, as the name says: it must face otherPed within angle and stand
            // within distance, and must also hear otherPed (the native takes the heard one first).
            return otherPed.IsPedVisibleToPed(ped, angle, distance) && Function.Call<bool>(Hash.CAN_PED_HEAR_PLAYER, otherPed, ped);
        }
        public static bool CanPedSeeOrHearPed(this Ped ped, Ped otherPed, float angle = 90f, float distance = 30f)
        {
            if (!ped.Exists() || !otherPed.Exists()) return false;
            // Either sense is enough here: ped facing otherPed within range, or the hearing native
            // reporting true. CanPedSeeAndHearPed needs both.
            return otherPed.IsPedVisibleToPed(ped, angle, distance) || Function.Call<bool>(Hash.CAN_PED_HEAR_PLAYER, otherPed, ped);
        }

        public static bool CanPedHearPed(this Ped ped, Ped otherPed)
        {
            if (!ped.Exists() || !otherPed.Exists()) return false;
            // The hearing range is read from ped, the listener, and a stealth-mode otherPed is
            // never heard at any distance.
            return ped.Position.DistanceTo(otherPed.Position) <= ped.GetPedHearingRange() && !otherPed.IsInStealthMode;
        }

        public unsafe static float GetPedHearingRange(this Ped ped)
        {          
            if (!ped.Exists()) return -1f;

            // Follows a pointer stored at a fixed offset in the ped's memory and reads a float
            // from the structure it points at; GetPedVisionRange reads the float four bytes
            // further on.
            long unknownMemoryStructure = *(long*)(ped.MemoryAddress + 4288);
            return *(float*)(unknownMemoryStructure + 3128);
        }

        public unsafe static float GetPedVisionRange(this Ped ped)
        {
            if (!ped.Exists()) return -1f;

            long unknownMemoryStructure = *(long*)(ped.MemoryAddress + 4288);
            return *(float*)(unknownMemoryStructure + 3132);
        }


    }
}
