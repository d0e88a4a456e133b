/*
 * Holds optional camera settings, each with a flag recording whether a setter supplied it, and
 * applies them to the world's main CameraController when the action runs. ExecuteAction starts a
 * position tween only if at least one axis was set, filling unset axes from the camera's current
 * position and optionally offsetting set axes by another world object. It then triggers a shake if
 * one was set, and pushes the whole group of shift parameters if SetUseShift was called. The
 * onComplete event is wired to the same controller's tween-complete callback, so scripts can wait
 * for the move to finish.
 */
using UnityEngine;

namespace Situations
{
	public class CameraSituationActionObject : SituationActionObjectWithEvents
	{
		public const string SHORT_NAME = "camera";

		private const string EVENT_ON_COMPLETE = "onComplete";
		
		/// <summary>
		/// Per-axis flags: an axis left unset keeps the camera's current coordinate instead of
		/// moving to 0.
		/// </summary>
		bool wasPosXSet = false;
		bool wasPosYSet = false; 
		bool wasPosZSet = false; 
		
		float posX = 0;
		float posY = 0;
		float posZ = 0;

        /// <summary>
        /// relativeTo holds a unique world element id; it is passed through ParseVariables at
        /// execution time, so it may contain variables.
        /// </summary>
        bool useRelativeTo = false;
		string relativeTo = string.Empty;

		/// <summary>
		/// Passed as the first argument to CameraController.Tween; it stays 0 unless SetTime is
		/// called.
		/// </summary>
		float time = 0;
		
		bool wasZoomSet = false;
		float zoom = 0;

		float shakeAmount = 0;
        bool wasShakeSet = false;

		bool wasUseShiftSet = false;
		bool useShift = false;

		bool wasShiftXSet = false;
		bool wasShiftZSet = false;

		bool wasShiftCenterOffsetXSet = false;
		float shiftCenterOffsetX = 0;
		bool wasShiftCenterOffsetZSet = false;
		float shiftCenterOffsetZ = 0;

		/// <summary>
		/// These default to 1 and are sent whenever SetUseShift was called, even if SetShiftX or
		/// SetShiftZ never were.
		/// </summary>
		float shiftX = 1f;
		float shiftZ = 1f;

		bool wasZAxisWorldPosCenterMagicShiftOffset = false;
		float zAxisWorldPosCenterMagicShiftOffset = 0f;
		bool wasEditorBruteForceCalcOffsetSet = false;
		bool editorBruteForceCalcOffset = false;
		
        public CameraSituationActionObject( string id ) : base( id )
        {
        }
		
		public void SetPosX( float x )
		{
			wasPosXSet = true;
 			posX = x;
		}
		public void SetPosY( float y )
		{
			wasPosYSet = true;
			posY = y;
		}
		public void SetPosZ( float z )
		{
			wasPosZSet = true;
			posZ = z;
		}
		public void SetRelativeTo( string r )
		{
			useRelativeTo = true;
			relativeTo = r;
		}
		public void SetTime( float t )
		{
			time = t;
		}
		public void SetZoom( float z )
		{
			zoom = z;
			wasZoomSet = true;
		}
		public void SetShake( float s )
		{
			shakeAmount = s;
			wasShakeSet = true;
		}
		public void SetUseShift( bool val )
		{
			wasUseShiftSet = true;
			useShift = val;
		}
		public void SetShiftX( float x )
		{
			wasShiftXSet = true;
			shiftX = x;
		}
		public void SetShiftZ( float z )
		{
			wasShiftZSet = true;
			shiftZ = z;
		}
		public void SetShiftCenterOffsetX( float x )
		{
			wasShiftCenterOffsetXSet = true;
			shiftCenterOffsetX = x;
		}
		public void SetShiftCenterOffsetZ( float z )
		{
			wasShiftCenterOffsetZSet = true;
			shiftCenterOffsetZ = z;
		}
		public void SetZAxisWorldPosCenterMagicShiftOffset( float val )
		{
			wasZAxisWorldPosCenterMagicShiftOffset = true;
			zAxisWorldPosCenterMagicShiftOffset = val;
		}
		public void SetEditorBruteForceCalcOffset( bool val )
		{
			wasEditorBruteForceCalcOffsetSet = true;
			editorBruteForceCalcOffset = val;
		}
		
		public override void ExecuteAction( string arg1Value )
        {
            CameraController camCont = GlobalStorage.Instance.WorldData.MainCameraController;

 			// No tween is started unless at least one position axis was set, so shake-only or
 			// shift-only actions leave the camera where it is.
 			if( wasPosXSet || wasPosYSet || wasPosZSet )
			{
				Vector3 pos = GetNewPosBasedOnTransform( camCont.transform );
				
				// Only the set axes are offset. Example: posX = 2 and the object at x = 10 give
				// pos.x = 12, while an unset Y keeps the camera's own y with no offset.
				if( useRelativeTo )
				{
					string relativeToString = ParseVariables( relativeTo, arg1Value );

					GameObject relativeToGO = GlobalStorage.Instance.WorldData.GetGameObjectByUniqueWorldElementID( relativeToString );
					
					// If no object matches the id, the stored values are used as absolute world
					// coordinates and nothing is logged.
					if( relativeToGO != null )
					{
						if( wasPosXSet )
						{
							pos.x += relativeToGO.transform.position.x;
						}
						if( wasPosYSet )
						{
							pos.y += relativeToGO.transform.position.y;
						}
						if( wasPosZSet )
						{
							pos.z += relativeToGO.transform.position.z;
						}
					}
				}

				camCont.Tween( time, pos );
			}

            if (wasShakeSet)
            {
                camCont.Shake(shakeAmount);
            }

			// All shift parameters are pushed together, so any that were not set overwrite the
			// controller with their defaults: multipliers 1, offsets 0, editor flag false.
			if( wasUseShiftSet )
			{
				camCont.SetXAxisShiftMultipler( shiftX );
				camCont.SetZAxisShiftMultipler( shiftZ );
				camCont.SetEditorBruteForceCalcOffset( editorBruteForceCalcOffset );
				camCont.SetShiftCenterOffsetX( shiftCenterOffsetX );
				camCont.SetShiftCenterOffsetZ( shiftCenterOffsetZ );
				// The magic offset is reset to 0 explicitly when it is not set, so a value from an
				// earlier camera action does not carry over.
				if( wasZAxisWorldPosCenterMagicShiftOffset )
				{
					camCont.SetZAxisWorldPosCenterMagicShiftOffset( zAxisWorldPosCenterMagicShiftOffset );
				}
				else
				{
					camCont.SetZAxisWorldPosCenterMagicShiftOffset( 0f );
				}
				camCont.SetUseShift( useShift );
			}
        }

		protected override void SetupEvents( string eventType, bool addListener, object evaluatedTarget )
		{
			// evaluatedTarget comes from GetEvaluatedTarget, which always returns the main camera
			// controller.
			CameraController camCont = evaluatedTarget as CameraController;
			if( eventType == EVENT_ON_COMPLETE )
			{
				if( addListener )
				{
					// The controller's own event is subscribed, so while the listener is attached,
					// any tween that completes on it raises onComplete, including tweens started
					// elsewhere.
					camCont.OnCameraTweenComplete += CameraTweenComplete;
				}
				else
				{
					camCont.OnCameraTweenComplete -= CameraTweenComplete;
				}
			}

		}
		public override object GetEvaluatedTarget(string arg1Value )
		{
			return GlobalStorage.Instance.WorldData.MainCameraController;
		}

		private void CameraTweenComplete()
		{
			HandleEventOccurring( EVENT_ON_COMPLETE, string.Empty );
		}
		public override string GetShortActionName()
		{
			return SHORT_NAME;
		}

		/// <summary>
		/// Starts from the stored posX/posY/posZ and replaces each unset axis with t's position.
		/// Example: only posY = 5 set and the camera at (1, 2, 3) gives (1, 5, 3).
		/// </summary>
		public Vector3 GetNewPosBasedOnTransform( Transform t )
		{
			Vector3 newPos = new Vector3( posX, posY, posZ );
			
			if( !wasPosXSet )
			{
				newPos.x = t.position.x;
			}
			if( !wasPosYSet )
			{
				newPos.y = t.position.y;
			}
			if( !wasPosZSet )
			{
				newPos.z = t.position.z;
			}
			
			return newPos;
		}
	}
}
