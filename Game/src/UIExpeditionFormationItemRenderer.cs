/*
 * Draws one slot of a formation grid from mData, which is either a FormationHeadData or a number.
 * For FormationHeadData, a positive id shows that hero's head, 0 shows an empty bordered slot and
 * a negative id shows neither, while flags add a light and a pulsing selection mark. A number
 * other than 0 or -1 shows an enemy marker sprite named by it. Clicks on hero or empty slots raise
 * clickItem or clickItemEmpty through eventHandler.
 */
using UnityEngine;



public class UIExpeditionFormationItemRenderer : UIItemRenderer
{
    UISprite headBack;
    UISprite head;
    GameObject mGoNpc;
    UISprite enemyType;
    private UISprite mSprBord;
    private UISprite mSprSelected;
    private UISprite mSprLight;

    protected override void Start()
    {
        headBack = UnityHelper.GetSprite(transform, "Hero");
        head = UnityHelper.GetSprite(transform, "Hero/Head");
        mGoNpc = UnityHelper.GetObject(transform, "Npc");
        enemyType = UnityHelper.GetSprite(transform, "Npc/EnemyType");
        // Heads and NPC markers both start hidden until CommitData decides what to show.
        headBack.gameObject.SetActive(false);
        mGoNpc.SetActive(false);

        mSprBord = UnityHelper.GetSprite(transform, "Bord");
        mSprBord.gameObject.SetActive(false);
        mSprSelected = UnityHelper.GetSprite(transform, "Selected");
        mSprLight = UnityHelper.GetSprite(transform, "Light");

        UIEventListener.Get(gameObject).onClick = OnClickItem;
        base.Start();
    }

    private void OnClickItem( GameObject go )
    {

        // Numeric slots and negative ids raise no event.
        if (!(mData is FormationHeadData))
            return;
        if ((mData as FormationHeadData).id > 0)
        {
            eventHandler("clickItem",mData);
        }
        else if ((mData as FormationHeadData).id == 0)
        {
            eventHandler("clickItemEmpty", mData);
        }
    }

    /// <summary>
    /// May be called before Unity runs Start, so Start is run first to look up the sprites.
    /// </summary>
    public void SetBord()
    {
        if (!mIsStart)
            Start();
        mSprBord.gameObject.SetActive(true);
    }

    /// <summary>
    /// Selects the slot as if it were clicked, running Start first if it has not run.
    /// </summary>
    public void OnSelected()
    {
        if (!mIsStart)
            Start();
        OnClickItem(null);
    }

    protected override void CommitData()
    {
        if ( mData != null )
        {
            if (mData is FormationHeadData)
            {
                var data = mData as FormationHeadData;
                mGoNpc.SetActive(false);
                if (data.id > 0)
                {
                    headBack.gameObject.SetActive(true);
                    head.spriteName = XmlModel.Get<XmlHero>(data.id).head_photo_id;
                    mSprBord.gameObject.SetActive(true);
                }
                else if (data.id == 0)
                {
                    headBack.gameObject.SetActive(false);
                    mSprBord.gameObject.SetActive(true);
                }
                else 
                {
                    headBack.gameObject.SetActive(false);
                    mSprBord.gameObject.SetActive(false);
                }

                mSprLight.gameObject.SetActive(data.isLight);
                mSprSelected.gameObject.SetActive(data.isSelected);
                // Selection loops a 0.6 second pulse, scaling from 1 to 1.3 and fading alpha from
                // 0 to 1, restarted from scale 1 and alpha 0 each commit.
                if (data.isSelected)
                {
                    mSprSelected.transform.localScale = Vector3.one;
                    var tt = TweenScale.Begin(mSprSelected.gameObject,0.6f, new Vector3(1.3f,1.3f));
                    tt.style = UITweener.Style.Loop;
                    mSprSelected.alpha = 0;
                    var ta = TweenAlpha.Begin(mSprSelected.gameObject, 0.6f, 1);
                    ta.style = UITweener.Style.Loop;
                }
            }
            else
            {
                // Any other data is read through its string form, so it must parse as an int.
                int data = int.Parse(mData.ToString());
                headBack.gameObject.SetActive(false);
                if (data == 0 || data == -1)
                {
                    mGoNpc.SetActive(false);
                }
                else
                {
                    mGoNpc.SetActive(true);
                    enemyType.spriteName = data.ToString();
                }
            }
        }
    }


}
