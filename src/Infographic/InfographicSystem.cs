/*
 * Loads a story's infographic data and filters it in place. Each event's conditional is evaluated,
 * and failing events are dropped unless testingShowAll is set. Any day left with no events is
 * dropped.
 */
using UnityEngine;
using System.Xml.Serialization;

namespace Infographic
{
	public class InfographicSystem
	{
		private InfographicData includedInfographicData;

		public InfographicSystem()
		{
		}

		public InfographicData IncludedInfographicData
		{
			get
			{
				return includedInfographicData;
			}
		}

		public void LoadAndParseData(StoryManager.StoryTypes storyType, bool testingShowAll = false) {
			includedInfographicData = LoadInfographicData.Load(storyType);

			bool shouldShow = false;

			for (int i = 0; i < includedInfographicData.Days.Count; i++)
			{
				InfographicDayData day = includedInfographicData.Days[i];
				for (int j = 0; j < day.Events.Count; j++)
				{
					InfographicEventData eventData = day.Events[j];

					shouldShow = ScriptEvaluator.EvaluateConditions(eventData.conditional); //this may be a bit much to run every time for initial loading.
					if(testingShowAll == false && shouldShow == false)
					{
						day.Events.RemoveAt(j);
						// RemoveAt shifts later events down one slot, so the index steps back to
						// visit the element that moved into j.
						j--;
					}
				}

				if(day.Events.Count == 0) {
					includedInfographicData.Days.RemoveAt(i);
					i--;
				}
			}


		}



	}
}
