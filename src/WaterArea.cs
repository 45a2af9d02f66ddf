/*
 * A serializable holder for one box, so it can be edited in inspector arrays.
 */
using UnityEngine;

[System.Serializable]
public class WaterArea
{
    public Bounds bounds;
}
