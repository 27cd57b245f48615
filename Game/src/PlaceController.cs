/*
 * Shows one city's place view as a pannable map of build markers, one page (region) at a time.
 * Start creates a hidden UIPlaceBuild for every matching XmlBuild and asks PlaceModel for a page.
 * The model's "GetPlaceInfo" notification then fills the markers, the battle history and the
 * cooldown countdown. Back, Next, the page popup, battle finish and "BuyProtect" all go back
 * through RequestPlaceInfo, so every redraw waits for a new reply. A 6-second timer shows a memo
 * on a random visible marker, and OnDestroy detaches every observer and timer set up here.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlaceController : Controller {
    /// <summary>
    /// Resting position for the map after a drag ends; SpringBuildTransform eases mBuildTransform
    /// toward it.
    /// </summary>
    private Vector3 mTarget = Vector3.zero;
    /// <summary>
    /// Last drag delta after per-axis clamping; OnDragEnd uses only its direction.
    /// </summary>
    private Vector2 mPosDelta = Vector2.zero;

    //build
    private Transform mBuildTransform;
    /// <summary>
    /// Markers keyed 1..N in the order their XmlBuild records pass the id filter; a key is matched
    /// against PlaceValue.region_pos.
    /// </summary>
    private Dictionary<int, UIPlaceBuild> mBuilds;
    /// <summary>
    /// Markers shown on the current page, rebuilt by RefreshBuild and sampled by RandomShowMemo.
    /// </summary>
    private List<UIPlaceBuild> mDispalyBuilds;

    private GameObject mBuildPrefab;
    private GameObject mChange;
    private UIButton mBtnBack;
    private UIButton mBtnNext;
    private UILabel mLbInfo;
    private UISprite mSprInfo;

    private GameObject mHistoryPanel;
    private UIButton mBtnHistory;
    private UILabel mLbHistory;
    private UILabel mLbNone;

    /// <summary>
    /// Bounds for the map offset: x is kept within [-mMaxX, mMaxX] and y within [-mMaxY, mMaxY].
    /// </summary>
    private float mMaxX;
    private float mMaxY;

    private BattleModel mBattleModel;
    private PlaceModel mPlaceModel;
    /// <summary>
    /// Set by OnDragEnd when a new target is chosen and cleared by SpringBuildTransform once the
    /// map has arrived.
    /// </summary>
    private bool mTrigger = false;


    protected void OnEnable () {
        AudioManager.GetInstance ().PlayMusic ("city", true, true);
    }
    protected override void Start () {
        CityController.SwitchHome (1);
        mPlaceModel = ModelManager.GetModel<PlaceModel> ();
        mPlaceModel.AddObserver ("GetPlaceInfo", GetPlaceInfo);
        mPlaceModel.AddObserver ("BuyProtect", OnBattleFinish);

        mBattleModel = ModelManager.GetModel<BattleModel> ();
        mBattleModel.AddObserver ("Finish", OnBattleFinish);


        mBuildTransform = UnityHelper.Get<Transform> (transform, "BuildScalePanel/BuildTransform");
        UIPanel panel = UnityHelper.Get<Transform> (transform, "BuildScalePanel").GetComponent<UIPanel> ();

        // Only z and w (clip width and height) are replaced with the real screen size; x and y
        // (the clip centre) are kept.
        Vector4 rs = panel.baseClipRegion;
        rs.z = Config.RealWidth;
        rs.w = Config.RealHeight;
        panel.baseClipRegion = rs;

        UIEventListener.Get (mBuildTransform.gameObject).onClick = OnClickMap;

        mBuildPrefab = Load ("PlaceBuild");

        mChange = UnityHelper.GetObject (transform, "UIPanel/Change");
        mBtnBack = UnityHelper.GetButton (mChange, "Back");
        EventDelegate.Add (mBtnBack.onClick, delegate () {
            ChangePage (-1);
        });

        mBtnNext = UnityHelper.GetButton (mChange, "Next");
        EventDelegate.Add (mBtnNext.onClick, delegate () {
            ChangePage (1);
        });
        mLbInfo = UnityHelper.GetLabel (mChange, "Info");
        mSprInfo = UnityHelper.GetSprite (mChange, "Sprite");
        UIEventListener.Get (mSprInfo.gameObject).onClick = OnOpenPagePopup;

        mHistoryPanel = UnityHelper.GetObject (transform, "UIPanel/RightPanel/HistoryPanel");
        mBtnHistory = UnityHelper.GetButton (transform, "UIPanel/RightPanel/btnHistory");
        EventDelegate.Add(mBtnHistory.onClick, delegate () {
            mHistoryPanel.SetActive(!mHistoryPanel.activeSelf);
        });
        mLbHistory = UnityHelper.GetLabel (mHistoryPanel.transform, "Desc/Label");
        UnityHelper.GetLabel (mHistoryPanel.transform, "lbTitle").text = XmlModel.GetLanguage ("place_battlelog");
        mLbNone = UnityHelper.GetLabel (mHistoryPanel.transform, "lbNone");
        mLbNone.text = XmlModel.GetLanguage ("place_none");
        UIEventListener.Get (UnityHelper.GetObject (mHistoryPanel.transform, "Box")).onClick = delegate (GameObject go) {
            mHistoryPanel.SetActive (false);
        };

        CreatBuilds ();

        // Any value of is_own other than 1 opens page 1; when is_own is 1, the user's own
        // region_id is opened instead.
        int page = mPlaceModel.cityData.is_own != 1 ? 1 : GlobalModel.GetUser ().region_id;
        mPlaceModel.RequestPlaceInfo (mPlaceModel.cityData.place_id, page);

        // Removing before adding keeps RandomShowMemo from being registered twice if a handler is
        // already present.
        UpdateManager.GetInstance ().RemoveTimerHandler (RandomShowMemo);
        UpdateManager.GetInstance ().AddTimerHandler (RandomShowMemo, 6f, -1);
        base.Start ();
    }
    protected override void OnDestroy () {
        // Clears the place data on the shared model and removes the observers added in Start.
        if (mPlaceModel != null) {
            mPlaceModel.placeList = null;
            mPlaceModel.cityData = null;
            mPlaceModel.RemoveObserver ("GetPlaceInfo", GetPlaceInfo);
            mPlaceModel.RemoveObserver ("BuyProtect", OnBattleFinish);
        }
        if (mBattleModel != null) {
            mBattleModel.RemoveObserver ("Finish", OnBattleFinish);
        }
        // UpdateTime is registered by StartUpdateTime, so it is removed here along with the memo
        // timer.
        UpdateManager.GetInstance ().RemoveTimerHandler (UpdateTime);
        UpdateManager.GetInstance ().RemoveTimerHandler (RandomShowMemo);
    }
    private void CreatBuilds () {
        // Markers are built once, and later pages only re-bind data and toggle visibility on them.
        mBuilds = new Dictionary<int, UIPlaceBuild> ();
        mDispalyBuilds = new List<UIPlaceBuild> ();
        List<XmlBuild> list = XmlModel.GetAll<XmlBuild> ();
        int num = 0;
        foreach (XmlBuild xml in list) {
            // Only ids strictly between 12000000 and 13000000 qualify; num counts just those, so
            // keys stay dense from 1.
            if (xml.id > 12000000 && xml.id < 13000000) {
                num++;
                mBuilds.Add (num, CreateBuild (xml));
            }
        }
    }

    private UIPlaceBuild CreateBuild (XmlBuild xml) {
        // The clone goes under mBuildTransform with unit scale, so it pans with the map at the x,
        // y given in its XmlBuild.
        GameObject go = GameObject.Instantiate<GameObject> (mBuildPrefab);
        go.transform.parent = mBuildTransform;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = new Vector3 (xml.x, xml.y);
        go.name = xml.key;
        // UIDragScrollView lets a drag that starts on a marker scroll the map instead of being
        // swallowed by the marker.
        go.AddComponent<UIDragScrollView> ();
        UIPlaceBuild build = go.GetComponent<UIPlaceBuild> ();
        build.xml = xml;
        return build;
    }

    private void RefreshBuild (PlaceValue[] list) {
        // A null list hides every marker and the page controls. Otherwise each key takes the first
        // PlaceValue with the same region_pos. For example, region_pos values 2 and 5 show markers
        // 2 and 5 and hide the rest.
        mDispalyBuilds.Clear ();
        mChange.SetActive (list != null);
        foreach (int i in mBuilds.Keys) {
            bool hide = true;
            if (list != null) {
                foreach (PlaceValue data in list) {
                    if (i == data.region_pos) {
                        mBuilds[i].Data = data;
                        hide = false;
                        break;
                    }
                }
            }
            mBuilds[i].gameObject.SetActive(!hide);
            if (!hide) {
                mDispalyBuilds.Add(mBuilds[i]);
            }
        }
        RefreshPage();
    }

    private void OnClickMap (GameObject go) {
        BuildMenuPopup.Close ();
    }

    public void OnDragMap (GameObject go, Vector2 delta) {
        // Each axis is checked on its own. With mMaxX 100, x at 95 and delta (10, 3), x would
        // reach 105, so x stays put while y still moves by 3.
        mPosDelta = delta;
        float x,y;
        Vector3 m_pos = mBuildTransform.localPosition;
        x = m_pos.x + mPosDelta.x;
        y = mBuildTransform.localPosition.y + mPosDelta.y;
        if (x < -mMaxX || x > mMaxX) {
            mPosDelta.x = 0;
        }
        if (y < -mMaxY || y > mMaxY) {
            mPosDelta.y = 0;
        }
        mBuildTransform.localPosition += (Vector3) mPosDelta;
    }

    private void OnDragEnd (GameObject go) {
        // The last delta is normalized, scaled by 10 and then by 10 again. A delta of (3,4)
        // becomes (0.6,0.8), then (6,8), so the target is 60 and 80 units away before each axis is
        // clamped to the bounds.
        Vector3 m_target = (Vector3) (mPosDelta.normalized * 10);
        float x,y;
        Vector3 m_pos = mBuildTransform.localPosition;
        x = m_pos.x + m_target.x * 10;
        y = mBuildTransform.localPosition.y + m_target.y * 10;
        if (x < -mMaxX) {
            x = -mMaxX;
        } else if (x > mMaxX) {
            x = mMaxX;
        }

        if (y < -mMaxY) {
            y = -mMaxY;
        } else if (y > mMaxY) {
            y = mMaxY;
        }
        mTarget.Set (x, y, 0);
        mTrigger = true;
    }

    private void SpringBuildTransform () {
        // Uses RealTime.deltaTime, and once the squared distance falls below 0.01 (within 0.1
        // units) it snaps to mTarget and ends the glide.
        float deltaTime = RealTime.deltaTime;
        Vector3 pos = NGUIMath.SpringLerp (mBuildTransform.localPosition, mTarget, 10, deltaTime);
        if ((pos - mTarget).sqrMagnitude < 0.01f) {
            pos = mTarget;
            mTrigger = false;
        }
        mBuildTransform.localPosition = pos;
    }

    // 城池内城防数据返回
    private void GetPlaceInfo (object data) {
        // Markers, page label and history are redrawn before the countdown restarts on the new
        // placeList.
        RefreshBuild (mPlaceModel.placeList);
        RefreshHistory (mPlaceModel.historyList);
        StartUpdateTime ();
        CloudAlert.Hide (null, 0.7f);
    }

    private void StartUpdateTime () {
        // Any existing countdown is dropped first, and a new one starts only when there is place
        // data, because UpdateTime walks placeList.
        UpdateManager.GetInstance ().RemoveTimerHandler (UpdateTime);
        if (mPlaceModel.placeList != null) {
            UpdateManager.GetInstance ().AddTimerHandler (UpdateTime, 1, -1);
        }
    }

    private void UpdateTime () {
        // Counts every entry's cold_time down by one per call, stopping at 0.
        foreach (PlaceValue value in mPlaceModel.placeList) {
            value.cold_time--;
            if (value.cold_time <= 0) {
                value.cold_time = 0;
            }
        }
    }

    // 战斗完毕刷新数据
    private void OnBattleFinish (object data) {
        // Reloads the page stored in curRegion; this handler serves both battle "Finish" and
        // "BuyProtect".
        mPlaceModel.RequestPlaceInfo (mPlaceModel.cityData.place_id, mPlaceModel.curRegion);
    }

    // 左右翻页判断
    private void ChangePage (int num) {
        // Pages outside 1..max_region are ignored: on page 1, Back gives 0 and sends no request.
        int page = mPlaceModel.curRegion + num;
        if (page < 1 || page > mPlaceModel.cityData.max_region) {
            return;
        }
        mPlaceModel.RequestPlaceInfo (mPlaceModel.cityData.place_id, page);
    }

    // 刷新翻页内容
    private void RefreshPage () {
        // Shows the place name, then "current/max" on a second line, e.g. "Name\n3/7".
        XmlBuild xml = XmlModel.Get<XmlBuild> (mPlaceModel.cityData.place_id);
        mLbInfo.text = xml.name + "\n" + mPlaceModel.curRegion + "/" + mPlaceModel.cityData.max_region;
    }

    private void OnOpenPagePopup (GameObject go) {
        PlacePagePopup.Show (ChangeOtherPage);
    }

    private void ChangeOtherPage (object data) {
        PlacePageData pageData = data as PlacePageData;
        // Unlike ChangePage, the page chosen in the popup is requested without a range check.
        mPlaceModel.RequestPlaceInfo (mPlaceModel.cityData.place_id, pageData.page);
    }

    private void RefreshHistory (PersonHistory[] list) {
        string str = string.Empty;
        // tid 1 and tid 2 each pick a language template by win 0 or 1, and each entry ends with a
        // blank line. Any other tid or win adds nothing.
        if (list != null) {
            foreach (PersonHistory data in list) {
                if (data.tid == 1) { // 攻占
                    if (data.win == 0) {
                        str += string.Format (XmlModel.GetLanguage ("place_tid1win0"), data.name) + "\n\n";
                    } else if (data.win == 1) {
                        str += string.Format (XmlModel.GetLanguage ("place_tid1win1"), data.name, data.silver, data.prestige) + "\n\n";
                    }
                } else if (data.tid == 2) { // 驻守
                    if (data.win == 0) {
                        str += string.Format (XmlModel.GetLanguage ("place_tid2win0"), data.name) + "\n\n";
                    } else if (data.win == 1) {
                        str += string.Format (XmlModel.GetLanguage ("place_tid2win1"), data.name, data.silver) + "\n\n";
                    }
                }
            }
        }
        // The "none" label is shown exactly when no entry produced text, including a null list.
        mLbNone.gameObject.SetActive (string.IsNullOrEmpty (str));
        mLbHistory.text = str;
    }

    private void RandomShowMemo () {
        if (mDispalyBuilds.Count == 0) {
            return;
        }
        // Random.Range with int bounds excludes the maximum, so the index runs from 0 to Count-1.
        mDispalyBuilds[(UnityEngine.Random.Range (0, mDispalyBuilds.Count))].ShowMemo ();
    }
}
