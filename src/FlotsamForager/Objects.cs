/*
 * Gathers every live space decoration in the save into rows for the window, and formats the values
 * shown beside them. Survey walks DoodadManager's pool once per call. It measures each object
 * against the player and against a star, and returns a fresh list with the nearest first. Gives
 * and Cooldown read the prototype tables and keep each result per prototype id. Navigate and
 * MapMode write straight into the player's navigation and the saved preferences, so the marker and
 * the star-map mode change as soon as they are set.
 */
using System;
using System.Collections.Generic;

namespace FlotsamForager
{
    // Every space decoration in the current save: its world position is DoodadData.uPosition,
    // and DoodadManager keeps them in one pool.
    internal static class Objects
    {
        /// <summary>
        /// One snapshot of a pool slot, taken when Survey runs; ObjId is the pool index, which is
        /// the value Navigate takes.
        /// </summary>
        internal sealed class Row
        {
            public int ObjId;
            public int ProtoId;
            public string Kind;
            public bool Found;
            public bool Detected;
            public double Dist;        // from the player, in metres (~40000 to an AU)
            public string Star;
            public double StarDist;
            public long CooldownTicks;
            public bool CanCollect;
        }

        internal static DoodadManager Manager => GameMain.gameScenario?.doodadManager;

        /// <summary>
        /// Returns an empty list, never null, when the pool or the player is missing; otherwise it
        /// returns one row per occupied slot, sorted by ascending distance.
        /// </summary>
        internal static List<Row> Survey()
        {
            var rows = new List<Row>();
            var mgr = Manager;
            DoodadData[] pool = mgr?.doodadObjPool;
            GameData data = GameMain.data;
            if (pool == null || data?.mainPlayer == null) return rows;

            StarData[] stars = data.galaxy?.stars;
            VectorLF3 me = data.mainPlayer.uPosition;

            // Starts at 1, so slot 0 is never listed; empty slots, slots without a prototype and
            // slots whose object type is None are skipped.
            for (int i = 1; i < pool.Length; i++)
            {
                DoodadData d = pool[i];
                if (d == null || d.protoId <= 0) continue;
                if (DoodadManager.GetObjType(d) == EDoodadObjType.None) continue;

                VectorLF3 pos = d.uPosition;
                // An all-zero position counts as unset, and the spawn position is used instead.
                if (pos.x == 0 && pos.y == 0 && pos.z == 0) pos = d.birthPosition;

                var row = new Row
                {
                    ObjId = i,
                    ProtoId = d.protoId,
                    Kind = LDB.doodads.Select(d.protoId)?.name ?? d.protoId.ToString(),
                    Found = mgr.IsDoodadObjFounded(d),
                    Detected = mgr.IsDoodadObjDetected(d),
                    Dist = (pos - me).magnitude,
                    CooldownTicks = mgr.GetDecorationCooldownRemainingTicks(d),
                    CanCollect = mgr.CanCollectDecoration(d),
                };

                // Which system it lies around: the one it is orbiting (DoodadData.nearStar),
                // else whichever one is closest to it.
                StarData star = d.nearStar;
                if (star != null)
                {
                    row.StarDist = (star.uPosition - pos).magnitude;
                }
                else if (stars != null)
                {
                    double best = double.MaxValue;
                    for (int s = 0; s < stars.Length; s++)
                    {
                        StarData cand = stars[s];
                        if (cand == null) continue;
                        double dd = (cand.uPosition - pos).magnitude;
                        if (dd < best) { best = dd; star = cand; }
                    }
                    // With an empty star array this stays double.MaxValue and no star is chosen;
                    // when stars is null and there is no nearStar, StarDist stays 0 and Star is
                    // empty.
                    row.StarDist = best;
                }

                row.Star = star?.displayName ?? "";
                rows.Add(row);
            }

            rows.Sort((a, b) => a.Dist.CompareTo(b.Dist));
            return rows;
        }

        // What bringing one of these back gives, as "2 Sweetroot, 1 Foldedbark". The protos
        // are static, so these are cached.
        static readonly Dictionary<int, string> gives = new Dictionary<int, string>();
        static readonly Dictionary<int, long> cooldown = new Dictionary<int, long>();

        /// <summary>
        /// Pairs the two arrays index by index, up to the shorter one. Ids [5, 9999] with counts
        /// [2, 1] give only "2 " followed by the name of vege 5. A prototype with nothing to give
        /// is cached as an empty string.
        /// </summary>
        internal static string Gives(int protoId)
        {
            if (gives.TryGetValue(protoId, out var got)) return got;

            var parts = new List<string>();
            DoodadProto p = LDB.doodads.Select(protoId);
            if (p?.DecorationVegeIds != null && p.DecorationCounts != null)
            {
                for (int i = 0; i < p.DecorationVegeIds.Length && i < p.DecorationCounts.Length; i++)
                {
                    int id = p.DecorationVegeIds[i];
                    int n = p.DecorationCounts[i];
                    if (id <= 0 || id >= 9999 || n <= 0) continue;   // 9999 means nothing
                    parts.Add(n + " " + (LDB.veges.Select(id)?.name ?? id.ToString()));
                }
            }
            got = string.Join(", ", parts);
            gives[protoId] = got;
            return got;
        }

        internal static long Cooldown(int protoId)
        {
            if (cooldown.TryGetValue(protoId, out var got)) return got;
            // A missing prototype is cached as 0, just like a real zero cooldown.
            got = LDB.doodads.Select(protoId)?.DecorationCoolDown ?? 0;
            cooldown[protoId] = got;
            return got;
        }

        // ---- the map marker ----
        internal static int Target => GameMain.mainPlayer?.navigation?.indicatorDoodadObjId ?? 0;

        internal static void Navigate(int objId)
        {
            PlayerNavigation nav = GameMain.mainPlayer?.navigation;
            if (nav != null) nav.indicatorDoodadObjId = objId;
        }

        internal static EStarmapDoodadDisplayMode MapMode
        {
            get => GameMain.data?.preferences?.starmapDoodadDisplayMode ?? default(EStarmapDoodadDisplayMode);
            set { if (GameMain.data?.preferences != null) GameMain.data.preferences.starmapDoodadDisplayMode = value; }
        }

        /// <summary>
        /// Below 6 * AU = 240000 m (six AU) it prints AU to one decimal place, otherwise light
        /// years. One LY is 60 AU here, so 240000 m reads as 0.10 LY.
        /// </summary>
        internal static string Distance(double m)
            => m < 6 * AU ? Localizer.Localize($"{m / AU:0.0} AU", $"{m / AU:0.0} AU")
                          : Localizer.Localize($"{m / LY:0.00} LY", $"{m / LY:0.00} 光年");

        internal static string GameTime(long ticks)
        {
            // 60 ticks per second, rounded up to whole minutes.
            long min = (ticks + 3599) / 3600;
            // A minute is 3600 ticks, so adding 3599 rounds up: 3601 ticks give 2 min and 7500
            // give 3 min, and 90 minutes print as "1 h 30 min".
            return min < 60
                ? Localizer.Localize($"{min} min", $"{min} 分钟")
                : Localizer.Localize($"{min / 60} h {min % 60:00} min", $"{min / 60} 小时 {min % 60:00} 分钟");
        }

        internal const double AU = 40000;     // metres
        internal const double LY = 2.4e6;
    }
}
