using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A row of the conscript list (Item/TrainSoldierListItemRenderer): the soldiers of one level, each
/// in its cell soldierN with its name, icon and number; a click on a cell raises "TrainPopup" with
/// that soldier.
/// </summary>
public class UITrainSoldierListItemRenderer : UIItemRenderer
{
    protected override void CommitData()
    {
        List<ArenaTrainSoldierValue> soldiers = mData as List<ArenaTrainSoldierValue>;
        for (int i = 0; i < soldiers.Count; i++)
        {
            ArenaTrainSoldierValue soldier = soldiers[i];
            Transform cell = transform.Find("soldier" + i);
            UnityHelper.GetLabel(cell, "lbName").text = soldier.xml.name;
            UnityHelper.GetSprite(cell, "Soldier").spriteName = soldier.xml.photo;
            UnityHelper.GetSprite(cell, "Background").spriteName = soldier.LevelBackground;
            UnityHelper.GetLabel(cell, "lbNum").text = StringHelper.FormatNumber(soldier.data.num);
            UnityHelper.GetObject(cell, "Lock").SetActive(soldier.data.isLock);
            UIEventListener.Get(cell.gameObject).onClick = (go) =>
            {
                AudioManager.PlayButtonSound();
                if (eventHandler != null)
                {
                    eventHandler(TrainingEventType.TRAIN_POPUP, soldier);
                }
            };
        }
    }
}
