/*
 * Runs a tutorial hint. Once sword has a parent, its LabelTransform is removed and a label is
 * added to warrior a single time, and that label is destroyed two seconds after the first left
 * click that follows.
 */
using UnityEngine;

[System.Serializable]
public class TestWorldLabels : MonoBehaviour
{
    /// <summary>
    /// Static, so it is shared by every instance.
    /// </summary>
    public static float warriorLabelDurationAfterClick = 2;

    public Transform sword;
    public Transform warrior;

    public Transform relativeCamera;

    private bool warriorHasLabel;
    private LabelTransform warriorLabel;

    private float leftClickTime;
    private bool performedFirstClick;

    public void Start()
    {

    }

    public void Update()
    {
        if(sword.parent != null)
        {
            LabelTransform swordLabel = sword.GetComponent<LabelTransform>();
            if(swordLabel != null)
                Destroy(swordLabel);

            if(!warriorHasLabel)
            {
                warriorLabel = warrior.gameObject.AddComponent<LabelTransform>();
                warriorLabel.text = "Click and hold left mouse button to perform a continuous attack.";
                warriorLabel.offsetWorld = new Vector3(0, 1.8F, 0);
                warriorLabel.relativeCamera = relativeCamera;
                // Half of LabelTransform's 300-pixel label width, which centres the text over the
                // warrior.
                warriorLabel.offsetScreen.x = -150;

                warriorHasLabel = true;
            }
            else
            {
                // Clicks count only from the frame after the label is added, and only the first
                // one sets the timer; for example, a click at 10 seconds removes the label on the
                // first frame after 12.
                if(Input.GetMouseButtonDown(0) && !performedFirstClick)
                {
                    leftClickTime = Time.time;
                    performedFirstClick = true;
                }

                if(performedFirstClick)
                    if(Time.time > (leftClickTime + warriorLabelDurationAfterClick))
                        if(warriorLabel != null)
                            Destroy(warriorLabel);
            } 
        }
    }
}
