/*
 * Relays the "MoveDone" event to the world controller; any other string is ignored.
 */
using UnityEngine;

public class CameraEventer : MonoBehaviour {
    public WorldController WC;

    public void PrintEvent(string s)
    {
        if(s == "MoveDone")
        {
            WC.SetCameraTransferDone();
        }
    }
}
