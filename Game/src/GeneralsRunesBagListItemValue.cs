/*
 * Plain data holder carrying two rune bag type values, item1 and item2, with no behaviour.
 */
using UnityEngine;
using LitJson;

public class GeneralsRunesBagListItemValue {   
    public GeneralsRunesBagTypeValue item1;

    public GeneralsRunesBagTypeValue item2;
}
