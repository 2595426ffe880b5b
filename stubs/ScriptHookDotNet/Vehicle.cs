// Stand-in for GTA IV's .NET ScriptHook: a car, its doors and the forces on it.
// Forces and proofs print one line each, so a run shows them.
using System;
using System.Collections.Generic;

namespace GTA
{
    public enum VehicleDoor { }

    public struct Vector3
    {
        public float X, Y, Z;

        public Vector3(float x, float y, float z) { X = x; Y = y; Z = z; }

        public override string ToString() => "(" + X + ", " + Y + ", " + Z + ")";
    }

    public class Model
    {
        public Model(int hash) { Hash = hash; }

        public int Hash { get; }
    }

    public class Door
    {
        float angle;

        // 0 closed .. 1 fully open
        public float Angle
        {
            get => angle;
            set => angle = Math.Max(0f, Math.Min(1f, value));
        }

        public bool isOpen => angle > 0f;

        public bool isFullyOpen => angle >= 1f;

        public void Open() => angle = 1f;

        public void Close() => angle = 0f;
    }

    public class Vehicle
    {
        public Vehicle(int modelHash) { Model = new Model(modelHash); }

        public Model Model { get; }

        public float Speed { get; set; }

        public bool LightsOn { get; set; }

        public bool HazardLightsOn { get; set; }

        // The doors touched so far, by number.
        public SortedDictionary<int, Door> Doors { get; } = new SortedDictionary<int, Door>();

        public Door Door(VehicleDoor door)
        {
            if (!Doors.TryGetValue((int)door, out Door d)) Doors[(int)door] = d = new Door();
            return d;
        }

        /// <summary>
        /// Only prints the flags, where the hook sets the car's damage proofs.
        /// </summary>
        public void MakeProofTo(bool bullets, bool fire, bool explosions, bool collisions, bool melee) =>
            Console.WriteLine("proof: bullets " + bullets + ", fire " + fire + ", explosions " + explosions + ", collisions " + collisions + ", melee " + melee);

        /// <summary>
        /// Only prints the force; in the hook it pushes the car, but nothing here changes Speed or
        /// anything else.
        /// </summary>
        public void ApplyForceRelative(Vector3 force) => Console.WriteLine("force " + force);

        public void ApplyForceRelative(Vector3 force, Vector3 offset) => Console.WriteLine("force " + force + " at " + offset);
    }
}
