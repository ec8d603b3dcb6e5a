/*
 * Shows Unity log messages on a TextMesh, newest first. Each message received moves the previous
 * one into a history string, and the text is rebuilt every frame.
 */
using UnityEngine;
using System;

public class DebugLog : MonoBehaviour {
    private string log = "";
    private string trace = "";
    private string history = "";
    private TextMesh self;
    private bool firstTime = true;

    // Use this for initialization
    void Awake() {
        Application.logMessageReceived += HandleLog;
    }

	// Use this for initialization
	void Start () {
        self = GetComponent<TextMesh>();
        if (self != null) self.text = "";
    }

    void OnEnable() {
        // Awake has already subscribed, so the first OnEnable skips subscribing again; later
        // re-enables subscribe again after OnDisable removed the handler.
        if (firstTime) {
            firstTime = false;
            return;
        }
        Application.logMessageReceived += HandleLog;
    }

    void OnDisable() {
        Application.logMessageReceived -= HandleLog;
    }

    void HandleLog(string _log, string _trace, LogType type) {
        //ignore canvas warnings
        if (!_log.ToLower().Contains("canvas")) {
            if (log != "") {
                history = log + Environment.NewLine + history;
            }
            log = _log;
        }
    }
	
	// Update is called once per frame
	void Update () {
	    if (self != null) {
            self.text = log;
            self.text += Environment.NewLine + history;
        }
	}
}
