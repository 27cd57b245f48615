/*
 * Shows a world boss rules and rewards popup. Start finds the labels, tab sprites, close button
 * and award list under this transform, fills the texts from language keys and hooks up the click
 * handlers. Each of the four tab handlers sets a shared status value (1 to 4) on the
 * WorldBossRulePopup script and calls changeStatus. changeStatus greys all tabs, whitens the
 * selected one and refills the list through changeAward. Close clears the static instance and
 * removes the popup.
 */
using UnityEngine;
using SLGLibrary;

namespace SLGLibrary {
  internal class LWorldBossRulePopup : LSharpBehaviour {
    private UIButton _Btn_close;
    private UILabel _Lbl_awardTitle;
    private UILabel _Lbl_level100;
    private UILabel _Lbl_level60;
    private UILabel _Lbl_level80;
    private UILabel _Lbl_level90;
    private UILabel _Lbl_rule;
    private UILabel _Lbl_ruleTitle;
    private UIListContent _List;
    /// <summary>
    /// Holds the selected-tab status used by every handler; it is assigned from mScript in
    /// InitLSharp, so the handlers need that call to have run first.
    /// </summary>
    private WorldBossRulePopup _Main;
    private UISprite _Tab_level100;
    private UISprite _Tab_level60;
    private UISprite _Tab_level80;
    private UISprite _Tab_level90;

    protected override void InitLSharp(object data) {
      base.InitLSharp(data);
      _Main = mScript as WorldBossRulePopup;
    }

    protected override void Start() {
      _Lbl_ruleTitle = UnityHelper.GetLabel(transform, "Lbl_ruleTitle");
      _Lbl_rule = UnityHelper.GetLabel(transform, "Lbl_rule");
      _Lbl_awardTitle = UnityHelper.GetLabel(transform, "Lbl_awardTitle");
      _Lbl_level60 = UnityHelper.GetLabel(transform, "Tab_level60/Label");
      _Lbl_level80 = UnityHelper.GetLabel(transform, "Tab_level80/Label");
      _Lbl_level90 = UnityHelper.GetLabel(transform, "Tab_level90/Label");
      _Lbl_level100 = UnityHelper.GetLabel(transform, "Tab_level100/Label");
      _Lbl_ruleTitle.text = XmlModel.GetLanguage("worldboss_bossRuleTitle");
      // The language text stores line breaks as a backslash followed by n, and Replace turns each
      // into a real newline for the label.
      _Lbl_rule.text = XmlModel.GetLanguage("worldboss_bossRule").Replace("\\n", "\n");
      _Lbl_awardTitle.text = XmlModel.GetLanguage("worldboss_bossAwardTitle");
      _Lbl_level60.text = XmlModel.GetLanguage("worldboss_bossAward60");
      _Lbl_level80.text = XmlModel.GetLanguage("worldboss_bossAward80");
      _Lbl_level90.text = XmlModel.GetLanguage("worldboss_bossAward90");
      _Lbl_level100.text = XmlModel.GetLanguage("worldboss_bossAward100");
      _Btn_close = UnityHelper.GetButton(transform, "Btn_close");
      _Tab_level60 = UnityHelper.GetSprite(transform, "Tab_level60");
      _Tab_level80 = UnityHelper.GetSprite(transform, "Tab_level80");
      _Tab_level90 = UnityHelper.GetSprite(transform, "Tab_level90");
      _Tab_level100 = UnityHelper.GetSprite(transform, "Tab_level100");
      _List = UnityHelper.GetObject(transform, "ListAward/List").GetComponent<UIListContent>();
      _List.ItemRenderer = AssetManager.LoadAtModule("WorldBossAwardItemRenderer", "WorldBoss");
      // The list starts empty and stays so until a status is applied through a tab click or
      // CommitData.
      _List.DataProvider = new ListCollection();
      EventDelegate.Add(_Btn_close.onClick, Close);
      UIEventListener.Get(_Tab_level60.gameObject).onClick = OnClick60;
      UIEventListener.Get(_Tab_level80.gameObject).onClick = OnClick80;
      UIEventListener.Get(_Tab_level90.gameObject).onClick = OnClick90;
      UIEventListener.Get(_Tab_level100.gameObject).onClick = OnClick100;
      base.Start();
    }

    /// <summary>
    /// Returns early when this tab is already selected, so a repeated click does not rebuild the
    /// list.
    /// </summary>
    private void OnClick60(GameObject go) {
      if (_Main.status == 1)
        return;
      _Main.status = 1;
      changeStatus();
    }

    private void OnClick80(GameObject go) {
      if (_Main.status == 2)
        return;
      _Main.status = 2;
      changeStatus();
    }

    private void OnClick90(GameObject go) {
      if (_Main.status == 3)
        return;
      _Main.status = 3;
      changeStatus();
    }

    private void OnClick100(GameObject go) {
      if (_Main.status == 4)
        return;
      _Main.status = 4;
      changeStatus();
    }

    private void changeStatus() {
      // Resetting every tab to grey first means only the selected tab ends up white; a status
      // outside 1 to 4 leaves all four grey while the list is still refilled.
      _Tab_level60.color = Color.gray;
      _Tab_level80.color = Color.gray;
      _Tab_level90.color = Color.gray;
      _Tab_level100.color = Color.gray;
      _List.DataProvider.Clear();
      switch (_Main.status) {
        case 1:
          _Tab_level60.color = Color.white;
          break;
        case 2:
          _Tab_level80.color = Color.white;
          break;
        case 3:
          _Tab_level90.color = Color.white;
          break;
        case 4:
          _Tab_level100.color = Color.white;
          break;
      }
      changeAward();
    }

    private void changeAward() {
      _List.DataProvider.Clear();
      // Each status owns ten consecutive reward ids: id = (status - 1) * 10 + i + 1, so status 2
      // loads ids 11 to 20 and status 4 loads ids 31 to 40.
      for (var i = 0; i < 10; i++) {
        var xmlWorldBossReward = XmlModel.Get("XmlWorldBossReward", (_Main.status - 1) * 10 + i + 1) as XmlWorldBossReward;
        _List.DataProvider.Add(xmlWorldBossReward);
      }
    }

    /// <summary>
    /// Redraws the tabs and the reward list for whatever status is already stored on the main
    /// script.
    /// </summary>
    protected void CommitData() {
      changeStatus();
    }

    private void Close() {
      AudioManager.PlayCloseSound();
      // Clears the static instance before the popup object is removed.
      WorldBossRulePopup.mInstance = null;
      PopupManager.RemovePopup(gameObject, true);
    }

    protected override void OnDestroy() {
    }
  }
}
