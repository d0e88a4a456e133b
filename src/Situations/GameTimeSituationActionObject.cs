/*
 * Applies several independent game time changes, each only if its setter was called. These are
 * fast-forwarding to an hour, freezing time or freezing it at an hour, setting the game time
 * scale, and toggling Unity slow motion. The hour may be given as a number or as a named shortcut,
 * which SetTime converts when the action is configured, not when it runs.
 */
using UnityEngine;

namespace Situations
{
    public class GameTimeSituationActionObject : SituationActionObject
    {
		public enum GameTimeChangeTypes { FastForward };
		public enum TimeShortcuts{ NightEnd, NightStart, DuskStart };

		public const string SHORT_NAME = "gameTime";

		private const string NIGHT_END_SHORTCUT = "nightend";
		private const string NIGHT_START_SHORTCUT = "nightstart";
		private const string DUSK_START_SHORTCUT = "duskstart";

		TimeShortcuts timeShortcut = TimeShortcuts.NightStart;

		GameTimeChangeTypes gameTimeChangeType;
		int hour = 0;
		int freezeAtHour = 0;
		
		bool wasFreezeGameTimeSet = false;
		bool isFreezeGameTime = false;
		
		bool isSetTime = false;
		bool isTimeShortcut = false;
		bool wasFreezeHourSet = false;

		bool isTimeScale = false;
		float timeScale = 0;

		bool isSetSlowMotion = false;
		bool setSlowMotion = false;

        public GameTimeSituationActionObject( string id, GameTimeChangeTypes gameTimeChangeType ) : base( id )
        {
			this.gameTimeChangeType = gameTimeChangeType;
        }
		
		/// <summary>
		/// A numeric string is used as the hour; anything else goes through the shortcut table. For
		/// example, "NightEnd" gives 6.
		/// </summary>
		public void SetTime( string timeStr )
		{
			int convHour = 0;

			bool wasParsedInt = int.TryParse( timeStr, out convHour );

			if( !wasParsedInt )
			{
				convHour = GetHourFromHourShortcut( timeStr );
				isTimeShortcut = true;
			}
			
			hour = convHour;
			isSetTime = true;
		}

		public void SetFreezeGameTime( bool isFreezeGameTime )
		{
			this.wasFreezeGameTimeSet = true;
			this.isFreezeGameTime = isFreezeGameTime;
		}

		public void SetTimeScale( float _timeScale )
		{
			this.isTimeScale = true;
			this.timeScale = _timeScale;
		}
		
		public void SetFreezeAtHour( int hour )
		{
			wasFreezeHourSet = true;
			this.freezeAtHour = hour;
		}

		public void SetSlowMotion( bool _setSlowMotion )
		{
			this.isSetSlowMotion = true;
			this.setSlowMotion = _setSlowMotion;
		}

		private int GetHourFromHourShortcut( string hourStr )
		{
			// 20 is also the fallback for an unknown shortcut, after the error is logged.
			int parsedHour = 20;

			// Matching ignores case because the input is lowercased and the constants are
			// lowercase.
			switch( hourStr.ToLower() )
			{
				case NIGHT_END_SHORTCUT:
					parsedHour = 6;
					timeShortcut = TimeShortcuts.NightEnd;
					break;
				case NIGHT_START_SHORTCUT:
					parsedHour = 20;
					timeShortcut = TimeShortcuts.NightStart;
					break;
				case DUSK_START_SHORTCUT:
					parsedHour = 18;
					timeShortcut = TimeShortcuts.DuskStart;
					break;
				default:
					Debug.LogError("Unknown Game Time Hour Shortcut Code:"+hourStr);
					break;
			}

			return parsedHour;
		}
		
		/// <summary>
		/// Each change is applied independently, in the order written, and only if its setter was
		/// called.
		/// </summary>
		public override void ExecuteAction( string arg1Value )
        {
			if( isSetTime )
			{
				switch( gameTimeChangeType )
				{
					case GameTimeChangeTypes.FastForward:
						GameTimeManager.FastForwardGameToHour( hour );
						break;
					default:
						Debug.LogError("Unknown GameTimeChangeType:"+gameTimeChangeType);
						break;
				}
			}
			
			if( wasFreezeGameTimeSet )
			{
				GameTimeManager.FreezeTimeElapsing = isFreezeGameTime;
			}

			if( wasFreezeHourSet )
			{
				GameTimeManager.SetFreezeTimeAtHour( freezeAtHour );
			}

			if( isTimeScale )
			{
				GameTimeManager.SetTimeScale( timeScale );
			}

			if( isSetSlowMotion )
			{
				if( setSlowMotion )
				{
					// Slow motion uses 0.12 of normal speed; turning it off restores 1 rather than
					// any earlier value.
					Time.timeScale = 0.12f;
				}
				else
				{
					Time.timeScale = 1f;
				}

				// Scaling the fixed step keeps physics stepping at the same real-time rate: 0.02 ×
				// 0.12 gives a 0.0024 s step in slow motion.
				Time.fixedDeltaTime = 0.02f * Time.timeScale;
				
				// The UI bubbles and the main camera are updated with the same scale and state.
				UIManager.instance.AdjustBubbleTimescale( Time.timeScale );

				GlobalStorage.Instance.WorldData.MainCameraController.SlowMotionCameraEffect( setSlowMotion );
			}
		}

		public override string GetShortActionName()
		{
			return SHORT_NAME;
		}
    }
}
