/*
 * Highlights the hovered object red, restores its color on exit, and plays hover and click sounds.
 */
using UnityEngine;

public class MainMenuItem : MonoBehaviour
{
    private Color original_color;

    public AudioClip hoverSound;
    public AudioClip clickSound;
    
    private void OnMouseEnter()
    {

        // Saved on each enter so exit can restore the pre-hover color.
        original_color = renderer.material.color;
        renderer.material.color = Color.red;

        audio.PlayOneShot(hoverSound);        
    }

    private void OnMouseExit()
    {
        renderer.material.color = original_color;        
    }

    private void OnMouseDown()
    {
        audio.PlayOneShot(clickSound);
        
    }
}
