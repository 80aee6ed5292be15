/*
 * Merges Unity finger touches and the left and right mouse buttons into one list of Touch objects
 * that persist per pointer across frames. Because they persist, game code can tag each one with a
 * TouchUsage that lasts for the whole gesture. UpdateTouches, called from LateUpdate, first
 * advances the mouse phases, then refreshes or creates an entry for each active finger and drops
 * entries whose finger has gone. Mouse entries (fingerId -1 and -2) are added only when no finger
 * is down and the button is not idle. Consumers read Touches and claim entries through
 * SetTouchUsage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class InputManager : Script
{
    /// <summary>
    /// State of one pointer, reused by reference between frames so the usage written by consumers
    /// persists. started is the Time.time at which a finger was first seen.
    /// </summary>
    public class Touch
    {
        public Vector2 deltaPosition;
        public int fingerId;
        public TouchPhase phase;
        public Vector2 position;
        public TouchType type;
        public TouchUsage usage;
        /// <summary>
        /// Cleared before each finger scan; entries still false afterwards are removed.
        /// </summary>
        public bool used;
        public float started;
        
        public Touch(int fingerId)
        {
            this.fingerId = fingerId;
        }

        public override string ToString()
        {
            return string.Format("Used: {0}, DeltaPosition: {1}, FingerId: {2}, Phase: {3}, Position: {4}, Type: {5}, Usage: {6}", used, deltaPosition, fingerId, phase, position, type, usage);
        }
    }

    const int MouseButtonCount = 2;

    /// <summary>
    /// Index 0 is the left button and 1 the right; they are created lazily and never removed, and
    /// the Canceled phase means idle.
    /// </summary>
    Touch[] mouse = new Touch[MouseButtonCount];

    List<Touch> touches = new List<Touch>();
    Dictionary<int, Touch> touchMap = new Dictionary<int, Touch>();

    internal List<Touch> Touches { get { return touches; } }

    private void LateUpdate()
    {
        UpdateTouches();
    }

    internal void UpdateTouches()
    {
        UpdateMouse();

        touches.Clear();

        foreach (var item in touchMap)
            item.Value.used = false;

        foreach (UnityEngine.Touch touch in Input.touches)
        {
            if (!touchMap.ContainsKey(touch.fingerId))
            {
                Touch newTouch = new Touch(touch.fingerId);
                newTouch.type = TouchType.Finger;
                newTouch.usage = The.ui.IsOnGuiElement(touch.position) ? TouchUsage.GUI : TouchUsage.Free;
                newTouch.started = Time.time;

                touchMap.Add(touch.fingerId, newTouch);
            }

            Touch mapTouch = touchMap[touch.fingerId];
            mapTouch.position = touch.position;
            mapTouch.deltaPosition = touch.deltaPosition;
            mapTouch.phase = touch.phase;
            mapTouch.used = true;

            // An Ended or Canceled finger returns to Free. A Free or newly Began finger that is
            // over GUI is then re-tagged GUI.
            if (mapTouch.phase == TouchPhase.Ended || mapTouch.phase == TouchPhase.Canceled)
                mapTouch.usage = TouchUsage.Free;

            if (mapTouch.phase == TouchPhase.Began || mapTouch.usage == TouchUsage.Free)
            {
                if (The.ui.IsOnGuiElement(touch.position))
                    mapTouch.usage = TouchUsage.GUI;
            }

            touches.Add(mapTouch);
        }

        // ToArray copies the matches so the dictionary can be changed during the loop.
        foreach (KeyValuePair<int, Touch> pair in touchMap.Where(x => !x.Value.used).ToArray())
        {
            touchMap.Remove(pair.Key);
        }

        foreach (InputManager.Touch mouseButtonTouch in mouse)
        {
            // Idle (Canceled) buttons are skipped. An Ended button is therefore listed for exactly
            // one frame before the next UpdateMouse turns it Canceled.
            if (Input.touchCount == 0 && mouseButtonTouch != null && mouseButtonTouch.phase != TouchPhase.Canceled)
                touches.Add(mouseButtonTouch);
        }
    }

    /// <summary>
    /// Press gives Began, with usage Free only when no IMGUI control is hot and the pointer is not
    /// over GUI. A held button is Stationary if the pointer didn't move and Moved otherwise;
    /// release gives Ended. Position and delta are updated after the phase test.
    /// </summary>
    private void UpdateMouse()
    {
        Vector2 newPosition = Input.mousePosition;

        for (int i = 0; i < mouse.Length; i++)
        {
            if (mouse[i] == null)
                mouse[i] = new Touch(-1 - i) { position = Input.mousePosition, type = i == 0 ? TouchType.MouseLeft : TouchType.MouseRight, phase = TouchPhase.Canceled };

            var button = mouse[i];

            if (button.phase == TouchPhase.Ended)
                button.phase = TouchPhase.Canceled;

            if (Input.GetMouseButton(i))
            {
                if (Input.GetMouseButtonDown(i))
                {
                    button.phase = TouchPhase.Began;
                    button.usage = GUIUtility.hotControl == 0 && !The.ui.IsOnGuiElement(button.position) ? TouchUsage.Free : TouchUsage.GUI;
                }
                else if (button.position == newPosition)
                    button.phase = TouchPhase.Stationary;
                else
                    button.phase = TouchPhase.Moved;
            }
            else
            if (button.phase != TouchPhase.Canceled && button.phase != TouchPhase.Ended && Input.GetMouseButtonUp(i))
                button.phase = TouchPhase.Ended;

            button.deltaPosition = newPosition - button.position;
            button.position = newPosition;
        }

        // Sends OnMouseDown through SendMessage to the first physics hit under each finger that
        // begins this frame.
        for (int i = 0; i < Input.touchCount; i++)
        {
            if (Input.GetTouch(i).phase == TouchPhase.Began)
            {
                Ray ray = Camera.main.ScreenPointToRay(Input.GetTouch(i).position);
                RaycastHit hit = new RaycastHit();

                if (Physics.Raycast(ray, out hit))
                {
                    hit.transform.gameObject.SendMessage("OnMouseDown");
                }
            }
        }

    }

    internal static void SetTouchUsage(Touch touch, TouchUsage touchUsage)
    {
        touch.usage = touchUsage;
    }

    /// <summary>
    /// Claims every touch that is still Free, leaving already claimed touches unchanged.
    /// </summary>
    public void SetCurrentTouchUsage(TouchUsage touchUsage)
    {
        foreach (var touch in Touches)
        {
            if (touch.usage == TouchUsage.Free)
            {
                touch.usage = touchUsage;
            }
        }
    }

}
