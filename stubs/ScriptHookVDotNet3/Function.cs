// Stand-in for the game and ScriptHookVDotNet: Function.Call hands each native that the mod calls
// to the simulated world (Host), which computes its answer from the world's state.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using GTA.Math;

namespace GTA.Native
{
    public sealed class InputArgument
    {
        internal readonly object Value;

        InputArgument(object value)
        {
            Value = value;
        }

        public static implicit operator InputArgument(bool value) => new InputArgument(value);
        public static implicit operator InputArgument(int value) => new InputArgument(value);
        public static implicit operator InputArgument(float value) => new InputArgument(value);
        public static implicit operator InputArgument(double value) => new InputArgument(value);
        public static implicit operator InputArgument(string value) => new InputArgument(value);
        public static implicit operator InputArgument(PoolObject value) => new InputArgument(value);
        public static implicit operator InputArgument(Player value) => new InputArgument(value);
        public static implicit operator InputArgument(RelationshipGroup value) => new InputArgument(value);
        public static implicit operator InputArgument(PickupType value) => new InputArgument(value);
        public static unsafe implicit operator InputArgument(void* value) => new InputArgument(new IntPtr(value));
    }

    public static class Function
    {
        public static void Call(Hash hash, params InputArgument[] arguments) => Invoke(hash, arguments.Select(argument => argument.Value).ToArray());

        public static T Call<T>(Hash hash, params InputArgument[] arguments) => (T)Invoke(hash, arguments.Select(argument => argument.Value).ToArray());

        static float F(object value) => Convert.ToSingle(value);

        static int I(object value) => Convert.ToInt32(value);

        static bool B(object value) => Convert.ToBoolean(value);

        static Vector3 V(object[] a, int first) => new Vector3(F(a[first]), F(a[first + 1]), F(a[first + 2]));

        static Scene SceneOf(object handle) => Host.Scenes.TryGetValue(I(handle), out Scene scene) ? scene : null;

        static SceneClip Clip(object scene, object dictionary, object name) => new SceneClip { Scene = I(scene), Dictionary = (string)dictionary, Name = (string)name };

        static object Invoke(Hash hash, object[] a)
        {
            switch (hash)
            {
                // These four natives do nothing in this stub, while in the game they play a
                // frontend sound, force an AI and animation update, set combat ability and set
                // weapon switching.
                case Hash.PLAY_SOUND_FRONTEND:
                case Hash.FORCE_ENTITY_AI_AND_ANIMATION_UPDATE:
                case Hash.SET_PED_COMBAT_ABILITY:
                case Hash.SET_PED_CAN_SWITCH_WEAPON:
                    return null;
                case Hash.GET_RANDOM_INT_IN_RANGE:
                    return Host.Random.Next(I(a[0]), I(a[1]));
                case Hash.IS_CONTROL_JUST_PRESSED:
                    return Host.Pressed.Contains(I(a[1]));
                // Here the dictionary counts as loaded at once, so HAS_ANIM_DICT_LOADED is true
                // right after the request, whereas in the game loading can take several frames.
                case Hash.REQUEST_ANIM_DICT:
                    Host.LoadedDictionaries.Add((string)a[0]);
                    return null;
                case Hash.HAS_ANIM_DICT_LOADED:
                    return Host.LoadedDictionaries.Contains((string)a[0]);
                // This stub always reports success, while the game can return false until the bank
                // has loaded.
                case Hash.REQUEST_SCRIPT_AUDIO_BANK:
                    Host.AudioBanks.Add((string)a[0]);
                    return true;
                case Hash.RELEASE_NAMED_SCRIPT_AUDIO_BANK:
                    Host.AudioBanks.Remove((string)a[0]);
                    return null;
                case Hash.DISPLAY_HUD:
                    Host.HudShown = B(a[0]);
                    return null;
                case Hash.DISPLAY_RADAR:
                    Host.RadarShown = B(a[0]);
                    return null;
                case Hash.RENDER_SCRIPT_CAMS:
                    Host.ScriptCamsRendering = B(a[0]);
                    return null;
                // The camera name argument is ignored and every camera starts at the origin with
                // zero rotation, whereas the game builds the camera type that the name gives.
                case Hash.CREATE_CAM:
                    Camera camera = new Camera(new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f), 50f);
                    if (B(a[1]))
                    {
                        Host.ActiveCamera = camera;
                    }
                    return camera;
                case Hash.SET_RELATIONSHIP_BETWEEN_GROUPS:
                    Host.Relationships[(((RelationshipGroup)a[1]).Hash, ((RelationshipGroup)a[2]).Hash)] = (Relationship)I(a[0]);
                    return null;
                case Hash.GET_PED_DRAWABLE_VARIATION:
                    return ((Ped)a[0]).Drawables[I(a[1])];
                case Hash.GET_PED_TEXTURE_VARIATION:
                    return ((Ped)a[0]).Textures[I(a[1])];
                case Hash.SET_PED_COMPONENT_VARIATION:
                    ((Ped)a[0]).Drawables[I(a[1])] = I(a[2]);
                    ((Ped)a[0]).Textures[I(a[1])] = I(a[3]);
                    return null;

                // Synchronized scenes: the phase runs from 0 to 1 over Host.ClipMs divided by the rate.
                case Hash.CREATE_SYNCHRONIZED_SCENE:
                    int scene = Host.NewHandle();
                    Host.Scenes[scene] = new Scene { Position = V(a, 0), Rotation = V(a, 3) };
                    return scene;
                case Hash.TASK_SYNCHRONIZED_SCENE:
                    ((Entity)a[0]).Clip = Clip(a[1], a[2], a[3]);
                    return null;
                case Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM:
                    ((Entity)a[0]).Clip = Clip(a[1], a[3], a[2]);
                    return null;
                case Hash.PLAY_SYNCHRONIZED_CAM_ANIM:
                    ((Camera)a[0]).Clip = Clip(a[1], a[3], a[2]);
                    return null;
                case Hash.SET_SYNCHRONIZED_SCENE_LOOPED:
                    if (SceneOf(a[0]) is Scene looped)
                    {
                        looped.Looped = B(a[1]);
                    }
                    return null;
                case Hash.SET_SYNCHRONIZED_SCENE_RATE:
                    if (SceneOf(a[0]) is Scene rated)
                    {
                        rated.Rate = F(a[1]);
                    }
                    return null;
                case Hash.GET_SYNCHRONIZED_SCENE_RATE:
                    return SceneOf(a[0])?.Rate ?? 0f;
                case Hash.GET_SYNCHRONIZED_SCENE_PHASE:
                    return SceneOf(a[0])?.Phase ?? 0f;
                case Hash.DISPOSE_SYNCHRONIZED_SCENE:
                    Host.Scenes.Remove(I(a[0]));
                    return null;
                case Hash.HAS_ENTITY_ANIM_FINISHED:
                    SceneClip clip = ((Entity)a[0]).Clip;
                    if (clip == null || clip.Dictionary != (string)a[1] || clip.Name != (string)a[2])
                    {
                        return false;
                    }
                    Scene playing = SceneOf(clip.Scene);
                    return playing == null || (!playing.Looped && playing.Phase >= 1f);
                // These two return the scene position and rotation passed in, ignoring the clip,
                // whereas the game adds the clip's own starting offset.
                case Hash.GET_ANIM_INITIAL_OFFSET_POSITION:
                    return V(a, 2);
                case Hash.GET_ANIM_INITIAL_OFFSET_ROTATION:
                    return V(a, 5);

                // Sequences: each task brings the ped to its point, one a frame.
                case Hash.OPEN_SEQUENCE_TASK:
                    Host.OpenSequence = Host.NewHandle();
                    Host.Sequences[Host.OpenSequence] = new List<Vector3>();
                    Marshal.WriteInt32((IntPtr)a[0], Host.OpenSequence);
                    return null;
                case Hash.TASK_GO_STRAIGHT_TO_COORD:
                    Host.Sequences[Host.OpenSequence].Add(V(a, 1));
                    return null;
                case Hash.CLOSE_SEQUENCE_TASK:
                    Host.OpenSequence = 0;
                    return null;
                case Hash.TASK_PERFORM_SEQUENCE:
                    ((Ped)a[0]).Sequence = new Queue<Vector3>(Host.Sequences[I(a[1])]);
                    return null;
                case Hash.CLEAR_SEQUENCE_TASK:
                    Host.Sequences.Remove(Marshal.ReadInt32((IntPtr)a[0]));
                    Marshal.WriteInt32((IntPtr)a[0], 0);
                    return null;
                // This stub only ever gives -1 (no sequence) or 0, while the game gives the index
                // of the task the ped is on.
                case Hash.GET_SEQUENCE_PROGRESS:
                    return ((Ped)a[0]).Sequence == null ? -1 : 0;

                // Pickups and blips.
                case Hash.CREATE_PICKUP_ROTATE:
                    return new Pickup(V(a, 1), (string)a[11]);
                case Hash.ADD_BLIP_FOR_PICKUP:
                    Blip blip = new Blip(((Pickup)a[0]).Handle);
                    Host.Blips.Add(blip);
                    return blip;
                case Hash.GET_BLIP_FROM_ENTITY:
                    // A handle that no longer exists has no blip.
                    bool exists = a[0] is Pickup pickup ? pickup.Exists() : ((Entity)a[0]).Exists();
                    return (exists ? Host.Blips.FirstOrDefault(found => found.Target == ((PoolObject)a[0]).Handle) : null) ?? new Blip(0);
                case Hash.SET_BLIP_SPRITE:
                    ((Blip)a[0]).Sprite = (BlipSprite)I(a[1]);
                    return null;
                case Hash.SET_BLIP_COLOUR:
                    ((Blip)a[0]).Color = (BlipColor)I(a[1]);
                    return null;
                case Hash.BEGIN_TEXT_COMMAND_SET_BLIP_NAME:
                    Host.BlipName = "";
                    return null;
                case Hash.ADD_TEXT_COMPONENT_SUBSTRING_PLAYER_NAME:
                    Host.BlipName += (string)a[0];
                    return null;
                case Hash.END_TEXT_COMMAND_SET_BLIP_NAME:
                    ((Blip)a[0]).Name = Host.BlipName;
                    return null;
                case Hash.REMOVE_BLIP:
                    int removed = Marshal.ReadInt32((IntPtr)a[0]);
                    Host.Blips.RemoveAll(found => found.Handle == removed);
                    Marshal.WriteInt32((IntPtr)a[0], 0);
                    return null;

                // Perception: the stand-in world has no walls.
                case Hash.IS_ENTITY_IN_ANGLED_AREA:
                    return InAngledArea(((Entity)a[0]).Position, V(a, 1), V(a, 4), F(a[7]), B(a[9]));
                case Hash.IS_PED_FACING_PED:
                    Ped ped = (Ped)a[0];
                    Vector3 to = ((Ped)a[1]).Position - ped.Position;
                    double bearing = System.Math.Atan2(-to.X, to.Y) * 180.0 / System.Math.PI;
                    double turn = ((bearing - ped.Heading) % 360.0 + 540.0) % 360.0 - 180.0;
                    return System.Math.Abs(turn) <= F(a[2]);
                case Hash.HAS_ENTITY_CLEAR_LOS_TO_ENTITY:
                    return ((Entity)a[0]).Exists() && ((Entity)a[1]).Exists();
                case Hash.CAN_PED_HEAR_PLAYER:
                    Ped listener = (Ped)a[1];
                    return listener.Position.DistanceTo(((Ped)a[0]).Position) <= listener.HearingRange;
                case Hash.GET_PLAYER_STEALTH_NOISE:
                    return ((Player)a[0]).StealthNoise;
            }
            // Any native not listed throws here, while the game runs every native.
            throw new NotImplementedException("The stand-in world has no " + hash);
        }

        /// <summary>
        /// The box from the middle of one end to the middle of the other, width across, and between
        /// the two heights when includeZ.
        /// </summary>
        static bool InAngledArea(Vector3 position, Vector3 origin, Vector3 end, float width, bool includeZ)
        {
            float ax = end.X - origin.X;
            float ay = end.Y - origin.Y;
            float length = (float)System.Math.Sqrt(ax * ax + ay * ay);
            float px = position.X - origin.X;
            float py = position.Y - origin.Y;
            float along = (px * ax + py * ay) / length;
            float across = System.Math.Abs(px * ay - py * ax) / length;
            bool height = !includeZ || (position.Z >= System.Math.Min(origin.Z, end.Z) && position.Z <= System.Math.Max(origin.Z, end.Z));
            return along >= 0f && along <= length && across <= width / 2f && height;
        }
    }
}
