/*
 * Destroys its own GameObject on Awake, so it does not remain in a running scene.
 */
using UnityEngine;

public class SituationEditorActionPreview : MonoBehaviour
{
    void Awake()
    {
        Destroy(gameObject);
    }
}
