using System.IO;
using System.Linq;
using System.Windows.Forms;
using GTA;
using Xunit;

namespace MoveDoors.Tests
{
    // The mistakes the scripts themselves check for, each tried on all 24 scripts at once.
    public class ErrorPathTests : Host
    {
        static readonly Keys[] keys = { Keys.NumPad7, Keys.NumPad1, Keys.NumPad8, Keys.F8 };

        static void Play(Script[] scripts, bool tick, params Keys[] keys)
        {
            foreach (var script in scripts)
            {
                if (tick) script.DoTick();
                foreach (var key in keys)
                {
                    script.DoKeyDown(key);
                    script.DoKeyUp(key);
                }
            }
        }

        static string[] Lines() => Enumerable.Range(0, 7)
            .Select(door => door + " 2:10 3:5 4:NumPad7 5:NumPad1 6:1 7:1 8:2 10:1 12:1 16:1 17:0.1 18:0.5 19:1 25:1").ToArray();

        [Fact]
        public void CarWithNoLineMovesNothingAndInfoShowsItsHash()
        {
            var scripts = CreateAll();
            Assert.Equal(24, scripts.Length);
            var car = Enter(hash: 815);
            car.Speed = 20;
            car.LightsOn = true;
            // An ini that holds comment lines only, then one with other cars' lines.
            Play(scripts, true, keys);
            Assert.All(car.Doors.Values, door => Assert.Equal(0f, door.Angle));
            Assert.Contains("text: 815", Screen());
            Ini(Lines());
            Play(scripts, true, keys);
            Assert.All(car.Doors.Values, door => Assert.Equal(0f, door.Angle));
            Assert.False(car.HazardLightsOn);
            var text = Screen();
            Assert.Contains("text: 815", text);
            Assert.DoesNotContain("force", text);
        }

        // A blank line and a line too short for the column looked up, before the car's lines: every script passes over them.
        [Fact]
        public void BlankAndShortLinesArePassedOver()
        {
            var scripts = CreateAll();
            Ini(Lines());
            File.WriteAllText("scripts/moveDoors.ini", "\n" + Hash + "\n" + File.ReadAllText("scripts/moveDoors.ini"));
            Enter().Speed = 20;
            Play(scripts, true, keys);
            Assert.All(Enumerable.Range(1, 6), door => Assert.Equal(1f, Angle(door)));
        }

        [Fact]
        public void KeyBoundToNothingDoesNothing()
        {
            var scripts = CreateAll();
            Ini(Lines());
            Enter();
            Play(scripts, false, Keys.F12);
            Assert.All(Car.Doors.Values, door => Assert.Equal(0f, door.Angle));
            Assert.Equal("", Screen());
        }

        [Fact]
        public void PlayerOnFootMovesNothing()
        {
            var scripts = CreateAll();
            Ini(Lines());
            Play(scripts, true, keys);
            Assert.Equal("", Screen());
        }
    }
}
