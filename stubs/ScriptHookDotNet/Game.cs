// Stand-in for GTA IV's .NET ScriptHook: the game's state that the scripts see.
// Texts go to the console, the stand-in's screen; game keys are held and released by the host.
using System;
using System.Collections.Generic;

namespace GTA
{
    public enum GameKey { Brake, MoveBackward, MoveDown, SelectWeapon, Sprint, VehicleBrake, VehicleFlyAttack, VehicleHandbrake }

    public static class Game
    {
        static readonly HashSet<GameKey> held = new HashSet<GameKey>();

        public static Player Player { get; } = new Player();

        public static void DisplayText(string text) => Console.WriteLine("text: " + text);

        public static void DisplayText(string text, int ms) => DisplayText(text);

        public static bool isGameKeyPressed(GameKey key) => held.Contains(key);

        public static void HoldGameKey(GameKey key, bool down)
        {
            if (down) held.Add(key); else held.Remove(key);
        }
    }

    public class Player
    {
        public Ped Character { get; } = new Ped();
    }

    public class Ped
    {
        public Vehicle CurrentVehicle { get; private set; }

        public bool isGettingIntoAVehicle { get; private set; }

        public bool isInVehicle() => CurrentVehicle != null && !isGettingIntoAVehicle;

        // Host side: the player sits in the car, is getting into it, or (null) is on foot.
        public void SetVehicle(Vehicle vehicle, bool gettingIn)
        {
            CurrentVehicle = vehicle;
            isGettingIntoAVehicle = vehicle != null && gettingIn;
        }
    }
}
