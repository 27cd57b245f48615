/*
 * Lazily creates one shared manager that forwards each platform call to an IPlatform and skips the
 * call when there is none. The constructor always builds the Google platform, so its SDK
 * GameObject exists from the first GetInstance call.
 */
using UnityEngine;

public class PlatformManager
{	
	public static PlatformManager mInstance;
	public static PlatformManager GetInstance()
	{
		if(mInstance == null)
		{
			mInstance = new PlatformManager();
		}
		return mInstance;
	}
	
	private IPlatform mPlatform;
	public PlatformManager()
	{
	  // Create adds a new GameObject that survives scene loads, so each manager constructed adds
	  // another platform object.
	  mPlatform = LordenixGooglePlatform.Create();
	}
	public void Initialize()
	{
		  if(mPlatform != null)
		  {
		  	mPlatform.U3DSDKInit();
		  }
	}
	
	public void Login(string loginType = "")
	{
		  if(mPlatform != null)
		  {
		  	mPlatform.U3DSDKLogin(loginType);
		  }	
	}

	public void Pay(double paramPrice,int paramServerCode,int roleId ,string  parameter = "")
	{		
		// For the Google target with at least three comma fields, this shows the pid, rune id and
		// activity id as a label before paying. The special activity line repeats field 2.
		if(Config.Target == PlatformTarget.LordenixGoogle)
		{
			string[] array = parameter.Split (',');
			if (array.Length >= 3)
			LabelAlert.Show("pay_param->\n" 
			                +"mParamPid:" + array [0] + "\n"
			                +"mRuneId:" + array [1] + "\n"
			                +"mActiveId:" + array [2] + "\n"
			                +"mSpecialActivityId:" + array [2] + ""
			                );
		}
		if(mPlatform != null)
		{
			mPlatform.U3DSDKPay(paramPrice,paramServerCode,roleId,parameter);
		}
	}
	
	public void Center()
	{
        if (mPlatform != null)
        {
            mPlatform.U3DSDKCenter(string.Empty);
        }
	}
	
	public void Logout()
	{
		  if(mPlatform != null)
		  {
		  	mPlatform.U3DSDKLogout();
		  }	
	}
	
	public void Exit()
	{
		  if(mPlatform != null)
		  {
		  	mPlatform.U3DSDKExit();
		  }	
	}

	public void ExtraFunction(string arg = "")
	{
		  if(mPlatform != null)
		  {
		  	mPlatform.U3DSDKExtraFuntion(arg);
		  }	
	}

	public void Tracking(int type = 0)
	{
		  if(mPlatform != null)
		  {
		  	mPlatform.U3DTracking(type);
		  }
	}
	
	public void AppUpdate (int updateType , string versionId ,string updateUrl , int isUpdate , string downloadUrl )
	{
		if(mPlatform != null)
		{
			mPlatform.U3DAppUpdate(updateType,versionId,updateUrl,isUpdate,downloadUrl);
		}
	}
	public TypeEventHandler Callback
	{
		// Replaces the platform's single handler, so each set overwrites the one before.
		set
		{
			if(mPlatform != null)
			{
				mPlatform.Handler = value;
			}
		}
	}
}
