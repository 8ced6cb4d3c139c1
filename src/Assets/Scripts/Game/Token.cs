/*
 * Fetches an access token from the game's configured server, caches it with its lifetime and
 * refetches it once it expires. Awake starts the first fetch, and Update checks every ten seconds
 * and starts another when the token is stale. m_bStart marks a fetch in flight. GetToken returns
 * null while the token is invalid.
 */
using UnityEngine;
using System.Collections;
using LitJson;

public class Token : MonoBehaviour {

	public static Token Instance = new Token();

	private string m_szToken;
	private System.DateTime m_stGetTime;
	private long m_lExpIn;
	private string m_szTokenUrl;
	/// <summary>
	/// Retries left for the current fetch. It is reset to the maximum on success and once the
	/// retries run out.
	/// </summary>
	private int m_nErrorRequest;
	private bool m_bStart;
	private static int _MAXERRORCOUNT = 2;
	private static float _fCheckInterval = 10f;
	private static float _fLastTime = 0;

	void Awake () {
		Instance = this;
		Init();
	}

	void Init () {
		m_stGetTime = System.DateTime.Now;
		m_lExpIn = 0;
		m_szToken = string.Empty;
		m_nErrorRequest = _MAXERRORCOUNT;
		m_szTokenUrl = GetTable.GetGame("url_ip") + "/anon/token?format=json&appId=YOUR_APP_ID&secret=YOUR_APP_SECRET";
		m_bStart = true;
		StartCoroutine(GetTokenCoroutine());
	}

	void Update() {
		if((Time.time - _fLastTime) > _fCheckInterval) {
			// The m_bStart check keeps a second fetch from starting while one is still running.
			if(false == IsValidToken() && false == m_bStart) {
				m_bStart = true;
				StartCoroutine(GetTokenCoroutine());
			}
			_fLastTime = Time.time;
		}
	}

	void OnDestroy () {
		StopAllCoroutines();
		m_bStart = false;
	}

	void OnApplicationQuit() {
		GameObject obj = GameObject.Find("GlobalTokenObject");
		if(obj) {
			DestroyImmediate(obj);
		}
	}

	bool IsValidToken() {
		bool result = true;
		// A zero lifetime means no token has been stored yet. Otherwise the token counts as
		// expired 20 seconds early: with expireIn 7200, it turns invalid 7180 seconds after the
		// fetch.
		if(0 == m_lExpIn || System.DateTime.Compare(m_stGetTime.AddSeconds(m_lExpIn - 20), System.DateTime.Now) <= 0) {
			result = false;
		}
		return result;
	}

	public string GetToken() {
		if(IsValidToken()) {
			return m_szToken;
		}else {
			Debug.Log("无效token,返回null");
		}
		return null;
	}

	IEnumerator GetTokenCoroutine() {
		WWW tokenWWW = new WWW(m_szTokenUrl);
		yield return tokenWWW;
		if(string.IsNullOrEmpty(tokenWWW.error)) {
			string code = null;
			string token = null;
			long expIn = 0;
			try {
				JsonData json = JsonMapper.ToObject(tokenWWW.text);
				code = json["response"]["message"]["code"].ToString();
				if(code == "00000") {
					token = json["response"]["content"]["token"].ToString();
					expIn = long.Parse(json["response"]["content"]["expireIn"].ToString());
				}
			} catch(System.Exception e) {
				Debug.Log("get token parse error,error = " + e.Message);
				// Nulling the code sends a parse failure down the same retry path as a rejected
				// response.
				code = null;
			}
			if(code == "00000") {
				m_nErrorRequest = _MAXERRORCOUNT;
				m_stGetTime = System.DateTime.Now;
				m_szToken = token;
				m_lExpIn = expIn;
				Debug.Log("get token succeed...");
			}else {
				Debug.Log("get token failed... error code = " + code);

				// The counter starts at 2, so a failing fetch runs at most three times (2→1 and
				// 1→0 retry, 0→-1 resets and stops) before the next poll in Update.
				if(--m_nErrorRequest >= 0) {
					Debug.Log("get token failed... continue try get..");
					yield return StartCoroutine(GetTokenCoroutine());
				}else {
					m_nErrorRequest = _MAXERRORCOUNT;
				}
			}
		}else {
			Debug.Log("get token error,error = " + tokenWWW.error);

			if(--m_nErrorRequest >= 0) {
				Debug.Log("get token failed... continue try get..");
				yield return StartCoroutine(GetTokenCoroutine());
			}else {
				m_nErrorRequest = _MAXERRORCOUNT;
			}
		}
		tokenWWW.Dispose();
		// This is reached only after the whole retry chain has finished, which lets Update start a
		// new fetch.
		m_bStart = false;
	}
}
