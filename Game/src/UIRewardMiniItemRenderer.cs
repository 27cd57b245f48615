using UnityEngine;

/// <summary>
/// Small reward icon that flies to a counter on the screen. Data is an XmlEquip, a
/// CommonRewardValue or a "bid,id,num" string; Move sends it toward a world position and raises
/// eventHandler("Complete", gameObject) when it arrives.
/// </summary>
public class UIRewardMiniItemRenderer : UIItemRenderer
{
    private UISprite mIcon;

    private Vector3 mTarget;

    /// <summary>
    /// World units per second along x and along y, so the shorter axis arrives first and the
    /// flight bends.
    /// </summary>
    private Vector3 mSpeed;

    private bool mIsMove;

    protected override void Start()
    {
        mIcon = UnityHelper.GetSprite(transform, "Icon");
        base.Start();
        // The base turns the behaviour off; a flight begun before Start still needs Update.
        enabled = mIsMove;
    }

    protected override void CommitData()
    {
        XmlEquip xml = mData as XmlEquip;
        if (xml == null)
        {
            int bid = 0;
            int id = 0;
            if (mData is CommonRewardValue)
            {
                CommonRewardValue reward = mData as CommonRewardValue;
                bid = reward.bid;
                id = reward.id;
            }
            else if (mData is string)
            {
                string[] str = (mData as string).Split(',');
                bid = int.Parse(str[0]);
                id = int.Parse(str[1]);
            }
            // An item reward names its item by id; any other reward type is itself the item id.
            xml = XmlModel.Get<XmlEquip>(bid == (int)EResourceType.ITEM ? id : bid);
        }
        if (xml != null)
        {
            mIcon.spriteName = xml.item_icon;
        }
    }

    public void Move(Vector3 target, Vector3 speed, TypeEventHandler handler)
    {
        mTarget = target;
        mSpeed = speed;
        eventHandler = handler;
        mIsMove = true;
        enabled = true;
    }

    private void Update()
    {
        if (!mIsMove)
        {
            return;
        }
        Vector3 pos = transform.position;
        pos.x = Step(pos.x, mTarget.x, mSpeed.x * Time.deltaTime);
        pos.y = Step(pos.y, mTarget.y, mSpeed.y * Time.deltaTime);
        transform.position = pos;
        if (pos.x == mTarget.x && pos.y == mTarget.y)
        {
            mIsMove = false;
            enabled = false;
            if (eventHandler != null)
            {
                eventHandler("Complete", gameObject);
            }
        }
    }

    private static float Step(float from, float to, float delta)
    {
        if (Mathf.Abs(to - from) <= delta)
        {
            return to;
        }
        return to > from ? from + delta : from - delta;
    }
}
