/*
 * Stand-in for the game's save and player (global namespace): plain classes and fields that the
 * host fills. The main player is the one the loaded save holds.
 */
using System;

public struct VectorLF3
{
    public double x, y, z;

    public VectorLF3(double x, double y, double z) { this.x = x; this.y = y; this.z = z; }

    public double magnitude => Math.Sqrt(x * x + y * y + z * z);

    public static VectorLF3 operator -(VectorLF3 a, VectorLF3 b) => new VectorLF3(a.x - b.x, a.y - b.y, a.z - b.z);
}

public static class GameMain
{
    public static bool isPaused;
    public static bool isRunning;
    public static GameData data;
    public static GameScenario gameScenario;

    public static Player mainPlayer => data?.mainPlayer;
}

public class GameData
{
    public Player mainPlayer;
    public GalaxyData galaxy;
    public GamePreferences preferences;
}

public class GalaxyData
{
    public StarData[] stars;
}

public class StarData
{
    public VectorLF3 uPosition;
    public string displayName;
}

public class Player
{
    public VectorLF3 uPosition;
    public PlayerNavigation navigation = new PlayerNavigation();
}

public class PlayerNavigation
{
    /// <summary>The space object the navigation marker points at; 0 for none.</summary>
    public int indicatorDoodadObjId;
}

public enum EStarmapDoodadDisplayMode { OnlyPlanetStaticDoodad, All }

public class GamePreferences
{
    public EStarmapDoodadDisplayMode starmapDoodadDisplayMode;
}
