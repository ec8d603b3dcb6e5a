using UnityEngine;
using System.IO;
using System;

public class DebugVR : MonoBehaviour {

	// Use this for initialization
	void Start () {
        TextMesh text = this.GetComponent<TextMesh>();
        // The folder lies beside the Android tree, so without "/Android" in the persistent data
        // path nothing is shown.
        if (text != null && Application.persistentDataPath.Contains("/Android")) {
            string fileLocation = Application.persistentDataPath.Substring(0, Application.persistentDataPath.IndexOf("/Android")) + "/Artspark";
            text.text = fileLocation;
            DirectoryInfo dir = new DirectoryInfo(fileLocation);
            bool backup = false;
            // A missing folder is tried again as a file URL; files are listed only from a folder
            // that exists.
            if (!dir.Exists) {
                dir = new DirectoryInfo("file:///" + fileLocation);
                backup = true;
            }
                foreach (FileInfo file in dir.Exists ? dir.GetFiles("*.txt") : new FileInfo[0]) {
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
