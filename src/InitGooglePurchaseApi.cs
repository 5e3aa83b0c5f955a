/*
 * Calls GoogleIAB.init only from the first instance whose Start runs; later instances skip the
 * call.
 */
using UnityEngine;

public class InitGooglePurchaseApi : MonoBehaviour
{
    /// <summary>
    /// Static, so every instance shares it and it persists across scene loads.
    /// </summary>
    protected static bool initialized = false;

    // Use this for initialization
    void Start()
    {
        if (!initialized)
        {
            GoogleIAB.init("YOUR_GOOGLE_PLAY_PUBLIC_KEY");
            initialized = true;
        }
    }
}
