/*
 * Client model for protocol group 27 of the alchemy feature. Each Request method pushes a socket
 * message, and the matching callback runs ActionResult.Check before it updates cached state and
 * notifies observers by string key. mTalchemyValue, set by the open reply (27,1), is ticked once
 * per second by UpdateGetTimer, which counts timers down, picks the soonest entry, sets
 * isShowPoint and lets UpdateStatus place or remove tip renderers on the home screen.
 * listMaterial, filled by the bag reply (27,5), backs GetMaterialNum. Several callbacks re-request
 * the open or bag data after a success so that cached state and listeners stay current.
 */
using System.Collections.Generic;
using UnityEngine;

public class AlchemyModel : Model
{
    private SocketManager mSocketManager;
	
	/// <summary>
	/// Material stock from the last bag reply; GetMaterialNum reads it and GetAllMaterialCallback
	/// replaces it as a whole.
	/// </summary>
	public List<TalchemyMedicineInfoListValue> listMaterial;

	public int getting_material_id;
	public int medicine_id;
	public int material_id;
	
	public CommonRewardValue material_value;
	
    //Alchemy
    
    #region 装配
	
	private TalchemyInfoListValue mProgressValue;
		
    private UIAlchemyProgressRender mProgressRender;
	private UIAlchemyFinishRender mFinishRender;
	private UIAlchemyIdleRender mIdleRender;

    /// <summary>
    /// Set by UpdateGetTimer when a timer has finished, robbing is available, or a furnace slot is
    /// unused.
    /// </summary>
    public bool isShowPoint = false;
	public readonly int[] intPrice = new int[]{50,100,150};

	public bool isFirst = true;
	
	/// <summary>
	/// Last open reply; several callbacks change it in place and then redraw through
	/// RefreshOpenAlchemy.
	/// </summary>
	public TalchemyInfoValue mTalchemyValue;
	/// <summary>
	/// Id from the last RequestGetAndFast, used by DeleteMaterial to know which entry to drop.
	/// </summary>
	private string mMaterial_id;	
	private TalchemyMedicineInfoValue mMedicineInfoValue;
	
	/// <summary>
	/// Rob list from the last 27,7 reply; RobAddTimesCallback changes its counters, so it needs a
	/// prior open-rob reply.
	/// </summary>
	private TalchemyMulctListValue mMulctListValue;
	
    public AlchemyModel()
    {
        mSocketManager = SocketManager.GetInstance();
		
        listMaterial = new List<TalchemyMedicineInfoListValue>();        
				
		// 天界·打开[LOGIN]->(27,1)
		mSocketManager.RegisterProtocol(27, 1, typeof(TalchemyInfoValue));
		mSocketManager.RegisterCallback(27, 1, OpenAlchemyCallback,true);

		//天界·増加炼金炉(27,2)
		mSocketManager.RegisterProtocol(27, 2, typeof(ActionResult));
		mSocketManager.RegisterCallback(27, 2, AddAlchemyCallback,true);

		//天界·副本制药(27,3)
		mSocketManager.RegisterProtocol(27, 3, typeof(ActionResult));
		mSocketManager.RegisterCallback(27, 3, MakeMaterialCallback,true);

		//天界·领取&加速(27,4)
		mSocketManager.RegisterProtocol(27, 4, typeof(ActionResult));
		mSocketManager.RegisterCallback(27, 4, GetAndFastCallback,true);

		//天界·背包(27,5)
		mSocketManager.RegisterProtocol(27, 5, typeof(TalchemyMedicineInfoValue));
		mSocketManager.RegisterCallback(27, 5, GetAllMaterialCallback,true);

		//天界·天界制药(27,6)
		mSocketManager.RegisterProtocol(27, 6, typeof(ActionResult));
		mSocketManager.RegisterCallback(27, 6, MakeMedicineCallback,true);

		//天界·打开抢夺药材(27,7)
		mSocketManager.RegisterProtocol(27, 7, typeof(TalchemyMulctListValue));
		mSocketManager.RegisterCallback(27, 7, OpenRobMaterialCallback,true);

		//天界·抢夺药材(27,8)
		mSocketManager.RegisterProtocol(27, 8, typeof(ActionResult));
		mSocketManager.RegisterCallback(27, 8, RobAddTimesCallback,true);

		//天界掠夺（27,9）
		mSocketManager.RegisterProtocol(27, 9, typeof(TalchemySnatchMulctValue));
		mSocketManager.RegisterCallback(27, 9, RobOnesCallback,true);

		//激活炉子(27,10 )
		mSocketManager.RegisterProtocol(27, 10, typeof(ActionResult));
		mSocketManager.RegisterCallback(27, 10, ActivationSlotCallback,true);
		
		//(27,11 )
		mSocketManager.RegisterProtocol(27, 11, typeof(ActionResult));
		mSocketManager.RegisterCallback(27, 11, ClearSlotsTimeCallback,true);
	}
	
	public void RequestOpenAlchemy() {
		mSocketManager.PushMessage(27, 1, null);
	}
	
	private void OpenAlchemyCallback(ASObject response, ASObject request) {
		
		TalchemyInfoValue result = response["data"] as TalchemyInfoValue;
		
        if (ActionResult.Check(result.actionResult, false, true)) {
			mTalchemyValue = result;
			
			// Removing the handler before adding it keeps repeated opens from stacking several
			// one-second timers.
			UpdateManager.GetInstance().RemoveTimerHandler(UpdateGetTimer);
			
			// One immediate tick makes the progress entry and isShowPoint current before observers
			// are notified.
			UpdateGetTimer();			
			
			UpdateManager.GetInstance().AddTimerHandler(UpdateGetTimer, 1, -1);
			
			NotifyAnObserver("open_Alchemy", result);
		}
	}
	
	/// <summary>
	/// Assumes mTalchemyValue is set, which holds because the timer is only added after the open
	/// reply stores it.
	/// </summary>
	private void UpdateGetTimer()
	{
		int idleshed = 0;
		int idlenums = 0;
		// Each entry with a positive Time loses one second; finished entries are clamped at 0 and
		// counted. mProgressValue ends up as the entry with the smallest Time. For example, shed 3
		// with entries at 0 and 40 gives one finished entry, one unused shed, and the entry at 0
		// as progress.
		if(mTalchemyValue.List_vo != null && mTalchemyValue.List_vo.Length > 0){
			mProgressValue = mTalchemyValue.List_vo[0];
		for(int i = 0; i < mTalchemyValue.List_vo.Length; i++) {
			if(mTalchemyValue.List_vo[i].Time <= 0) {
				mTalchemyValue.List_vo[i].Time = 0;
				idleshed++;
			}else{
			  mTalchemyValue.List_vo[i].Time--;
			}
			
			if(mTalchemyValue.List_vo[i].Time < mProgressValue.Time){
				mProgressValue = mTalchemyValue.List_vo[i];
			}
		}
		idlenums = mTalchemyValue.shed - mTalchemyValue.List_vo.Length;
		}else{
			mProgressValue = null;
			idlenums = mTalchemyValue.shed;
		}
		if(idleshed > 0 || (mTalchemyValue.M_count - mTalchemyValue.F_count) > 0 || idlenums > 0) {
			isShowPoint = true;
		}else {
			isShowPoint = false;
		}
		
		if(mTalchemyValue.slots_vo != null){
		// The first slot whose remaining time runs out triggers a fresh open request, and the
		// break leaves the later slots undecremented for this tick.
		for(int i = 0; i < mTalchemyValue.slots_vo.Length; i++) {
			mTalchemyValue.slots_vo[i].remainTime--;
			
			if(mTalchemyValue.slots_vo[i].remainTime <= 0) {
				RequestOpenAlchemy();
				break;
			}
		}
		}
		
		UpdateStatus();
	}
	
	/// <summary>
	/// Replays the cached value through OpenAlchemyCallback, which restarts the timer and notifies
	/// "open_Alchemy" again without a server round trip.
	/// </summary>
	private void RefreshOpenAlchemy()
	{
		ASObject obj = new ASObject();
		obj["data"] = mTalchemyValue;
		
		OpenAlchemyCallback( obj , null);
	}
	
	private void AddIdleTipToHome()
	{
		if(mIdleRender != null) {
			return;
		}
		
		if(ModuleManager.CurDrag != null && ModuleManager.CurDrag.name != "Home") {
			return ;
		}
		
		GameObject homeObj = UnityHelper.GetObject(UIRoot.list[0].gameObject,"City/Home/BuildScalePanel/BuildTransform/Alchemy");
		
		if(homeObj == null) {
			return;
		}
	}
	
	private void RemoveIdleTip()
	{
		if(mIdleRender != null) {
			GameObject.Destroy(mIdleRender.gameObject);
			
			mIdleRender = null;
		}
	}
	
	/// <summary>
	/// An existing finish tip only gets new data when the entry Id differs. A new one is created
	/// only when no module is being dragged or the dragged one is "Home", and the home alchemy
	/// building object is found.
	/// </summary>
	private void AddFinishTipToHome(TalchemyInfoListValue item)
	{
		if(mFinishRender != null){
			if((mFinishRender.Data as TalchemyInfoListValue).Id != item.Id){
				mFinishRender.Data = item;
			}
			return;
		}
		
		if(ModuleManager.CurDrag != null && ModuleManager.CurDrag.name != "Home") {
			return ;
		}
		
		GameObject homeObj = UnityHelper.GetObject(UIRoot.list[0].gameObject,"City/Home/BuildScalePanel/BuildTransform/Alchemy");
		
		if(homeObj == null) {
			return;
		}
		
		GameObject prefab = AssetManager.LoadAtModule("AlchemyFinishRender","Alchemy");
		
		GameObject finishRender = GameObject.Instantiate(prefab) as GameObject;
		finishRender.transform.parent = homeObj.transform;
		finishRender.transform.localScale = Vector3.one;
		finishRender.transform.localPosition = new Vector3(0, 25);
		finishRender.name = "AlchemyFinishRender";
		
		mFinishRender = finishRender.GetComponent<UIAlchemyFinishRender>();
		mFinishRender.Data = item;
	}
	
	private void RemoveFinishTip()
	{
		if(mFinishRender != null) {
			GameObject.Destroy(mFinishRender.gameObject);
			
			mFinishRender = null;
		}
	}
	
	/// <summary>
	/// An existing progress tip is updated on every call; otherwise it follows the same creation
	/// rules as the finish tip.
	/// </summary>
	private void AddProgressTipToHome(TalchemyInfoListValue item)
	{
		if(mProgressRender != null) {
			mProgressRender.SetData(item.Time, item.Id);
			
			return;
		}
		
		if(ModuleManager.CurDrag != null && ModuleManager.CurDrag.name != "Home") {
			return ;
		}
		
		GameObject homeObj = UnityHelper.GetObject(UIRoot.list[0].gameObject,"City/Home/BuildScalePanel/BuildTransform/Alchemy");
		
		if(homeObj == null) {
			return;
		}
		
		GameObject prefab = AssetManager.LoadAtModule("AlchemyProgressRender","Alchemy");
		
		GameObject progressRender = GameObject.Instantiate(prefab) as GameObject;
		progressRender.transform.parent = homeObj.transform;
		progressRender.transform.localScale = Vector3.one;
		progressRender.transform.localPosition = new Vector3(-90, -10);
		progressRender.name = "AlchemyProgressRender";
		
		mProgressRender = progressRender.GetComponent<UIAlchemyProgressRender>();
		
		mProgressRender.SetData(item.Time, item.Id);
	}
	
	private void RemoveProgressTip()
	{
		if(mProgressRender != null)
		{
			GameObject.Destroy(mProgressRender.gameObject);
			
			mProgressRender = null;
		}
	}
	
	/// <summary>
	/// With no entries it shows the idle state; with a finished soonest entry it swaps the progress
	/// tip for a finish tip; otherwise it swaps the finish tip for a progress tip.
	/// </summary>
	public void UpdateStatus()
	{
		if(mProgressValue != null) {
			RemoveIdleTip();
			
			if(mProgressValue.Time <= 0) {
				RemoveProgressTip();			
				
				AddFinishTipToHome(mProgressValue);
			}else {
				RemoveFinishTip();	
				
				AddProgressTipToHome(mProgressValue);
			}
		}else {
			RemoveFinishTip();
			RemoveProgressTip();
			
			AddIdleTipToHome();
		}
	}
	
	//增加炉子
	
	public void RequestAddAlchemy(){
		mSocketManager.PushMessage(27, 2, null);
	}
	
	private void AddAlchemyCallback(ASObject response, ASObject request) {
		ActionResult result = response["data"] as ActionResult;
		if(ActionResult.Check(result,false,true)) {
			// The shed count is raised locally instead of being fetched again, then the screen is
			// redrawn from the cache.
			mTalchemyValue.shed++;
			RefreshOpenAlchemy();
		}
	}
	
	
	//合成药材...
	public void RequestMakeMaterial(int id){
		ASObject obj = new ASObject();
		obj["alchemy_seed_id"] = id;
		
		mSocketManager.PushMessage(27,3,obj);
	}
	
	private void MakeMaterialCallback(ASObject response, ASObject request){
		ActionResult result = response["data"] as ActionResult;
		
		if(ActionResult.Check(result,false,true)) {
			NotifyAnObserver("make_alchemy", null);
			
			RequestOpenAlchemy();
		}
	}
	
	public void RequestGetAndFast(string id){
		mMaterial_id = id;
		
		ASObject obj = new ASObject();
		obj["material_id"] = id;
		mSocketManager.PushMessage(27,4,obj);
	}
	
	private void GetAndFastCallback(ASObject response, ASObject request) {
		ActionResult result = response["data"] as ActionResult;
		
		if(ActionResult.Check(result,false,true)) {
			DeleteMaterial();
			
			NotifyAnObserver("show_Alchemy", result);
		}
	}
	
	/// <summary>
	/// Copies List_vo into an array one shorter, skipping the entry whose Material_id matches
	/// mMaterial_id. For ids [A,B,C] with B removed: i=0 copies A, i=1 meets B, so num becomes 1
	/// and it copies C. If the match is the last entry, the loop never reaches it and the copy
	/// simply stops before it.
	/// </summary>
	private void DeleteMaterial() {
		int num = 0;
		TalchemyInfoListValue[] arrvalue = new TalchemyInfoListValue[(mTalchemyValue.List_vo.Length - 1)];
		
		for(int i = 0; i < arrvalue.Length; i++) {
			if(mTalchemyValue.List_vo[i].Material_id == mMaterial_id) {
				num++;
			}
			
			arrvalue[i] = mTalchemyValue.List_vo[(i+num)];
		}
		
		mTalchemyValue.List_vo = arrvalue;
		
		RefreshOpenAlchemy();
	}
    
    #endregion
	
	//打开背包炼金术材料
	public void RequestGetAllMaterial(){
		mSocketManager.PushMessage(27, 5, null);
	}
	
	private void GetAllMaterialCallback(ASObject response, ASObject request){
		TalchemyMedicineInfoValue result = response["data"] as TalchemyMedicineInfoValue;
		
        if (ActionResult.Check(result.actionResult, false, true)) {
			
			// The list is cleared even when the reply holds no entries, so a bag without materials
			// reads as zero for every id.
			listMaterial.Clear();
			
			if(result.List_vo != null && result.List_vo.Length > 0){
				for(int i = 0; i < result.List_vo.Length; i++){
					listMaterial.Add(result.List_vo[i]);
				}
			}
			
			// The view's SetData handles this key and rebuilds the recipe list.
			NotifyAnObserver("open_Medicine", result.List_vo);
		}
	}
	
	//天界制作药品
	public void RequestMakeMedicine(int id, int type){
		// Stored so the award popup shown after the reply can name the item.
		medicine_id = id;
		
		ASObject obj = new ASObject();
		obj["alchemy_synthesis_id"] = id;
		obj["type"] = type;
		
		mSocketManager.PushMessage(27,6,obj);
	}
	
	private void MakeMedicineCallback(ASObject response, ASObject request){
		ActionResult result = response["data"] as ActionResult;
		
		if(ActionResult.Check(result,false,true)) {
			
			NotifyAnObserver("show_MedicineAward", result);
			
			// Fetching the bag again makes "open_Medicine" fire once more, so the recipe make
			// flags reflect the materials just used.
			RequestGetAllMaterial();
		}
	}
	
	//打开抢药材
	public void RequestOpenRobMaterial(int id){
		
		ASObject obj = new ASObject();
		obj["alchemy_synthesis_id"] = id;
		
		mSocketManager.PushMessage(27, 7, obj);
	}
	
	private void OpenRobMaterialCallback(ASObject response, ASObject request){
		TalchemyMulctListValue result = response["data"] as TalchemyMulctListValue;
		
		if(ActionResult.Check(result.actionResult,false,true)) {
			mMulctListValue = result;
			
			// The new counters are copied into the open data, so isShowPoint and the view's
			// first-time rob flag use the latest values.
			mTalchemyValue.F_count = result.F_count;
			mTalchemyValue.M_count = result.M_count;
			
			NotifyAnObserver("open_Rob", result);
		}
	}
	
	//购买抢药材次数
	public void RequestRobAddTimes(){
		mSocketManager.PushMessage(27, 8, null);
	}
	
	private void RobAddTimesCallback(ASObject response, ASObject request){
		ActionResult result = response["data"] as ActionResult;
		
		if(ActionResult.Check(result,false,true)) {
			// Counters change locally on success, and the cached rob list is sent out again so an
			// open popup redraws.
			mTalchemyValue.F_count--;
			
			mMulctListValue.B_count++;
			mMulctListValue.F_count--;
			
			NotifyAnObserver("open_Rob", mMulctListValue);
		}
	}
	
	//抢夺单个玩家
	public void RequestRobOnes(int id, int user_id){
		ASObject obj = new ASObject();
		obj["alchemy_synthesis_id"] = id;
		obj["fight_userid"] = user_id;
		
		mSocketManager.PushMessage(27, 9, obj);
	}
	
	private void RobOnesCallback(ASObject response, ASObject request){
		TalchemySnatchMulctValue result = response["data"] as TalchemySnatchMulctValue;
		
		if(ActionResult.Check(result.actionResult,false,true)) {
			//抢夺成功弹出回放
			BattleController.ShowReport(result.List_vo[0].battle_key, true);
			
			if(result.List_vo[0].reward_info != null && result.List_vo[0].reward_info.Length > 0){
				// Only the first reward of the first result is kept; with no rewards,
				// material_value is reset to null.
				material_value = result.List_vo[0].reward_info[0];
			}else{
				material_value = null;
			}
		}
	}
	
	//激活炉子
	public void RequestActivationSlo(int slotid){
		ASObject obj = new ASObject();
		obj["slotid"] = slotid;
		
		mSocketManager.PushMessage(27, 10, obj);
	}
	
	private void ActivationSlotCallback(ASObject response, ASObject request){
		ActionResult result = response["data"] as ActionResult;
		
		if(ActionResult.Check(result,false,true)) {
			
			RequestOpenAlchemy();
		}
	}
	
	
	//修炉子时间
	public void RequestClearSoltsTime(int slotid){
		ASObject obj = new ASObject();
		obj["slotid"] = slotid;
		
		mSocketManager.PushMessage(27, 11, obj);
	}
	
	private void ClearSlotsTimeCallback(ASObject response, ASObject request){
		ActionResult result = response["data"] as ActionResult;
		
		if(ActionResult.Check(result,false,true)) {
			
			RequestOpenAlchemy();
		}
	}
	
	/// <summary>
	/// Linear search that returns the count of the first matching item id, or 0 when the id is
	/// absent.
	/// </summary>
	public int GetMaterialNum(int id) {
		for(int i = 0; i < listMaterial.Count; i++) {
			if(listMaterial[i].itemid == id) {
				return listMaterial[i].num;
			}
		}
		
		return 0;
	}
}
