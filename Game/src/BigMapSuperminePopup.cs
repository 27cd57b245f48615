/*
 * Shows a popup for a timed resource site on the big map. Start looks up the widgets and wires the
 * buttons, CommitData fills them from a BigMapInfoListValue, and Update then refreshes the site's
 * remaining lifetime and the player's own collection progress once a second. When the lifetime
 * reaches zero, it asks the model to reload that one map cell and destroys itself; when the
 * player's collection finishes, it shows an alert and destroys itself. While collecting, the
 * progress label alternates between remaining time and collected amount through a repeating fade
 * cycle. It hides itself on the model's "ReturnHomeSucceed" notification and unsubscribes in
 * OnDestroy.
 */
using System;

using UnityEngine;

////////// 超级矿 //////////
public class BigMapSuperminePopup : UIScriptBehaviour {
  private UISprite mResource;
  private UILabel mName;
  private UILabel mPosition;
  private UILabel mCapacityLabel;
  private UISprite mCapacitySprite;
  private UILabel mCapacity;
  private UILabel mOccupant;
  private UIFamilyEM mFamily;
  private UILabel mLessTime;
  private UIProgressBar mProgressBar;
  private UILabel mProgressLabel;
  private UILabel mTips;

  private GameObject mGather;
  private GameObject mProgress;

  private BigMapSupermineDetailPopup mDetailPopup;

  /// <summary>
  /// Progress label mode: 0 means no collection is shown, 1 shows the remaining time, and -1 shows
  /// the collected amount against the total; SwapProgress flips the sign on each fade cycle.
  /// </summary>
  private int mProgressType = 1;

  /// <summary>
  /// Frame time accumulated so that Update refreshes once per second instead of every frame.
  /// </summary>
  private float deltaTime;

  /// <summary>
  /// Set once the expiry reload has been requested, so DoGetMap is not sent again and
  /// UpdateProgress does not call Destroy a second time.
  /// </summary>
  private bool isDestroy = false;

  private BigMapModel mModel;

  protected override void Start() {
    mResource = UnityHelper.GetSprite(this.transform, "Sprite");
    mName = UnityHelper.GetLabel(this.transform, "Title");
    mPosition = UnityHelper.GetLabel(this.transform, "Position");
    mCapacityLabel = UnityHelper.GetLabel(this.transform, "Capacity");
    mCapacitySprite = UnityHelper.GetSprite(this.transform, "Capacity/Value/Sprite");
    mCapacity = UnityHelper.GetLabel(this.transform, "Capacity/Value/Label");
    mCapacity.text = XmlModel.GetLanguage("bigmap_wuqiongda");
    mOccupant = UnityHelper.GetLabel(this.transform, "Occupant");
    mOccupant.text = XmlModel.GetLanguage("bigmap_zhanyougzhe");
    mFamily = UnityHelper.Get<UIFamilyEM>(this.transform, "Occupant/FamilyEM");
    mLessTime = UnityHelper.GetLabel(this.transform, "LessTime");
    mTips = UnityHelper.GetLabel(this.transform, "Tips");
    mTips.text = XmlModel.GetLanguage("bigmap_wufacaijibieren");
    mProgress = UnityHelper.GetObject(this.transform, "Progress");
    mProgressBar = UnityHelper.Get<UIProgressBar>(mProgress, "ProgressBar");
    mProgressLabel = UnityHelper.GetLabel(mProgressBar, "Label");
    // The local names do not match the child paths: the "Detail" button opens the detail popup and
    // the "Close" button hides this popup.
    UIButton mClose = UnityHelper.GetButton(this.transform, "Detail");
    UIButton mCollect = UnityHelper.GetButton(this.transform, "Collect");
    UIButton mGather = UnityHelper.GetButton(this.transform, "Gather");
    UIButton mReturn = UnityHelper.GetButton(mProgress, "Return");
    UIButton mChat = UnityHelper.GetButton(mPosition, "Chat");
    UIButton mHelp = UnityHelper.GetButton(this.transform, "Close");
    EventDelegate.Add(mCollect.onClick, OnClickCollect);
    EventDelegate.Add(mClose.onClick, OnClickDetail);
    EventDelegate.Add(mGather.onClick, OnClickGather);
    EventDelegate.Add(mReturn.onClick, OnClickReturn);
    EventDelegate.Add(mChat.onClick, OnClickChat);
    EventDelegate.Add(mHelp.onClick, OnClickClose);

    // The local mGather shadows the field, so this.mGather keeps the button's object for
    // CommitData to show or hide.
    this.mGather = mGather.gameObject;
    UnityHelper.SetLabelText(mGather.transform, "Label", "bigmap_caiji");
    UnityHelper.SetLabelText(mReturn.transform, "Label", "bigmap_huicheng");

    mModel = ModelManager.GetModel<BigMapModel>();
    // Paired with RemoveObserver in OnDestroy; a successful return home closes this popup.
    mModel.AddObserver("ReturnHomeSucceed", OnReturnHomeSucceed);

    base.Start();
  }

  protected override void CommitData() {
    BigMapInfoListValue value = mData as BigMapInfoListValue;
    if (value != null) {
      XmlSupermine mine = XmlModel.Get<XmlSupermine>(value.superMineInfo.mineId);
      XmlResourcesId id = XmlModel.Get<XmlResourcesId>(mine.res_type);
      UserValue user = GlobalModel.GetUser();

      mResource.spriteName = mine.icon;
      mResource.MakePixelPerfect();
      mName.text = mine.name;
      mPosition.text = string.Format(XmlModel.GetLanguage("bigmap_zuobiao"), value.x, value.y);
      mCapacityLabel.text = string.Format(XmlModel.GetLanguage("bigmap_chanliang"), id.item_name);
      mCapacitySprite.spriteName = GetCapacitySprite(mine.res_type);
      mFamily.SetData(value.superMineInfo.huid, "[" + value.superMineInfo.pname + "]" + value.superMineInfo.familyName);
      // Sites held by the player's own family get colour 1, and any other family gets colour 2.
      mFamily.SetNameColor(BigMapHelper.GetColor(value.superMineInfo.familyId == user.family_id ? 1 : 2));
      // Gathering is offered only on the player's family's site while the player has no collection
      // running there (selfInfo is null).
      mGather.gameObject.SetActive(user.family_id == value.superMineInfo.familyId && value.superMineInfo.selfInfo == null);
      mTips.gameObject.SetActive(!(user.family_id == value.superMineInfo.familyId));
      // mProgressType must be set before SwapProgress, which returns early at 0;
      // UpdateProgress(false) snaps the bar without a tween for the first display.
      if (value.superMineInfo.selfInfo != null) {
        mProgressType = 1;
        UpdateProgress(false);
        SwapProgress(1);
        mProgress.SetActive(true);
      }
      else {
        mProgressType = 0;
        mProgress.SetActive(false);
      }

      UpdateTime();
      // Enabling the behaviour lets Update start ticking once the data is in place.
      this.enabled = true;
    }
  }

  private void Update() {
    // Subtracting 1 instead of resetting keeps the remainder: frames of 0.6 s and 0.5 s reach 1.1,
    // one refresh runs, and 0.1 carries over.
    deltaTime += Time.deltaTime;

    if (deltaTime >= 1.0f) {
      deltaTime -= 1;

      UpdateTime();
      UpdateProgress(true);
    }
  }

  private void UpdateTime() {
    BigMapInfoListValue value = mData as BigMapInfoListValue;
    // Remaining lifetime in the same units as TimeHelper.ticks, clamped at zero; timeEnd 1000 at
    // tick 1003 gives 0, not -3.
    int less = Mathf.Max(0, value.superMineInfo.timeEnd - (int)TimeHelper.ticks);
    mLessTime.text = XmlModel.GetLanguage("bigmap_cunzaishijian") + " [ff0000]" + TimeHelper.GetString(less);

    if (less == 0 && !isDestroy) {
      // Passing the same coordinates as both corners requests just this cell, so the expired site
      // is refreshed on the map before the popup goes away.
      mModel.DoGetMap(value.x, value.y, value.x, value.y);
      isDestroy = true;

      GameObject.Destroy(this.gameObject);
    }
  }

  /// <summary>
  /// tween is true from Update, which animates the bar over one second, and false from CommitData
  /// and SwapProgress, which set it at once.
  /// </summary>
  private void UpdateProgress(bool tween) {
    BigMapInfoListValue value = mData as BigMapInfoListValue;
    BigMapSupermineSelfInfoValue info = value.superMineInfo.selfInfo;
    if (info != null) {
      int current = (int)TimeHelper.ticks - info.timeStart;
      int total = info.timeEnd - info.timeStart;
      // Example: timeStart 100, timeEnd 400, tick 250 gives current 150, total 300 and scale 0.5;
      // with collectTotal 61, amount is Ceil(30.5) = 31 and less is 150. Min caps scale at 1 once
      // the end has passed.
      float scale = Mathf.Min(1.0f, (float)current / total);
      float amount = Mathf.Ceil(info.collectTotal * scale);
      int less = Mathf.Max(0, total - current);
      if (tween) {
        UITweenBar.Begin(mProgressBar, scale, 1.0f);
      }
      else {
        mProgressBar.value = scale;
      }
      // Mode 1 shows the remaining time; any other mode (the -1 phase) shows amount/total, for
      // example "31/61".
      mProgressLabel.text = mProgressType == 1 ? TimeHelper.GetStringAllHour(less) : amount + "/" + info.collectTotal;

      // Collection is finished: the player gets the completion alert and the popup is removed.
      if (less == 0) {
        LabelAlert.Show(XmlModel.GetLanguage("bigmap_caijiwancheng"), null, 1.5f, 888);

        if (!isDestroy) {
          GameObject.Destroy(gameObject);
        }
      }
    }
  }

  /// <summary>
  /// Maps a resource type id to the capacity icon sprite; the same ids are used by
  /// BigMapTransportDetailPopup, and an unknown id gives an empty sprite name.
  /// </summary>
  private string GetCapacitySprite(int type) {
    switch (type) {
      case 27:
        return "grain";
      case 28:
        return "wood";
      case 29:
        return "iron";
      case 30:
        return "mithral";
      case 2:
        return "gold";
      default:
        return string.Empty;
    }
  }

  void OnDestroy() {
    // mModel is still null if the object is destroyed before Start ran.
    if (mModel != null) {
      mModel.RemoveObserver("ReturnHomeSucceed", OnReturnHomeSucceed);
    }
  }

  private void OnReturnHomeSucceed(object data) {
    OnClickClose();
  }

  /// <summary>
  /// Fades the label in over 2 s, then out over 2 s after a 1 s delay, and then calls itself with
  /// the sign flipped, so the text alternates between time and amount. Each onFinished handler is
  /// added as one-shot, so handlers do not pile up on the reused tween. It stops as soon as
  /// mProgressType is 0.
  /// </summary>
  private void SwapProgress(int type) {
    if (mProgressType == 0) {
      return;
    }

    mProgressType = type;
    // Rewrites the label in the new mode before it fades back in.
    UpdateProgress(false);

    TweenAlpha tween = TweenAlpha.Begin(mProgressLabel.gameObject, 2, 1);
    tween.delay = 0;
    EventDelegate.Add(tween.onFinished, delegate() {
      tween = TweenAlpha.Begin(mProgressLabel.gameObject, 2, 0);
      tween.delay = 1;
      EventDelegate.Add(tween.onFinished, () => { SwapProgress(-type); }, true);
    }, true);
  }

  private void OnClickCollect() {
    AudioManager.PlayButtonSound();

    GameObject prefab = AssetManager.LoadAtModule("BigMapMarkCreatePopup", "BigMap");
    // The mark popup is added as a child of this popup and receives the same site data.
    GameObject go = NGUITools.AddChild(gameObject, prefab);
    BigMapMarkCreatePopup bmmcp = go.GetComponent<BigMapMarkCreatePopup>();
    bmmcp.Data = mData;
  }

  private void OnClickDetail() {
    AudioManager.PlayButtonSound();
    // The detail popup is created on first use and then reused; it is re-activated and refilled on
    // every click.
    if (mDetailPopup == null) {
      GameObject prefab = AssetManager.LoadAtModule("BigMapSupermineDetailPopup", "BigMap");
      GameObject go = NGUITools.AddChild(gameObject, prefab);
      mDetailPopup = go.GetComponent<BigMapSupermineDetailPopup>();
    }

    mDetailPopup.gameObject.SetActive(true);
    mDetailPopup.Data = mData;
  }

  private void OnClickGather() {
    AudioManager.PlayButtonSound();
    GameObject prefab = AssetManager.LoadAtModule("BigMapExpedition", "BigMap");
    // Parented to this popup's parent, not to this popup, so the expedition view stays active when
    // OnClickClose deactivates this object.
    GameObject go = NGUITools.AddChild(this.transform.parent.gameObject, prefab);
    UIBigMapExpedition expedition = go.GetComponent<UIBigMapExpedition>();
    expedition.type = UIBigMapExpedition.Type.Supermine;
    expedition.Data = mData;
    OnClickClose();
  }

  private void OnClickReturn() {
    AudioManager.PlayButtonSound();
    BigMapInfoListValue info = mData as BigMapInfoListValue;
    // Requires selfInfo; the Return button sits inside the progress panel, which CommitData shows
    // only when selfInfo exists. The popup closes when the model reports ReturnHomeSucceed.
    mModel.DoReturnHome(info.superMineInfo.selfInfo.eventId);
  }

  private void OnClickChat() {
    AudioManager.PlayButtonSound();
    BigMapInfoListValue value = mData as BigMapInfoListValue;
    BigMapHelper.ShowChat(mName.text, value.x, value.y);
    OnClickClose();
  }

  private void OnClickClose() {
    // Hides the popup instead of destroying it, which also stops Update until it is activated
    // again.
    this.gameObject.SetActive(false);
  }
}
