/// <summary>
/// Behaviour that commits its data once it has started.
/// </summary>
public class UIAutoCommitBehaviour : Script
{
	// ========================================
	// Delegates
	// ========================================
	public VoidEventHandler onValidate;
	
	
	// ========================================
	// Protected properties
	// ========================================
	protected bool mIsStart;
	/// <summary>
	/// Holds a commit requested before Start so that Start can carry it out.
	/// </summary>
	protected bool mInvalidate = false;
	
	
	// ========================================
	// life cycle
	// ========================================
	protected override void Start()
	{
		base.Start();
		
		mIsStart = true;
		// Disabling stops further per-frame callbacks, because the commit work runs only at Start
		// and on demand.
		this.enabled = false;
		// Carries out any InvalidNow call that was made before Start.
		Validate();
	}
	
	protected virtual void CommitData()
	{
        
	}
    	
    
	/// <summary>
	/// Clears the flag before committing, so each pending request commits once. onValidate runs
	/// only on this deferred path.
	/// </summary>
	public virtual void Validate()
	{
		if (mInvalidate)
		{
			mInvalidate = false;
			CommitData();
			if (onValidate != null)
				onValidate();
		}
	}
	
	public virtual void InvalidNow()
	{
		// Once started, the commit runs immediately and onValidate is not raised.
		if (mIsStart)
		{
			CommitData();
		}
		else
		{
			mInvalidate = true;
		}
	}
	
    
}
