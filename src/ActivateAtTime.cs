using UnityEngine;

/// <summary>
/// Enables every other component on this object when the day phase matches the flag; particle
/// systems toggle emission instead.
/// </summary>
public class ActivateAtTime : MonoBehaviour {

    private Component[] components;

	public bool activateWhenDayIs = true;    //Activates when the day phase is Day.   Turns it off during dusk and night

	// Use this for initialization
    void Awake()
    {
        // Cached once, so components added later are not toggled.
        components = gameObject.GetComponents<Component>();

		// Applies the Day state immediately, before any phase event arrives.
		DayPhaseChange(GameTimeManager.DayPhases.Day);
    }

    void OnEnable()
    {
        GameTimeManager.OnDayPhaseChange += DayPhaseChange;
    }
    void OnDisable()
    {
        GameTimeManager.OnDayPhaseChange -= DayPhaseChange;
    }

    //Toggle the other components when the day phase changes
    void DayPhaseChange(GameTimeManager.DayPhases dayPhase)
    {
		// Day matching the flag gives true. With the flag false, things turn on at dusk and night
		// and off by day.
		bool bEnabled = ((dayPhase == GameTimeManager.DayPhases.Day) == activateWhenDayIs);

        foreach (Component comp in components)
        {
            if (comp != this)
            {
                if (comp is Behaviour)
                    ((Behaviour)comp).enabled = bEnabled;
                else if (comp is ParticleSystem)
                    ((ParticleSystem)comp).enableEmission = bEnabled;
            }
        }
    }
}
