/*
 * Holds one day button's index, page and display flags; an omitted index or page stays NIL (-1),
 * and a new button starts enabled.
 */
using UnityEngine;

public class DayBtnValue {
	public const int NIL = -1;

	public int index;
	public int page;
	public bool isSelect;
	public bool isRedPoint;
	public bool isEnable;

	public DayBtnValue(int index = NIL, int page = NIL){
		this.index = index;
		this.page = page;

		isSelect = false;
		isRedPoint = false;
		isEnable = true;
	}
}
