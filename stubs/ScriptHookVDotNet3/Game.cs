// Stand-in for the game and ScriptHookVDotNet: Game, GameplayCamera and World, read from and
// written to the simulated world (Host).
using System.Linq;
using GTA.Math;

namespace GTA
{
    public static class Game
    {
        public static Player Player => Host.Player;

        public static int GameTime => Host.GameTime;

        public static bool IsControlJustPressed(Control control) => Host.Pressed.Contains((int)control);

        public static bool IsControlPressed(Control control) => Host.Pressed.Contains((int)control);
    }

    public static class GameplayCamera
    {
        public static float RelativeHeading { get; set; }
    }

    public static class World
    {
        /// <summary>
        /// The script camera on screen, or null for the gameplay camera. Setting one renders it.
        /// </summary>
        public static Camera RenderingCamera
        {
            get => Host.ScriptCamsRendering ? Host.ActiveCamera : null;
            set
            {
                Host.ActiveCamera = value;
                Host.ScriptCamsRendering = value != null;
            }
        }

        public static Prop CreateProp(Model model, Vector3 position, bool dynamic, bool placeOnGround) => new Prop(model, position);

        public static Prop CreatePropNoOffset(Model model, Vector3 position, bool dynamic) => new Prop(model, position);

        public static Prop CreatePropNoOffset(Model model, Vector3 position, Vector3 rotation, bool dynamic) => new Prop(model, position) { Rotation = rotation };

        public static Ped CreatePed(Model model, Vector3 position) => new Ped(model, position);

        /// <summary>
        /// A new camera becomes the active one, shown once script cameras render.
        /// </summary>
        public static Camera CreateCamera(Vector3 position, Vector3 rotation, float fieldOfView)
        {
            Host.ActiveCamera = new Camera(position, rotation, fieldOfView);
            return Host.ActiveCamera;
        }

        public static Prop[] GetAllProps(Model model) => Host.Entities.OfType<Prop>().Where(prop => prop.Model == model).ToArray();

        public static RelationshipGroup AddRelationshipGroup(string name) => new RelationshipGroup(name);
    }
}
