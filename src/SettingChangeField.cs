/*
 * Shows one setting's value between left and right arrows. The arrows are visible only while the
 * field is selected and are tinted to show whether a previous or next value exists.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class SettingChangeField : MonoBehaviour {

    [SerializeField] private Image leftArrow, rightArrow;
    [SerializeField] private Text resultText;

    private bool isCurrentlySelected;

    public System.Action< SettingChangeField > OnSelected;



    void OnEnable()
    {
        ApplySelectedState();
    }

    /// <summary>
    /// Clearing the flag here means a re-enabled field starts with its arrows hidden.
    /// </summary>
    void OnDisable()
    {
        isCurrentlySelected = false;
        ApplySelectedState();
    }

    public void Selected()
    {
        isCurrentlySelected = true;
        ApplySelectedState();

        // Listeners are told only after the arrows are shown.
        if (OnSelected != null)
            OnSelected(this);
    }

    public void Deselected()
    {
        isCurrentlySelected = false;
        ApplySelectedState();
    }

    public void SetText( string str )
    {
        resultText.text = str;
    }


     /// <summary>
     /// White marks a direction that is available and grey one that is not. Only the colour
     /// changes; visibility is governed by selection alone.
     /// </summary>
     public void SetPrevNextButtonStates( bool prevState, bool nextState )
    {
        if (prevState)
            leftArrow.color = Color.white;
        else
            leftArrow.color = Color.grey;


        if (nextState)
            rightArrow.color = Color.white;
        else
            rightArrow.color = Color.grey;

    }


    private void ApplySelectedState()
    {
        leftArrow.gameObject.SetActive(isCurrentlySelected);
        rightArrow.gameObject.SetActive(isCurrentlySelected);

    }
}
