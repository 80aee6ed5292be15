/*
 * Shows health as the fill of this object's UISprite and flashes a blood overlay when health
 * drops. Start registers with the GUI and the local hero's health bar when present and hides the
 * overlay. updateHp sets the fill and, on a decrease, places the overlay at a random orientation
 * and fades it out.
 */
using UnityEngine;

public class HPListener : MonoBehaviour
{
	public GameObject bloodMesh;
	GameObject bloodMeshCopy;
	
	int bloodCount = 0;
	
	void Start ()
	{
		if (The.gameLogic.gui != null)
		{
            The.gameLogic.gui.hpListener = this;
        }

        setHero();
		
		bloodMesh.renderer.material.color = new Color(1f, 1f, 1f, 0f);
		bloodMesh.SetActive(true);
		Resize();	
	}

    public void setHero()
    {
        if (The.Players.Local.Hero != null)
        {
            The.Players.Local.Hero.healthBar.hpListener = this;
        }
    }
	
	public void Resize()
	{
		// Nothing happens until updateHp has set bloodMeshCopy, so placement only takes effect
		// once damage has occurred.
		if (bloodMeshCopy != null)
		{
			float X = GuiBase.screenWidth / GuiBase.resizeKoef;
			float Y = GuiBase.screenHeight / GuiBase.resizeKoef;
			
			// Range with int bounds excludes the maximum, so randomPos is 1 to 4; at 90 and 270
			// degrees the scale swaps X and Y so the turned overlay still spans the screen.
			int randomPos = UnityEngine.Random.Range(1, 5);
	        switch (randomPos)
	        {
	        	case 1:
	        		bloodMeshCopy.transform.localPosition	= new Vector3(0,Y/2, -500);
        		    bloodMeshCopy.transform.localScale		= new Vector3(X, Y, 1);
        		    bloodMeshCopy.transform.eulerAngles		= new Vector3(0, 0, 0); 
	        	break;
	        	
	        	case 2:
	        		bloodMeshCopy.transform.localPosition	= new Vector3(0, Y/2, -500);
        		    bloodMeshCopy.transform.localScale		= new Vector3(Y, X, 1);
        		    bloodMeshCopy.transform.eulerAngles		= new Vector3(0, 0, 90); 
	        	break;
	        	
	        	case 3:
	        		bloodMeshCopy.transform.localPosition	= new Vector3(0, Y/2, -500);
        		    bloodMeshCopy.transform.localScale		= new Vector3(X, Y, 1);
        		    bloodMeshCopy.transform.eulerAngles		= new Vector3(0, 0, 180); 
	        	break;
	        	
	        	case 4:
	        		bloodMeshCopy.transform.localPosition	= new Vector3(0, Y/2, -500);
        		    bloodMeshCopy.transform.localScale		= new Vector3(Y, X, 1);
        		    bloodMeshCopy.transform.eulerAngles		= new Vector3(0, 0, 270);
	        	break;
	        	
	        }
		}
	}
	
	public void updateHp(float hpPercent)
	{
		if ( transform.GetComponent<UISprite>().fillAmount > hpPercent)
		{
			// Never exceeds the incoming value: fill 0.8 and hpPercent 0.5 give min(0.7, 0.5) =
			// 0.5.
			hpPercent = Mathf.Min(1 - (transform.GetComponent<UISprite>().fillAmount - hpPercent), hpPercent);
			bloodMeshCopy = bloodMesh;
			// bloodCount keeps one random placement per flash; it is reset when the fade finishes.
			if (bloodCount == 0)
			{
				Resize();
				bloodCount ++;
			}
			
			
			// Opacity grows with damage taken: 0.5 health starts the flash at alpha 0.5, faded to
			// 0 over 0.7 seconds.
			bloodMeshCopy.renderer.material.color = new Color(1f, 1f, 1f, 1-hpPercent) ;
			TweenColor tweenColor = TweenColor.Begin(bloodMeshCopy, 0.7f, new Color(1f, 1f, 1f, 0f));
			tweenColor.method     = UITweener.Method.EaseIn;
			tweenColor.onFinished = delegate(UITweener tween) {
				bloodCount = 0;
			};
		}
		transform.GetComponent<UISprite>().fillAmount = hpPercent;
	}
}
