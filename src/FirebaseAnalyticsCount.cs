/*
 * Lazily created shared instance holding public counters for restart, start and skip button
 * presses. GetInstance creates it on first use.
 */
using UnityEngine;

public class FirebaseAnalyticsCount  {

	static FirebaseAnalyticsCount analyticsCount;
	public int Analytics_Restart_Count = 0;//重开button
	public int Analytics_Start_Count = 0;//开始button 
	public int Analytics_Skip_Count = 0;//跳过button

	public static FirebaseAnalyticsCount GetInstance(){

		if(analyticsCount == null){
			
			analyticsCount = new FirebaseAnalyticsCount();
		}
		return analyticsCount; 
	}
	
}
