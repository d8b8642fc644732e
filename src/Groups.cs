/*
 * Holds the two relationship groups that the main script assigns when the heist starts, a
 * one-value area enum, and a check that a ped is within radius of a point.
 */
using GTA;
using GTA.Math;

namespace The_Diamond_Confinement
{
    internal static class Groups
    {
        public static RelationshipGroup playersTeam;
        public static RelationshipGroup AiTeam;

        public enum Maze_Area
        {
            Maze
        }

        public static bool IS_PED_AT_DESTINATION(Ped ped, Vector3 destination, float radius)
        {
            // The test is inclusive, so a ped exactly radius away counts as arrived, and the
            // distance is in 3D, so height counts too.
            return ped.Position.DistanceTo(destination) <= radius;
        }
    }
}
