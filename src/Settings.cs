/*
 * Global static flag that starts false and is writable from anywhere.
 */
using UnityEngine;

public static class  Settings
{
    public static bool editorMode = false;
}
