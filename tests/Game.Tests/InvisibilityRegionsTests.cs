/*
 * Checks that an invisibility region hides a nearby point only inside its time window, and that
 * the visibility factor falls off with distance from the region's centre.
 */
using Assets.game;
using UnityEngine;
using UnityEngine.Hosting;
using Xunit;

namespace Game.Tests
{
    public class InvisibilityRegionsTests : GameTest
    {
        [Fact]
        public void A_region_hides_units_after_its_delay_and_for_its_duration()
        {
            var regions = new InvisibilityRegions();
            regions.AddInvisibleRegion(new Vector3(5, 0, 0), 1f, 2f, 1f);
            var inside = new Vector3(5.5f, 0, 0);

            Engine.RunSeconds(0.5f);
            Assert.True(regions.IsVisible(inside));
            Engine.RunSeconds(1f);
            Assert.False(regions.IsVisible(inside));
            Assert.True(regions.IsVisible(new Vector3(8, 0, 0)));
            // At 1.5 from the centre the factor is 0.5, compared to three decimal places.
            Assert.Equal(0.5f, regions.GetVisibleK(new Vector3(6.5f, 0, 0)), 3);
            Engine.RunSeconds(2f);
            Assert.True(regions.IsVisible(inside));
        }
    }
}
