/*
 * Makes a bone follow the animation of the bone at the same path in another hierarchy, as a change
 * from each bone's starting pose. Start builds this bone's path up to the ancestor named Bip01,
 * looks that path up under the root and records both bones' local transforms. LateUpdate then adds
 * the pair's change since its start to this bone's start every frame.
 */
using UnityEngine;

[System.Serializable]
public class CopyAnimation : MonoBehaviour
{
    private Transform pair;

    // Points to match
    private Vector3 defaultLocalPosition;
    private Quaternion defaultLocalRotation;
    private Vector3 defaultLocalScale;
    private Vector3 pairDefaultLocalPosition;
    private Quaternion pairDefaultLocalRotation;
    private Vector3 pairDefaultLocalScale;

    public void Start()
    {
        // Get default values
        defaultLocalPosition = transform.localPosition;
        defaultLocalRotation = transform.localRotation;
        defaultLocalScale = transform.localScale;

        // Find name
        string partName = string.Empty;
        Transform part = transform;

        // Walks up the parents and prefixes each name, so for Hand under Arm under Bip01 the
        // result is Bip01/Arm/Hand.
        while (true)
        {
            partName = part.name + partName;

            if (part.name == "Bip01")// HIP
            {
                break;
            }
            partName = "/" + partName;
            part = part.parent;
        }

        // Find Pairing Transform
        pair = transform.root.Find(partName);
        if (pair == null)
        {
            Debug.Log("The bone object " + transform.name + " couldn't find its pair with the CopyAnimation.js script.");
            // With no pair found, the component removes itself instead of following nothing.
            Destroy(this);
            return;
        }

        pairDefaultLocalPosition = pair.localPosition;
        pairDefaultLocalRotation = pair.localRotation;
        pairDefaultLocalScale = pair.localScale;
    }

    public void LateUpdate()
    {
        if (pair == null)
            return;

        // Example: this bone starts at (0,1,0), and the pair started at (0,0,0) and is now at
        // (0,0.5,0), giving (0,1.5,0). The rotation applies the pair's turn since its start after
        // this bone's start rotation.
        transform.localPosition = defaultLocalPosition + (pair.localPosition - pairDefaultLocalPosition);
        transform.localRotation = defaultLocalRotation * (Quaternion.Inverse(pairDefaultLocalRotation) * pair.localRotation);
        transform.localScale = defaultLocalScale + (pair.localScale - pairDefaultLocalScale);
    }
}
