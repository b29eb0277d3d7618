/*
 * Write-only properties that print each assigned string, int or float to the Unity console.
 */
using UnityEngine;

public static class Log
{
    public static string s { set => Debug.Log(value); }
    public static int i { set => Debug.Log(value); }
    public static float f { set => Debug.Log(value); }
}
