/*
 * Holds a slot light's id and play flag; the id's remainder by two picks the image and frame.
 */
using UnityEngine;

public class SlotLightValue
{
    public int id;      //卡牌id  
    public bool isPlay; //是否播放卡牌动画

    public SlotLightValue()
    {
        this.id = 0;
        this.isPlay = false;
    }
    static string[] img = { "slot_light_yellow", "slot_light_white" };

    public string Icon
    {
        get
        {
            // Even ids give "slot_light_yellow" and odd ids "slot_light_white"; id 3 gives white
            // and frame 1.
            return img[this.id % img.Length];
        }
    }

    public int CurrentFrame
    {
        get
        {
            return (id % img.Length);
        }
    }
}
