/*
 * Tracks how far one player's sight reaches along x from its own end of the mob graph and turns
 * that into a 0 to 1 visibility factor per position. UpdateVision only pushes the border outward;
 * ManualUpdate pulls it back and places the fog for the local player.
 */
using System;
using UnityEngine;

public class Vision
{
	private const float FogWidth = 262.5f;
	private const float VisionFadeSpeed = 1.0f;
	private const float VisionFadeDelay = 0.0f;
	private const float FogFade = 2.0f;
	private float lastIncrease;
	private float visionDistance;
	private float visionStart;
	private readonly PlayerClass player;
    public Vision(PlayerClass aPlayer)
	{
		player = aPlayer;
		visionDistance = 0f;
	}

	public void ManualStart()
	{
		switch (player.DefaultDirection)
		{
			case GraphDirection.Left:
				visionStart = player.MobGraph.Right.position.x;
				break;
			case GraphDirection.Right:
				visionStart = player.MobGraph.Left.position.x;
				break;
		}
	}

	public bool IsVisible(Vector3 position)
	{
		return GetVisionK(position) > 0.0001f;
	}

	public bool IsVisible(MonoBehaviour obj)
	{
		return IsVisible(obj.transform.position);
	}

	/// <summary>
	/// With direction +1, start 0 and distance 10 the border is at 10: x 9 gives 0.5, x 8 or less
	/// gives 1, x 10 or beyond gives 0.
	/// </summary>
	public float GetVisionK(Vector3 position)
	{
		float dist = FogDirection * (VisionBorder - position.x);
		return Mathf.Clamp01(dist/FogFade);
	}

	private float VisionBorder
	{
		get { return visionStart + visionDistance*FogDirection; }
	}

	private int FogDirection
	{
		get { return player.DefaultDirection == GraphDirection.Right ? 1 : -1; }
	}

	public void SetVision(float x)
	{
		lastIncrease = Time.time + 10f;
		visionDistance = x;
	}

    public void UpdateVision(Transform transform, float distance)
    {
        float newDist = Math.Max(0,(transform.position.x - visionStart)*FogDirection + distance);
        if (newDist > visionDistance)
        {
            lastIncrease = Time.time;
            visionDistance = newDist;
        }
    }

	public void ManualUpdate()
	{
		// UpdateVision stamps the current time, so decay resumes next frame unless sight grows
		// again; SetVision holds it off for 10 seconds.
		if (lastIncrease < Time.time)
		{
			// Скрываем фог
			visionDistance -= Time.deltaTime*VisionFadeSpeed;
			visionDistance = Mathf.Max(0, visionDistance);
		}

		// Отображение тумана
		if (player == The.Players.Local)
		{
			switch (player.DefaultDirection)
			{
				case GraphDirection.Left:
					The.ui.FogOfWar.localPosition = new Vector3(VisionBorder - FogWidth, 0, 0);
					break;
				case GraphDirection.Right:
					The.ui.FogOfWar.localPosition = new Vector3(VisionBorder - 3, 0, 0);
					break;
			}
		}
	}

	public void DisableFog()
	{
		switch (player.DefaultDirection)
		{
			case GraphDirection.Left:
				// Moving the start 5 past the far end puts every x between the ends at least 5
				// inside the border, so the factor there is 1.
				visionStart = player.MobGraph.Left.position.x - 5.0f;
				break;
			case GraphDirection.Right:
				visionStart = player.MobGraph.Right.position.x + 5.0f;
				break;
		}
	}
}
