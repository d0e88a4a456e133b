/*
 * Stores a checkpoint name, resolved against arg1Value, in the global "CheckpointName" variable
 * and then saves the game state. The save runs even when that variable cannot be found; in that
 * case only an error is logged.
 */
using UnityEngine;

namespace Situations
{
	public class CheckpointSaveSituationActionObject : SituationActionObject
	{
		public const string SHORT_NAME = "checkpointSave";

		private string checkpointName = string.Empty;
		
        public CheckpointSaveSituationActionObject( string id ) : base( id )
        {
        }

		public void SetCheckpointName( string n )
		{
			checkpointName = n;
		}

		public override void ExecuteAction( string arg1Value )
        {
			// The name may contain variables, which are resolved with the action's argument.
			string chkptName = ParseVariables( checkpointName, arg1Value );

			VariableObject checkptVarObj = GlobalStorage.Instance.WorldData.VariableSystem.GetVariableByIndex( "CheckpointName" );
			if( checkptVarObj != null )
			{
				checkptVarObj.SetValText( chkptName );
			}
			else
			{
				Debug.LogError("Couldn't find CheckpointName variable!");
			}
			
			// Runs after the variable update, so the save includes the new checkpoint name when
			// the variable exists.
			SaveStateController.Save( true );
		}
		
		public override string GetShortActionName()
		{
			return SHORT_NAME;
		}
	}
}
