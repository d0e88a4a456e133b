using System;
using UnityEngine;

/// <summary>
/// The in-game clock, ticked by GameLogic each frame it is not paused. Day runs from 6 to 18,
/// dusk from 18 to 20 and night from 20 to 6.
/// </summary>
public static class GameTimeManager
{
	public enum DayPhases { Day, Dusk, Night }

	const int DAY_START_HOUR = 6;
	const int DUSK_START_HOUR = 18;
	const int NIGHT_START_HOUR = 20;
	// Game seconds per second of scaled time at a time scale of 1: a day lasts 24 minutes.
	const float GAME_SECONDS_PER_SECOND = 60f;

	static float timeScale = 1f;
	static int freezeAtHour = -1;

	public static TimeSpan GameTimeElapsed { get; private set; }
	public static DayPhases DayPhase { get; private set; }
	public static bool FreezeTimeElapsing { get; set; }
	public static Action<DayPhases> OnDayPhaseChange;

	/// <summary>
	/// How far through the current phase the clock is, from 0 to 1.
	/// </summary>
	public static float PercentageThroughDayPhase
	{
		get
		{
			float hour = (float)(GameTimeElapsed.TotalHours % 24);
			if (DayPhase == DayPhases.Day)
			{
				return (hour - DAY_START_HOUR) / (DUSK_START_HOUR - DAY_START_HOUR);
			}
			if (DayPhase == DayPhases.Dusk)
			{
				return (hour - DUSK_START_HOUR) / (NIGHT_START_HOUR - DUSK_START_HOUR);
			}
			return ((hour - NIGHT_START_HOUR + 24) % 24) / (24 - NIGHT_START_HOUR + DAY_START_HOUR);
		}
	}

	/// <summary>
	/// Starts the clock at the start of the day, running, at the normal rate.
	/// </summary>
	public static void Init()
	{
		GameTimeElapsed = TimeSpan.FromHours(DAY_START_HOUR);
		DayPhase = DayPhases.Day;
		FreezeTimeElapsing = false;
		timeScale = 1f;
		freezeAtHour = -1;
	}

	public static void ManualUpdate()
	{
		if (FreezeTimeElapsing)
		{
			return;
		}

		TimeSpan newTime = GameTimeElapsed + TimeSpan.FromSeconds(Time.deltaTime * GAME_SECONDS_PER_SECOND * timeScale);
		if (freezeAtHour >= 0)
		{
			TimeSpan freezeTime = GetNextTimeAtHour(freezeAtHour);
			if (newTime >= freezeTime)
			{
				newTime = freezeTime;
				FreezeTimeElapsing = true;
				freezeAtHour = -1;
			}
		}
		SetGameTime(newTime);
	}

	/// <summary>
	/// Moves the clock forward to the next time the hour starts (not at all if it is that time now).
	/// </summary>
	public static void FastForwardGameToHour(int hour)
	{
		SetGameTime(GetNextTimeAtHour(hour));
	}

	/// <summary>
	/// The clock runs on until the hour starts, then freezes there.
	/// </summary>
	public static void SetFreezeTimeAtHour(int hour)
	{
		freezeAtHour = hour;
	}

	/// <summary>
	/// Multiplies the rate the clock runs at; 1 is the normal rate.
	/// </summary>
	public static void SetTimeScale(float scale)
	{
		timeScale = scale;
	}

	static TimeSpan GetNextTimeAtHour(int hour)
	{
		TimeSpan target = TimeSpan.FromDays(Math.Floor(GameTimeElapsed.TotalDays)) + TimeSpan.FromHours(hour);
		if (target < GameTimeElapsed)
		{
			target += TimeSpan.FromDays(1);
		}
		return target;
	}

	static void SetGameTime(TimeSpan time)
	{
		GameTimeElapsed = time;

		int hour = time.Hours;
		DayPhases phase = DayPhases.Night;
		if (hour >= DAY_START_HOUR && hour < DUSK_START_HOUR)
		{
			phase = DayPhases.Day;
		}
		else if (hour >= DUSK_START_HOUR && hour < NIGHT_START_HOUR)
		{
			phase = DayPhases.Dusk;
		}

		if (phase != DayPhase)
		{
			DayPhase = phase;
			if (OnDayPhaseChange != null)
			{
				OnDayPhaseChange(phase);
			}
		}
	}
}
