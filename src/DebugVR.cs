using UnityEngine;
using System.IO;
using System;

public class DebugVR : MonoBehaviour {

	// Use this for initialization
	void Start () {
        TextMesh text = this.GetComponent<TextMesh>();
        if (text != null) {
            // Requires "/Android" in the persistent data path; otherwise IndexOf returns -1 and
            // Substring throws.
            string fileLocation = Application.persistentDataPath.Substring(0, Application.persistentDataPath.IndexOf("/Android")) + "/Artspark";
            text.text = fileLocation;
            DirectoryInfo dir = new DirectoryInfo(fileLocation);
            bool backup = false;
            // A constructor never returns null, so the backup branch is never taken.
            if (dir == null) {
                dir = new DirectoryInfo("file:///" + fileLocation);
                backup = true;
            }
                foreach (FileInfo file in dir.GetFiles("*.txt")) {
                    text.text += Environment.NewLine + "file: " + file.Name;
                    text.text += Environment.NewLine + "backup method: " + backup.ToString();
                    // Lists only the first text file found.
                    break;
                }
        }
    }

    // Update is called once per frame
    void Update () {
	
	}
}
