/*
 * Base component for weapons that holds an ID, a display name and the sounds for melee hits and
 * thrown impacts. Subclasses set their ID in an Awake override after calling base.Awake. Outside
 * code can set the ID and name through the Internal setters.
 */
using UnityEngine;

public class Weapon : MonoBehaviour
{
    #region Fields

    /// <summary>
    /// Serialized but hidden in the inspector, so the value comes from code or from saved data.
    /// </summary>
    [SerializeField][HideInInspector] private string id;
    [SerializeField][HideInInspector] private string displayName;
    [SerializeField] AudioClip successfulMeleeSound;
    [SerializeField] AudioClip successfulThrowImpactSound;

    #endregion

    #region Properties

    public string ID
    {
        get
        {
            return id;
        }
        protected set
        {
            id = value;
        }
    }

    public string DisplayName
    {
        get
        {
            return displayName;
        }
        protected set
        {
            displayName = value;
        }
    }

    public AudioClip SuccessfulMeleeSound
    {
        get
        {
            return successfulMeleeSound;
        }
    }

    public AudioClip SuccessfulThrowImpactSound
    {
        get
        {
            return successfulThrowImpactSound;
        }
    }

    #endregion

    #region MonoBehaviour Functions

    /// <summary>
    /// Virtual and empty, so overrides can call base.Awake safely and then assign their fixed ID.
    /// </summary>
    public virtual void Awake()
    {
    }



    #endregion

    #region Custom Functions

    /// <summary>
    /// Public counterpart to the protected ID setter, for code outside the weapon hierarchy.
    /// </summary>
    public void InternalSetID(string newID)
    {
        id = newID;
    }

    public void InternalSetDisplayName(string newDisplayName)
    {
        displayName = newDisplayName;
    }

    #endregion
}
