/*
 * Sends one "Integration" tracking event once a token is set: Update waits for a non-empty token,
 * then builds a Base64-encoded JSON URL, and the coroutine re-enables the component on error so
 * Update retries.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Text;

namespace mixpanel {
  class IntegrationReporter : MonoBehaviour {
    public String token;

    void Update() {
      if (token == null || token.Length == 0) {
        return;
      }
      // Disabling before sending stops Update from firing another request every frame while this
      // one is pending.
      enabled = false;

      var requestUrl = BuildRequestURL();
      var request = new WWW(requestUrl);
      StartCoroutine(WaitForRequest(request));
    }

    string BuildRequestURL() {
      var headers = "\"token\":\"YOUR_MIXPANEL_TOKEN\",\"mp_lib\":\"unity\",\"distinct_id\":\"" + token + "\"";
      var properties = "{" + headers + "}";
      var json = "{\"event\":\"Integration\",\"properties\":" + properties + "}";
      var encoded = Convert.ToBase64String(Encoding.UTF8.GetBytes(json));
      return "https://api.mixpanel.com/track/?data=" + encoded;
    }

    IEnumerator WaitForRequest(WWW request) {
      yield return request;
      if (request.error != null) {
        enabled = true;
      }
    }
  }
}
