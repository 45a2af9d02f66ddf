/*
 * Reloads the scene at build index 0 when resetKey is pressed.
 */
using UnityEngine;

[System.Serializable]
public class ResetLevel : MonoBehaviour {
    public KeyCode resetKey;

    public void Start()
    {
        
    }

    public void Update()
    {
        if(Input.GetKeyDown(resetKey))
            Application.LoadLevel(0);
    }
}
