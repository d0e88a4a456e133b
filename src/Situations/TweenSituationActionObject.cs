/*
 * Builds and starts a position, rotation or scale tween on a world element looked up by its unique
 * ID, and lets situation scripts listen for that tween finishing. ExecuteAction resolves the
 * target, optionally skips dead targets, fills a tween config from the attached transform storage
 * object, starts the tween and keeps its handle in a field. SetupEvents later reads that field to
 * attach or remove the onComplete handler, so it depends on ExecuteAction having run first. If the
 * target was missing or skipped, the field stays null and no handler can be attached.
 */
using System;
using UnityEngine;


namespace Situations
{
    public class TweenSituationActionObject : SituationActionObjectWithEvents
    {
        public const string SHORT_NAME = "tween";

        // Events
        private const string EVENT_ON_COMPLETE = "onComplete";

        // Parameters
        private float time;
        /// <summary>
        /// Unique ID, which may contain variables, of the element whose world position offsets the
        /// tween's target position; it is read only after SetRelativeTo has been called.
        /// </summary>
        private string relativeTo = string.Empty;
        /// <summary>
        /// Defaults to true but is consulted only together with setOnlyIfAlive, so the alive check
        /// runs only after SetOnlyIfAlive(true).
        /// </summary>
        private bool onlyIfAlive = true;

        // Temp target Holding event
        private GoTween tempTargetTween;

        // Special Params
        TransformActionStorageObject transformActionStorageObj = null;

        // Optionals
        private bool setRelativeTo = false;
        private bool setOnlyIfAlive = false;
        /// <summary>
        /// When true, every enabled channel is shaken using the value from the storage object,
        /// instead of being tweened to that value.
        /// </summary>
        private bool isShake = false;

        // Constructor
        public TweenSituationActionObject(string id, string name, float time)
            : base(id)
        {
            targetName = name;
            // Duration handed to Go.to for the whole tween.
            this.time = time;
        }

        /// <summary>
        /// Has to be set before ExecuteAction, which reads this object's enable flags for any
        /// target it finds.
        /// </summary>
        public void SetTransformActionStorageObject(TransformActionStorageObject transformActionStorageObj)
        {
            this.transformActionStorageObj = transformActionStorageObj;
        }

        public void SetShake(bool isShake)
        {
            this.isShake = isShake;
        }

        public void SetRelativeTo(string rTo)
        {
            // The flag records that a reference element was supplied, separately from the string
            // value itself.
            setRelativeTo = true;
            relativeTo = rTo;
        }

        public void SetOnlyIfAlive(bool alive)
        {
            setOnlyIfAlive = true;
            onlyIfAlive = alive;
        }

        public override void ExecuteAction(string arg1Value)
        {
            // Eval Target
            string evaluatedTarget = ParseVariables(targetName, arg1Value);
            // Cleared first so that a failed lookup or a dead-target skip leaves no tween from an
            // earlier run for SetupEvents to attach to.
            tempTargetTween = null;

            // Get Game Object relative to Target
            GameObject targetGameObject = GlobalStorage.Instance.WorldData.GetGameObjectByUniqueWorldElementID(evaluatedTarget);

            if (targetGameObject != null)
            {
                // Only Alive?
                if (setOnlyIfAlive && onlyIfAlive){

                    // A target counts as dead either through its Attackable component or, failing
                    // that, through a world variable.
                    Attackable attackable = targetGameObject.GetComponent<Attackable>();
                    if(attackable != null && attackable.IsDead)
                    {
                        return; // Don't do anything if target is dead.
                    }
                    // Special Case, We look up if the variable data named after the target (E.G. steve for Steve) is set to dead.
                    else
                    {
                        // capitalize first letter
                        String targetCapitalized = evaluatedTarget.Substring(0, 1).ToUpper() + evaluatedTarget.Substring(1, evaluatedTarget.Length - 1);

                        // Only a fixed list of five names has a matching '<Name>IsDead' variable
                        // checked; for example, a target 'george' becomes 'George' and looks up
                        // 'GeorgeIsDead'.
                        if (targetCapitalized == "Steve" || targetCapitalized == "George" || targetCapitalized == "Teddy" || targetCapitalized == "Jolene" || targetCapitalized == "Garrett")
                        {
                            VariableObject deadVariable = GlobalStorage.Instance.WorldData.VariableSystem.GetVariableByIndex(targetCapitalized + "IsDead");

                            // It exists and is set to true, don't allow this event to go through.
                            if (deadVariable != null && deadVariable.WasSet && deadVariable.GetValBoolean() == true)
                            {
                                // The variable must exist, have been set and be true to suppress
                                // the tween; an unset variable lets the tween run.
                                return;
                            }
                        }
                    }
                }

                // Find relative to obj
                Vector3 relativeToPosOffset = Vector3.zero;
                // The offset is built per axis: only axes the storage object marks as set take the
                // reference element's world coordinate, and the others stay zero. For example,
                // with only Y set and the reference at (4, 10, 2), the offset is (0, 10, 0).
                if (setRelativeTo)
                {
                    string rTo = ParseVariables(relativeTo, arg1Value);
                    GameObject relativeToGameObject = GlobalStorage.Instance.WorldData.GetGameObjectByUniqueWorldElementID(rTo);

                    // A missing reference element leaves the offset at zero rather than cancelling
                    // the tween.
                    if (relativeToGameObject != null)
                    {
                        if (transformActionStorageObj.WasPosXSet)
                        {
                            relativeToPosOffset.x = relativeToGameObject.transform.position.x;
                        }
                        
                        if (transformActionStorageObj.WasPosYSet)
                        {
                            relativeToPosOffset.y = relativeToGameObject.transform.position.y;
                        }
                        
                        if (transformActionStorageObj.WasPosZSet)
                        {
                            relativeToPosOffset.z = relativeToGameObject.transform.position.z;
                        }
                    }
                }

                GoTweenConfig goTweenConfig = new GoTweenConfig();
                
                // Position
                if (transformActionStorageObj.IsPosChangeEnabled)
                {
                    // Shake takes priority over local or world mode, and the relative offset is
                    // not added to shakes.
                    if (isShake)
                    {
                        goTweenConfig.shake(transformActionStorageObj.GetNewPosBasedOnTransform(targetGameObject.transform), GoShakeType.Position, 1);
                    }
                    
                    else if(transformActionStorageObj.IsPosLocal)
                    {
                        // The same world-space offset is added whether the target position is
                        // local or world.
                        goTweenConfig.localPosition(transformActionStorageObj.GetNewPosBasedOnTransform(targetGameObject.transform) + relativeToPosOffset);
                    }
                    else
                    {
                        goTweenConfig.position(transformActionStorageObj.GetNewPosBasedOnTransform(targetGameObject.transform) + relativeToPosOffset);
                    }
                }

                // Rotation
                if (transformActionStorageObj.IsRotChangeEnabled)
                {
                    if (isShake)
                    {
                        goTweenConfig.shake(transformActionStorageObj.GetNewRotBasedOnTransform(targetGameObject.transform), GoShakeType.Eulers, 1);
                    }
                    else if (transformActionStorageObj.IsRotLocal)
                    {
                        goTweenConfig.localRotation(transformActionStorageObj.GetNewRotBasedOnTransform(targetGameObject.transform));
                    }
                    else
                    {
                        goTweenConfig.rotation(transformActionStorageObj.GetNewRotBasedOnTransform(targetGameObject.transform));
                    }
                }

                // Scale
                if (transformActionStorageObj.IsScaleChangeEnabled)
                {
                    // Scale has no world variant, so it is either shaken or tweened as scale.
                    if (isShake)
                    {
                        goTweenConfig.shake(transformActionStorageObj.GetNewScaleBasedOnTransform(targetGameObject.transform), GoShakeType.Scale, 1);
                    }
                    else
                    {
                        goTweenConfig.scale(transformActionStorageObj.GetNewScaleBasedOnTransform(targetGameObject.transform));
                    }
                }

                // Every tween from this action uses quadratic ease in and out.
                goTweenConfig.setEaseType(GoEaseType.QuadInOut);

                // Go.to creates and starts the tween on the target transform for the configured
                // duration; the returned handle is what completion events hook into.
                GoTween targetTween = Go.to(targetGameObject.transform, time, goTweenConfig);
                
                // Hold Temp for event setup
                tempTargetTween = targetTween;
            }
        }

        /// <summary>
        /// Works on the tween stored by the most recent ExecuteAction, not on the evaluatedTarget
        /// argument.
        /// </summary>
        protected override void SetupEvents(string eventType, bool addListener, object evaluatedTarget)
        {
            GoTween tween = tempTargetTween;
            if (tween != null)
            {
                // Setup Event
                if (eventType == EVENT_ON_COMPLETE)
                {
                    if (addListener)
                    {
                        // Removal passes null to the same setter instead of unsubscribing a
                        // specific handler.
                        tween.setOnCompleteHandler(TweenComplete);
                    }
                    else
                    {
                        tween.setOnCompleteHandler(null);
                    }
                    // Returning here keeps the error below for event names other than onComplete.
                    return;
                }

                // There was an issue configuring the events for this tween, spit an error.
                Debug.LogError("Event Not Implemented");
            }
            else
            {
                // A null tween with the alive filter on is expected when the target was skipped as
                // dead, so it is logged as information instead of as an error.
                if (setOnlyIfAlive && onlyIfAlive)
                {
                    Debug.Log("Tween is set to only fire if target is alive. Target wasn't alive so events can't be attached to it. Should not be a problem.");
                }
                else
                {
                    Debug.LogError("Event Not Implemented or Target Missing:"+tween);
                }
            }
        }

        // Handles Tween Complete
        public void TweenComplete(AbstractGoTween abstractTween)
        {
            // The finished tween argument is ignored, and the event carries an empty value.
            HandleEventOccurring(EVENT_ON_COMPLETE, string.Empty);
        }

        // Get Short Action Name
        public override string GetShortActionName()
        {
            return SHORT_NAME;
        }
    }
}
