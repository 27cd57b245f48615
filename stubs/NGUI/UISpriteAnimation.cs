// Stand-in for the NGUI toolkit: UISpriteAnimation, steps its sprite through the atlas sprites whose names start with namePrefix.
using System.Collections.Generic;
using UnityEngine;

public class UISpriteAnimation : MonoBehaviour
{
    const float FramesPerSecond = 30f;

    [SerializeField] string mPrefix = "";
    UISprite mSprite;
    List<string> mNames = new List<string>();
    int mIndex;
    float mDelta;

    public string namePrefix
    {
        get { return mPrefix; }
        set
        {
            if (mPrefix == value) return;
            mPrefix = value;
            RebuildSpriteList();
        }
    }

    /// <summary>Number of sprites in the animation.</summary>
    public int frames { get { return mNames.Count; } }

    void Start()
    {
        RebuildSpriteList();
    }

    /// <summary>Collects the names of the atlas sprites that start with namePrefix, in name order.</summary>
    public void RebuildSpriteList()
    {
        if (mSprite == null) mSprite = GetComponent<UISprite>();
        mNames.Clear();
        if (mSprite != null && mSprite.atlas != null)
        {
            List<UISpriteData> sprites = mSprite.atlas.spriteList;
            for (int i = 0; i < sprites.Count; i++)
            {
                if (string.IsNullOrEmpty(mPrefix) || sprites[i].name.StartsWith(mPrefix)) mNames.Add(sprites[i].name);
            }
            mNames.Sort(string.CompareOrdinal);
        }
    }

    /// <summary>Shows the first frame and plays from there.</summary>
    public void ResetToBeginning()
    {
        mIndex = 0;
        mDelta = 0f;
        if (mSprite != null && mNames.Count > 0) mSprite.spriteName = mNames[0];
    }

    /// <summary>Loops through the frames at a fixed rate.</summary>
    void Update()
    {
        if (mSprite == null || mNames.Count < 2) return;
        mDelta += Time.deltaTime;
        float rate = 1f / FramesPerSecond;
        while (mDelta >= rate)
        {
            mDelta -= rate;
            mIndex = (mIndex + 1) % mNames.Count;
        }
        mSprite.spriteName = mNames[mIndex];
    }
}
