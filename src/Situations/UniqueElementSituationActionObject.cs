/*
 * Applies a configurable set of changes to one world element, found by its unique ID or as a named
 * child inside such an element, and raises onInteract when that element's Interactable is
 * performed. Each setter switches on an optional feature by recording a flag plus a value.
 * ExecuteAction then runs the features in a fixed order: alive check, interaction, reparenting,
 * activation, guide arrow, transform changes and animation. String parameters are passed through
 * ParseVariables with the current first argument at execution time, so one action can act on
 * different elements.
 */
using System;
using System.Linq;
using UnityEngine;
using DarkTonic.MasterAudio;

namespace Situations
{
    public class UniqueElementSituationActionObject : SituationActionObjectWithEvents
    {
        public const string SHORT_NAME = "uniqueElement";

        // Events
        private const string EVENT_ON_INTERACT = "onInteract";

        // Req Params
        private string name;
        
        // Optional Params
        private bool isParentChange = false;
        /// <summary>
        /// Unique ID or path of the new parent; an empty string, or the text 'null' after variable
        /// parsing, detaches the element instead.
        /// </summary>
        private string parentName;
        
        private bool isActiveChange = false;
        /// <summary>
        /// Target active state for SetActive, used only when isActiveChange is set.
        /// </summary>
        private bool active = false;
        
        private bool isAnimate = false;
        /// <summary>
        /// Clip name looked up on the element's Animation component after variable parsing.
        /// </summary>
        private string animationName;

        private bool isInteract = false;
        /// <summary>
        /// Unique ID of an element whose Interactable is performed with this element's
        /// SurvivorController; parsed IDs containing 'weapon/' are not performed.
        /// </summary>
        private string interactWith;

        private bool isRelativeTo = false;
        /// <summary>
        /// Reference for offsetting position changes; a value ending in '/default' refers to a
        /// survivor's default mount transform.
        /// </summary>
        private string relativeTo;

        private bool isOnlyIfAlive = false;
        /// <summary>
        /// Defaults to true and is read directly by ExecuteAction, so the alive check runs unless
        /// SetOnlyIfAlive(false) is called.
        /// </summary>
        private bool onlyIfAlive = true;

        private bool isOnlyIfNamed = false;
        /// <summary>
        /// When true, an ID that parses to empty or whitespace makes the action do nothing and
        /// blocks event attachment.
        /// </summary>
        private bool onlyIfNamed;

        /// <summary>
        /// When set, a guide arrow for the parsed name is added through the UI manager.
        /// </summary>
        private bool isGuide;

        // Special Params
        TransformActionStorageObject transformActionStorageObj = null;

        // Constructor
        public UniqueElementSituationActionObject(string id, string name)
            : base(id)
        {
            // Raw ID, which may contain variables and a '/' child path.
            this.name = name;
        }

        public void SetParentChange(string parentName)
        {
            this.parentName = parentName;
            this.isParentChange = true;
        }

        public void SetActiveChange(bool active)
        {
            this.active = active;
            this.isActiveChange = true;
        }

        public void SetGuide(bool guide)
        {
            this.isGuide = guide;
        }

        public void SetOnlyIfAlive(bool alive)
        {
            this.isOnlyIfAlive = true;
            this.onlyIfAlive = alive;
        }

        public void SetOnlyIfNamed(bool named)
        {
            this.isOnlyIfNamed = true;
            this.onlyIfNamed = named;
        }

        public void SetAnimate(string animName)
        {
            this.isAnimate = true;
            this.animationName = animName;
        }

        public void SetRelativeTo(string rel)
        {
            this.isRelativeTo = true;
            this.relativeTo = rel;
        }

        public void SetInteract(string _interactWith)
        {
            this.isInteract = true;
            this.interactWith = _interactWith;
        }

        public void SetTransformActionStorageObject(TransformActionStorageObject transformActionStorageObj)
        {
            this.transformActionStorageObj = transformActionStorageObj;
        }

        /// <summary>
        /// Lets the caller skip attaching events when the name resolves to blank under the named
        /// filter; every other case allows attachment.
        /// </summary>
        public override bool CanAttachEvent(string arg1Value)
        {
            string wName = ParseVariables(name, arg1Value);
            if (onlyIfNamed && wName.Trim() == string.Empty)
            {
                return false;
            }

            return true;
        }

        public override void ExecuteAction(string arg1Value)
        {
            string wName = ParseVariables(name, arg1Value);

            // This is the same blank-name rule as in CanAttachEvent, so an unnamed target causes
            // no lookup and no error log.
            if (onlyIfNamed && wName.Trim() == string.Empty)
            {
                return; // Do nothing
            }

            // evaled game object
            GameObject wObj = null;
            // A '/' means 'holder/child': the holder is found by unique ID and the child by
            // GameObject name. Only the first two parts are used, so 'gen/a/b' searches for a
            // child named 'a'.
            if(wName.Contains("/")) // child obj, the / is supported in hierarchy path selector
            {  
                string[] split = wName.Split('/');
                string holdName = split[0];
                string childName = split[1];

                GameObject holdObj = GlobalStorage.Instance.WorldData.GetGameObjectByUniqueWorldElementID(holdName);
                // GetComponentsInChildren includes the holder's own transform and searches the
                // whole subtree, inactive children too; the first transform named childName wins.
                Transform[] kids = holdObj != null ? holdObj.GetComponentsInChildren<Transform>(true) : new Transform[0];
                Transform kid = null;
                if (kids.Length > 0)
                {
                    for (int i = 0; i < kids.Length; i++)
                    {
                        if (kids[i].gameObject.name == childName)
                        {
                          kid = kids[i];
                          break;
                        }
                    }
                }

                // If no child matches, wObj stays null and the not-found branch at the end logs a
                // second error.
                if (kid != null)
                {
                    wObj = kid.gameObject;
                }
                else
                {
                    Debug.LogError("Couldn't find child '" + childName + "' in heirarchy of " + holdName);
                }
            }
            else // Normal
            {
                wObj = GlobalStorage.Instance.WorldData.GetGameObjectByUniqueWorldElementID(wName);
            }

            if (wObj != null)
            {
                // Check for alive etc.
                if (onlyIfAlive)
                {
                    // This is the same two-step dead check as in the tween action: an Attackable
                    // that reports dead, otherwise a '<Name>IsDead' variable for a fixed list of
                    // five names.
                    Attackable attackable = wObj.GetComponent<Attackable>();
                    if (attackable != null && attackable.IsDead)
                    {
                        return; // Don't do anything if target is dead.
                    }
                    // Special Case, We look up if the variable data named after the target (E.G. steve for Steve) is set to dead.
                    else
                    {
                        // capitalize first letter
                        String wNameCapitalized = wName.Substring(0, 1).ToUpper() + wName.Substring(1, wName.Length - 1);

                        // For example, 'teddy' becomes 'Teddy' and checks 'TeddyIsDead'; names
                        // outside the list skip the variable lookup.
                        if (wNameCapitalized == "Steve" || wNameCapitalized == "George" || wNameCapitalized == "Teddy" || wNameCapitalized == "Jolene" || wNameCapitalized == "Garrett")
                        {
                            VariableObject deadVariable = GlobalStorage.Instance.WorldData.VariableSystem.GetVariableByIndex(wNameCapitalized + "IsDead");

                            // It exists and is set to true, don't allow this event to go through.
                            if (deadVariable != null && deadVariable.WasSet && deadVariable.GetValBoolean() == true)
                            {
                                return;
                            }
                        }
                    }
                }

                // Interact With
                if (isInteract && interactWith != null)
                {
                    string iWith = ParseVariables(interactWith, arg1Value);

                    // The 'weapon/' check happens after parsing, so a variable that expands to a
                    // weapon path is also refused with a warning.
                    if (!iWith.Contains("weapon/"))
                    {
                        // Get Interactable on game obj
                        GameObject iObj = GlobalStorage.Instance.WorldData.GetGameObjectByUniqueWorldElementID(iWith);
                        Interactable interactable = iObj != null ? iObj.GetComponent<Interactable>() : null;

                        // get survivor
                        SurvivorController survivor = wObj.GetComponent<SurvivorController>();

                        // Perform on survivor
                        if (interactable != null)
                        {
                            // The performer is this element's SurvivorController, which is null if
                            // the element has none.
                            interactable.Perform(survivor);
                        }
                    }
                    else
                    {
                        Debug.LogWarning("Interact with weapon is temp not supported");
                    }
                }

                // Check for Change of Parent
                if (isParentChange)
                {
                    // An unparsed empty name detaches at once; otherwise the parsed value is
                    // compared with 'null' in any letter case.
                    if (parentName != string.Empty)
                    {
                        // Eval Parent Name (could be a variable)
                        string parentNameEval = ParseVariables(parentName, arg1Value);

                        if (parentNameEval.ToLower() != "null")
                        {
                            // Maybe we're parenting to a weapon?
                            bool isWeaponParent = parentNameEval.Contains("/weapon");
                            bool isHandParent = parentNameEval.Contains("/hand");
                            bool isDefaultParent = parentNameEval.Contains("/default");
                            bool isChildOfUnity = parentNameEval.Contains("/");

                            // We're setting the parent to their weapon
                            string parentNameActual = string.Empty;
                            // The suffix markers are tested in order: '/weapon', '/default',
                            // '/hand', then any other '/'. A plain ID without '/' is looked up
                            // directly as a unique element.
                            if (isWeaponParent)
                            {
                                // The suffix is cut off by its length, so 'gen/weapon' gives
                                // 'gen', whose SurvivorController supplies WeaponMountTransform as
                                // the new parent.
                                parentNameActual = parentNameEval.Substring(0, parentNameEval.Length - "/weapon".Length);

                                GameObject tempParentObj = GlobalStorage.Instance.WorldData.GetGameObjectByUniqueWorldElementID(parentNameActual);
                                if (tempParentObj != null)
                                {
                                    SurvivorController tempSurvivorController = tempParentObj.GetComponent<SurvivorController>();
                                    if (tempSurvivorController != null)
                                    {
                                        wObj.transform.parent = tempSurvivorController.WeaponMountTransform;
                                    }
                                    else
                                    {
                                        Debug.LogError("No survivorController found on " + parentNameActual);
                                    }
                                }
                                else
                                {
                                    Debug.LogError(parentNameEval + " is a /weapon parent, but the object '" + parentNameActual + "' couldn't be found");
                                }
                            }
                            // Parenting to the default mount
                            else if (isDefaultParent)
                            {
                                // 'gen/default' becomes 'gen', and the element is reparented under
                                // that survivor's DefaultMountTransform.
                                parentNameActual = parentNameEval.Substring(0, parentNameEval.Length - "/default".Length);

                                GameObject tempParentObj = GlobalStorage.Instance.WorldData.GetGameObjectByUniqueWorldElementID(parentNameActual);
                                if (tempParentObj != null)
                                {
                                    SurvivorController tempSurvivorController = tempParentObj.GetComponent<SurvivorController>();
                                    if (tempSurvivorController != null)
                                    {
                                        wObj.transform.parent = tempSurvivorController.DefaultMountTransform;
                                    }
                                    else
                                    {
                                        Debug.LogError("No survivorController found on " + parentNameActual);
                                    }
                                }
                                else
                                {
                                    Debug.LogError(parentNameEval + " is a /default parent, but the object '" + parentNameActual + "' couldn't be found");
                                }
                            }

                            // Parenting to the current hand mount
                            else if (isHandParent)
                            {
                                // 'gen/hand' becomes 'gen', and the element is reparented under
                                // that survivor's HandMountTransform.
                                parentNameActual = parentNameEval.Substring(0, parentNameEval.Length - "/hand".Length);

                                GameObject tempParentObj = GlobalStorage.Instance.WorldData.GetGameObjectByUniqueWorldElementID(parentNameActual);
                                if (tempParentObj != null)
                                {
                                    SurvivorController tempSurvivorController = tempParentObj.GetComponent<SurvivorController>();
                                    if (tempSurvivorController != null)
                                    {
                                        wObj.transform.parent = tempSurvivorController.HandMountTransform;
                                    }
                                    else
                                    {
                                        Debug.LogError("No survivorController found on " + parentNameActual);
                                    }
                                }
                            }
                            // 0: The form is 'objname/attachpoint' i.e. gen/aim-poi
                            else if (isChildOfUnity)
                            {
                                // Everything before the first '/' is the holder ID, and the next
                                // part is the child name.
                                parentNameActual = parentNameEval.Split('/')[0];
                                string childName = parentNameEval.Split('/')[1];

                                GameObject holdObj = GlobalStorage.Instance.WorldData.GetGameObjectByUniqueWorldElementID(parentNameActual);
                                // Unlike the child lookup for the target, this search skips
                                // inactive children, because the includeInactive argument is left
                                // out.
                                Transform[] kids = holdObj != null ? holdObj.GetComponentsInChildren<Transform>() : new Transform[0];
                                Transform kid = null;
                                if (kids.Length > 0)
                                {
                                    for (int i = 0; i < kids.Length; i++)
                                    {
                                        if (kids[i].gameObject.name == childName)
                                        {
                                            kid = kids[i];
                                            break;
                                        }
                                    }
                                }

                                if (kid != null)
                                {
                                    wObj.transform.parent = kid;
                                }
                                else
                                {
                                    Debug.LogError("Couldn't find child '" + childName + "' in heirarchy of " + parentNameActual + ", did not parent " + wObj.name + " to anything.");
                                }
                            }

                            // 1: Search WorldData UWE handles
                            else
                            {
                                // has to be a UWE who we are parenting to.
                                GameObject parentObj = GlobalStorage.Instance.WorldData.GetGameObjectByUniqueWorldElementID(parentNameEval);
                                if (parentObj != null)
                                {
                                    wObj.transform.parent = parentObj.transform;
                                }
                                else
                                {
                                    // The error gives the module ID and this action's index in the
                                    // module's action list, so the failing action can be
                                    // identified.
                                    Debug.LogError("Parent could not be found: " + ModuleObj.ID + ": Action " + ModuleObj.Actions.IndexOf(this));
                                }
                            }
                        }
                        else
                        {
                            // A parsed 'null' parent detaches the same way as an empty name.
                            SetGameObjectParentToNull(wObj);
                        }
                    }
                    else
                    {
                        SetGameObjectParentToNull(wObj);
                    }
                }

                // Change Active?
                if (isActiveChange)
                {
                    // Only the element's own active flag is set; whether it shows still depends on
                    // its parents.
                    wObj.SetActive(active);
                }

                // Guide
                if (isGuide)
                {
                    // Uses the parsed name, including any '/child' part.
                    UIManager.instance.AddGuideArrow(wName);
                }

                // Transform
                if (transformActionStorageObj != null && transformActionStorageObj.IsAnyChangeEnabled)
                {
                    // Position
                    if (transformActionStorageObj.IsPosChangeEnabled)
                    {
                        // When a MovementComplexController is present, the position change goes
                        // through its Teleport instead of a direct transform write.
                        MovementComplexController mcc = wObj.GetComponent<MovementComplexController>();

                        // The new position is computed from the element's current transform before
                        // any relative offset is added.
                        Vector3 newPos = transformActionStorageObj.GetNewPosBasedOnTransform(wObj.transform);

                        // set relative allows us to provide a bunch of position variables
                        // and have them be relative to a particular UWE (i.e. relative to 'sky')
                        if (isRelativeTo)
                        {
                            string relTo = ParseVariables(relativeTo, arg1Value);

                            Transform relToTranform = null;
                            // Special parent selector for selecting on a survivors default position
                            if (relTo.EndsWith("/default"))
                            {
                                // 'gen/default' becomes 'gen', and that survivor's
                                // DefaultMountTransform becomes the reference.
                                string parentNameActual = relTo.Substring(0, relTo.Length - "/default".Length);
                                GameObject tempParentObj = GlobalStorage.Instance.WorldData.GetGameObjectByUniqueWorldElementID(parentNameActual);
                                if (tempParentObj != null)
                                {
                                    SurvivorController tempSurvivorController = tempParentObj.GetComponent<SurvivorController>();
                                    if (tempSurvivorController != null)
                                    {
                                        relToTranform = tempSurvivorController.DefaultMountTransform;
                                    }
                                    else
                                    {
                                        Debug.LogError("No survivorController found on " + parentNameActual);
                                    }
                                }
                                else
                                {
                                    Debug.LogError(relTo + " is a /default parent, but the object '" + parentNameActual + "' couldn't be found");
                                }
                            }
                            // General Case
                            else
                            {
                                GameObject relToObj = GlobalStorage.Instance.WorldData.GetGameObjectByUniqueWorldElementID(relTo);
                                // A missing reference leaves the position unshifted rather than
                                // aborting.
                                relToTranform = relToObj != null ? relToObj.transform : null;
                            }

                            // Only axes the storage object marks as set receive the reference's
                            // world coordinate. For example, with X and Z set, a new position (1,
                            // 5, 2) relative to a point at (10, 0, -3) becomes (11, 5, -1).
                            if (relToTranform != null)
                            {
                                if (transformActionStorageObj.WasPosXSet)
                                {
                                    newPos.x += relToTranform.position.x;
                                }

                                if (transformActionStorageObj.WasPosYSet)
                                {
                                    newPos.y += relToTranform.position.y;
                                }

                                if (transformActionStorageObj.WasPosZSet)
                                {
                                    newPos.z += relToTranform.position.z;
                                }
                            }
                        }

                        // If it's an mcc, and pos enabled, we use the special Teleport() to work with AI ref nav
                        if (mcc != null)
                        {
                            if (transformActionStorageObj.IsPosLocal)
                            {
                                // Movement-controlled elements are teleported through the
                                // controller after their current move target is cancelled; a local
                                // position is converted to world space first with the parent's
                                // TransformPoint.
                                mcc.StopMovingToTarget();
                                mcc.Teleport(mcc.transform.parent != null ? mcc.transform.parent.TransformPoint(newPos) : newPos);
                            }
                            else
                            {
                                // World positions are passed to Teleport unchanged after the
                                // current move is stopped.
                                mcc.StopMovingToTarget();
                                mcc.Teleport(newPos);
                            }
                        }

                        // Normal Pos Diff Code
                        else
                        {
                            // Without a controller, the transform is written directly in local or
                            // world space.
                            if (transformActionStorageObj.IsPosLocal)
                            {
                                wObj.transform.localPosition = newPos;
                            }
                            else
                            {
                                wObj.transform.position = newPos;
                            }
                        }
                    }

                    // Rotation (not accounted for AINav yet)
                    if (transformActionStorageObj.IsRotChangeEnabled)
                    {
                        // Rotation always writes the transform directly, even when a movement
                        // controller is present.
                        if (transformActionStorageObj.IsRotLocal)
                        {
                            wObj.transform.localEulerAngles = transformActionStorageObj.GetNewRotBasedOnTransform(wObj.transform);
                        }
                        else
                        {
                            wObj.transform.eulerAngles = transformActionStorageObj.GetNewRotBasedOnTransform(wObj.transform);
                        }
                    }

                    // Scale
                    if (transformActionStorageObj.IsScaleChangeEnabled)
                    {
                        // Scale is always applied as local scale.
                        wObj.transform.localScale = transformActionStorageObj.GetNewScaleBasedOnTransform(wObj.transform);
                    }
                }

                // Animate
                if (isAnimate)
                {
                    // Eval animation name
                    string animName = ParseVariables(animationName, arg1Value);

                    Animation animComponent = wObj.GetComponent<Animation>();

                    // The indexer checks that a clip with that name exists before Play, so a
                    // missing clip is logged with the module and action index instead of being
                    // played.
                    if (animComponent != null && animComponent[animName] != null)
                    {
                        wObj.GetComponent<Animation>().Play(animName);
                    }
                    else
                    {
                        Debug.LogError("Animation clip '" + animName + "' couldn't be found on gameobject '" + wObj.name+"' (module '" +ModuleObj.ID +"', action " + ModuleObj.Actions.IndexOf(this) + ")");
                    }
                }
            }
            else
            {
                Debug.LogError("Could not find unique element:" + wName+"(module: " + ModuleObj.ID+", action " + ModuleObj.Actions.IndexOf(this) + ")");
            }
        }

        // HELPER method for setting the the parent of a gameobject to a "null" parent
        // If the gameobject is a survivor, it re-parents them to the world data survivor container
        // when parenting is deactivated, else it just sets it to null
        private void SetGameObjectParentToNull(GameObject go)
        {
            if (go.GetComponent<SurvivorController>() == null)
            {
                go.transform.parent = null;
            }
            else
            {
                go.transform.parent = GlobalStorage.Instance.WorldData.SurvivorContainer;
            }
        }

        protected override void SetupEvents(string eventType, bool addListener, object evaluatedTarget)
        {
            // NOTE! Like all action objects, the name would be relative to {arg1}
            // But the only intractable elements allowed are player controlled survivors
            // so we can ignore that.
            string iName = ParseVariables(name, "{arg1}");
            // An unknown element is skipped silently; only a found element without an Interactable
            // logs an error.
            GameObject iObj = GlobalStorage.Instance.WorldData.GetGameObjectByUniqueWorldElementID(iName);

            // Setup any events connected to an interactable?
            if (iObj != null)
            {
                Interactable interactable = iObj.GetComponent<Interactable>();

                // Setup Event
                if (eventType == EVENT_ON_INTERACT)
                {
                    if (interactable != null)
                    {
                        if (addListener)
                        {
                            // Each add subscribes once more and each remove drops one
                            // subscription, so add and remove calls must stay paired to avoid
                            // duplicate events.
                            interactable.OnPerform += Interacted;
                        }
                        else
                        {
                            interactable.OnPerform -= Interacted;
                        }
                    }
                    else
                    {
                        Debug.LogError("Can't attach an onInteract event to " + iName + ", as it has no interactable.");
                    }
                }
            }
        }

        // Handles Interacted
        private void Interacted(Interactable interactable, SurvivorController survivor)
        {
            if (survivor != null)
            {
                // The event value is the performing survivor's actor name in lower case, or an
                // empty string when no survivor is given.
                HandleEventOccurring(EVENT_ON_INTERACT, survivor.ActorObj.Name.ToLower());
            }
            else
            {
                HandleEventOccurring(EVENT_ON_INTERACT, string.Empty);
            }
        }

        // Get Short Action Name
        public override string GetShortActionName()
        {
            return SHORT_NAME;
        }
    }
}
