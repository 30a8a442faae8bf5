/*
 * Keeps one object alive across scenes that clears Messenger whenever it is disabled.
 */
using UnityEngine;

public sealed class MessengerHelper : MonoBehaviour {
    void Awake() {
        DontDestroyOnLoad(gameObject);
    }
    public void OnDisable() {
        Messenger.Cleanup();
    }
}
