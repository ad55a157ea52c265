using UnityEngine;

public class GoogleAnalytics : Strobotnik.GUA.Analytics 
{
			
	bool calcIsEnabledByDefault
	{
		get
		{
			return true;
		}
	}
	
	protected new void Awake()
	{
		// Overriding Awake because we need Google Analytics to always wake up 
		// so that Google Analytics can tell us if user wants to opt out.
		
		enabledByDefault = calcIsEnabledByDefault;
	}
}
