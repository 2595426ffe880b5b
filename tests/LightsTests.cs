using Xunit;

namespace MoveDoors.Tests
{
    public class LightsTests : Host
    {
        // With col 16 = 1 on the main line, its door opens when the headlights go on and closes when they go off.
        [Theory]
        [InlineData("Test.EPM0")]
        [InlineData("Test.EPM1")]
        [InlineData("Test.EPM2")]
        [InlineData("Test.EPM3")]
        [InlineData("Test.EPM4")]
        [InlineData("Test.EPM5")]
        [InlineData("EPM_v1_5.EPM0")]
        [InlineData("EPM_v1_5.EPM1")]
        [InlineData("EPM_v1_5.EPM2")]
        [InlineData("EPM_v1_5.EPM3")]
        [InlineData("EPM_v1_5.EPM4")]
        [InlineData("EPM_v1_5.EPM5")]
        [InlineData("EPM_v1_6.EPM4")]
        public void DoorFollowsTheHeadlights(string name)
        {
            var script = Create(name);
            int door = DoorOf(script);
            Ini(door + " 9:1 10:1 16:1 17:0.1 18:0.5");
            Enter().LightsOn = true;
            script.DoTick();
            Assert.Contains("LICHT: AN", Screen());
            Assert.InRange(Angle(door), 0.5f, 1f);
            Car.LightsOn = false;
            script.DoTick();
            Assert.Contains("LICHT: AUS", Screen());
            Assert.Equal(0f, Angle(door));
        }
    }
}
