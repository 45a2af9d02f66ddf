/*
 * Applies showCursor and lockCursor to the system cursor every frame, and toggleKey flips both
 * flags together.
 */
using UnityEngine;

[System.Serializable]
public class HideCursor : MonoBehaviour
{
    public bool showCursor;
    public bool lockCursor;
    public KeyCode toggleKey;

    public void Start()
    {
        Cursor.visible = showCursor;
        // Start locks the cursor whatever lockCursor says, and the first Update then applies the
        // flag.
        Cursor.lockState = CursorLockMode.Locked;
        
    }

    public void Update()
    {
        if (Input.GetKeyDown(toggleKey))
        {
            showCursor = !showCursor;
            lockCursor = !lockCursor;
        }

        Cursor.visible = showCursor;
        if (lockCursor)
            Cursor.lockState = CursorLockMode.Locked;
        else
            Cursor.lockState = CursorLockMode.None;
    }
}
