/*
 * Keeps the last CallManager to wake in the static Instance.
 */
using UnityEngine;

public class CallManager : MonoBehaviour
{
    public static CallManager Instance;

    void Awake()
    {
        Instance = this;
    }
}
