using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using GTA;
using Xunit;

namespace MoveDoors.Tests
{
    public class PlaneTests : Host
    {
        public static readonly TheoryData<string> PlaneScripts = new TheoryData<string>
        {
            "EPM_v1_5.EPM0", "EPM_v1_5.EPM1", "EPM_v1_5.EPM2", "EPM_v1_5.EPM3", "EPM_v1_5.EPM4", "EPM_v1_5.EPM5", "EPM_v1_6.EPM4",
        };

        // Mode 1 with col 25 = 3: the col 4 key sweeps the door open and shut; released, it goes back to col 24.
        [Theory, MemberData(nameof(PlaneScripts))]
        public void TriggerKeySweepsTheDoor(string name)
        {
            var script = Create(name);
            int door = DoorOf(script);
            Ini(door + " 4:NumPad7 12:1 23:1 24:0.3 25:3");
            Enter();
            script.DoKeyDown(Keys.NumPad7);
            Assert.Equal(0f, Angle(door));
            script.DoKeyUp(Keys.NumPad7);
            Assert.Equal(0.3f, Angle(door));
        }

        // Mode 2: pressing col 4 leaves the door at col 24, and while it is held the door opens; while col 5 is held it closes; released, it goes back to col 24.
        [Theory, MemberData(nameof(PlaneScripts))]
        public void ElevatorFollowsTheKeys(string name)
        {
            var script = Create(name);
            int door = DoorOf(script);
            Ini(door + " 4:NumPad7 5:NumPad1 12:1 23:2 24:0.3");
            Enter();
            script.DoKeyDown(Keys.NumPad7);
            Assert.Equal(0.3f, Angle(door));
            script.DoTick();
            Assert.Equal(1f, Angle(door));
            script.DoKeyUp(Keys.NumPad7);
            script.DoTick();
            Assert.Equal(0.3f, Angle(door));
            script.DoKeyDown(Keys.NumPad1);
            script.DoTick();
            Assert.Equal(0f, Angle(door));
            script.DoKeyUp(Keys.NumPad1);
            script.DoTick();
            Assert.Equal(0.3f, Angle(door));
        }

        // Mode 3: every tick the door sweeps up to col 25.
        [Theory, MemberData(nameof(PlaneScripts))]
        public void PropellerSweepsEachTick(string name)
        {
            var script = Create(name);
            int door = DoorOf(script);
            Ini(door + " 2:100 23:3 25:0.8");
            Enter();
            script.DoTick();
            Assert.InRange(Angle(door), 0.8f, 0.91f);
            // A col 25 past the fully open door (1) is never reached: the tick still ends.
            Ini(door + " 2:100 23:3 25:1.5");
            Assert.True(Task.Run(script.DoTick).Wait(10000));
        }

        // With col 22 = 1, door col 2 takes door col 1's angle, in the car and while getting in; each script
        // finds the line of its own door (col 1).
        [Theory]
        [InlineData("EPM_v1_5.EPM0", "0 2:3 22:1", 0, 3)]
        [InlineData("EPM_v1_5.EPM1", "1 2:3 22:1", 1, 3)]
        [InlineData("EPM_v1_5.EPM2", "2 2:0 22:1", 2, 0)]
        [InlineData("EPM_v1_5.EPM3", "3 2:1 22:1", 3, 1)]
        [InlineData("EPM_v1_5.EPM4", "4 2:1 22:1", 4, 1)]
        [InlineData("EPM_v1_5.EPM5", "5 2:1 22:1", 5, 1)]
        [InlineData("EPM_v1_6.EPM4", "4 2:1 22:1", 4, 1)]
        public void SpecialDoorFollowsItsDoor(string name, string line, int door, int follower)
        {
            var script = Create(name);
            Ini(line);
            Enter(gettingIn: true).Door((VehicleDoor)door).Angle = 0.7f;
            script.DoTick();
            Assert.Equal(0.7f, Angle(follower));
            Game.Player.Character.SetVehicle(Car, false);
            Car.Door((VehicleDoor)door).Angle = 0.4f;
            script.DoTick();
            Assert.Equal(0.4f, Angle(follower));
        }

        // EPM_v1_6.EPM4 presses an open door down with col 24 at speed >= 2.
        [Fact]
        public void OpenDoorGivesDownforce()
        {
            var script = Create("EPM_v1_6.EPM4");
            Ini("4 2:10 3:5 6:1 7:1 10:1 12:1 13:0.5 24:9");
            Enter().Speed = 5;
            script.DoTick();
            Assert.DoesNotContain("force", Screen());
            Car.Speed = 20;
            script.DoTick();
            Assert.Contains("force (0, 0, 9)", Screen());
        }

        // With col 25 = 1 the helper lights the hazards, makes the car collision proof and, while col 4 / col 5
        // is held, pushes it by -/+ col 20.
        [Theory]
        [InlineData("EPM_v1_5.EPMhelper")]
        [InlineData("EPM_v1_6.EPMhelper")]
        public void HelperThrustFollowsTheKeys(string name)
        {
            var script = Create(name);
            Ini("6 4:NumPad9 5:NumPad3 20:50 25:1");
            Enter();
            script.DoTick();
            Assert.True(Car.HazardLightsOn);
            Assert.Contains("proof: bullets False, fire False, explosions False, collisions True, melee False", Screen());
            script.DoKeyDown(Keys.NumPad9);
            script.DoTick();
            Assert.Contains("force (1, 0, 0) at (0, -50, 0)", Screen());
            script.DoKeyUp(Keys.NumPad9);
            script.DoTick();
            Assert.DoesNotContain("force", Screen());
            script.DoKeyDown(Keys.NumPad3);
            script.DoTick();
            Assert.Contains("force (1, 0, 0) at (0, 50, 0)", Screen());
        }

        // A main line with col 9 = 2 is a closed cab: EPM_v1_6.EPMhelper suppresses the car model.
        [Fact]
        public void ClosedCabCallsTheNatives()
        {
            var script = Create("EPM_v1_6.EPMhelper");
            Ini("0 9:2 10:1");
            Enter();
            script.DoTick();
            var text = Screen();
            Assert.Contains("native SUPPRESS_CAR_MODEL(" + Hash + ")", text);
            Assert.Contains("native SET_CAM_INHERIT_ROLL_VEHICLE(1, 1)", text);
        }

        // A propeller line of door 4 makes EPMSound write temp.wav with prop.wav's sample rate + speed x 100.
        [Fact]
        public void PropellerSoundFollowsTheSpeed()
        {
            var script = Create("EPM_v1_6.EPMSound");
            Ini("4 23:3");
            Enter().Speed = 12;
            script.DoTick();
            int rate = BitConverter.ToInt32(File.ReadAllBytes("scripts/EPMsounds/prop.wav"), 24);
            Assert.Equal(rate + 1200, BitConverter.ToInt32(File.ReadAllBytes("scripts/EPMsounds/temp.wav"), 24));
        }
    }
}
