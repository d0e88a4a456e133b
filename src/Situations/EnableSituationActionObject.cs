/*
 * Enables or disables a single component on a world object, found by unique id, with the component
 * found by type name; both strings are parsed for variables.
 */
using UnityEngine;

namespace Situations
{
	public class EnableSituationActionObject : SituationActionObject
	{
		public const string SHORT_NAME = "enable";

		string name;
		string componentName;
		bool isEnabled;
		
		public EnableSituationActionObject( string id, string name, string componentName, bool isEnabled ) : base( id )
		{
			this.name = name;
			this.componentName = componentName;
			this.isEnabled = isEnabled;
		}
		
		public override void ExecuteAction( string arg1Value )
		{
			string unId = ParseVariables( name, arg1Value );
			
			// If no object matches the id, the action does nothing and logs nothing.
			GameObject gO = GlobalStorage.Instance.WorldData.GetGameObjectByUniqueWorldElementID( unId );
			
			if( gO != null )
			{
				string parsedComponentName = ParseVariables( componentName, arg1Value );
				
				// Lookup is by type name string; it returns null when no such component exists.
				Component componentToCheck = gO.GetComponent( parsedComponentName );
				
				
				// MonoBehaviour is tried first, then Collider, then NavMeshAgent, since these
				// types expose enabled separately. Any other type, or a missing component, is only
				// logged as an error.
				MonoBehaviour monoBehaviourToCheck = componentToCheck as MonoBehaviour;
				
				if( monoBehaviourToCheck != null )
				{
					monoBehaviourToCheck.enabled = isEnabled;
				}
				else
				{
					bool wasComponentHandled = false;
					
					Collider colliderObj = componentToCheck as Collider;
					if( colliderObj != null )
					{
						colliderObj.enabled = isEnabled;
						wasComponentHandled = true;
					}
					else
					{
						NavMeshAgent navMeshObj = componentToCheck as NavMeshAgent;
						if( navMeshObj != null )
						{
							navMeshObj.enabled = isEnabled;
							wasComponentHandled = true;
						}
					}
					
					if( !wasComponentHandled )
					{
						Debug.LogError("Behaviour to enable could not be found:"+parsedComponentName);
					}
				}
			}
		}
		
		public override string GetShortActionName()
		{
			return SHORT_NAME;
		}
		
	}
}
