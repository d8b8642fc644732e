// Stand-in for the game and ScriptHookVDotNet: what the mod puts on screen is kept as the frame's
// lines (Host.Screen) for the host to print.
using System.Drawing;

namespace GTA.UI
{
    public static class Screen
    {
        public static void ShowHelpTextThisFrame(string helpText) => Host.Screen.Add("help: " + helpText);
    }

    public static class Notification
    {
        public static void Show(string message) => Host.Screen.Add("notify: " + message);
    }

    public sealed class TextElement
    {
        public TextElement(string caption, PointF position, float scale)
        {
            Caption = caption;
        }

        public string Caption { get; }

        public void Draw() => Host.Screen.Add("text: " + Caption);
    }
}
