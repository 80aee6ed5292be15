/*
 * Tracks open dialogs through a scene-wide singleton set in Awake. Show runs a coroutine that
 * raises Showed, waits frame by frame until the dialog has a Result, closes it and lowers Showed.
 * MakeSimple builds either a cloud or a cinematic dialog, depending on whether cinematic mode is
 * on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Dialogs : MonoBehaviour
{
    internal List<Dialog> dialogs = new List<Dialog>();

    public SimpleDialog simpleDialog;

    public static Dialogs singleton { get; private set; }

    public bool Showed = false;
    /// <summary>
    /// Sessions the player skipped, added by Dialog.Cancel.
    /// </summary>
    internal HashSet<string> ClosedSessions = new HashSet<string>();

    private void Awake() {
        singleton = this;
    }

    protected IEnumerator ShowCoroutine(Dialog dialog)
    {
        singleton.Showed = true;

        while (dialog.Result == null) yield return null;
        dialog.Close();
        singleton.Showed = false;
    }

    public YieldInstruction Show(Dialog dialog)
    {
        return StartCoroutine(ShowCoroutine(dialog));
    }


    public bool IsAny()
    {
        return singleton.Showed;
    }

    public static SimpleDialog MakeSimple(DialogConfig config)
    {
        if (!The.gameLogic.gui.cinematic.cinematicEnabled)
        {
            var dialogObject = Instantiate(Resources.Load("DialogCloud/DialogCloud", typeof(Transform))) as Transform;
            var dialog = dialogObject.GetComponent<DialogCloud>();
            return dialog.Configure(config);
        }
        else
        {
            var cinematicDialog = The.gameLogic.gui.cinematic.GetDialogPanel();
            return cinematicDialog.Configure(config);
        }
    }

    public static void SkipCurrentSession()
    {
        // The base Cancel only sets Result and records the session, so the list stays intact
        // during this loop. Closing comes later, for example in ShowCoroutine.
        foreach (var dialog in singleton.dialogs)
        {
            dialog.Cancel();
        }
    }
}
