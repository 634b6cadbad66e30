/*
 * Stand-in for the game's drifting space objects and their prototype tables (global namespace).
 * The host fills the pool and the tables and sets each object's state; the manager answers from
 * that state.
 */
using System;

public enum EDoodadObjType { None, Decoration }

public class GameScenario
{
    public DoodadManager doodadManager;
}

public class DoodadData
{
    public int protoId;
    public VectorLF3 uPosition;
    public VectorLF3 birthPosition;
    /// <summary>The star it orbits; null when it drifts free.</summary>
    public StarData nearStar;

    // The state the manager answers from.
    public EDoodadObjType objType = EDoodadObjType.Decoration;
    public bool founded;
    public bool detected;
    /// <summary>Game ticks (60 a second) until it can be collected again; long.MaxValue once collected for good.</summary>
    public long cooldownTicks;
    public bool canCollect;
}

public class DoodadManager
{
    /// <summary>Slot 0 is never used; empty slots are null.</summary>
    public DoodadData[] doodadObjPool;

    public static EDoodadObjType GetObjType(DoodadData d) => d.objType;

    public bool IsDoodadObjFounded(DoodadData d) => d.founded;

    public bool IsDoodadObjDetected(DoodadData d) => d.detected;

    public long GetDecorationCooldownRemainingTicks(DoodadData d) => d.cooldownTicks;

    public bool CanCollectDecoration(DoodadData d) => d.canCollect;
}

public class Proto
{
    public int ID;
    public string name;
}

public class VegeProto : Proto { }

public class DoodadProto : Proto
{
    /// <summary>What one collection gives, paired by index; 9999 is no item.</summary>
    public int[] DecorationVegeIds;
    public int[] DecorationCounts;
    /// <summary>Game ticks before it can be collected again: negative for once only, zero for no wait.</summary>
    public long DecorationCoolDown;
}

public class ProtoSet<T> where T : Proto
{
    public T[] dataArray = new T[0];

    public T Select(int id) => Array.Find(dataArray, p => p.ID == id);
}

public static class LDB
{
    public static readonly ProtoSet<DoodadProto> doodads = new ProtoSet<DoodadProto>();
    public static readonly ProtoSet<VegeProto> veges = new ProtoSet<VegeProto>();
}
