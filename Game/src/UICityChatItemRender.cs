/*
 * Renders one chat line in the city chat list from a ChatValue held in mData. Start looks up the
 * child widgets once and fixes the message width. CommitData then lays out a channel badge and the
 * message. Channels 1 and 2 get a sprite badge and a color-tagged "name：message" body, and any
 * other channel shows the text-label badge with the raw message. An optional star-separated
 * showinfo string then appends to or replaces that text, and the sprite-in-label helper is
 * refreshed last.
 */
using UnityEngine;

public class UICityChatItemRender : UIItemRenderer
{
    private UILabel mLabelChannel;
    private UISprite mSpriteChannel;
    private UILabel mMessage;
    private UIAddSpriteAtLabel mSpriteLabel;

    protected override void Start()
    {
        mLabelChannel = UnityHelper.GetLabel(transform, "LabelChannel");
        mSpriteChannel = UnityHelper.GetSprite(transform, "SpriteChannel");
        mMessage = UnityHelper.GetLabel(transform, "Label");
        mLabelChannel.text = XmlModel.GetLanguage("city_system");

        mSpriteLabel = mMessage.GetComponent<UIAddSpriteAtLabel>();
        // Automatic refresh is turned off because CommitData calls Refresh itself once the final
        // text has been built.
        mSpriteLabel.refreshOnStart = false;
        // The message width follows the screen width, for example a RealWidth of 1334 gives 740.
        mMessage.width = (int)Config.RealWidth - 594;
        base.Start();
    }

    protected override void CommitData()
    {
        // mData must be a ChatValue; any other object makes the cast yield null and the channelId
        // check throws.
        ChatValue chatValue = mData as ChatValue;
        if (chatValue.channelId == 1)
        {
            mLabelChannel.gameObject.SetActive(false);
            mSpriteChannel.gameObject.SetActive(true);
            // The badge x is counted from the left side of the row, for example RealWidth 1334
            // gives -(814)/2 + 38 = -369, and the message then starts 30 units to the right at
            // -339.
            Vector3 pos = new Vector3(-(Config.RealWidth - 520) / 2 + 38, 0f);
			mSpriteChannel.spriteName = "chat_world";
            mSpriteChannel.width = 46;
            mSpriteChannel.height = 46;
            mSpriteChannel.transform.localPosition = pos;
            pos.x += 30;
            mMessage.transform.localPosition = pos;
            // The player name and message are escaped so any NGUI markup they contain shows
            // literally, and only the fixed color tag around the name takes effect.
            mMessage.text = "[00ff00]" + NGUIText.EscapeSymbols(chatValue.playerName) + "[-]：" + NGUIText.EscapeSymbols(chatValue.msg);
        }
        else if (chatValue.channelId == 2)
        {
            //家族
            mLabelChannel.gameObject.SetActive(false);
            mSpriteChannel.gameObject.SetActive(true);
            Vector3 pos = new Vector3(-(Config.RealWidth - 520) / 2 + 38, 0f);
            mSpriteChannel.spriteName = "chat_family";
            mSpriteChannel.width = 36;
            mSpriteChannel.height = 35;
            mSpriteChannel.transform.localPosition = pos;
            pos.x += 30;
            mMessage.transform.localPosition = pos;
            // With ischange 0 the message may be a coded system string split on '*', for example
            // "S*1*X" gives X plus the localized text, and "S*2*A*B" fills the two placeholders
            // with A and B. Any other shape falls back to the normal name and message line.
            if (chatValue.ischange == 0)
            {
                string[] vs = chatValue.msg.Split('*');
                if (vs.Length == 3 && vs[0] == "S" && vs[1] == "1") mMessage.text = vs[2] + XmlModel.GetLanguage("family_tianxiaSelfInWar");
                else if (vs.Length == 4 && vs[0] == "S" && vs[1] == "2") mMessage.text = string.Format(XmlModel.GetLanguage("family_circleCallMemberToHelp"), vs[2], vs[3]);
                else mMessage.text = "[0088ff]" + NGUIText.EscapeSymbols(chatValue.playerName) + "[-]：" + NGUIText.EscapeSymbols(chatValue.msg);
            }
            else
            {
                mMessage.text = "[0088ff]" + NGUIText.EscapeSymbols(chatValue.playerName) + "[-]：" + NGUIText.EscapeSymbols(chatValue.msg);
            }
        }
        else
        {
            mLabelChannel.gameObject.SetActive(true);
            mSpriteChannel.gameObject.SetActive(false);
            Vector3 pos;
            // A label wider than 68 is shifted right by half the excess, for example width 100
            // shifts by 16, and the message is placed half the label width plus 5 to the right of
            // the label's position.
            if (mLabelChannel.width > 68)
            {
                pos = new Vector3(-(Config.RealWidth - 520) / 2 + 38 + (mLabelChannel.width - 68) / 2, 0f);
            }
            else
            {
                pos = new Vector3(-(Config.RealWidth - 520) / 2 + 38, 0f);
            }
            mLabelChannel.transform.localPosition = pos;
            pos.x += mLabelChannel.width / 2 + 5;
            mMessage.transform.localPosition = pos;
            // Unlike channels 1 and 2, this text is not escaped, so markup inside msg is applied.
            mMessage.text = chatValue.msg;
        }

        if (chatValue.showinfo != null)
        {
            // showinfo holds '*'-separated fields whose first field is a type code. Types 2, 4, 5,
            // 6 and 7 append to the text built above, while 8, 9 and 10 replace it entirely.
            string[] vs = chatValue.showinfo.Split('*');
            if (vs.Length == 3 && vs[0] == "2")
            {
                //装备信息
                XmlEquip xml = XmlModel.Get<XmlEquip>(vs[2]);
                mMessage.text += " " + ColorConfig.QulityStr[xml.quality_id] + "[" + xml.item_name + "][-]";
            }

            if (vs.Length == 4 && vs[0] == "4")
            {
                mMessage.text += " " + string.Format(XmlModel.GetLanguage("city_wellcomegh2"), vs[1]) + "[-]";
            }

            if (vs[0] == "5")
            {
                XmlHoardReward xmlHoardReward = XmlModel.Get<XmlHoardReward>(vs[1]);

                mMessage.text += " " + string.Format(XmlModel.GetLanguage("treasuremap_join_tip2"), xmlHoardReward.hoard_name) + "[-]";
            }

            if (vs[0] == "6")
            {
                mMessage.text += " " + string.Format(XmlModel.GetLanguage("city_no1_online"), vs[1]) + "[-]";
            }

            // Code 7 starts a separate else-if chain, but since vs[0] holds one value, at most one
            // of the branches below runs.
            if (vs[0] == "7")
            {
                mMessage.text += " " + string.Format(XmlModel.GetLanguage("city_no2_online"), vs[1]) + "[-]";
            }
            else if (vs[0] == "8")
            {
                // vs[2] must split on '_' into at least five parts, for example "a_b_10_20_c"
                // shows the name, then "ab", then a colored "[X:10 Y:20]", then "c". The name
                // color depends on channel 1 as in the branches above.
                string[] spots = vs[2].Split('_');
                string str = chatValue.channelId != 1 ? "[0088ff]" + NGUIText.EscapeSymbols(chatValue.playerName) + "[-]：" :
                    "[00ff00]" + NGUIText.EscapeSymbols(chatValue.playerName) + "[-]：";
                mMessage.text = str + spots[0] + spots[1] + " [00ff00][X:" + spots[2] + " Y:" + spots[3] + "][-] " + spots[4];
            }
            else if (vs[0] == "9")
            {
                string str = chatValue.channelId != 1 ? "[0088ff]" + NGUIText.EscapeSymbols(chatValue.playerName) + "[-]：" :
                    "[00ff00]" + NGUIText.EscapeSymbols(chatValue.playerName) + "[-]：";
                // The two-character sequence backslash-n is replaced by two spaces before
                // escaping, which keeps the message on a single line.
                mMessage.text = str + NGUIText.EscapeSymbols(vs[2].Replace("\\n", "  "));
            }
            else if (vs[0] == "10")
            {
                // For code 10, vs[1] is a language key used as the format string and vs[2] holds
                // '#'-separated arguments. For "60_57", the parts are a text, a supermine id and
                // two coordinates, for example "P#M#12#34" builds the link
                // "[url=bigmap*12*34][X:12 Y:34][/url]".
                if (vs[1] == "60_57")
                {
                    string[] has = vs[2].Split('#');
                    XmlSupermine mine = XmlModel.Get<XmlSupermine>(has[1]);
                    string url = "[url=bigmap*" + has[2] + "*" + has[3] + "][X:" + has[2] + " Y:" + has[3] + "][/url]";
                    mMessage.text = string.Format(XmlModel.GetLanguage(vs[1]), has[0], mine.name, url);
                }
                else if (vs[1].Equals("60_32"))
                {

                    // The first '#' part is turned into a building name through the
                    // "bigmap_dajianzhu_" language key, and the second part is passed as it is.
                    mMessage.text = string.Format(XmlModel.GetLanguage(vs[1]), XmlModel.GetLanguage("bigmap_dajianzhu_" + vs[2].Split('#')[0]), vs[2].Split('#')[1]);
                }
                else if (vs[1].Equals("60_34"))
                {

                    mMessage.text = string.Format(XmlModel.GetLanguage(vs[1]), vs[2].Split('#')[0], XmlModel.GetLanguage("bigmap_dajianzhu_" + vs[2].Split('#')[1]));
                }
                else
                {
                    // The string array binds to the params object[] of string.Format, so each '#'
                    // piece becomes its own format argument.
                    mMessage.text = string.Format(XmlModel.GetLanguage(vs[1]), vs[2].Split('#'));
                }
            }
        }
        // Refresh runs last so the sprite-in-label processing sees the final text from every
        // branch.
        mSpriteLabel.Refresh();
    }
}
