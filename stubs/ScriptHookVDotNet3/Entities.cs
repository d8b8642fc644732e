// Stand-in for the game and ScriptHookVDotNet: entities, pickups, blips, cameras, models and the
// player. Each object is its own state in the simulated world (Host), and objects compare equal by
// handle, so two lookups of one thing are the same thing.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using GTA.Math;

namespace GTA
{
    public abstract class PoolObject
    {
        protected PoolObject(int handle)
        {
            Handle = handle;
        }

        public int Handle { get; }

        public override bool Equals(object obj) => obj is PoolObject other && other.Handle == Handle;

        public override int GetHashCode() => Handle;

        public static bool operator ==(PoolObject left, PoolObject right) => left is null ? right is null : left.Equals(right);

        public static bool operator !=(PoolObject left, PoolObject right) => !(left == right);
    }

    /// <summary>
    /// The clip that a synchronized scene plays on an entity or camera.
    /// </summary>
    public sealed class SceneClip
    {
        public int Scene;
        public string Dictionary;
        public string Name;
    }

    public abstract class Entity : PoolObject
    {
        Vector3 position;
        Entity parent;
        Vector3 offset;

        protected Entity(Model model, Vector3 position) : base(Host.NewHandle())
        {
            Model = model;
            this.position = position;
            Host.Entities.Add(this);
        }

        public Model Model { get; }
        public Vector3 Rotation { get; set; }
        public bool IsVisible { get; set; } = true;
        public bool IsInvincible { get; set; }
        public bool IsPositionFrozen { get; set; }
        public bool IsNoLongerNeeded { get; private set; }
        public SceneClip Clip { get; set; }

        /// <summary>
        /// An attached entity sits at its offset turned by the parent's heading.
        /// </summary>
        public Vector3 Position
        {
            get
            {
                if (parent == null)
                {
                    return position;
                }
                double yaw = parent.Heading * System.Math.PI / 180.0;
                float x = (float)(offset.X * System.Math.Cos(yaw) - offset.Y * System.Math.Sin(yaw));
                float y = (float)(offset.X * System.Math.Sin(yaw) + offset.Y * System.Math.Cos(yaw));
                return parent.Position + new Vector3(x, y, offset.Z);
            }
            set
            {
                position = value;
            }
        }

        public float Heading
        {
            get => ((Rotation.Z % 360f) + 360f) % 360f;
            set => Rotation = new Vector3(Rotation.X, Rotation.Y, value);
        }

        public Entity AttachedTo => parent;

        public Blip AttachedBlip => Host.Blips.FirstOrDefault(blip => blip.Target == Handle);

        public Blip AddBlip()
        {
            Blip blip = new Blip(Handle);
            Host.Blips.Add(blip);
            return blip;
        }

        public bool Exists() => Host.Entities.Contains(this);

        /// <summary>
        /// The entity's blip goes with it, and whatever was attached to it is let go.
        /// </summary>
        public void Delete()
        {
            Host.Entities.Remove(this);
            Host.Blips.RemoveAll(blip => blip.Target == Handle);
            foreach (Entity child in Host.Entities.Where(entity => entity.parent == this).ToList())
            {
                child.Detach();
            }
        }

        /// <summary>
        /// Hands the entity back to the game, which clears it away at the next frame.
        /// </summary>
        public void MarkAsNoLongerNeeded() => IsNoLongerNeeded = true;

        /// <summary>
        /// Only the parent and the position offset are kept: the rotation argument is ignored, and
        /// Position turns the offset by the parent's heading alone, unlike the game, which attaches
        /// with the given rotation and follows the parent's full orientation.
        /// </summary>
        public void AttachTo(Entity entity, Vector3 position, Vector3 rotation)
        {
            parent = entity;
            offset = position;
        }

        public void Detach()
        {
            position = Position;
            parent = null;
        }
    }

    public sealed class Prop : Entity
    {
        public Prop(Model model, Vector3 position) : base(model, position)
        {
        }
    }

    public sealed class Vehicle : Entity
    {
        public Vehicle(Model model, Vector3 position) : base(model, position)
        {
        }

        public bool IsSirenActive { get; set; }
        public float Speed { get; set; }
    }

    public sealed class Ped : Entity
    {
        const int SensesPointer = 4288;
        const int HearingOffset = 3128;
        const int VisionOffset = 3132;

        public Ped(Model model, Vector3 position) : base(model, position)
        {
            // Laid out as the game keeps it: a pointer in the ped to a block that holds the
            // hearing and vision ranges.
            MemoryAddress = Marshal.AllocHGlobal(SensesPointer + 8);
            Marshal.WriteInt64(MemoryAddress, SensesPointer, Marshal.AllocHGlobal(VisionOffset + 4).ToInt64());
            HearingRange = 60f;
            VisionRange = 60f;
            Weapons = new WeaponCollection();
            Task = new TaskInvoker(this);
        }

        public IntPtr MemoryAddress { get; }
        public WeaponCollection Weapons { get; }
        public TaskInvoker Task { get; }
        public int Health { get; set; } = 200;
        public int Armor { get; set; }
        public int Accuracy { get; set; }
        public bool IsDead => Health <= 0;
        public RelationshipGroup RelationshipGroup { get; set; }
        public FiringPattern FiringPattern { get; set; }
        public bool BlockPermanentEvents { get; set; }
        public bool AlwaysKeepTask { get; set; }
        public bool IsInStealthMode { get; set; }
        public bool IsShooting { get; set; }
        public bool IsRunning { get; set; }
        public bool IsJumping { get; set; }
        public bool IsAnySpeechPlaying { get; set; }
        public Vehicle CurrentVehicle { get; set; }
        public Ped CombatTarget { get; set; }
        public Queue<Vector3> Sequence { get; set; }
        public int[] Drawables { get; } = new int[12];
        public int[] Textures { get; } = new int[12];

        public float HearingRange
        {
            get => ReadSense(HearingOffset);
            set => WriteSense(HearingOffset, value);
        }

        public float VisionRange
        {
            get => ReadSense(VisionOffset);
            set => WriteSense(VisionOffset, value);
        }

        IntPtr Senses => new IntPtr(Marshal.ReadInt64(MemoryAddress, SensesPointer));

        float ReadSense(int offset) => BitConverter.ToSingle(BitConverter.GetBytes(Marshal.ReadInt32(Senses, offset)), 0);

        void WriteSense(int offset, float value) => Marshal.WriteInt32(Senses, offset, BitConverter.ToInt32(BitConverter.GetBytes(value), 0));
    }

    public sealed class WeaponCollection
    {
        public List<WeaponHash> Given { get; } = new List<WeaponHash>();
        public WeaponHash Current { get; private set; } = WeaponHash.Unarmed;

        /// <summary>
        /// Ammo and isAmmoLoaded are ignored in this stub, unlike ScriptHookVDotNet, where the game
        /// gives the weapon with that much ammo.
        /// </summary>
        public void Give(WeaponHash weapon, int ammo, bool equipNow, bool isAmmoLoaded)
        {
            Given.Add(weapon);
            if (equipNow)
            {
                Current = weapon;
            }
        }

        public bool Select(WeaponHash weapon)
        {
            if (weapon != WeaponHash.Unarmed && !Given.Contains(weapon))
            {
                return false;
            }
            Current = weapon;
            return true;
        }
    }

    public sealed class TaskInvoker
    {
        readonly Ped ped;

        internal TaskInvoker(Ped ped)
        {
            this.ped = ped;
        }

        /// <summary>
        /// This stub only records the target, whereas the game gives the ped a combat task against
        /// it.
        /// </summary>
        public void FightAgainst(Ped target) => ped.CombatTarget = target;

        public void ClearAll()
        {
            ped.CombatTarget = null;
            ped.Sequence = null;
            ped.Clip = null;
        }
    }

    public sealed class Pickup : PoolObject
    {
        public Pickup(Vector3 position, string model) : base(Host.NewHandle())
        {
            Position = position;
            Model = model;
            Host.Pickups.Add(this);
        }

        public Vector3 Position { get; }
        public string Model { get; }
        /// <summary>
        /// Set by the world when the player reaches the pickup: its object is gone.
        /// </summary>
        public bool IsCollected { get; set; }

        public bool Exists() => Host.Pickups.Contains(this);

        public bool ObjectExists() => Exists() && !IsCollected;

        public void Delete() => Host.Pickups.Remove(this);
    }

    public sealed class Blip : PoolObject
    {
        /// <summary>
        /// A blip for the entity or pickup with this handle; 0 is no blip.
        /// </summary>
        internal Blip(int target) : base(target == 0 ? 0 : Host.NewHandle())
        {
            Target = target;
        }

        public int Target { get; }
        public BlipSprite Sprite { get; set; } = BlipSprite.Standard;
        public BlipColor Color { get; set; }
        public string Name { get; set; } = "";

        public bool Exists() => Handle != 0 && Host.Blips.Contains(this);

        public void Delete() => Host.Blips.Remove(this);
    }

    public sealed class Camera : PoolObject
    {
        internal Camera(Vector3 position, Vector3 rotation, float fieldOfView) : base(Host.NewHandle())
        {
            Position = position;
            Rotation = rotation;
            FieldOfView = fieldOfView;
            Host.Cameras.Add(this);
        }

        public Vector3 Position { get; }
        public Vector3 Rotation { get; }
        public float FieldOfView { get; }
        public Entity PointedAt { get; private set; }
        public float ShakeAmplitude { get; private set; }
        public SceneClip Clip { get; set; }

        /// <summary>
        /// The offset is ignored and the camera only records its target, unlike the game, which
        /// aims the camera at the target plus the offset.
        /// </summary>
        public void PointAt(Entity target, Vector3 offset) => PointedAt = target;

        /// <summary>
        /// The shake type is ignored and only the amplitude is kept, unlike the game, which shakes
        /// the camera in the chosen style.
        /// </summary>
        public void Shake(CameraShake shakeType, float amplitude) => ShakeAmplitude = amplitude;

        public void Delete()
        {
            Host.Cameras.Remove(this);
            if (Host.ActiveCamera == this)
            {
                Host.ActiveCamera = null;
            }
        }
    }

    public struct Model
    {
        public Model(string name)
        {
            Name = name;
            Hash = Host.NameHash(name);
        }

        public Model(PedHash hash)
        {
            Name = hash.ToString();
            Hash = (int)hash;
        }

        public string Name { get; }
        public int Hash { get; }
        /// <summary>
        /// Any non-zero hash counts as valid and as in the CD image here, while the game checks
        /// whether such a model really exists.
        /// </summary>
        public bool IsValid => Hash != 0;
        public bool IsInCdImage => Hash != 0;
        public bool IsLoaded => Host.LoadedModels.Contains(Hash);

        /// <summary>
        /// Marks the model loaded at once and always returns true, ignoring the timeout, whereas
        /// ScriptHookVDotNet waits up to timeout milliseconds for the game to load it and returns
        /// false if it has not.
        /// </summary>
        public bool Request(int timeout)
        {
            Host.LoadedModels.Add(Hash);
            return true;
        }

        public static implicit operator Model(string name) => new Model(name);

        public static implicit operator Model(PedHash hash) => new Model(hash);

        public static bool operator ==(Model left, Model right) => left.Hash == right.Hash;

        public static bool operator !=(Model left, Model right) => left.Hash != right.Hash;

        public override bool Equals(object obj) => obj is Model other && other.Hash == Hash;

        public override int GetHashCode() => Hash;

        public override string ToString() => Name;
    }

    public struct RelationshipGroup
    {
        internal RelationshipGroup(string name)
        {
            Name = name;
            Hash = Host.NameHash(name);
        }

        public string Name { get; }
        public int Hash { get; }
    }

    public sealed class Player
    {
        public Player(Ped character, string name)
        {
            Character = character;
            Name = name;
        }

        public Ped Character { get; }
        public string Name { get; set; }
        public bool CanControlCharacter { get; set; } = true;
        public float StealthNoise { get; set; }
    }
}
