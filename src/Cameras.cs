/*
 * Forwards all six arguments unchanged to the RENDER_SCRIPT_CAMS native through Function.Call.
 */
using GTA.Native;

namespace The_Diamond_Confinement
{
    internal static class Cameras
    {
        public static void RENDER_SCRIPT_CAMS(bool render, bool ease, int easeTime, bool p3, bool p4, bool p5)
        {
            Function.Call(Hash.RENDER_SCRIPT_CAMS, render, ease, easeTime, p3, p4, p5);
        }
    }
}
