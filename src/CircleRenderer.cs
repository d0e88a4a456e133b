/*
 * Draws a flat circle in the X-Z plane around this object with a LineRenderer it adds to itself,
 * and can move the points with the object every frame. The renderer is made in Awake, or on the
 * first read of render if that comes earlier. There are numberOfPoints+1 vertices so the last one
 * repeats the first and closes the loop.
 */
using UnityEngine;

public class CircleRenderer : MonoBehaviour {

    public Material lineMaterial;
    public bool drawGizmos = false;

    private LineRenderer lineRenderer;
    public int numberOfPoints = 32;
    public float radius = 4f;
    public float lineWidth = 0.2f;
    public bool updatePosition = true;
    [SerializeField]
    Color _color = Color.white;
    bool _enabledCircle = true;

    /// <summary>
    /// Creates the LineRenderer on demand so callers can reach it before Awake; Awake then sees it
    /// and does not add a second one.
    /// </summary>
    public Renderer render{
        get{
            if(lineRenderer != null) {
                return lineRenderer.GetComponent<Renderer>();
            } else {
                CreateCircle();
                return lineRenderer.GetComponent<Renderer>();
            }
        }
    }

    public Color color {
        get{
            return _color;
        }
        // Before the renderer exists only the stored color changes; CreateCircle applies it later.
        set{
            _color = value;
            if(lineRenderer != null){
                lineRenderer.material.color = _color;
            }
        }
    }

    public bool enabledCircle{
        get{
            return _enabledCircle;
        }
        // Activates or deactivates the whole GameObject, which also stops Update.
        set{
            _enabledCircle = value;
            this.gameObject.SetActive(_enabledCircle);
        }
    }

    void Awake() {
        if(lineRenderer == null){
            CreateCircle();
        }
    }

    void Update() {
        if(updatePosition){
            RefreshPosition();
        }
    }

    void CreateCircle() {
        // create line renderer
        lineRenderer = gameObject.AddComponent<LineRenderer>();
        // 32 points give 33 vertices, 360/32 = 11.25 degrees apart, with vertex 32 landing back on
        // vertex 0.
        lineRenderer.SetVertexCount(numberOfPoints + 1);

        // create points
        for (int i = 0; i <= numberOfPoints; i++) {
            Vector3 pos = transform.position;
            // Sine goes to Z and cosine to X, so vertex 0 lies radius units along +X.
            pos += Vector3.forward * Mathf.Sin((i * (360f / numberOfPoints)) * Mathf.Deg2Rad) * radius;
            pos += Vector3.right * Mathf.Cos((i * (360f / numberOfPoints)) * Mathf.Deg2Rad) * radius;
            lineRenderer.SetPosition(i, pos);
        }

        lineRenderer.SetWidth(lineWidth, lineWidth);
        lineRenderer.material = lineMaterial;
        // Reading renderer.material gives this renderer its own material instance, so the color
        // applies to this circle only.
        lineRenderer.material.color = _color;
        lineRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        lineRenderer.receiveShadows = false;
    }

    /// <summary>
    /// Only positions are recomputed, so a new radius shows here, but width, material and vertex
    /// count are set only at creation.
    /// </summary>
    void RefreshPosition() {
        // create points
        for (int i = 0; i <= numberOfPoints; i++) {
            Vector3 pos = transform.position;
            pos += Vector3.forward * Mathf.Sin((i * (360f / numberOfPoints)) * Mathf.Deg2Rad) * radius;
            pos += Vector3.right * Mathf.Cos((i * (360f / numberOfPoints)) * Mathf.Deg2Rad) * radius;
            lineRenderer.SetPosition(i, pos);
        }
    }

    void OnDrawGizmos() {
        if (drawGizmos) {
            Gizmos.color = _color;
            Vector3 last = Vector3.zero;

            // Short radial tick at +Z showing the line's width.
            Gizmos.DrawLine(transform.position + Vector3.forward * (radius + lineWidth / 2f),
                                transform.position + Vector3.forward * (radius - lineWidth / 2f));
            for (int i = 0; i <= numberOfPoints; i++) {
                Vector3 pos = transform.position;
                pos += Vector3.forward * Mathf.Sin((i * (360f / numberOfPoints)) * Mathf.Deg2Rad) * radius;
                pos += Vector3.right * Mathf.Cos((i * (360f / numberOfPoints)) * Mathf.Deg2Rad) * radius;
                if (i > 0) {
                    Gizmos.DrawLine(last, pos);
                }
                last = pos;
            }
        }
    }
}
