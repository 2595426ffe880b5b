using GTA;
using Xunit;

namespace MoveDoors.Tests
{
    public class AutoDoorTests : Host
    {
        public static readonly TheoryData<string> AutoScripts = new TheoryData<string>
        {
            "Test.ChopShopExample", "Test.ChopShopExample1", "Test.ChopShopExample2", "Test.ChopShopExample3",
            "Test.ChopShopExample4", "Test.ChopShopExample5", "Test.ChopShopExample6",
            "Test.EPM0", "Test.EPM1", "Test.EPM2", "Test.EPM3", "Test.EPM4", "Test.EPM5",
            "EPM_v1_5.EPM0", "EPM_v1_5.EPM1", "EPM_v1_5.EPM2", "EPM_v1_5.EPM3", "EPM_v1_5.EPM4", "EPM_v1_5.EPM5",
            "EPM_v1_6.EPM4",
        };

        // The door opens to col 13 at speed >= col 2 and closes at speed <= col 3.
        [Theory, MemberData(nameof(AutoScripts))]
        public void DoorOpensBySpeedAndClosesAgain(string name)
        {
            var script = Create(name);
            int door = DoorOf(script);
            Ini(door + " 2:10 3:5 7:1 10:1 12:1 13:0.5");
            Enter().Speed = 20;
            script.DoTick();
            Assert.InRange(Angle(door), 0.5f, 0.61f);
            Car.Speed = 7;
            script.DoTick();
            Assert.InRange(Angle(door), 0.5f, 0.61f);
            Car.Speed = 3;
            script.DoTick();
            Assert.Equal(0f, Angle(door));
        }

        // With a game key held at speed, the door opens fully and the car is pushed by col 20
        // (ChopShopExample6 has no push); released, the door goes back.
        [Theory]
        [InlineData("Test.ChopShopExample", GameKey.MoveBackward, true)]
        [InlineData("Test.ChopShopExample1", GameKey.Brake, true)]
        [InlineData("Test.ChopShopExample2", GameKey.Sprint, true)]
        [InlineData("Test.ChopShopExample3", GameKey.MoveBackward, true)]
        [InlineData("Test.ChopShopExample4", (GameKey)1091, true)]
        [InlineData("Test.ChopShopExample5", (GameKey)1091, true)]
        [InlineData("Test.ChopShopExample6", GameKey.Brake, false)]
        [InlineData("Test.EPM0", GameKey.MoveBackward, true)]
        [InlineData("Test.EPM1", GameKey.MoveBackward, true)]
        [InlineData("Test.EPM2", GameKey.MoveBackward, true)]
        [InlineData("Test.EPM3", GameKey.MoveBackward, true)]
        [InlineData("Test.EPM4", GameKey.MoveBackward, true)]
        [InlineData("Test.EPM5", GameKey.MoveBackward, true)]
        [InlineData("EPM_v1_5.EPM0", GameKey.VehicleHandbrake, true)]
        [InlineData("EPM_v1_5.EPM1", GameKey.Brake, true)]
        [InlineData("EPM_v1_5.EPM2", (GameKey)1091, true)]
        [InlineData("EPM_v1_5.EPM3", GameKey.VehicleFlyAttack, true)]
        [InlineData("EPM_v1_5.EPM4", GameKey.MoveDown, true)]
        [InlineData("EPM_v1_5.EPM5", GameKey.VehicleBrake, true)]
        [InlineData("EPM_v1_6.EPM4", GameKey.SelectWeapon, true)]
        public void AirBrakeOpensTheDoorAndPushes(string name, GameKey key, bool pushes)
        {
            var script = Create(name);
            int door = DoorOf(script);
            Ini(door + " 2:10 3:5 7:1 8:1 10:1 12:1 13:0.5 20:7");
            Enter().Speed = 20;
            script.DoTick();
            Game.HoldGameKey(key, true);
            try
            {
                script.DoTick();
                script.DoTick();
            }
            finally { Game.HoldGameKey(key, false); }
            Assert.Equal(1f, Angle(door));
            Assert.Equal(pushes, Screen().Contains("force (0, 7, 0)"));
            script.DoTick();
            script.DoTick();
            Assert.InRange(Angle(door), 0.5f, 0.61f);
        }
    }
}
