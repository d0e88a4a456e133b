// Stand-in for Steamworks.NET: answers as Steam does for a user who has not bought the game
// (RestartAppIfNecessary true, Init false). Only a test's own call to SteamStandIn.SetOwned(true)
// makes it answer as for an owner, with stats and achievement callbacks queued and delivered in RunCallbacks.
using System;
using System.Collections.Generic;
using System.Text;

namespace Steamworks
{
	public static class SteamStandIn
	{
		internal static bool owned;
		internal static bool initialized;
		internal static bool statsReceived;
		internal static readonly List<string> achievementsToStore = new List<string>();
		internal static readonly Queue<object> queued = new Queue<object>();

		/// <summary>For tests only: whether the user owns the game. Resets the client's state.</summary>
		public static void SetOwned(bool isOwned)
		{
			owned = isOwned;
			initialized = false;
			statsReceived = false;
			achievementsToStore.Clear();
			queued.Clear();
		}

		/// <summary>The achievements Steam has stored for this user.</summary>
		public static readonly List<string> StoredAchievements = new List<string>();
	}

	public struct AppId_t
	{
		public uint m_AppId;

		public AppId_t(uint value)
		{
			m_AppId = value;
		}
	}

	public struct CGameID
	{
		public ulong m_GameID;

		public CGameID(AppId_t appId)
		{
			m_GameID = appId.m_AppId;
		}

		public static explicit operator ulong(CGameID id)
		{
			return id.m_GameID;
		}
	}

	public enum EResult
	{
		k_EResultOK = 1,
		k_EResultFail = 2,
		k_EResultInvalidParam = 8,
	}

	public struct UserStatsReceived_t
	{
		public ulong m_nGameID;
		public EResult m_eResult;
	}

	public struct UserStatsStored_t
	{
		public ulong m_nGameID;
		public EResult m_eResult;
	}

	public struct UserAchievementStored_t
	{
		public ulong m_nGameID;
		public string m_rgchAchievementName;
	}

	public delegate void SteamAPIWarningMessageHook_t(int nSeverity, StringBuilder pchDebugText);

	public class Callback<T>
	{
		public delegate void DispatchDelegate(T param);

		internal static readonly List<Callback<T>> registered = new List<Callback<T>>();
		private readonly DispatchDelegate dispatch;

		private Callback(DispatchDelegate dispatch)
		{
			this.dispatch = dispatch;
		}

		public static Callback<T> Create(DispatchDelegate dispatch)
		{
			Callback<T> callback = new Callback<T>(dispatch);
			registered.Add(callback);
			return callback;
		}

		internal static void Deliver(T param)
		{
			foreach (Callback<T> callback in registered.ToArray())
			{
				callback.dispatch(param);
			}
		}
	}

	public static class Packsize
	{
		public static bool Test()
		{
			return true;
		}
	}

	public static class DllCheck
	{
		public static bool Test()
		{
			return true;
		}
	}

	public static class SteamAPI
	{
		public static bool RestartAppIfNecessary(AppId_t appId)
		{
			return !SteamStandIn.owned;
		}

		public static bool Init()
		{
			SteamStandIn.initialized = SteamStandIn.owned;
			return SteamStandIn.initialized;
		}

		public static void Shutdown()
		{
			SteamStandIn.initialized = false;
		}

		public static void RunCallbacks()
		{
			while (SteamStandIn.queued.Count > 0)
			{
				object callback = SteamStandIn.queued.Dequeue();
				if (callback is UserStatsReceived_t)
				{
					Callback<UserStatsReceived_t>.Deliver((UserStatsReceived_t)callback);
				}
				else if (callback is UserStatsStored_t)
				{
					Callback<UserStatsStored_t>.Deliver((UserStatsStored_t)callback);
				}
				else if (callback is UserAchievementStored_t)
				{
					Callback<UserAchievementStored_t>.Deliver((UserAchievementStored_t)callback);
				}
			}
		}
	}

	public static class SteamClient
	{
		public static void SetWarningMessageHook(SteamAPIWarningMessageHook_t hook)
		{
		}
	}

	public static class SteamUtils
	{
		public static bool IsOverlayEnabled()
		{
			// Always false here; Steam reports whether its overlay is on for the running game.
			return false;
		}

		public static AppId_t GetAppID()
		{
			// Always app id 0 here, unlike Steam, which gives the running game's id.
			return new AppId_t(0);
		}
	}

	public static class SteamFriends
	{
		/// <summary>
		/// Does nothing here; Steam opens its overlay.
		/// </summary>
		public static void ActivateGameOverlay(string dialog)
		{
		}

		public static void ActivateGameOverlayToWebPage(string url)
		{
		}
	}

	public static class SteamScreenshots
	{
		/// <summary>
		/// Stores nothing and returns 0 here; Steam adds the file to the user's screenshot library.
		/// </summary>
		public static uint AddScreenshotToLibrary(string fileName, string thumbnailFileName, int width, int height)
		{
			return 0;
		}
	}

	public static class SteamUserStats
	{
		public static bool RequestCurrentStats()
		{
			if (!SteamStandIn.initialized)
			{
				return false;
			}
			// Stats count as received at once here; with Steam they do only when the callback
			// arrives.
			SteamStandIn.statsReceived = true;
			SteamStandIn.queued.Enqueue(new UserStatsReceived_t { m_nGameID = (ulong)new CGameID(SteamUtils.GetAppID()), m_eResult = EResult.k_EResultOK });
			return true;
		}

		/// <summary>
		/// Takes any name here; Steam returns false for an achievement the game does not define.
		/// </summary>
		public static bool SetAchievement(string name)
		{
			if (!SteamStandIn.initialized || !SteamStandIn.statsReceived)
			{
				return false;
			}
			SteamStandIn.achievementsToStore.Add(name);
			return true;
		}

		public static bool StoreStats()
		{
			if (!SteamStandIn.initialized || !SteamStandIn.statsReceived)
			{
				return false;
			}
			ulong gameId = (ulong)new CGameID(SteamUtils.GetAppID());
			SteamStandIn.queued.Enqueue(new UserStatsStored_t { m_nGameID = gameId, m_eResult = EResult.k_EResultOK });
			foreach (string name in SteamStandIn.achievementsToStore)
			{
				if (!SteamStandIn.StoredAchievements.Contains(name))
				{
					SteamStandIn.StoredAchievements.Add(name);
				}
				SteamStandIn.queued.Enqueue(new UserAchievementStored_t { m_nGameID = gameId, m_rgchAchievementName = name });
			}
			SteamStandIn.achievementsToStore.Clear();
			return true;
		}

		public static bool ResetAllStats(bool achievementsToo)
		{
			if (achievementsToo)
			{
				SteamStandIn.StoredAchievements.Clear();
			}
			return SteamStandIn.initialized;
		}
	}
}
