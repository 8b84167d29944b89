/*
 * Polls network reachability every two seconds and raises a static event only when the state
 * flips. Because the state starts as disconnected, a reachable first check raises
 * OnInternetConnect, while an unreachable one raises nothing.
 */
using System.Collections;
using UnityEngine;

public class InternetManager : MonoBehaviour {

    public static event System.Action OnInternetDisconnect;
    public static event System.Action OnInternetConnect;

    bool _connected;

    void Awake() {
        _connected = false;
    }

    void Start() {
        StartCoroutine(InternetCheck());
    }

    public bool IsConnected() {
        return _connected;
    }

    IEnumerator InternetCheck() {
        while(true) {
            // Do an internet test here
            var success = Application.internetReachability != NetworkReachability.NotReachable;

            if(!success) {
                if(_connected) {
                    _connected = false;
                    OnInternetDisconnect?.Invoke();
                }
            } else {
                if(!_connected) {
                    _connected = true;
                    OnInternetConnect?.Invoke();
                }
            }
            yield return new WaitForSeconds(2f);
        }
    }
}
