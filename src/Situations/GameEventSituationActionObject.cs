/*
 * Forwards a scripted game event type and its parsed parameter to ScriptedGameEvents. The
 * onComplete event subscribes to the static completion event there and passes on only completions
 * whose type matches this action's type.
 */
using UnityEngine;

namespace Situations
{
	public class GameEventSituationActionObject : SituationActionObjectWithEvents
	{
		public const string SHORT_NAME = "gameEvent";

		private const string EVENT_ON_COMPLETE = "onComplete";

		public enum GameEventTypes { PlayerDrunkEffect, FadeScreenToBlack, FadeScreenToBlackFast, CloseAllDialogs,
									 ShowFullscreenMessage, FadeScreenFromBlack, FadeScreenFromBlackFast, SnapScreenToBlack, PlaySound,
									 SetRemainingTorchConversations, Weather, ConvertDeadSurvivorsToSkeletons, EndGame, Lightning,
									 GenerateRandomCatName, VogEffect, SurvivorFrozenMaterial };

		/// <summary>
		/// It defaults to empty, so events run without a parameter receive an empty string after
		/// parsing.
		/// </summary>
		string parameter = string.Empty;
		bool wasParameterSet = false; 
		
		GameEventTypes gameEventType;
		
        public GameEventSituationActionObject( string id, GameEventTypes gameEventType ) : base( id )
        {
			this.gameEventType = gameEventType;
        }

        public void SetParameter( string param )
        {
            parameter = param;
			wasParameterSet = true;
        }

        public override void ExecuteAction( string arg1Value )
		{
			ScriptedGameEvents.ExecuteGameEvent( gameEventType, ParseVariables( parameter, arg1Value ) );
		}

		protected override void SetupEvents( string eventType, bool addListener, object evaluatedTarget )
		{
			if( eventType == EVENT_ON_COMPLETE )
			{
				if( addListener )
				{
					// The subscription is on a static event, so it lasts until removed with
					// addListener false.
					ScriptedGameEvents.OnGameEventCompleted += GameEventCompleted;
				}
				else
				{
					ScriptedGameEvents.OnGameEventCompleted -= GameEventCompleted;
				}
			}
		}

		/// <summary>
		/// Only a completed game event of this action's type triggers onComplete.
		/// </summary>
		private void GameEventCompleted( GameEventTypes type )
		{
			// The match is by type only, so any completion of the same event type raises
			// onComplete, whichever action started it.
			if( type == gameEventType )
			{
				HandleEventOccurring( EVENT_ON_COMPLETE, string.Empty );
			}
		}

		public override string GetShortActionName()
		{
			return SHORT_NAME;
		}
	}
}
