/*
 * Designer asset for one level: the ordered top colors a step steps through, the victory color,
 * side colors and enemy limits.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Level")]
public class Level : ScriptableObject
{
    [Header("Configuration")]
    public bool TopColorsCycle = false;

    [Header("Colors")]
    public SideColor VictoryColor = SideColor.Black;

    public SideColor[] TopColors = new SideColor[1];

    public SideColor LeftColor = SideColor.White;

    public SideColor RightColor = SideColor.White;

    [Header("Enemies")]
    public int MaximumSnakeys = 1;

    public int MaximumSlimes = 1;
}
