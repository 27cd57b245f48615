using UnityEngine;

/// <summary>
/// Star strip of a rune icon: shows the first mStarNum of its six stars in a row centred on the
/// strip. Set mStarNum, then call InvalidNow.
/// </summary>
public class UIRunesStar : UIScriptBehaviour
{
    private const int MAX_STAR = 6;

    public int mStarNum;

    private UISprite[] mStars;

    protected override void Start()
    {
        mStars = new UISprite[MAX_STAR];
        for (int i = 0; i < MAX_STAR; i++)
        {
            mStars[i] = UnityHelper.GetSprite(transform, "Star" + (i + 1));
        }
        base.Start();
    }

    protected override void CommitData()
    {
        int width = mStars[0].width;
        for (int i = 0; i < MAX_STAR; i++)
        {
            mStars[i].gameObject.SetActive(i < mStarNum);
            // For example 3 stars of width 20 sit at -20, 0 and 20.
            mStars[i].transform.localPosition = new Vector3((i - (mStarNum - 1) / 2f) * width, 0f, 0f);
        }
    }
}
