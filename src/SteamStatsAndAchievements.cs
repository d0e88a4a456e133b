using Steamworks;
using UnityEngine;

[DisallowMultipleComponent]
public class SteamStatsAndAchievements : MonoBehaviour {

	/// <summary>
	/// Set in Init; every callback compares against it and ignores results for other apps.
	/// </summary>
	private CGameID m_GameID;

	// Update on load of achevemnts
	private bool m_bRequestedStats;
	private bool m_bStatsValid;

	// block update if waiting for achievement to send
	private bool m_bStoreStats;


	// register Steamworks callback functions
	protected Callback<UserStatsReceived_t> m_UserStatsReceived;
	protected Callback<UserStatsStored_t> m_UserStatsStored;
	protected Callback<UserAchievementStored_t> m_UserAchievementStored;

	// initializes callback functions
	public void Init(){
		if (!SteamManager.Initialized){ 
			return;
		}

		// Cache the GameID for use in the Callbacks
		m_GameID = new CGameID(SteamUtils.GetAppID());

		// Init callback functions
		m_UserStatsReceived = Callback<UserStatsReceived_t>.Create(OnUserStatsReceived);
		m_UserStatsStored = Callback<UserStatsStored_t>.Create(OnUserStatsStored);
		m_UserAchievementStored = Callback<UserAchievementStored_t>.Create(OnUserAchievementStored);

		// init no updates
		m_bRequestedStats = false;
		m_bStatsValid = false;
	}


	// continuously check to see if their are updates
	private void Update(){
		if (!SteamManager.Initialized){
			return;
		}

		// requests update
		if (!m_bRequestedStats) {
			// Retried every frame until the request is accepted.
			m_bRequestedStats = SteamUserStats.RequestCurrentStats();
		}

		// waits for valid stats
		if (!m_bStatsValid) {
			return;
		}

		// stores new achievement if set
		if (m_bStoreStats) {
			MonoBehaviour.print("SteamUserStats.StoreStats()");
			// The flag clears only when StoreStats returns true; otherwise the store is retried
			// next frame.
			m_bStoreStats = !SteamUserStats.StoreStats();
		}
	}

	// unlocks achievement if passed the valid achievement ID
	public void UnlockAchievement(string achievementId){
		if (!SteamManager.Initialized) {
			return;
		}
		MonoBehaviour.print("UnlockAchievement: " + achievementId);

		bool ret = SteamUserStats.SetAchievement(achievementId);

		if (!ret)
		{
			Debug.LogError("SteamUserStats.SetAchievement failed. Invalid achievementID?:" + achievementId);
		} 

		// Set even if SetAchievement failed; the upload itself happens in Update once stats are
		// valid.
		m_bStoreStats = true;
	}

	// add for debug builds
	public void ResetAllStatsAndAchievements() {
		if (!SteamManager.Initialized){
			return;
		}
			
		SteamUserStats.ResetAllStats(true);
		// Forces a fresh stats request and holds back stores until it succeeds.
		m_bRequestedStats = false;
		m_bStatsValid = false;
	}

	private void OnUserStatsReceived(UserStatsReceived_t pCallback) {
		// ignores callbacks for other games
		if ((ulong)m_GameID != pCallback.m_nGameID){
			return;
		}
			

		if (pCallback.m_eResult == EResult.k_EResultOK){
			m_bStatsValid = true;
		}
		
		else{
			Debug.Log("RequestStats - failed, " + pCallback.m_eResult);
		}
	}


	private void OnUserStatsStored(UserStatsStored_t pCallback)
	{
		MonoBehaviour.print("OnUserStatsStored()");
		
		// Check for GameID
		if ((ulong)m_GameID != pCallback.m_nGameID){
			return;
		}

		if (pCallback.m_eResult == EResult.k_EResultOK){

		}
		else if (pCallback.m_eResult == EResult.k_EResultInvalidParam){
			

			// One or more stats we set broke a constraint. They've been reverted,
			// and we should re-iterate the values now to keep in sync.
			Debug.LogWarning("StoreStats - some failed to validate");
			// Fake up a callback here so that we re-load the values.
			UserStatsReceived_t callback = new UserStatsReceived_t();
			callback.m_eResult = EResult.k_EResultOK;
			callback.m_nGameID = (ulong)m_GameID;
			OnUserStatsReceived(callback);
		}
		else{

			
			Debug.LogWarning("StoreStats - failed, " + pCallback.m_eResult);
		}
	}


	//-----------------------------------------------------------------------------
	// Purpose: The callback that lets us know that an achievement was stored for the current game
	//-----------------------------------------------------------------------------
	private void OnUserAchievementStored(UserAchievementStored_t pCallback)
	{
		MonoBehaviour.print("OnUserAchievementStored()");
		
		// Game ID check
		if ((ulong)m_GameID != pCallback.m_nGameID){
			return;
		}
			

		// runs achievement manager to update the trophy in game
		AchievementManager.AchievementSuccessfullySubmitted(pCallback.m_rgchAchievementName);

	}
}
