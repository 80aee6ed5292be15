/*
 * Base for units that fade in and out of view for the local player. Each Update derives a factor k
 * as the minimum of fog-of-war vision, a group-fade state machine, invisibility regions and a
 * timed forced hide; k is 0 outright while the forced-hide count is positive. k turns renderers
 * and the animator on or off, and outside the mobile-shader path a k in between swaps in
 * transparent shaders and sets alpha. ManualStart runs UpdateRenderers, which sorts the child
 * renderers into the lists this uses.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class LivingCreature : Script
{
	private const float GroupShowSpeed = 0.2f;
	private const float GroupHideSpeed = 0.2f;
	
	/// <summary>
	/// Default resolves to Visible or Hidden on the first state-machine step; the To states fade
	/// over groupVisionTimer.
	/// </summary>
	private enum GroupVisionState
	{
		Default,
		Visible,
		Hidden,
		ToVisible,
		ToHidden
	}
	
	internal PlayerClass player;
	internal HealthBar healthBar;

	/// <summary>
	/// Maps each fadeable renderer to its default opaque shader, which UpdateRenderer restores at
	/// full visibility.
	/// </summary>
	private Dictionary<Renderer, Shader> transparentRenderers = new Dictionary<Renderer, Shader>();
	private List<Renderer> otherRenderers = new List<Renderer>();
	private List<Renderer> allRenderers = new List<Renderer>();

	/// <summary>
	/// Incremented by HideForGroup and decremented by ShowForGroup; the group counts as visible
	/// only at exactly zero.
	/// </summary>
	private int invisibilityGroup;
	/// <summary>
	/// This class never decrements it; only ClearVisibility resets it, so each HideForced() lasts
	/// until then.
	/// </summary>
	private int invisibilityForced;
	private Timer invisibilityForcedTimer;

	/// <summary>
	/// Holds each renderer's material from before its first ApplyMaterial, so repeated overrides
	/// never record an override as the original.
	/// </summary>
	private Dictionary<Renderer, Material> originalMaterials = new Dictionary<Renderer, Material>();

	internal GraphTraveler graphTraveler;	
	internal Animator animator;

	private bool isVisibleCached;
		
	private GroupVisionState groupVisionState = GroupVisionState.Default;
	private Timer groupVisionTimer;

	/// <summary>
	/// Outside a network game every creature counts as owned locally.
	/// </summary>
	public bool IsOwner
	{
		get
		{
			return !NetworkLogic.IsNetworkGame() || IsNetworkOwner;
		}
	}

	internal Vector3 Position
	{
		get
		{
			if (graphTraveler != null && graphTraveler.enabled)
				return graphTraveler.graphPosition.GetGraphPosition();
			return transform.position - graphTraveler.offset;
		}
	}
	
	public void ManualStart()
	{
		animator = GetComponent<Animator>();
		
		// Changes sharedMaterial, so every object that shares the material gets the platform
		// shader.
		if (UI.UseMobileShader)
		{
			foreach (Renderer r in GetComponentsInChildren<Renderer>())
			{
				if (r.sharedMaterial != null && The.ui.PlatformMonsterShaders.ContainsKey (r.sharedMaterial.shader))
				{
					r.sharedMaterial.shader = The.ui.PlatformMonsterShaders[r.sharedMaterial.shader];
				}
			}
		}
		
		UpdateRenderers();
	}
	
	/// <summary>
	/// Only counts; the state machine notices on the next Update and starts the fade-out.
	/// </summary>
	public void HideForGroup()
	{
		invisibilityGroup++;
	}
	
	public void HideForced()
	{
		invisibilityForced++;
		healthBar.SetVisible(false);
		UpdateVision();
	}
	
	/// <summary>
	/// Leaves the forced count alone; k becomes 1 minus the timer's completion, fading out over the
	/// duration.
	/// </summary>
	public void HideForced(float duration)
	{
		invisibilityForcedTimer = new Timer(duration);
		healthBar.SetVisible(false);
		UpdateVision();
	}
	
	/// <summary>
	/// Reaching zero jumps straight to Visible with no fade-in.
	/// </summary>
	public void ShowForGroup(bool immediate)
	{
		invisibilityGroup--;
		if (GroupVisible)
		{
			groupVisionTimer = new Timer(0);
			groupVisionState = GroupVisionState.Visible;
			UpdateVision();
		}
	}
	
	/// <summary>
	/// Leaves groupVisionState as it is; the next state-machine step reconciles it with the cleared
	/// counter.
	/// </summary>
	public void ClearVisibility()
	{
		invisibilityGroup = 0;
		invisibilityForced = 0;
		invisibilityForcedTimer = null;
	}

	public abstract bool IsAlive();

	public bool IsVisible()
	{
		return isVisibleCached;
	}

	public bool IsVisibleIgnoreGroup()
	{
		return GetVisionKIgnoreGroup() > 0.0001f;
	}
	
	protected void Update()
	{
		UpdateVision();
	}

	public abstract bool HasCategory(UnitCategory unitCategory);
	
	/// <summary>
	/// Ramps from 0 to 1 (ToVisible) or from 1 to 0 (ToHidden) with timer completion.
	/// </summary>
	private float GetGroupVisionK()
	{
		switch (groupVisionState)
		{
		case GroupVisionState.Default:
			return 1;
		case GroupVisionState.Visible:
			return 1;
		case GroupVisionState.Hidden:
			return 0;
		case GroupVisionState.ToVisible:
			return groupVisionTimer.GetCompletePercent();
		case GroupVisionState.ToHidden:
			return 1 - groupVisionTimer.GetCompletePercent();
		}
		throw new System.Exception("Unknown groupVisionState value " + groupVisionState);
	}
	
	/// <summary>
	/// The smallest factor wins: fog 1, group fade 0.5 and region 0.8 give 0.5.
	/// </summary>
	private float GetVisionK()
	{		
		if (invisibilityForced > 0)
		{
			return 0;
		}

		float fowVisionK = The.Players.Local.Vision.GetVisionK(transform.position);
		float groupVisionK = GetGroupVisionK();
		float invisibilityRegionsK = The.gameLogic.invisibilityRegions.GetVisibleK(transform.position);
		float invisibilityForcedTimerK = invisibilityForcedTimer == null ? 1 : 1-invisibilityForcedTimer.GetCompletePercent();

		return Mathf.Min(new float[]{fowVisionK, groupVisionK, invisibilityRegionsK, invisibilityForcedTimerK});
	}

	private float GetVisionKIgnoreGroup()
	{
		if (invisibilityForced > 0)
		{
			return 0;
		}

		float fowVisionK = The.Players.Local.Vision.GetVisionK(transform.position);
		float invisibilityRegionsK = The.gameLogic.invisibilityRegions.GetVisibleK(transform.position);

		return Mathf.Min(fowVisionK, invisibilityRegionsK);
	}
		
	/// <summary>
	/// Reading r.material gives each renderer its own material instance, so later sharedMaterial
	/// edits affect only that renderer. A shader that is a key in TransparentMonsterShaders maps to
	/// itself; a shader found in the inverse map is already transparent and maps back to its opaque
	/// one; everything else is only switched on or off.
	/// </summary>
	public void UpdateRenderers()
	{
		transparentRenderers.Clear();
		otherRenderers.Clear();
		allRenderers.Clear();

		foreach (Renderer r in GetComponentsInChildren<Renderer>())
		{
			if (The.ui.TransparentMonsterShaders.ContainsKey(r.material.shader))
			{
				transparentRenderers.Add(r, r.material.shader);
			}
			else
			{
				Shader shader;
				if (The.ui.TransparentMonsterShadersInversed.TryGetValue(r.sharedMaterial.shader, out shader))
				{
					transparentRenderers.Add(r, shader);
				}
				else
				{
					otherRenderers.Add(r);
				}
			}
			allRenderers.Add(r);
		}
	}

	internal void ApplyMaterial(Material material, string except)
	{
		foreach (Renderer r in allRenderers)
		{
			if (r == null ||
				r is ParticleSystemRenderer ||
				r is ParticleRenderer ||
				//don't like string comparison, but this is the only way...
				r.tag == except)
				continue;

			// Recorded only the first time so the true original survives repeated overrides;
			// RestoreMaterial does not clear this map.
			if (!originalMaterials.ContainsKey(r))
				originalMaterials[r] = r.sharedMaterial;
			r.sharedMaterial = material;
		}
	}

	internal void RestoreMaterial()
	{
		foreach (KeyValuePair<Renderer, Material> kvp in originalMaterials)
		{
			if (kvp.Key != null)
				kvp.Key.sharedMaterial = kvp.Value;
		}
	}
	
	/// <summary>
	/// On the mobile path alpha is never faded, so this resets the colour to opaque white.
	/// </summary>
	public void FixRenreders()
	{
		if (UI.UseMobileShader)
		{
			foreach (Renderer r in allRenderers)
			{
				if (r != null)
				{
					r.sharedMaterial.color = new Color(1, 1, 1, 1);
				}
			}
		}
	}

	/// <summary>
	/// Runs every Update and also immediately from HideForced.
	/// </summary>
	private void UpdateVision()
	{
		UpdateVisionStateMachine();
		
		float visionK = GetVisionK();
		isVisibleCached = visionK > 0.0001f;

		if (animator != null)
		{
			animator.enabled = visionK > 0.0001f;
		}
		
		// The mobile path skips shader swapping and just toggles every renderer.
		if (UI.UseMobileShader)
		{
			//optimized version
			bool nullFound = false;
			foreach (Renderer r in this.allRenderers)
			{
				if (r != null)
					r.enabled = visionK > 0.0001f;
				else
					nullFound = true;
			}
			
			// Destroyed renderers compare equal to null, so the lists are rebuilt for the next
			// frame.
			if (nullFound)
				UpdateRenderers();
		}
		else
		{
			foreach (KeyValuePair<Renderer, Shader> kvp in transparentRenderers)
				UpdateRenderer(kvp.Key, kvp.Value, visionK);
			
			
			//for some reason unity destroys renderers (manual crates etc)
			//prevent NREs and update renderer list
			bool nullFound = false;
			foreach (Renderer r in this.otherRenderers)
			{
				if (r != null)
					r.enabled = visionK > 0.0001f;
				else
					nullFound = true;
			}
			
			if (nullFound)
				UpdateRenderers();
		}
	}
	
	/// <summary>
	/// A state that ends its fade and also sees the group flag flip in the same step takes the
	/// reversal branch last.
	/// </summary>
	private void UpdateVisionStateMachine()
	{
		switch (groupVisionState)
		{
		case GroupVisionState.Default:
			if(GroupVisible)
				groupVisionState = GroupVisionState.Visible;
			else
				groupVisionState = GroupVisionState.Hidden;
			break;
		case GroupVisionState.Visible:
			if (!GroupVisible)
			{
				groupVisionTimer = new Timer(GroupHideSpeed);
				groupVisionState = GroupVisionState.ToHidden;
			}
			break;
		case GroupVisionState.Hidden:
			if (GroupVisible)
			{
				groupVisionTimer = new Timer(GroupShowSpeed);
				groupVisionState = GroupVisionState.ToVisible;
			}
			break;
		case GroupVisionState.ToHidden:
			if (groupVisionTimer.IsEnded())
				groupVisionState = GroupVisionState.Hidden;
			if (GroupVisible)
			{
				// Reversing mid-fade seeds the new timer with 1 minus the current completion, so
				// it carries on from how far the previous fade got.
				groupVisionTimer = new Timer(GroupHideSpeed, 1 - groupVisionTimer.GetCompletePercent());
				groupVisionState = GroupVisionState.ToVisible;
			}
				
			break;
		case GroupVisionState.ToVisible:
			if (groupVisionTimer.IsEnded())
				groupVisionState = GroupVisionState.Visible;
			if (!GroupVisible)
			{
				groupVisionTimer = new Timer(GroupShowSpeed, 1 - groupVisionTimer.GetCompletePercent());
				groupVisionState = GroupVisionState.ToHidden;
			}
			break;
		}
	}

	private bool GroupVisible
	{
		get { return invisibilityGroup == 0; }
	}
	
	/// <summary>
	/// Three bands of k: below 0.0001 the renderer is off; below 0.9999 it uses the transparent
	/// shader with alpha k; otherwise it gets the default shader and full opacity.
	/// </summary>
	private void UpdateRenderer(Renderer r, Shader defaultShader, float k)
	{
		if (r == null)
			return;
		
		if (k < 0.0001f)
		{
			//invisible
			if (r.enabled)
			{
				r.enabled = false;
			}
		}
		else if (k < 0.9999f)
		{
			//semi-visible
			if (!r.enabled)
			{
				r.enabled = true;
			}

			//translate to transparent shader
			Shader shader;
			// Swaps to the transparent counterpart only if the current shader is an opaque key, so
			// later calls leave an already swapped shader alone.
			if (The.ui.TransparentMonsterShaders.TryGetValue(r.sharedMaterial.shader, out shader))		
				r.sharedMaterial.shader = shader;

			//change color
			if (r.sharedMaterial.shader != defaultShader)
				r.sharedMaterial.color = new Color(1, 1, 1, k);
		}
		else
		{
			//visible
			if (!r.enabled)
			{
				r.enabled = true;
			}
			
			//change shader to default
			if (r.sharedMaterial.shader != defaultShader)
				r.sharedMaterial.shader = defaultShader;
			
			//change color
			r.sharedMaterial.color = new Color(1, 1, 1, 1);
		}
	}
	
	public abstract bool IsNetworkOwner { get; set; }
}
