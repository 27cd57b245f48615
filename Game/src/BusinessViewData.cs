/*
 * Pairs a BusinessValue record with per-item UI selection and flag state.
 */
using UnityEngine;

public class BusinessViewData {
	public BusinessValue busValue;  // //数据
	public bool isSelect;   // 选中算法
	public bool isFlag;
	
	public BusinessViewData(){
		
	}
}
