/*
 * Thin wrappers that pass their arguments unchanged to game natives through Function.Call: one
 * forces an entity's AI and animation update, one sets whether a synchronized scene loops, and one
 * reads a scene's phase.
 */
using GTA;
using GTA.Native;

namespace The_Diamond_Confinement
{
    internal static class Anims
    {
        public static void FORCE_ENTITY_AI_AND_ANIMATION_UPDATE(Entity entity)
        {
            Function.Call(Hash.FORCE_ENTITY_AI_AND_ANIMATION_UPDATE, entity);
        }

        public static void SET_SYNCHRONIZED_SCENE_LOOPED(int scene, bool looped)
        {
            Function.Call(Hash.SET_SYNCHRONIZED_SCENE_LOOPED, scene, looped);
        }

        public static float GET_SYNCHRONIZED_SCENE_PHASE(int scene)
        {
            return Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, scene);
        }
    }
}
