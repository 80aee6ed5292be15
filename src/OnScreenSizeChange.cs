/*
 * A handler for screen size changes, given the new size and the fullscreen flag.
 */
using UnityEngine;

public delegate void OnScreenSizeChange(Vector2 newScreenSize, bool isFullscreen);
