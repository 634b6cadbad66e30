/*
 * The survey's rules and the values shown beside each row: which slots are listed, where an
 * object is and which star it lies by, what a collection gives, and how distances and game time
 * read.
 */
using System.Linq;
using Xunit;

namespace FlotsamForager.Tests
{
    public class ObjectsTests : Game
    {
        [Fact]
        public void Survey_skips_unused_slots_and_measures_from_the_spawn_point_and_to_the_orbited_or_nearest_star()
        {
            var stars = GameMain.data.galaxy.stars;
            // Slot 0 and the null, protoId 0 and objType None slots are not listed; slot 4 has
            // only a birth position and is measured from it, and proto 99 has no name, so its kind
            // reads 99.
            GameMain.gameScenario.doodadManager.doodadObjPool = new[]
            {
                new DoodadData { protoId = 1, uPosition = new VectorLF3(AU, 0, 0) },
                null,
                new DoodadData { protoId = 0, uPosition = new VectorLF3(2 * AU, 0, 0) },
                new DoodadData { protoId = 1, uPosition = new VectorLF3(2 * AU, 0, 0), objType = EDoodadObjType.None },
                new DoodadData { protoId = 1, birthPosition = new VectorLF3(9 * AU, 0, 0) },
                new DoodadData { protoId = 2, uPosition = new VectorLF3(2 * AU, 0, 0), nearStar = stars[2] },
                new DoodadData { protoId = 99, uPosition = new VectorLF3(4 * AU, 0, 0) },
            };

            var rows = Objects.Survey();
            Assert.Equal(new[] { 5, 6, 4 }, rows.Select(r => r.ObjId));
            Assert.Equal(new[] { "Ice floe", "99", "Drifting stump" }, rows.Select(r => r.Kind));
            // Objects at x = 2, 4 and 9 AU read 1, 3 and 8 AU, and the rows come nearest first.
            Assert.Equal(new[] { 1.0, 3.0, 8.0 }, rows.Select(r => r.Dist / AU));
            // Slot 5 names stars[2] as its star and its row gives that star at 118 AU; the others
            // take the nearest star.
            Assert.Equal(new[] { "Orrin's Lamp", "Cinder Reach", "Tollan Vey" }, rows.Select(r => r.Star));
            Assert.Equal(new[] { 118.0, 4.0, 1.0 }, rows.Select(r => r.StarDist / AU));
        }

        [Fact]
        public void Gives_pairs_ids_and_counts_up_to_the_shorter_and_skips_nothing_items()
        {
            LDB.doodads.dataArray = new[]
            {
                new DoodadProto { ID = 41, DecorationVegeIds = new[] { 11, 9999, 12, 77, 14 }, DecorationCounts = new[] { 2, 5, 0, 1 } },
            };
            // Ids pair with counts only up to the shorter array, four here, so 14 gets none; 9999
            // with count 5 and 12 with count 0 are dropped, and 77, having no item name, reads as
            // its number.
            Assert.Equal("2 Sweetroot, 1 77", Objects.Gives(41));
        }

        [Fact]
        public void Distances_switch_to_light_years_at_six_AU_and_game_time_rounds_up_to_minutes()
        {
            // One metre under 6 AU still reads in AU, rounded to 6.0; 6 AU itself reads 0.10 LY.
            Assert.Equal("6.0 AU", Objects.Distance(6 * AU - 1));
            Assert.Equal("0.10 LY", Objects.Distance(6 * AU));
            // 3600 units make a minute and any remainder rounds up: 3601 is 2 min, 59 × 3600 is 59
            // min, and one more is 1 h 00 min, with minutes kept at two digits.
            Assert.Equal("2 min", Objects.GameTime(3601));
            Assert.Equal("59 min", Objects.GameTime(59 * 3600));
            Assert.Equal("1 h 00 min", Objects.GameTime(59 * 3600 + 1));
            Assert.Equal("25 h 05 min", Objects.GameTime((25 * 60 + 5) * 3600));
        }
    }
}
