/*
 * Queues green floating text so that at most three labels animate at once. Show builds a
 * UINewBattleLabel from the shared prefab. While fewer than three are listed, it pushes the
 * existing ones up by the new label's height plus 10 and starts the new one at the origin; any
 * further labels are added hidden. Each label's finish callback reaches OnHandler, which removes
 * the front entry and starts the next waiting label. The list is static and shared by every
 * caller.
 */
using System.Collections.Generic;
using UnityEngine;

public class UINewGreenLabel : MonoBehaviour
{    
   /// <summary>
   /// 计数器
   /// </summary>
    private static int count = 0;
    /// <summary>
    /// 绿色文本预设上面的文本组件
    /// </summary>
    public UILabel label;
    /// <summary>
    /// 记录需要飘出来的文本   数量大于3时 记录之后的4条
    /// </summary>
    static List<UINewBattleLabel> listLabel;

    protected virtual void Start()
    {

    }


    protected virtual void OnDestroy()
    {

    }

    /// <summary>
    /// A value of 1 is ignored. Any other value, such as the 2 sent when a fade ends, advances the
    /// queue by removing the front entry; this assumes labels finish in the order they were added.
    /// </summary>
    static void OnHandler(object data)
    {
        int result = (int)data;
        if (result==1)//正在动作
        {
        }
        else//动作完毕
        {
            if (listLabel.Count>0)
            {
                listLabel.RemoveAt(0);

                // A hidden label sits at index 2 only after the removal. It is shown at the
                // origin, and the two above it rise by its height plus 10; for example, a 40-high
                // label lifts each of them by 50.
                if (listLabel.Count > 2)
                {
                    listLabel[2].gameObject.SetActive(true);

                    //高度
                    float posY0;
                    float posY1;
                    

                    posY0 = listLabel[0].transform.localPosition.y + listLabel[2].Height + 10f;

                    posY1 = listLabel[1].transform.localPosition.y + listLabel[2].Height + 10f; ;
                    


                    listLabel[0].transform.localPosition = new Vector3(0, posY0, 0);
                    listLabel[1].transform.localPosition = new Vector3(0, posY1, 0);
                    listLabel[2].transform.localPosition = Vector3.zero;

                    listLabel[2].StartTween();

                    
                }
            }
        } 
    }

    public  static void Show(string text, Color color, Transform parent, Vector3 pos,int fontSize=45,float life=1)
    {
        
        GameObject prefab = AssetManager.LoadAtCommon("NewBattleLabel");
        if (prefab == null)
        {
            return;
        }
        if (parent == null && UIRoot.list.Count > 0)
        {
            parent = UIRoot.list[0].transform;
        }

        GameObject go = Object.Instantiate(prefab) as GameObject;
        go.transform.parent = parent;
        go.transform.localScale = Vector3.one;
        UINewBattleLabel newBattleLabel = go.GetComponent<UINewBattleLabel>();
        if (listLabel==null)
        {
            listLabel = new List<UINewBattleLabel>();
            
        }
        if (listLabel.Count<3)
        {
           

            newBattleLabel.Handler = OnHandler;
            newBattleLabel.label.color = color;
            newBattleLabel.label.text = text;
            newBattleLabel.label.fontSize = fontSize;
            // Only the first label uses pos. Later ones start at the origin and push every listed
            // label up, with x reset to 0.
            if (listLabel.Count==0)
            {
                newBattleLabel.transform.localPosition = pos;
            }
            else
            {
                for (int i = 0; i < listLabel.Count; i++)
                {
                float  posY = listLabel[i].transform.localPosition.y + newBattleLabel.Height + 10f;
                  listLabel[i].transform.localPosition = new Vector3(0,posY,0);
                }
                newBattleLabel.transform.localPosition = new Vector3(0,0,0);
            }

            listLabel.Add(newBattleLabel);
            newBattleLabel.StartTween(1.0f, life);
        }
        else
        {
            // Overflow labels keep their handler and wait inactive in the list until OnHandler
            // activates them one at a time. This path does not check UINewBattleLabel's live
            // count.
            newBattleLabel.label.color = color;
            newBattleLabel.label.text = text;
            newBattleLabel.label.fontSize = fontSize;
            newBattleLabel.Handler = OnHandler;
            listLabel.Add(newBattleLabel);
            newBattleLabel.gameObject.SetActive(false);
        } 
    }
}
