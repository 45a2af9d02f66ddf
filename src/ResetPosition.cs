/*
 * Moves the object to resetPosition when resetKey is pressed.
 */
using UnityEngine;

[System.Serializable]
public class ResetPosition : MonoBehaviour
{
    public KeyCode resetKey = KeyCode.R;

    public bool useInitialPosition = false;
    public Vector3 resetPosition;

    public void Start()
    {
        // When this is set, the inspector value is replaced by the starting position.
        if (useInitialPosition)
            resetPosition = transform.position;
    }

    public void Update()
    {
        if (Input.GetKeyDown(resetKey))
            transform.position = resetPosition;
    }
}
