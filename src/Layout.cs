/*
 * Static registry of board cells, keyed by x and z only, that records which cells movers have
 * claimed. Steps register their positions, and Mover claims and releases cells as it moves.
 * GameController queries it to spawn enemies on free cells or atop the highest step.
 * PlayerPosition is shared so Snakey can chase the player.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Layout
{
    public static Dictionary<int, LayoutEntry> _entries = new Dictionary<int, LayoutEntry>();

    public static Vector3 HighestPoint = Vector3.zero;

    public static Vector3 PlayerPosition = Vector3.zero;

    public static void RegisterStep(Vector3 pos)
    {
        // Duplicate keys are ignored, so the first position registered for a column stays.
        int key = GenerateKey(pos);
        if (!_entries.ContainsKey(key))
        {
            if (pos.y > HighestPoint.y)
            {
                HighestPoint = pos;
            }

            _entries.Add(key, new LayoutEntry(pos));
        }
    }

    public static void Clear()
    {
        _entries.Clear();
    }

    private static int GenerateKey(Vector3 pos)
    {
        // Height is ignored: x 2, z -1 gives key 1999.
        return (int)pos.x * 1000 + (int)pos.z;
    }

    public static void ClaimPosition(Vector3 pos)
    {
        int key = GenerateKey(pos);
        if (_entries.ContainsKey(key))
        {
            _entries[key].Claimed = true;
        }
    }

    public static void ReleasePosition(Vector3 pos)
    {
        int key = GenerateKey(pos);
        if (_entries.ContainsKey(key))
        {
            _entries[key].Claimed = false;
        }
    }

    public static Vector3 GetEmptyPosition()
    {
        bool unclaimed = true;
        Vector3 pos = Vector3.zero;

        // Draws random entries until one is unclaimed, then returns its position.
        while (unclaimed)
        {
            LayoutEntry entry = _entries.Values.ElementAt(UnityEngine.Random.Range(0, _entries.Count));

            unclaimed = entry.Claimed;
            pos = entry.Position;
        }

        return pos;
    }

    public static bool IsClaimed(Vector3 pos)
    {
        int key = GenerateKey(pos);
        if (_entries.ContainsKey(key))
        {
            return _entries[key].Claimed;
        }

        return false;
    }
}

public class LayoutEntry
{
    public Vector3 Position;

    public int X;

    public int Z;

    public bool Claimed = false;

    public LayoutEntry(Vector3 pos)
    {
        Position = pos;
        X = (int)pos.x;
        Z = (int)pos.z;
    }
}
