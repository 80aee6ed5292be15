using UnityEngine;

/// <summary>
/// A jagged line from this object to a target point, redrawn every frame through an optional LineRenderer.
/// </summary>
public class LightningBolt : Script
{
    public int segments = 8;
    public float jitter = 0.5f;

    private Transform target;
    private Vector3 offset;
    private Vector3 end;

    public void ManualStart(Transform target, Vector3 offset)
    {
        this.target = target;
        this.offset = offset;
        Update();
    }

    void Update()
    {
        if (target != null)
            end = target.position + offset;
        var line = GetComponent<LineRenderer>();
        if (line == null)
            return;
        line.SetVertexCount(segments + 1);
        for (int i = 0; i <= segments; i++)
        {
            var point = Vector3.Lerp(transform.position, end, (float)i / segments);
            line.SetPosition(i, i == 0 || i == segments ? point : point + Random.insideUnitSphere * jitter);
        }
    }
}
