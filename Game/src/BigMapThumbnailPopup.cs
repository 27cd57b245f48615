/*
 * Shows a thumbnail of the whole big map and turns clicks on it into map jumps. Clicks on a region
 * sprite, on the player's castle flag, or on any point of the texture each call the model's
 * MoveToCell and then destroy the popup. The map is treated as 401 cells per axis, spread over the
 * texture minus a 20-pixel margin, with cell rows growing downward. A toggle shows or hides a
 * resource overlay and swaps the title.
 */
using UnityEngine;
using System;
using ProtoBuf;

public class BigMapThumbnailPopup : UIScriptBehaviour {
  private UILabel mTitle;
  private UITexture mTexture;
  private GameObject mFlag;
  private UILabel mFlagLabel;
  private GameObject mResource;
  private UISprite mToggleSprite;
  /// <summary>
  /// Usable map area in texture units (texture size minus 20); it is set in Start and used by both
  /// Initialize and OnClickMap.
  /// </summary>
  private int width;
  private int height;

  private BigMapModel mModel;

  protected override void Start() {
    mTitle = UnityHelper.GetLabel(this.transform, "Title");
    mTitle.text = XmlModel.GetLanguage("bigmap_shijieditu");
    mTexture = UnityHelper.Get<UITexture>(this.transform, "Texture");
    mFlag = UnityHelper.GetObject(this.transform, "Flag");
    mFlagLabel = UnityHelper.GetLabel(mFlag, "Label");
    mResource = UnityHelper.GetObject(this.transform, "Resource");
    mToggleSprite = UnityHelper.GetSprite(this.transform, "Toggle/Sprite");
    mModel = ModelManager.GetModel<BigMapModel>();

    GameObject parts = UnityHelper.GetObject(this.transform, "Parts");
    // Every region sprite under "Parts" is clickable, and its object name must carry the target
    // cell as "x,y" for OnClickBuild.
    foreach (UISprite part in parts.GetComponentsInChildren<UISprite>()) {
      UIEventListener.Get(part.gameObject).onClick = OnClickBuild;
    }
    GameObject mine = UnityHelper.GetObject(this.transform, "Flag/Label");
    UIEventListener.Get(mine).onClick = OnClickMine;
    GameObject bg = UnityHelper.GetObject(this.transform, "Background");
    UIButton toggle = UnityHelper.GetButton(this.transform, "Toggle");
    UIButton quest = UnityHelper.GetButton(this.transform, "Quest");
    UIButton close = UnityHelper.GetButton(this.transform, "Close");
    EventDelegate.Add(toggle.onClick, OnClickToggle);
    EventDelegate.Add(quest.onClick, OnClickQuest);
    EventDelegate.Add(close.onClick, OnClickClose);
    UIEventListener.Get(bg).onClick = OnClickBg;
    UIEventListener.Get(mTexture.gameObject).onClick = OnClickMap;
    UnityHelper.SetLabelText(mFlag.transform, "Label", "bigmap_nidechengbao");

    base.Start();
    // The size must be computed before Initialize, which places the flag with it.
    width = mTexture.width - 20;
    height = mTexture.height - 20;
    Initialize();
  }

  private void Initialize() {
   BigMapMainCityInfoListValue mainCity = mModel.GetMainCity();
    Vector3 position = new Vector3();
    // Cell to local position with the origin at the texture centre. Example: width 580 and city x
    // 100 give 100/401*580 - 290 ≈ -145.3. y is negated because cell rows grow downward while
    // local y grows upward.
    position.x = (((float)mainCity.x) / 401) * width - width / 2f;
    position.y = -(((float)mainCity.y) / 401) * height + height / 2f;
    Vector3 localPosition = new Vector3();
    // The label sits 12 units right of the flag, unless the flag is at x 200 or more; it then
    // moves to the left by its own width plus 12.
    localPosition.x = position.x >= 200 ? -12 - mFlagLabel.width : 12;
    mFlag.transform.localPosition = position;
    mFlagLabel.transform.localPosition = localPosition;
  }

  private void OnClickBuild(GameObject go) {
    // The name must hold two integers separated by a comma, as in "120,45".
    string[] indexes = go.name.Split(',');
    mModel.MoveToCell(int.Parse(indexes[0]), int.Parse(indexes[1]));
    OnClickClose();
  }

  private void OnClickMine(GameObject go) {
    BigMapMainCityInfoListValue mainCity = mModel.GetMainCity();
    mModel.MoveToCell(mainCity.x, mainCity.y);
    OnClickClose();
  }

  private void OnClickToggle() {
    AudioManager.PlayButtonSound();
    if (mResource.activeSelf) {
      mToggleSprite.spriteName = "thumbnail_toggle";
      mTitle.text = XmlModel.GetLanguage("bigmap_shijieditu");
      mResource.SetActive(false);
    }
    else {
      mToggleSprite.spriteName = "thumbnail";
      mTitle.text = XmlModel.GetLanguage("bigmap_ziyuanditu");
      mResource.SetActive(true);
    }
  }

  private void OnClickQuest() {
    AudioManager.PlayButtonSound();
    GameObject prefab = AssetManager.LoadAtModule("BigMapHelperPopup", "BigMap");
    GameObject go = NGUITools.AddChild(this.transform.parent.gameObject, prefab);

    OnClickClose();
  }

  private void OnClickMap(GameObject go) {
    Vector3 position = new Vector3();
    // Turns the mouse's screen position into texture coordinates with the origin at the top-left
    // and y growing downward, to match cell rows.
    position.x = Input.mousePosition.x * Config.ScreenScale - Config.RealWidth / 2f + 320;
    position.y = -Input.mousePosition.y * Config.ScreenScale + Config.RealHeight / 2f + 320;
    // Divides by texture units per cell; for example, with width 580, position.x 290 gives 290 /
    // (580/401) = 200.5, which floors to cell 200.
    int x = Mathf.FloorToInt(position.x / (width / 401f));
    int y = Mathf.FloorToInt(position.y / (height / 401f));
    mModel.MoveToCell(x, y);
    OnClickClose();
  }

  private void OnClickBg(GameObject go) {
    OnClickClose();
  }

  private void OnClickClose() {
    AudioManager.PlayCloseSound();
    // Destroys the popup rather than hiding it, so each opening builds a fresh one and runs Start
    // again.
    GameObject.Destroy(this.gameObject);
  }
}
