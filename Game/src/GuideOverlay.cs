/*
 * Dims the screen except for a rectangular hole over a target, and catches clicks outside that
 * hole. Each Show overload reduces its input to a Rect centered relative to the screen center,
 * stores it with the overlay flag and calls InvalidNow. CommitData then sizes four click strips
 * around the hole and redraws a mask texture that the shader reads as _AlphaTex. Start must run
 * first, since it finds the strips, creates the mask and computes the texel scale.
 */
using UnityEngine;

public class GuideOverlay : UIAutoCommitBehaviour 
{
    public VoidEventHandler onClick;
    private UIWidget mTop;
    private UIWidget mBottom;
    private UIWidget mLeft;
    private UIWidget mRight;
    private UITexture mTexture;
    private Texture2D mMaskTexture2D;
    private bool mIsOverlay;

    private int mTextureWidth;
    private int mTextureHeight;
    /// <summary>
    /// Mask texels per screen unit on each axis, used to map the hole into mask pixels.
    /// </summary>
    private Vector2 mTextureScale;

    private Color mSourceColor;
    private Color mMaskColor;
    /// <summary>
    /// Hole rect whose x and y are its center, measured from the screen center in the units of
    /// Config.RealWidth and RealHeight.
    /// </summary>
    private Rect mData;

    protected override void Start()
    {
        mTop = UnityHelper.Get<UIWidget>(transform, "Top");
        mBottom = UnityHelper.Get<UIWidget>(transform, "Bottom");
        mLeft = UnityHelper.Get<UIWidget>(transform, "Left");
        mRight = UnityHelper.Get<UIWidget>(transform, "Right");
        mTexture = UnityHelper.Get<UITexture>(transform, "Texture");

        mTextureWidth = mTexture.mainTexture.width;
        mTextureHeight = mTexture.mainTexture.height;
        mMaskTexture2D = new Texture2D(mTextureWidth, mTextureHeight, TextureFormat.ARGB32, false);
        mSourceColor = new Color(1, 1, 1, 0.5f);
        mMaskColor = new Color(1, 1, 1, 0);
        mTextureScale = new Vector2();
        mTextureScale.x = mTextureWidth / Config.RealWidth;
        mTextureScale.y = mTextureHeight / Config.RealHeight;

        mTexture.material = new Material(Shader.Find("Unlit/Transparent Colored With Mask"));
        mTexture.material.SetTexture("_AlphaTex", mMaskTexture2D);
        mTexture.width = (int)Config.RealWidth + 4;
        mTexture.height = (int)Config.RealHeight + 4;

        UIEventListener.Get(mTop.gameObject).onClick = OnClickOverlay;
        UIEventListener.Get(mBottom.gameObject).onClick = OnClickOverlay;
        UIEventListener.Get(mLeft.gameObject).onClick = OnClickOverlay;
        UIEventListener.Get(mRight.gameObject).onClick = OnClickOverlay;

        base.Start();
    }

    protected override void CommitData()
    {
        CommitCollider();
        CommitMask();
        // With isOverlay false the strips still catch clicks, but the dimming texture is
        // invisible.
        mTexture.alpha = mIsOverlay ? 1 : 0;
    }

    private void CommitMask()
    {
        // Shifts the center-based rect so the origin is the screen's bottom-left, then scales into
        // texels. Example: RealWidth 1280 and a 256-wide texture give scale 0.2, so a hole at x 0
        // with width 200 gives minX 0.2 × (0 − 100 + 640) = 108 and maxX 148.
        float minX = mTextureScale.x * (mData.x - mData.width / 2 + Config.RealWidth / 2);
        float minY = mTextureScale.y * (mData.y - mData.height / 2 + Config.RealHeight / 2);
        float maxX = minX + mData.width * mTextureScale.x;
        float maxY = minY + mData.height * mTextureScale.y;

        for (int i = 0; i < mTextureWidth; i++)
        {
            for (int j = 0; j < mTextureHeight; j++)
            {
                // Every pixel is rewritten on each commit: alpha 0 inside the hole, 0.5 elsewhere.
                // A zero-size hole makes minX equal maxX, so nothing is cut out.
                if (i >= minX && i < maxX && j >= minY && j < maxY)
                {//中心空心
                    mMaskTexture2D.SetPixel(i, j, mMaskColor);
                }
                else
                {//周围实心
                    mMaskTexture2D.SetPixel(i, j, mSourceColor);
                }
            }
        }
        mMaskTexture2D.Apply(false);
    }

    private void CommitCollider()
    {
        if (mData.width == 0 || mData.height == 0)
        {
            mTop.gameObject.SetActive(false);
            mBottom.gameObject.SetActive(false);
            mLeft.gameObject.SetActive(false);
            mRight.gameObject.SetActive(false);
        }
        else
        {
            mTop.gameObject.SetActive(true);
            mBottom.gameObject.SetActive(true);
            mLeft.gameObject.SetActive(true);
            mRight.gameObject.SetActive(true);

            Vector3 pos = new Vector3();
            Vector2 size = new Vector2();

            // Top strip spans the full width from the hole's top edge to the screen top. Example:
            // RealHeight 720 and a hole at y 100, height 50 give height 360 − 100 − 25 = 235,
            // centered at 125 + 117.5 = 242.5.
            size.x = Config.RealWidth;
            size.y = Config.RealHeight / 2 - mData.y - mData.height / 2;
            pos.y = mData.y + mData.height / 2 + size.y / 2;
            mTop.transform.localPosition = pos;
            mTop.width = (int)size.x;
            mTop.height = (int)size.y;

            size.x = Config.RealWidth;
            size.y = Config.RealHeight / 2 + mData.y - mData.height / 2;
            pos.y = mData.y - mData.height / 2 - size.y / 2;
            mBottom.transform.localPosition = pos;
            mBottom.width = (int)size.x;
            mBottom.height = (int)size.y;

            // pos.x stays 0 for Top and Bottom because it is first set below. Left and Right are
            // only as tall as the hole and centered on its y, so the four strips surround it
            // without overlapping.
            pos.y = mData.y;
            size.x = Config.RealWidth / 2 + mData.x - mData.width / 2;
            size.y = mData.height;
            pos.x = mData.x - mData.width / 2 - size.x / 2;
            mLeft.transform.localPosition = pos;
            mLeft.width = (int)size.x;
            mLeft.height = (int)size.y;

            size.x = Config.RealWidth / 2 - mData.x - mData.width / 2;
            size.y = mData.height;
            pos.x = mData.x + mData.width / 2 + size.x / 2;
            mRight.transform.localPosition = pos;
            mRight.width = (int)size.x;
            mRight.height = (int)size.y;
        }
    }

    private void OnClickOverlay(GameObject go)
    {
        if (onClick != null)
            onClick();
    }

    public void Show(Rect rt, bool isOverlay = true)
    {
        if (!gameObject.activeSelf)
            gameObject.SetActive(true);

        mData = rt;
        mIsOverlay = isOverlay;
        InvalidNow();
    }

    public void Show(Rect rt, Vector3 posOffset, Vector3 sizeOffset)
    {
        rt.x += posOffset.x;
        rt.y += posOffset.y;
        rt.width += sizeOffset.x;
        rt.height += sizeOffset.y;
        Show(rt);
    }

    public void Show(Transform trans)
    {
        Vector3 posOffset = Vector3.zero;
        Vector3 sizeOffset = Vector3.zero;
        Show(trans, posOffset, sizeOffset);
    }

    public void Show(Transform trans, Vector3 posOffset, Vector3 sizeOffset)
    {
        // Only the size of the widget bounds is used; the center comes from the target's world
        // position converted into the overlay's parent space, so the target's pivot is taken as
        // the hole's center.
        Bounds one = NGUIMath.CalculateRelativeWidgetBounds(trans);
        Vector3 pos1 = trans.position;
        Vector3 pos = transform.parent.InverseTransformPoint(pos1);
        Rect rt = new Rect();
        rt.x = pos.x + posOffset.x;
        rt.y = pos.y + posOffset.y;
        Vector3 size1 = one.size;
        rt.width = size1.x + sizeOffset.x;
        rt.height = one.size.y + sizeOffset.y;
        Show(rt);
    }

    /// <summary>
    /// Sets the texture alpha directly; the next CommitData replaces it with 1 or 0 from the
    /// overlay flag.
    /// </summary>
    public float Alpha
    {
        set
        {
            if (mTexture != null)
            {
                mTexture.alpha = value;
            }
        }
    }

    public void Hide()
    {
        if (gameObject.activeSelf)
            gameObject.SetActive(false);   
    }
}
