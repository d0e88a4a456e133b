/*
 * Lays out one stat row in either of two mirrored layouts and fills it with description text, a
 * percentage and an icon. Awake records the default local positions of the description, icon and
 * percent, along with the positions of the alternate marker transforms. Setup can then switch
 * between the two layouts any number of times. Awake must therefore run before Setup.
 */
using UnityEngine;

public class StatInfoPanel : MonoBehaviour {

    public tk2dSprite iconSprite;
    public tk2dTextMesh percentTM;
    public tk2dTextMesh descriptionTM;

    public GameObject bg;
    
    public Transform altDescriptionPos;
    public Transform altIconPos;
    public Transform altPercentPos;

    private Vector3 descriptionLocalPos1;
    private Vector3 descriptionLocalPos2;
    private Vector3 iconLocalPos1;
    private Vector3 iconLocalPos2;
    private Vector3 percentLocalPos1;
    private Vector3 percentLocalPos2;

    void Awake()
    {
        descriptionLocalPos1 = descriptionTM.transform.localPosition;
        descriptionLocalPos2 = altDescriptionPos.transform.localPosition;

        iconLocalPos1 = iconSprite.transform.localPosition;
        iconLocalPos2 = altIconPos.transform.localPosition;

        percentLocalPos1 = percentTM.transform.localPosition;
        percentLocalPos2 = altPercentPos.transform.localPosition;
    }

    public void Setup(string descriptionStr, string iconSpriteName, int percentRounded, bool isIconLeft)
    {
        // The left layout keeps the background unrotated, the description aligned left and the
        // percent aligned right, all at their original positions. The right layout turns the
        // background 180 degrees about z, swaps both alignments and moves the elements to the
        // marker positions.
        if (isIconLeft)
        {
            bg.transform.localEulerAngles = Vector3.zero;

            descriptionTM.anchor = TextAnchor.MiddleLeft;
            percentTM.anchor = TextAnchor.MiddleRight;

            descriptionTM.transform.localPosition = descriptionLocalPos1;
            iconSprite.transform.localPosition = iconLocalPos1;
            percentTM.transform.localPosition = percentLocalPos1;
        }
        else
        {
            bg.transform.localEulerAngles = new Vector3(0, 0, 180);

            descriptionTM.anchor = TextAnchor.MiddleRight;
            percentTM.anchor = TextAnchor.MiddleLeft;

            descriptionTM.transform.localPosition = descriptionLocalPos2;
            iconSprite.transform.localPosition = iconLocalPos2;
            percentTM.transform.localPosition = percentLocalPos2;
        }

        // Commit pushes the new text into the tk2d mesh, and the text will not update without it.
        descriptionTM.text = descriptionStr.ToUpper();
        descriptionTM.Commit();

        // E.g. 42 is shown as "42%".
        percentTM.text = percentRounded + "%";
        percentTM.Commit();

        // A negative id means no sprite by that name was found. The previous icon is then kept and
        // a warning is logged.
        int spriteID = iconSprite.GetSpriteIdByName("stat_screen_" + iconSpriteName);
        if (spriteID >= 0)
        {
            iconSprite.spriteId = spriteID;
        }
        else
        {
            Debug.LogWarning("Could not find stat icon:" + "stat_screen_" + iconSpriteName);
        }
    }
}
