/*
 * Detects stalled web requests and keeps at most one sync popup referenced. Callers call
 * iniRequest before a request and then poll inProgress each frame. inProgress reports false on a
 * request error, or when progress has not grown for more than timeOut seconds. showPopup reuses
 * the current popup when its type matches and otherwise replaces it. IsSyncConfirmed lets a
 * coroutine wait on that popup's confirm flag.
 */
using UnityEngine;

public static class ConnectionHelper { 
    public const string forceSyncKey = "fs";
    /// <summary>
    /// Seconds without any progress growth after which inProgress reports false.
    /// </summary>
    const float timeOut = 20;

    public static float activityTime = 0;
    public static float lastProgress;
    public static bool hasError;

    private static SyncPopup currentPopup;

    public static void iniRequest() {
        activityTime = Time.time;
        lastProgress = 0;
        hasError = false;
    }

    /// <summary>
    /// Only growth in progress resets activityTime, so a slow but steady download never times out.
    /// Example: progress stays at 0.4 from time 10 to time 31, and 31 - 10 &gt; 20, so the result
    /// is false.
    /// </summary>
    public static bool inProgress(WWW www) {
        if (www.error != null) {
            return false;    
        }
        if (www.progress < 1) { // Si la descarga no ha terminado
            if (Time.time - activityTime > timeOut) {   // Si ha estado inactiva mas de x segundos 
                return false;
            }
            if (www.progress > lastProgress) {
                lastProgress = www.progress;
                activityTime = Time.time;
            }
        } else { // Se ha descargado todo
            hasError = false;
        }
        return true;
    }

    public static void showPopup(PopupType type) {
        
        // A popup of a different type is destroyed before its replacement is created, so only one
        // stays referenced.
        if (currentPopup != null && currentPopup.type != type) {
            currentPopup.destroy();
        }
        // The bool form of a Unity object also treats a destroyed popup as missing, which leads to
        // creating a new one.
        if (!currentPopup || currentPopup.type != type) {
            currentPopup = (UnityEngine.Object.Instantiate(Resources.Load("popupWindow")) as GameObject).AddComponent<SyncPopup>();
            currentPopup.setPopup(type);
        } else {
            currentPopup.setVisible(true);
        }
    }

    /// <summary>
    /// Ends at once when no popup exists. Otherwise it yields each frame until actionConfirmed is
    /// set.
    /// </summary>
    public static System.Collections.IEnumerator IsSyncConfirmed() {
        if (currentPopup != null) {
            while (!currentPopup.actionConfirmed) {
                yield return null;
            }
        }
    }
}
