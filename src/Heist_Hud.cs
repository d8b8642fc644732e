using System;
using System.Drawing;
using System.Globalization;
using GTA;
using GTA.UI;

namespace The_Diamond_Confinement
{
    /// <summary>
    /// The take bar: while TAKE_BAR_SHOW, the take is drawn on screen each tick.
    /// </summary>
    internal class Heist_Hud : Script
    {
        public static float Actual_Take = 0f;
        public static float Bag_Capacity = 0f;
        public static bool TAKE_BAR_SHOW = false;

        public Heist_Hud()
        {
            Tick += onTick;
        }

        public void onTick(object sender, EventArgs e)
        {
            if (TAKE_BAR_SHOW == true)
            {
                new TextElement("TAKE $" + Actual_Take.ToString("N0", CultureInfo.InvariantCulture), new PointF(1100f, 600f), 0.6f).Draw();
            }
        }
    }
}
