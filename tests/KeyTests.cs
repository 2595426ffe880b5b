using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace MoveDoors.Tests
{
    public class KeyTests : Host
    {
        // The mode keys switch to manual (auto by speed stops) and back to auto; ChopShop* toggle with NumPad0 and show
        // the state line, Test.EPM* have NumPad0 / NumPad2, the later versions the keys 2 and 3 of moveDoors.conf.
        [Theory]
        [InlineData("Test.ChopShopExample", Keys.NumPad0, Keys.NumPad0, "State: False", "State: True")]
        [InlineData("Test.ChopShopExample1", Keys.NumPad0, Keys.NumPad0, "State: False", "State: True")]
        [InlineData("Test.ChopShopExample2", Keys.NumPad0, Keys.NumPad0, "State: False", "State: True")]
        [InlineData("Test.ChopShopExample3", Keys.NumPad0, Keys.NumPad0, "State: False", "State: True")]
        [InlineData("Test.ChopShopExample4", Keys.NumPad0, Keys.NumPad0, "State: False", "State: True")]
        [InlineData("Test.ChopShopExample5", Keys.NumPad0, Keys.NumPad0, "State: False", "State: True")]
        [InlineData("Test.ChopShopExample6", Keys.NumPad0, Keys.NumPad0, "State: False", "State: True")]
        [InlineData("Test.EPM0", Keys.NumPad2, Keys.NumPad0, "EPM: MANUAL", "EPM: AUTO")]
        [InlineData("Test.EPM1", Keys.NumPad2, Keys.NumPad0, "EPM: MANUAL", "EPM: AUTO")]
        [InlineData("Test.EPM2", Keys.NumPad2, Keys.NumPad0, "EPM: MANUAL", "EPM: AUTO")]
        [InlineData("Test.EPM3", Keys.NumPad2, Keys.NumPad0, "EPM: MANUAL", "EPM: AUTO")]
        [InlineData("Test.EPM4", Keys.NumPad2, Keys.NumPad0, "EPM: MANUAL", "EPM: AUTO")]
        [InlineData("Test.EPM5", Keys.NumPad2, Keys.NumPad0, "EPM: MANUAL", "EPM: AUTO")]
        [InlineData("EPM_v1_5.EPM0", Keys.F10, Keys.F9, "EPM: MANUAL", "EPM: AUTO")]
        [InlineData("EPM_v1_5.EPM1", Keys.F10, Keys.F9, "EPM: MANUAL", "EPM: AUTO")]
        [InlineData("EPM_v1_5.EPM2", Keys.F10, Keys.F9, "EPM: MANUAL", "EPM: AUTO")]
        [InlineData("EPM_v1_5.EPM3", Keys.F10, Keys.F9, "EPM: MANUAL", "EPM: AUTO")]
        [InlineData("EPM_v1_5.EPM4", Keys.F10, Keys.F9, "EPM: MANUAL", "EPM: AUTO")]
        [InlineData("EPM_v1_5.EPM5", Keys.F10, Keys.F9, "EPM: MANUAL", "EPM: AUTO")]
        [InlineData("EPM_v1_6.EPM4", Keys.F10, Keys.F9, "EPM: MANUAL", "EPM: AUTO")]
        public void ModeKeysSwitchBetweenAutoAndManual(string name, Keys manual, Keys auto, string manualText, string autoText)
        {
            var script = Create(name);
            int door = DoorOf(script);
            Ini(door + " 2:10 3:5 7:1 9:1 10:1 12:1 13:0.5");
            Enter().Speed = 20;
            script.DoKeyDown(manual);
            Assert.Contains(manualText, Screen());
            script.DoTick();
            Assert.Equal(0f, Angle(door));
            script.DoKeyDown(auto);
            Assert.Contains(autoText, Screen());
            script.DoTick();
            Assert.InRange(Angle(door), 0.5f, 0.61f);
        }

        [Fact]
        public void ButtonTestTogglesTheMode()
        {
            var script = Create("Test.ButtonTest");
            script.DoKeyDown(Keys.NumPad0);
            Assert.Contains("EPM: MANUAL", Screen());
            script.DoKeyDown(Keys.NumPad0);
            Assert.Contains("EPM: AUTO", Screen());
        }

        // The info key shows the model hash, or with col 9 = 1 the speed, the state and the main line.
        [Theory]
        [InlineData("Test.ChopShopExample", Keys.NumPad8)]
        [InlineData("Test.ChopShopExample1", Keys.NumPad8)]
        [InlineData("Test.ChopShopExample2", Keys.NumPad8)]
        [InlineData("Test.ChopShopExample3", Keys.NumPad8)]
        [InlineData("Test.ChopShopExample4", Keys.NumPad8)]
        [InlineData("Test.ChopShopExample5", Keys.NumPad8)]
        [InlineData("Test.ChopShopExample6", Keys.NumPad8)]
        [InlineData("Test.EPM0", Keys.NumPad8)]
        [InlineData("Test.EPM1", Keys.NumPad8)]
        [InlineData("Test.EPM2", Keys.NumPad8)]
        [InlineData("Test.EPM3", Keys.NumPad8)]
        [InlineData("Test.EPM4", Keys.NumPad8)]
        [InlineData("Test.EPM5", Keys.NumPad8)]
        [InlineData("EPM_v1_5.EPM0", Keys.F8)]
        [InlineData("EPM_v1_5.EPM1", Keys.F8)]
        [InlineData("EPM_v1_5.EPM2", Keys.F8)]
        [InlineData("EPM_v1_5.EPM3", Keys.F8)]
        [InlineData("EPM_v1_5.EPM4", Keys.F8)]
        [InlineData("EPM_v1_5.EPM5", Keys.F8)]
        [InlineData("EPM_v1_6.EPM4", Keys.F8)]
        public void InfoKeyShowsTheHashOrTheLine(string name, Keys info)
        {
            var script = Create(name);
            int door = DoorOf(script);
            Ini(door + " 10:1");
            Enter().Speed = 20;
            script.DoKeyDown(info);
            Assert.Contains("text: " + Hash, Screen());
            Ini(door + " 9:1 10:1");
            script.DoKeyDown(info);
            var text = Screen();
            Assert.Contains("Speed: 20 State: ", text);
            Assert.Contains("| INI Line: " + Hash + ", " + door + ", ", text);
        }

        // In manual mode the col 4 key opens the door and the col 5 key closes it.
        [Theory, MemberData(nameof(AutoDoorTests.AutoScripts), MemberType = typeof(AutoDoorTests))]
        public void DoorKeysOpenAndCloseInManualMode(string name)
        {
            var script = Create(name);
            int door = DoorOf(script);
            Ini(door + " 2:5 4:NumPad7 5:NumPad1 6:1 10:1 12:1");
            Enter();
            script.DoKeyDown(ManualKey(name));
            script.DoKeyDown(Keys.NumPad7);
            Assert.Equal(1f, Angle(door));
            script.DoKeyDown(Keys.NumPad1);
            Assert.Equal(0f, Angle(door));
        }

        public static IEnumerable<object[]> Except(string name) => AutoDoorTests.AutoScripts.Where<object[]>(row => (string)row[0] != name);

        // In auto mode the door keys work only with col 19 = 1 (ChopShopExample6 has no col 19).
        [Theory, MemberData(nameof(Except), "Test.ChopShopExample6")]
        public void DoorKeysWorkInAutoModeOnlyWithCol19(string name)
        {
            var script = Create(name);
            int door = DoorOf(script);
            Ini(door + " 2:5 4:NumPad7 5:NumPad1 6:1 10:1 12:1");
            Enter();
            script.DoKeyDown(Keys.NumPad7);
            Assert.Equal(0f, Angle(door));
            Ini(door + " 2:5 4:NumPad7 5:NumPad1 6:1 10:1 12:1 19:1");
            script.DoKeyDown(Keys.NumPad7);
            Assert.Equal(1f, Angle(door));
        }

        // Above speed col 2 the close key leaves the door open (EPM_v1_6.EPM4 closes at any speed).
        [Theory, MemberData(nameof(Except), "EPM_v1_6.EPM4")]
        public void CloseKeyDoesNothingAboveSpeedCol2(string name)
        {
            var script = Create(name);
            int door = DoorOf(script);
            Ini(door + " 2:5 4:NumPad7 5:NumPad1 6:1 10:1 12:1");
            Enter();
            script.DoKeyDown(ManualKey(name));
            script.DoKeyDown(Keys.NumPad7);
            Car.Speed = 10;
            script.DoKeyDown(Keys.NumPad1);
            Assert.Equal(1f, Angle(door));
        }

        // In a standing car, the next tick of the auto mode closes a door the keys opened, whichever brake mode col 8 sets.
        [Theory, MemberData(nameof(Except), "Test.ChopShopExample6")]
        public void StandingCarClosesTheKeyOpenedDoor(string name)
        {
            var script = Create(name);
            int door = DoorOf(script);
            Ini(door + " 2:10 3:5 4:NumPad7 6:1 7:1 8:2 10:1 12:1 19:1");
            Enter();
            script.DoKeyDown(Keys.NumPad7);
            Assert.Equal(1f, Angle(door));
            script.DoTick();
            Assert.Equal(0f, Angle(door));
        }

        static Keys ManualKey(string name) => name.StartsWith("Test.ChopShop") ? Keys.NumPad0 : name.StartsWith("Test.") ? Keys.NumPad2 : Keys.F10;
    }
}
