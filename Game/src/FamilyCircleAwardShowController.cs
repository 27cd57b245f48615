/*
 * Previews the reward. SetData picks between a three-icon layout that shows the chest range and a
 * narrower layout that hides the chest icon.
 */
using UnityEngine;

public class FamilyCircleAwardShowController : UIAutoCommitBehaviour
{ 
    private UISprite mSprBack;
    private GameObject mGoGX;
    private GameObject mGoGOLD;
    private GameObject mGoBOX;
    private UILabel mLblBoxNum;
    protected override void Start()
    {
        mSprBack = UnityHelper.GetSprite(transform, "Back");
        mGoGX = UnityHelper.GetObject(transform, "GX");
        mGoGOLD = UnityHelper.GetObject(transform, "GOLD");
        mGoBOX = UnityHelper.GetObject(transform, "BOX");
        mLblBoxNum = UnityHelper.GetLabel(transform, "BOX/Num");
        base.Start();
    }
    public void SetData(int min, int max)
    {
        // SetData can run before Unity calls Start, so Start runs here first when mIsStart is
        // false, which puts the lookups in place.
        if (!mIsStart)
        {
            Start();
        }
        // Both bounds must be positive to show the chest: min 2 and max 5 display "2-5". Otherwise
        // the background shrinks to 400 and only the gold icon is recentred.
        if (min > 0 && max > 0)
        {
            mSprBack.SetDimensions(500, 232);
            mGoGX.transform.localPosition = new Vector3(-140, -25);
            mGoGOLD.transform.localPosition = new Vector3(0, -25);
            mGoBOX.transform.localPosition = new Vector3(140,-25);
            mGoBOX.SetActive(true);
            mLblBoxNum.text = min + "-" + max;
        }
        else
        { 
            mSprBack.SetDimensions(400, 232);
            mGoGOLD.transform.localPosition = new Vector3(0, -25);
            mGoBOX.SetActive(false);
        }
    }
}
