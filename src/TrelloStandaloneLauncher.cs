/*
 * Pressing F1 opens the player-facing bug report display when its GameObject is inactive, and
 * closes it otherwise.
 */
using UnityEngine;

public class TrelloStandaloneLauncher : MonoBehaviour {

    [SerializeField]
    private TrelloDisplay bugReportingDisplay = null;
    [SerializeField]
    private TrelloBugReporterPlayerDisplay bugReportingDisplayPlayerFacing = null;

	void Update () {

        if (Input.GetKeyDown(KeyCode.F1))
        {
            if (!bugReportingDisplayPlayerFacing.gameObject.activeSelf)
            {
                bugReportingDisplayPlayerFacing.Open();
            }
            else
            {
                bugReportingDisplayPlayerFacing.Close();
            }
        }
	}
}
