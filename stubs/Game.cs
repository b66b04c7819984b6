// Stand-in for the game's own classes that the plugin uses; not the game.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// Smelter here only counts ore against m_maxOre, and its fuel rises only through the RPC_AddFuel
/// call its view invokes.
/// </summary>
public class Player
{
    public static Player m_localPlayer;
}

public class ItemDrop : MonoBehaviour
{
}

public class ZNetView
{
    public readonly Dictionary<string, Action> rpcs = new Dictionary<string, Action>();

    public bool IsValid()
    {
        return true;
    }

    public void InvokeRPC(string nome)
    {
        rpcs[nome]();
    }
}

public class Smelter : MonoBehaviour
{
    public class ItemConversion
    {
        public ItemDrop m_to;
    }

    public int m_maxOre = 10;
    public List<ItemConversion> m_conversion = new List<ItemConversion>();
    public float m_fuel;
    private int minerios;
    private ZNetView m_nview = new ZNetView();

    private void Awake()
    {
        m_nview.rpcs["RPC_AddFuel"] = () => m_fuel++;
    }

    public float GetFuel()
    {
        return m_fuel;
    }

    // Not inlined, since Harmony patches it.
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool OnAddOre()
    {
        if (minerios >= m_maxOre) return false;
        minerios++;
        return true;
    }
}
