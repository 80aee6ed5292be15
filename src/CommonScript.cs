/*
 * Awake checks project settings, initialises statistics and then instantiates a copy of the
 * Localization prefab if one is assigned. On quit, the event goes to StatisticCollector only when
 * a current auth exists, and Update polls hotkeys every frame.
 */
using UnityEngine;

public class CommonScript : MonoBehaviour
{
    public Transform Localization;
    
    private void Awake()
    {
        GlobalSetup.CheckProjectSettings();
        StatisticCollector.Init();

        if (Localization != null)
        {
            Instantiate(Localization);
        }
    }

    private void OnApplicationQuit()
    {
        if(Session.IntegrationService != null && Session.IntegrationService.currentAuth != null)
        {
            StatisticCollector.ApplicationQuit(Session.IntegrationService.currentAuth);
        }
    }

    private void Update()
    {
        // Return calls Utils.ToggleScreen, and quality is re-chosen only while The.ui is set.
        if (Utils.GetKeyDown(KeyCode.Return))
        {
            Utils.ToggleScreen();
            if (The.ui != null)
            {
                QualityDetection.AutoChooseQualityLevel();
            }
        }
        if (Utils.GetKeyDown(KeyCode.Z, ctrl: true))
        {         
            Debug.Log("LuckyRandom on");
            Session.LuckyRandom = true;
        }

        if (Utils.GetKeyDown(KeyCode.Z))
        {         
            Debug.Log("LuckyRandom off");
            Session.LuckyRandom = false;
        }

    
    }    
}
