/*
 * Reads the process arguments and stores the value that follows a -situation flag, exposing it
 * through LoadSituationDirect.
 */
using UnityEngine;

public static class CommandLineManager {
    private const string LOAD_SITUATION_DIRECT_ID = "-situation";

    private static string loadSituationDirect = string.Empty;
    public static string LoadSituationDirect {
        get {
            return loadSituationDirect;
        }
    }

    public static void LoadCommandlineArguments() {
        string[] argumentList = System.Environment.GetCommandLineArgs();
        string argumentToCheck = string.Empty;

        for (int i = 0; i < argumentList.Length; i++) {
            argumentToCheck = argumentList[i];
            Debug.Log("Arg:" + argumentToCheck);
            // The flag matches case-insensitively and only when a value follows it; i++ skips that
            // value, a later repeat overwrites it, and without the flag the stored value stays
            // empty.
            if (argumentToCheck.ToLower() == LOAD_SITUATION_DIRECT_ID && i + 1 < argumentList.Length) {
                argumentToCheck = argumentList[i + 1];
                loadSituationDirect = argumentToCheck;
                i++;
                Debug.Log("Load Situation Direct:" + loadSituationDirect);
            }
        }
    }
}
