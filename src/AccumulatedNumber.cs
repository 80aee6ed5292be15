using UnityEngine;

/// <summary>
/// A floating GUIText showing a running total; it removes itself when its life is over.
/// </summary>
public class AccumulatedNumber : MonoBehaviour
{
    public string Format = "{0:0.}";
    public float LifeTime = 2f;
    private float total;
    private float born;

    private void Awake()
    {
        born = Time.time;
    }

    private void Update()
    {
        if (IsExpired())
        {
            Destroy(gameObject);
        }
    }

    public void Add(float amount)
    {
        total += amount;
        GetComponent<GUIText>().text = string.Format(Format, total);
    }

    public bool IsExpired()
    {
        return Time.time - born >= LifeTime;
    }

    public void UpdatePosition(Vector3 worldPosition)
    {
        transform.position = Camera.main.WorldToViewportPoint(worldPosition);
    }
}
