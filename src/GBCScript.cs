/*
 * GBC forces a garbage collection, and DisplayMemory does nothing.
 */
using System;
using UnityEngine;
using DestMath;

public class GBCScript
{
    public static void DisplayMemory(string s)
    {
    }

    public static void GBC()
    {
        GC.Collect();
    }
}
