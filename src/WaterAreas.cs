/*
 * Holds a list of water boxes editable in the inspector; Start and Update do nothing.
 */
using UnityEngine;

[System.Serializable]
public class WaterAreas : MonoBehaviour
{
    public WaterArea[] areas;

    public void Start()
    {

    }

    public void Update()
    {

    }
}
