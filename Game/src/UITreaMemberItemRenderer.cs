/*
 * Row for one slot of a treasure-map team. CommitData shows a filled slot with its role, avatar,
 * name and power, or calls Default for an empty slot, which shows an invite button that only a
 * team leader can press. Kick, invite and drag-end actions go to the list's eventHandler as
 * "TeamBreak", "Invide" and "ChangePosition", and a kick is confirmed by an alert first.
 */
using UnityEngine;

public class UITreaMemberItemRenderer : UIItemRenderer {
	
	public const int LEADER = 1;
	
	/// <summary>
	/// 该队伍成员的类型
	/// </summary>
	private UILabel mLbType;
	
	private string DEFAULT_TYPE;
	
	private string LEADER_TYPE;
	
	/// <summary>
	/// 玩家的头像
	/// </summary>
	private UISprite mHead;
	
	/// <summary>
	/// 踢按钮
	/// </summary>
	private UIButton mBtnKick;
	
	/// <summary>
	/// 玩家名字
	/// </summary>
	private UILabel mLbName;
	
	private UISprite mSprNameBg;
	
	/// <summary>
	/// 邀请按钮
	/// </summary>
	private UIButton mBtnInvide;
	
	/// <summary>
	/// 显示玩家的战力
	/// </summary>
	private UILabel mLbPower;
	
	private UIDragDropItem mDragComponent;
	
	protected override void Start() {
		mLbType = UnityHelper.GetLabel(transform, "lbType");
		mHead = UnityHelper.GetSprite(transform, "Head");
		mBtnKick = UnityHelper.GetButton(transform, "btnClose");
		// The kick is sent only when the player confirms with the right button.
		EventDelegate.Add(mBtnKick.onClick, () => {
			Alert.Show(XmlModel.GetLanguage("treasuremap_kick_member"), XmlModel.GetLanguage("com_tips"), Alert.ALERT_TWO_BUTTON, null,
				(select) => {
					if (Alert.RIGHT == select && null != eventHandler) {
						eventHandler("TeamBreak", mData);
					}
				});
		});
		mLbName = UnityHelper.GetLabel(transform, "lbName");
		
		DEFAULT_TYPE = XmlModel.GetLanguage("treasuremap_member");
		LEADER_TYPE = XmlModel.GetLanguage("treasuremap_leader");
		
		mSprNameBg = UnityHelper.GetSprite(mLbName, "background");
		
		mBtnInvide = UnityHelper.GetButton(transform, "btnInvide");
		EventDelegate.Add(mBtnInvide.onClick, () => {
			AudioManager.PlayButtonSound();
			if (null != eventHandler) {
				eventHandler("Invide", null);
			}
		});
		UnityHelper.GetLabel(mBtnInvide, "Label").text = XmlModel.GetLanguage("treasuremap_invide");
		
		mBtnInvide.gameObject.SetActive(true);
		
		mLbPower = UnityHelper.GetLabel(transform, "lbPower");
		mLbPower.gameObject.SetActive(false);
		
		mDragComponent = GetComponent<UIDragDropItem>();
		// Dragging is switched off here and again in CommitData and Default, so the ChangePosition
		// handler only fires if other code enables this component.
		mDragComponent.enabled = false;
		
		UIEventListener.Get(gameObject).onDragEnd = (go) => {
			if (null != eventHandler && mDragComponent.enabled) {
				TreasureMapUserValue userValue = mData as TreasureMapUserValue;
				// Carries this row's transform together with the member's userId and current pos.
				TreasureMapChangePosValue val = new TreasureMapChangePosValue(transform, userValue.userId, userValue.pos);
				eventHandler("ChangePosition", val);
			}
		};
		
		base.Start();
	}
	
	protected override void CommitData() {
		TreasureMapUserValue userValue = mData as TreasureMapUserValue;
		if (userValue.isEmpty) {
			Default(userValue.isSelfLeader);
			return;
		}
		
		mLbType.text = LEADER == userValue.leader ? LEADER_TYPE : DEFAULT_TYPE;
		
		// Avatar sprites are named "h" plus avatarId, for example "h3".
		mHead.spriteName = "h" + userValue.avatarId;
		
		// The kick button appears only on non-leader members, and only when the local player leads
		// the team.
		mBtnKick.gameObject.SetActive(LEADER != userValue.leader && userValue.isSelfLeader);
		
		mLbName.text = userValue.nickName;
		
		mSprNameBg.enabled = true;
		
		mBtnInvide.gameObject.SetActive(false);
		
		mLbPower.gameObject.SetActive(true);
		
		mLbPower.text = userValue.power.ToString();
		
		mDragComponent.enabled = false;
	}
	
	/// <summary>
	/// 默认展示
	/// </summary>
	public void Default(bool isSelfLeader) {
		mLbType.text = DEFAULT_TYPE;
		
		mHead.spriteName = string.Empty;
		
		mBtnKick.gameObject.SetActive(false);
		
		mLbName.text = string.Empty;
		
		mSprNameBg.enabled = false;
		
		mBtnInvide.gameObject.SetActive(true);
		// An empty slot's invite button is visible to everyone but can be pressed only by the
		// leader.
		mBtnInvide.isEnabled = isSelfLeader;
		
		mLbPower.gameObject.SetActive(false);
		
		mDragComponent.enabled = false;
	}
}
