/*
 * Applies the optional settings recorded by its setters to one NPC found by a world ID, and hooks
 * that NPC's death, loot, attack and carry events into the situation's event handling. Each setter
 * stores a value and usually a matching set flag; ExecuteAction resolves targetName through
 * ParseVariables and the world lookup, reads the object's components once, and applies only what
 * was requested, returning early for a missing name or a dead NPC. SetupEvents looks up the same
 * components to add or remove handlers by event name, and every handler reports back through
 * HandleEventOccurring. The setters must run before ExecuteAction, and a listener added with
 * addListener true is removed by a later call with false.
 */
using UnityEngine;
using Situations;

namespace Situations
{
	/// <summary>
	/// NPCS situation action object - modifies on NPCs exposed settings
	/// </summary>
	public class NPCSituationActionObject : SituationActionObjectWithEvents
	{
		//Keyword for this action
		public const string SHORT_NAME = "npc";
		
		//On npc death event
		private const string EVENT_ON_DEATH = "onDeath";
        //On npc is looted event
        private const string EVENT_ON_LOOTED = "onLooted";
        //On npc places an object event
        private const string EVENT_ON_OBJECT_PLACED = "onObjectPlaced";
        //On npc picks up an object event
        private const string EVENT_ON_OBJECT_PICKED_UP = "onObjectPickedUp";
        //On npc hits target with an attack
        private const string EVENT_ON_ATTACK_HIT = "onAttackHit";
		
		/// <summary>
		/// Most settings come in pairs: the set flag records that the setter was called, and
		/// ExecuteAction touches that property only when the flag is true, so a setting left unset
		/// leaves the NPC as it is rather than forcing the default value.
		/// </summary>
		private bool setIsMovementEnabled = false;
		private bool isMovementEnabled = false;

        /// <summary>
        /// The requested facing is compared with the NPC's current facing, and the character is
        /// flipped only when the two differ.
        /// </summary>
        private bool setIsFaceLeft = false;
        private bool isFaceLeft = false;
		
		/// <summary>
		/// There is no bool value here; the flag only says that faceTarget holds a world ID whose
		/// object the NPC should look at.
		/// </summary>
		private bool setFaceTarget = false;

        private bool setShowWeapon = false;
        private bool showWeapon = false;

        private bool setShowStars = false;
        private bool showStars = false;
		
		/// <summary>
		/// Kept unparsed, so macros in it are resolved against arg1Value each time the action runs.
		/// </summary>
		private string faceTarget = string.Empty;

        /// <summary>
        /// Sitting, sleeping, lifting, grasping and swimming set the animation controller's
        /// MainAnimationState, while eating, rummaging, climbing and tied are set as separate
        /// booleans on it.
        /// </summary>
        private bool setIsSitting = false;
        private bool isSitting = false;
        private bool setIsEating = false;
        private bool isEating = false;
        private bool setIsSleeping = false;
        private bool isSleeping = false;
        private bool setIsLifting = false;
        private bool isLifting = false;
        private bool setIsRummaging = false;
        private bool isRummaging = false;
        private bool setIsClimbing = false;
        private bool isClimbing = false;
        private bool setIsGrasping = false;
        private bool isGrasping = false;
        private bool setIsSwimming = false;
        private bool isSwimming = false;
        private bool setHasTorch = false;
        private bool hasTorch = false;
        private bool setIsTied = false;
        private bool isTied = false;
        /// <summary>
        /// Written to the movement component's modelAnimHeight when setHeight is true.
        /// </summary>
        private bool setHeight = false;
        private float height = 0;
        private bool setLockY = false;
        /// <summary>
        /// Defaults to true but is only applied when SetLockY has been called and the object has a
        /// MovementComplexController.
        /// </summary>
        private bool lockY = true;
        /// <summary>
        /// This flag plays the role of the set flag for movespeed, which is passed on as a
        /// percentage of the movement speed.
        /// </summary>
        private bool isMovespeed = false;
        private float movespeed = 0;

        /// <summary>
        /// An empty string here makes ExecuteAction stop any current follow and reset the movement
        /// phase, rather than start following.
        /// </summary>
        private string followTarget;
        private bool setFollowTarget = false;
        /// <summary>
        /// These three have no set flag; an empty string means not requested and any other value is
        /// parsed for macros when the action runs.
        /// </summary>
        private string animationString = string.Empty;
        private string moveAndInteractString = string.Empty;
        private string attackTargetString = string.Empty;

        private bool setOnlyIfAlive = false;
        /// <summary>
        /// Defaults to true and ExecuteAction reads it whatever setOnlyIfAlive holds, so the dead
        /// check is on unless SetOnlyIfAlive(false) has been called.
        /// </summary>
        private bool onlyIfAlive = true;

        private bool setOnlyIfNamed = false;
        /// <summary>
        /// When true, a target name that evaluates to empty or whitespace makes ExecuteAction do
        /// nothing and CanAttachEvent refuse event hooks.
        /// </summary>
        private bool onlyIfNamed = false;
        
        
		/// <summary>
		/// Initializes a new instance of the <see cref="Situations.NPCSituationActionObject"/> class with the NPC's unique ID.
		/// </summary>
		/// <param name='id'>
		/// NPC unique action ID.
		/// </param>
		/// <param name='name'>
		/// NPC target name.
		/// </param>
		public NPCSituationActionObject (string id, string name) : base(id)
		{
			// The name is stored raw in the inherited targetName, so one action can address a
			// different NPC on each run depending on arg1Value.
			targetName = name;
		}
		
		/// <summary>
		/// Sets whether or not the NPC is movement enabled.
		/// </summary>
		/// <param name='isMovementEnabled'>
		/// Whether or not the NPC is allowed to move.
		/// </param>
		public void SetIsMovementEnabled(bool isMovementEnabled)
		{
			// Only recorded here; the value reaches the NPC through UpdateNPCSettings at the end
			// of ExecuteAction.
			this.isMovementEnabled = isMovementEnabled;
			setIsMovementEnabled = true;
		}
        public void SetIsFaceLeft(bool isFaceLeft)
        {
            this.isFaceLeft = isFaceLeft;
            setIsFaceLeft = true;
        }
        /// <summary>
        /// Stored as an unresolved world ID; it is parsed and looked up again on every execution,
        /// and nothing happens if the lookup finds no object.
        /// </summary>
        public void SetFaceTarget(string _faceTarget)
        {
            faceTarget = _faceTarget;
            setFaceTarget = true;
        }
        public void SetShowWeapon(bool value)
        {
            setShowWeapon = true;
            showWeapon = value;
        }
        public void SetShowStars(bool value)
        {
            setShowStars = true;
            showStars = value;
        }
        /// <summary>
        /// Passing an empty string requests stop following, which ExecuteAction handles differently
        /// from an ID that cannot be found.
        /// </summary>
        public void SetFollowTarget(string target)
        {
            followTarget = target;
            setFollowTarget = true;
        }

        public void SetHeight(float val)
        {
            setHeight = true;
            height = val;
        }
        public void SetLockY(bool val)
        {
            setLockY = true;
            lockY = val;
        }
        /// <summary>
        /// The value is handed unchanged to SetPercentageOfMovementSpeed on the target's
        /// MovementController.
        /// </summary>
        public void SetMovespeed(float percentage)
        {
            isMovespeed = true;
            movespeed = percentage;
        }

        public void SetIsSitting(bool val)
        {
            setIsSitting = true;
            isSitting = val;
        }
        public void SetIsEating(bool val)
        {
            setIsEating = true;
            isEating = val;
        }
        public void SetIsSleeping(bool val)
        {
            setIsSleeping = true;
            isSleeping = val;
        }
        public void SetIsLifting(bool val)
        {
            setIsLifting = true;
            isLifting = val;
        }
        public void SetIsRummaging(bool val)
        {
            setIsRummaging = true;
            isRummaging = val;
        }
        public void SetIsClimbing(bool val)
        {
            setIsClimbing = true;
            isClimbing = val;
        }
        public void SetIsGrasping(bool val)
        {
            setIsGrasping = true;
            isGrasping = val;
        }
        public void SetIsSwimming(bool val)
        {
            setIsSwimming = true;
            isSwimming = val;
        }
        public void SetHasTorch(bool val)
        {
            setHasTorch = true;
            hasTorch = val;
        }

        public void SetIsTied(bool val)
        {
            setIsTied = true;
            isTied = val;
        }

        /// <summary>
        /// Only NPCs with a SurvivorController act on this; the parsed ID must lead to an
        /// Interactable on that object or its direct parent.
        /// </summary>
        public void SetMoveAndInteract(string p)
        {
            moveAndInteractString = p;
        }

        /// <summary>
        /// Unlike moveAndInteract, this applies to any target with an Attacker, not only survivors.
        /// </summary>
        public void SetAttackTarget(string val)
        {
            attackTargetString = val;
        }

        /// <summary>
        /// The parsed value is sent to the animation controller as an FSM event, except for
        /// DeathQuick in any letter case, which makes the NPC die instead.
        /// </summary>
        public void SetAnimation(string a)
        {
            animationString = a;
        }

        public void SetOnlyIfAlive(bool alive)
        {
            setOnlyIfAlive = true;
            onlyIfAlive = alive;
        }

        /// <summary>
        /// Only the flag passed here matters to ExecuteAction and CanAttachEvent; setOnlyIfNamed
        /// just records that the setter ran.
        /// </summary>
        public void SetOnlyIfNamed(bool named)
        {
            setOnlyIfNamed = true;
            onlyIfNamed = named;
        }
		/// <summary>
		/// Updates the exposed NPC settings.
		/// </summary>
		/// <param name='movementController'>
		/// NPC movement controller.
		/// </param>
		public void UpdateNPCSettings(MovementController movementController)
		{
			// Called last in ExecuteAction, after the sitting and sleeping branches, so when both
			// reach the same component this flagged value is the final write to IsMovementEnabled.
			if (setIsMovementEnabled)
			{
                movementController.IsMovementEnabled = isMovementEnabled;
			}
		}

        public override object GetEvaluatedTarget(string arg1Value)
        {
            // Macros are resolved on every call, so the same action can reach a different object
            // for each arg1Value.
            string evaluatedTargetName = ParseVariables(targetName, arg1Value);
            // The lookup result is returned as object; ExecuteAction casts it with as GameObject
            // and treats a failed cast the same as a missing object.
            return GlobalStorage.Instance.WorldData.GetGameObjectByUniqueWorldElementID(evaluatedTargetName);
        }
        public override bool CanAttachEvent(string arg1Value)
        {
            if (onlyIfNamed)
            {
                string evaluatedTargetName = ParseVariables(targetName, arg1Value);
                // Trim makes a whitespace-only result count as empty, so a name evaluating to
                // three spaces returns false just like an empty one.
                if (evaluatedTargetName.Trim() == string.Empty)
                {
                    return false;
                }
            }
            return true;
        }
		
		/// <summary>
		/// Execute this action with the arg1 value retreived from the last action's output.
		/// </summary>
		/// <param name='arg1Value'>
		/// Value to use for macro replacement
		/// </param>
		public override void ExecuteAction(string arg1Value)
		{
            // Same name guard as CanAttachEvent, but here an empty name ends the action silently
            // without the not-found error below.
            if (onlyIfNamed)
            {
                string evaluatedTargetName = ParseVariables(targetName, arg1Value);
                if (evaluatedTargetName.Trim() == string.Empty)
                {
                    return;
                }
            }
            

			// This parses targetName a second time, through GetEvaluatedTarget, to find the
			// object.
			GameObject evaluatedTargetObj = GetEvaluatedTarget(arg1Value) as GameObject;
			
			if (evaluatedTargetObj != null)
			{
                // Each component is read once; a missing one comes back null and the branches
                // below test the ones they depend on.
                Attackable _attackableObj = evaluatedTargetObj.GetComponent<Attackable>();
                Attacker _attackerObj = evaluatedTargetObj.GetComponent<Attacker>();
                SurvivorController _survivorObj = evaluatedTargetObj.GetComponent<SurvivorController>(); 
                MovementController _movementObj = evaluatedTargetObj.GetComponent<MovementController>();

                // The animation controller is reached only through MovementComplexController, so
                // an NPC without one gets error logs or silent skips for the animation-state
                // settings.
                MovementComplexController _mcObj = evaluatedTargetObj.GetComponent<MovementComplexController>();
                CharacterAnimationController _actObj = null;
                if (_mcObj != null)
                {
                    _actObj = _mcObj.CharacterAnimController;
                }

                // Applied before the alive check, so lockY takes effect even when a dead NPC makes
                // the action return early.
                if (setLockY && _mcObj != null)
                {
                    _mcObj.SetLockYPosition(lockY);
                }

                // Returning here skips every later setting, including the follow target and
                // UpdateNPCSettings.
                if (onlyIfAlive)
                {
                    if (_attackableObj != null && _attackableObj.IsDead)
                    {
                        return;
                    }

                    string targetFixed = ParseVariables(targetName, arg1Value);
                    // The first letter is capitalised to build a variable name, so a target of
                    // lowercase "abc" would give "Abc" and look up "AbcIsDead".
                    string survName = targetFixed.Substring(0, 1).ToUpper() + targetFixed.Substring(1, targetFixed.Length - 1);
                    // For these five names the world variable can mark the NPC dead even when its
                    // Attackable does not; the variable must exist, have been set, and read true.
                    if (survName == "Steve" || survName == "George" || survName == "Teddy" || survName == "Jolene" || survName == "Garrett")
                    {
                        VariableObject tempVar = GlobalStorage.Instance.WorldData.VariableSystem.GetVariableByIndex(survName + "IsDead");
                        if(tempVar != null && tempVar.WasSet && tempVar.GetValBoolean())
                        {
                            return;
                        }
                    }
                }

                // Only a survivor with an Attacker shows or hides its weapon.
                if (setShowWeapon && _survivorObj != null && _attackerObj != null)
                {
                    _attackerObj.SetIsWeaponShown(showWeapon);
                }

                // Stars are toggled on the Attackable, so an NPC without one only logs a warning.
                if (setShowStars)
                {
                    if (_attackableObj != null)
                    {
                        _attackableObj.ToggleInjuryStars(showStars);
                    }
                    else
                    {
                        Debug.LogWarning("Attackable needs to exist on npc for injury stars to work");
                    }
                }

                // A survivor uses the target's Interactable, falling back to its direct parent's;
                // if the target is missing or neither has one, nothing happens.
                if (moveAndInteractString != string.Empty && _survivorObj != null)
                {
                    string movetarget = ParseVariables(moveAndInteractString, arg1Value);
                    Interactable inObj = null;
                    GameObject targetObj = GlobalStorage.Instance.WorldData.GetGameObjectByUniqueWorldElementID(movetarget);

                    // A missing target object yields no Interactable here, and the parent fallback
                    // below is then also skipped.
                    inObj = targetObj != null ? targetObj.GetComponent<Interactable>() : null;
                    if (inObj != null)
                    {
                        _survivorObj.MoveToAndInteract(inObj);
                    }
                    else
                    {
                        if (targetObj != null && targetObj.transform.parent != null)
                        {
                            inObj = targetObj.transform.parent.gameObject.GetComponent<Interactable>();
                        }
                        
                        if (inObj != null)
                        {
                            _survivorObj.MoveToAndInteract(inObj);
                        }
                    }
                    

                }
                // An unresolved ID logs an error, while a found target with no Attacker on the NPC
                // logs only a warning.
                if(attackTargetString != string.Empty)
                {
                    string attackTarg = ParseVariables(attackTargetString, arg1Value);
                    GameObject targObj = GlobalStorage.Instance.WorldData.GetGameObjectByUniqueWorldElementID(attackTarg);
                    if (targObj == null)
                    {
                        Debug.LogError("Couldn't get unique world object's transform: " + attackTarg);
                    }
                    else if (_attackerObj != null)
                    {
                        _attackerObj.SetTarget(targObj.transform);
                    }
                    else
                    {
                        Debug.LogWarning("Attacker not set, needed for using attackTarget");
                    }
                }
                // _movementObj is used here without a null test, unlike the facing branches
                // further down.
                if (isMovespeed)
                {
                    _movementObj.SetPercentageOfMovementSpeed(movespeed);
                }

                if (setHeight)
                {
                    _movementObj.modelAnimHeight = height;
                    // Survivors also refresh their interaction focus height so it follows the new
                    // model height.
                    if (_survivorObj != null)
                    {
                        _survivorObj.InteractableObj.UpdateFocusHeight();
                    }
                }

                if (setIsSwimming)
                {
                    if (_actObj != null)
                    {
                        // Each posture sets its own focus height on survivors, and 2.3 is the
                        // value the branches below use whenever a posture is cleared.
                        if (isSwimming)
                        {
                            _actObj.MainAnimationState = CharacterAnimationController.MainAnimationStates.Swimming;
                            if (_survivorObj != null)
                            {
                                _survivorObj.InteractableObj.SetFocusHeight(1.31f);
                            }
                        }
                        else
                        {
                            // Clearing resets to Default only when the state is still Swimming, so
                            // setting isSwimming false does not undo a different posture set
                            // earlier.
                            if (_actObj.MainAnimationState == CharacterAnimationController.MainAnimationStates.Swimming)
                            {
                                _actObj.MainAnimationState = CharacterAnimationController.MainAnimationStates.Default;
                            }
                            if (_survivorObj != null)
                            {
                                _survivorObj.InteractableObj.SetFocusHeight(2.3f);
                            }
                        }
                        
                        
                        
                    }
                    else
                    {
                        // The message names a SurvivorAnimationController, but the value tested is
                        // the CharacterAnimationController taken from MovementComplexController.
                        Debug.LogError("Can't set isSwimming, there is no SurvivorAnimationController.");
                    }
                }
                if (setIsSitting)
                {
                    if (_actObj != null)
                    {
                        if (isSitting)
                        {
                            // Sitting also turns movement off; it is turned back on only when
                            // clearing finds the state still Sitting.
                            _actObj.MainAnimationState = CharacterAnimationController.MainAnimationStates.Sitting;
                            _movementObj.IsMovementEnabled = false;
                            if (_survivorObj != null)
                            {
                                _survivorObj.InteractableObj.SetFocusHeight(1.7f);
                            }
                        }
                        else
                        {
                            if (_actObj.MainAnimationState == CharacterAnimationController.MainAnimationStates.Sitting)
                            {
                                _actObj.MainAnimationState = CharacterAnimationController.MainAnimationStates.Default;
                                _movementObj.IsMovementEnabled = true;
                            }
                            if (_survivorObj != null)
                            {
                                _survivorObj.InteractableObj.SetFocusHeight(2.3f);
                            }
                        }
                    }
                    else
                    {
                        Debug.LogError("Can't set isSetting, there is no SurvivorAnimationController.");
                    }
                }
                // Eating is a separate flag rather than a MainAnimationState, so it can be
                // combined with any posture.
                if (setIsEating)
                {
                    if (_actObj != null)
                    {
                        _actObj.IsEating = isEating;
                    }
                    else
                    {
                        Debug.LogError("Can't set isEating, there is no SurvivorAnimationController.");
                    }
                }
                // Postures are handled in the order swimming, sitting, sleeping, lifting,
                // grasping, so when several are requested true in one action the last one
                // processed wins; sitting and sleeping together end in Sleeping with focus height
                // 1.1.
                if (setIsSleeping)
                {
                    if (_actObj != null)
                    {
                        if (isSleeping)
                        {
                            _actObj.MainAnimationState = CharacterAnimationController.MainAnimationStates.Sleeping;
                            _movementObj.IsMovementEnabled = false;
                            if (_survivorObj != null)
                            {
                                _survivorObj.InteractableObj.SetFocusHeight(1.1f);
                            }
                        }
                        else
                        {
                            // When this action wakes the NPC and also asks it to sit, the focus
                            // height stays at the sitting value 1.7 instead of 2.3.
                            if (setIsSitting && isSitting)
                            {
                                if (_survivorObj != null)
                                {
                                    _survivorObj.InteractableObj.SetFocusHeight(1.7f);
                                }
                            }
                            else
                            {
                                if (_survivorObj != null)
                                {
                                    _survivorObj.InteractableObj.SetFocusHeight(2.3f);
                                }
                            }
                            
                            // As with the other postures, only a state still equal to Sleeping is
                            // reset, and only then is movement re-enabled.
                            if (_actObj.MainAnimationState == CharacterAnimationController.MainAnimationStates.Sleeping)
                            {
                                _actObj.MainAnimationState = CharacterAnimationController.MainAnimationStates.Default;

                                _movementObj.IsMovementEnabled = true;
                            }
                           
                        }
                    }
                    else
                    {
                        Debug.LogError("Can't set isSleeping, there is no SurvivorAnimationController.");
                    }
                }
                // Unlike the branches above, lifting and grasping log nothing when the animation
                // controller is missing.
                if (setIsLifting)
                {
                    if (_actObj != null)
                    {
                        if (isLifting)
                        {
                            _actObj.MainAnimationState = CharacterAnimationController.MainAnimationStates.Lifting;
                        }
                        else
                        {
                            if (_actObj.MainAnimationState == CharacterAnimationController.MainAnimationStates.Lifting)
                            {
                                _actObj.MainAnimationState = CharacterAnimationController.MainAnimationStates.Default;
                            }
                        }

                    }
                }
                if (setIsGrasping)
                {
                    if (_actObj != null)
                    {
                        if (isGrasping)
                        {
                            _actObj.MainAnimationState = CharacterAnimationController.MainAnimationStates.Grasping;
                        }
                        else
                        {
                            if (_actObj.MainAnimationState == CharacterAnimationController.MainAnimationStates.Grasping)
                            {
                                _actObj.MainAnimationState = CharacterAnimationController.MainAnimationStates.Default;
                            }
                        }

                    }
                }
                // Rummaging and climbing are plain booleans copied to the animation controller,
                // with no focus height change.
                if (setIsRummaging)
                {
                    if (_actObj != null)
                    {
                        _actObj.IsRummaging = isRummaging;
                    }
                }
                if (setIsClimbing)
                {
                    if (_actObj != null)
                    {
                        _actObj.IsClimbing = isClimbing;
                    }

                    
                }
                // Only survivors carry a torch; other NPCs ignore this setting without logging.
                if (setHasTorch)
                {
                    if (_survivorObj != null)
                    {
                        _survivorObj.SetUsingTorch(hasTorch);
                    }
                }

                // Only a survivor with an animation controller can be tied.
                if (setIsTied)
                {
                    // An animation controller alone is not enough; the object must also be a
                    // survivor.
                    if (_survivorObj != null && _actObj != null)
                    {
                        _actObj.IsTied = isTied;
                    }
                }



                if(animationString != string.Empty)
                {
                    string animation = ParseVariables(animationString, arg1Value);
                    // DeathQuick is matched in any letter case and calls Die(true) on the
                    // Attackable instead of sending an FSM event; with no Attackable nothing
                    // happens.
                    if(animation.ToLower() == "DeathQuick".ToLower())
                    { 
                        if (_attackableObj != null)
                        {
                            _attackableObj.Die(true);
                        }
                    }
                    else if (_actObj != null)
                    {
                        // Contains is case-sensitive, so "MeleeSwing" sets the angry face before
                        // the event is sent but "melee" does not.
                        if (animation.Contains("Melee") || animation.Contains("Throw"))
                        {
                            _actObj.AnimateFace("angry", false);
                        }

                        _actObj.SendFSMEvent(animation);

                        // These four names, in any case, also drive the matching face, so "Happy"
                        // sends the FSM event "Happy" and then animates face "happy".
                        if(animation.ToLower() == "surprised" || animation.ToLower() == "happy" || animation.ToLower() == "sad" || animation.ToLower() == "angry")
                        {
                            _actObj.AnimateFace(animation.ToLower(), false);
                        }
                    }

                }


                // Both facing branches check _movementObj for null first, so a target without a
                // MovementController skips them.
                if(_movementObj != null && setIsFaceLeft && isFaceLeft != _movementObj.FacingLeft)
                {
                    _movementObj.FlipCharacter();
                }
                if (_movementObj != null && setFaceTarget)
                {
                    // The NPC turns toward the object's position at this moment only; it does not
                    // keep tracking it.
                    string modifiedFaceTarget = ParseVariables(faceTarget, arg1Value);
                    GameObject grabbedFaceTarget = GlobalStorage.Instance.WorldData.GetGameObjectByUniqueWorldElementID(modifiedFaceTarget);
                    if (grabbedFaceTarget != null)
                    {
                        _movementObj.LookAtPosition(grabbedFaceTarget.transform.position);
                    }
                }


                // This is the same component read into _mcObj above; following and
                // UpdateNPCSettings need it, so a target without one skips both.
                MovementComplexController _controller = evaluatedTargetObj.GetComponent<MovementComplexController>();
                if (_controller != null)
                {
                    if (setFollowTarget)
                    {
                        if (followTarget != string.Empty)
                        {
                            string modifiedPath = ParseVariables(followTarget, arg1Value);

                            GameObject foundObj = GlobalStorage.Instance.WorldData.GetGameObjectByUniqueWorldElementID(modifiedPath);
                            Transform foundTarget = foundObj != null ? foundObj.transform : null;
                            if (foundTarget != null)
                            {
                                // The target is followed continuously, with 3.25 passed along as a
                                // fixed value.
                                _controller.SetTargetContinuous(foundTarget, 3.25f);
                            }
                            else
                            {
                                // An ID that cannot be resolved also stops any follow already in
                                // progress before the error is logged.
                                _controller.StopMovingToTarget();
                                Debug.LogError("Couldn't get unique world object's transform: " + modifiedPath);
                            }
                        }
                        else
                        {
                            // An empty follow target clears following and puts the movement phase
                            // back to Default.
                            _controller.StopMovingToTarget();
                            _controller.MovementPhase = MovementController.MovementPhases.Default;
                        }
                    }
                    UpdateNPCSettings(_controller);
                }
			}
			else
			{
				// The log includes the evaluated name and this action's index in its module's
				// action list to locate the failing entry.
				Debug.LogError("Could not find npc:"+ParseVariables(targetName, arg1Value)+"(module: "+ModuleObj.ID+", action "+ModuleObj.Actions.IndexOf(this)+")");
			}
		}

        /// <summary>
        /// The target is cast to GameObject; each removal with addListener false unsubscribes the
        /// same handler that the matching add subscribed.
        /// </summary>
        protected override void SetupEvents(string eventType, bool addListener, object evaluatedTarget)
        {
			GameObject evaluatedObject = evaluatedTarget as GameObject;
			
			Attackable attackableObj = evaluatedObject.GetComponent<Attackable>();
            Attacker attackerObj = evaluatedObject.GetComponent<Attacker>();
            SurvivorController _survivorObj = evaluatedObject.GetComponent<SurvivorController>();
			
			//check for obvious issues
			if (attackableObj != null && eventType == EVENT_ON_DEATH && attackableObj.IsDead == true && addListener == true)
			{
				Debug.LogError(eventType+" won't work, since the NPC's attackable is already dead.");
			}
			if (eventType == EVENT_ON_DEATH && attackableObj == null)
			{
				Debug.LogError(eventType+" won't work, since the NPC does not have an attackable attached.");
			}

            if (eventType == EVENT_ON_LOOTED)
            {
                // The check wants a LootAttackable, but the handler below is attached to a
                // LootInteractable on the same object.
                if (attackableObj == null || !(attackableObj is LootAttackable))
                {
                    Debug.LogError(eventType + " won't work, the NPC either does not have an attackable, or its attackable is not a lootAttackable.");
                }
			}
			if (eventType == EVENT_ON_ATTACK_HIT && attackerObj == null)
			{
				Debug.LogError(eventType+" won't work, since the NPC does not have an attacker attached.");
			}


            // The pick-up and place events need a SurvivorController; other NPCs get no handler
            // and no log for them.
            if(_survivorObj != null)
            {
                if(eventType == EVENT_ON_OBJECT_PICKED_UP)
                {
                    if(addListener)
                    {
                        _survivorObj.OnPickedUpDraggable += DraggableWasPickedUp;
                    }
                    else
                    {
                        _survivorObj.OnPickedUpDraggable -= DraggableWasPickedUp;
                    }
                }
                else if(eventType == EVENT_ON_OBJECT_PLACED)
                {
                    if(addListener)
                    {
                        _survivorObj.OnDroppedDraggable += DraggableWasDropped;                        
                    }
                    else
                    {
                        _survivorObj.OnDroppedDraggable -= DraggableWasDropped;
                    }
                }
            }
						
			if (attackableObj != null)
			{
				if (eventType == EVENT_ON_DEATH)
				{
					if (addListener)
					{
						attackableObj.OnDeath += DeathComplete;
					}
					else
					{
						attackableObj.OnDeath -= DeathComplete;
					}
				}
                else if (eventType == EVENT_ON_LOOTED)
                {
                  
                    // Reached only when the object also has an Attackable, because this branch
                    // sits inside the Attackable check.
                    LootInteractable lootInteractable = evaluatedObject.GetComponent<LootInteractable>();
                    if(lootInteractable != null)
                    {
                        if (addListener)
                        {
                            lootInteractable.OnLooted += LootingComplete;
                        }
                        else
                        {
                            lootInteractable.OnLooted -= LootingComplete;
                        }
                    }
                    else
                    {
                        Debug.LogWarning("Can not listen for looting on something that does not have a loot interactable");
                    }
				}
			}
			
			// onAttackHit fires whenever this NPC's Attacker reports a hit, whichever Attackable
			// was struck.
			if (attackerObj != null)
			{
				if (eventType == EVENT_ON_ATTACK_HIT)
				{
					if (addListener)
					{
						attackerObj.OnAttackHit += AttackHitComplete;
					}
					else
					{
						attackerObj.OnAttackHit -= AttackHitComplete;
					}
				}
			}
						
			
		}
		
		private void DeathComplete(Attackable a)
		{
			// The event's own arguments are dropped, and an empty string is passed as the output
			// value to the actions that follow.
			HandleEventOccurring(EVENT_ON_DEATH, string.Empty);
		}

        private void AttackHitComplete(Attacker attacker, Attackable attackable)
        {
            HandleEventOccurring(EVENT_ON_ATTACK_HIT, string.Empty);
        }

        private void LootingComplete()
        {
            HandleEventOccurring(EVENT_ON_LOOTED, string.Empty);
        }

        private void DraggableWasPickedUp(DraggableItemInteractable item)
        {
            // The name of the carried object's GameObject is passed as the output value, so later
            // actions can use it through arg1 macros; a null item passes an empty string.
            if (item != null)
            {
                HandleEventOccurring(EVENT_ON_OBJECT_PICKED_UP, item.gameObject.name);
            }
            else
            {
                HandleEventOccurring(EVENT_ON_OBJECT_PICKED_UP, string.Empty);
            }
        }

        private void DraggableWasDropped(DraggableItemInteractable item)
        {
            if (item != null)
            {
                // Mirrors the pick-up handler: the placed object's GameObject name is the output
                // value, or an empty string for a null item.
                HandleEventOccurring(EVENT_ON_OBJECT_PLACED, item.gameObject.name);
            }
            else
            {
                HandleEventOccurring(EVENT_ON_OBJECT_PLACED, string.Empty);
            }

        }
		/// <summary>
		/// Gets the short version of this action's name.
		/// </summary>
		/// <returns>
		/// The short action name.
		/// </returns>
		public override string GetShortActionName()
		{
			// The keyword npc ties this class to the matching action entries.
			return SHORT_NAME;
		}
	}
}
