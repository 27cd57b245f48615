/*
 * Drives an account-binding popup. Start fills the tip text and wires the confirm, reward and
 * close buttons. SetView then receives a bind state as a boxed int and switches the labels and
 * which button can be pressed: with state 0 the tip shows, confirm is enabled and reward is
 * disabled, and any other value reverses this. Closing plays a sound and removes the popup's own
 * game object through PopupManager.
 */
using UnityEngine;

namespace SLGLibrary
{
    class LBindAccountPopup : LSharpBehaviour
    {

        /// <summary>
        /// These are the values SetView expects, but SetView tests the literal 0, so Binded and any
        /// other nonzero value take the bound branch.
        /// </summary>
        public const int NotBind = 0, Binded = 1;
        private int mBindState = 0;

        private UIButton mBtnConfirm;
        private UIButton mBtnGetReward;

        protected override void InitLSharp(object data)
        {
            base.InitLSharp(data);
        }

        protected override void Start()
        {
            UILabel lbGetTip = UnityHelper.GetLabel(transform, "lbGetTip");
            lbGetTip.text = XmlModel.GetLanguage("set_getgemtip");

            UIButton btnConfirm = UnityHelper.GetButton(transform, "btnConfirm");
            EventDelegate.Add(btnConfirm.onClick,OnBindAccount);

            UIButton btnGetReward = UnityHelper.GetButton(transform, "btnGetReward");
            EventDelegate.Add(btnGetReward.onClick,OnGetReward);

            UIButton button = UnityHelper.GetButton(transform, "btnClose");
            EventDelegate.Add(button.onClick, OnClose);

            base.Start();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        public void SetView(object obj)
        {
            // The argument must be a boxed int, because the unboxing cast throws for null or for
            // any other type.
            int bindState = (int)obj;
            mBindState = bindState;
            bool active = 0 == mBindState ? true : false;
            UnityHelper.GetObject(transform, "lbGetTip").SetActive(active);

            UILabel lbName = UnityHelper.GetLabel(transform, "btnConfirm/lbName");
            lbName.text = XmlModel.GetLanguage(active ? "com_confirm" : "set_isbinded");
            UILabel lbName2 = UnityHelper.GetLabel(transform, "btnGetReward/lbName");
            lbName2.text = XmlModel.GetLanguage(active ? "set_notbind" : "activity_canget");

            // The button references are cached here rather than in Start, so these fields are only
            // set after SetView has run once.
            mBtnConfirm = UnityHelper.GetButton(transform, "btnConfirm");
            mBtnConfirm.isEnabled = active;
            mBtnGetReward = UnityHelper.GetButton(transform, "btnGetReward");
            mBtnGetReward.isEnabled = !active;
        }

        public void OnClose()
        {
            AudioManager.PlayCloseSound();
            PopupManager.RemovePopup(gameObject);
        }

        public void OnBindAccount()
        {
            AudioManager.PlayButtonSound();
            // The toggles are checked in order, so when both are on only the first branch runs;
            // with neither selected, an alert asks the user to choose one.
            if (UnityHelper.Get<UIToggle>(transform, "btnFacebook").value)
            {
                Logger.Log("Facebook Login");
                return;
            }
            if (UnityHelper.Get<UIToggle>(transform, "btnGoolePlay").value)
            {
                Logger.Log("GoolePlay Login");
                return;
            }
            LabelAlert.Show(XmlModel.GetLanguage("set_notselecttip"));
        }

        public void OnGetReward()
        {
            AudioManager.PlayButtonSound();
            Logger.Log("OnGetReward");
        }

    }
}
