/*
 * Drives the hero panel's experience bar and its level, skill-point and experience labels. Awake
 * sets the face and the click handlers, and UpdateData refreshes the values.
 */
using UnityEngine;

public class ExpProgressListener : MonoBehaviour {

    public GameObject expPanel;
    public GameObject facePanel;
    public UISprite HeroFace;
    public UISlider slider;
    public UILabel ExpCur;
    public UILabel Skills;
    public UILabel Lvl;

    public void UpdateData(float exp, float start, float end, int heroLevel, int skillPoints)
    {
        // Clamping start keeps the fraction non-negative. For example, exp 150, start 100 and end
        // 200 give 0.5.
        start = Mathf.Min(start, exp);
        float newSliderValue = (exp - start) / (end - start);
        if (transform.gameObject.activeSelf && expPanel.activeSelf)
        {
            // A lower target means the bar wrapped, as after a level-up. The bar first fills to 1,
            // then restarts from 0 toward the new value.
            if (slider.sliderValue > newSliderValue)
            {
                TweenSliderValue.Begin(slider.gameObject, 0.25f, 1).onFinished = delegate(UITweener a)
                {
                    slider.sliderValue = 0;
                    TweenSliderValue.Begin(slider.gameObject, 0.5f, newSliderValue);
                };
            }
            else
                TweenSliderValue.Begin(slider.gameObject, 0.5f, newSliderValue);
        }
        else
            slider.sliderValue = newSliderValue;

        Lvl.text = heroLevel.ToString();
        // Reads, for example, "150/200 Xp", with the suffix inside an NGUI gray colour tag.
        ExpCur.text = exp + "/" + end + " [AAAAAA]" + Localization.Localize("Xp") + "[-]";
        if (skillPoints > 0)
            Skills.text = skillPoints.ToString();
        else
            Skills.text = string.Empty;
    }

    void Awake()
    {
        HeroFace.spriteName = Session.sessionPlayer.HeroMonster + "-hero-face";

        UIEventListener.Get(Skills.transform.parent.gameObject).onClick = delegate(GameObject a)
        {
            if (The.gameLogic != null)
            {
                The.gameLogic.gui.ShowLevelupWindow(false);
            }
        };

        // Outside the campaign the experience panel is hidden and the face stops taking clicks. In
        // the campaign the face opens the level-up window, as the skills button does.
        if (Session.GameType != GameType.Campaign)
        {
            NGUITools.SetActive(expPanel, false);
            facePanel.collider.enabled = false;
        }
        else
        {
            UIEventListener.Get(facePanel.gameObject).onClick = delegate(GameObject a)
            {
                if (The.gameLogic != null)
                {
                    The.gameLogic.gui.ShowLevelupWindow(false);
                }
            };
        }
    }
}
