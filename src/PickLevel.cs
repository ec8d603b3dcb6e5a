/*
 * Runs a VR level-picker menu. Awake requests the Android permissions that are not yet granted and
 * resets time and LevelHandler state. Start fills button labels with the names of .txt files from
 * a folder next to the Android app data, hides the spare buttons, and can load a level named in
 * forcelev.txt at once. Each frame, Update refreshes the handedness label and detects fresh
 * trigger presses. It raycasts from the pressing hand to launch a level in VRScene or to change
 * foveated rendering, hand flip or turning mode. buttons, levels and the setting lists are matched
 * by index, so their orders must agree.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System;
using UnityEngine.SceneManagement;
using UnityEngine.Android;

public class PickLevel : MonoBehaviour
{
    /// <summary>
    /// buttons[i] pairs with levels[i]: the label at i holds the file name launched when button i
    /// is hit.
    /// </summary>
    [SerializeField] List<GameObject> buttons = new List<GameObject>();
    [SerializeField] List<TextMesh> levels = new List<TextMesh>();
    [SerializeField] List<GameObject> settingButtons = new List<GameObject>(); //OFF, LOW, MED, HIGH
    [SerializeField] List<GameObject> turnSettings = new List<GameObject>(); //Teleport, Rotate Snap, Rotate Smooth
    /// <summary>
    /// Hitting this object toggles LevelHandler.flipVRHands.
    /// </summary>
    [SerializeField] GameObject handedButton;
    [SerializeField] TextMesh handedText;
    [SerializeField] string m_ForceLevel = "";
    [SerializeField] bool m_ForceDebug;

    /// <summary>
    /// Set in Start to the level folder.
    /// </summary>
    private string path = "";

    /// <summary>
    /// These hold whether each trigger was down on the previous frame, so a held trigger fires only
    /// once.
    /// </summary>
    bool wasRT = false;
    bool wasLT = false;

    void Awake()
    {
        // Each permission that is not yet granted is requested separately.
        if (!Permission.HasUserAuthorizedPermission(Permission.ExternalStorageRead))
        {
            Permission.RequestUserPermission(Permission.ExternalStorageRead);
        }

        if (!Permission.HasUserAuthorizedPermission(Permission.ExternalStorageWrite))
        {
            Permission.RequestUserPermission(Permission.ExternalStorageWrite);
        }

        if(!Permission.HasUserAuthorizedPermission(Permission.Microphone))
        {
            Permission.RequestUserPermission(Permission.Microphone);
        }

        // With timeScale back at 1, the fixed step becomes 0.02 s, which is 50 physics steps per
        // second.
        Time.timeScale = 1;
        Time.fixedDeltaTime = 0.02f * Time.timeScale;

        LevelHandler.TitleDataReset();
        LevelHandler.EnablePlayer = true;
        LevelHandler.HidePlayer = false;
        LevelHandler.InTestModule = false;
        LevelHandler.WasInTest = false;
    }
    void Start()
    {
        // Cuts persistentDataPath at "/Android" and appends the folder; e.g.
        // /storage/emulated/0/Android/data/x/files becomes /storage/emulated/0/Elveria. A path
        // without "/Android" makes Substring throw; a missing folder lists no levels.
        path = Application.persistentDataPath.Substring(0, Application.persistentDataPath.IndexOf("/Android")) + "/Elveria" ;

        DirectoryInfo dir = new DirectoryInfo(path);

        // A missing folder yields an empty array instead of an exception, so no levels are listed.
        FileInfo[] info = dir.Exists ? dir.GetFiles("*.txt") : new FileInfo[0];
        int listedCount = 0;
        foreach (FileInfo f in info)
        {
            //Get the list of levels, set their text to the file names
            if (!f.Name.Contains("_savedLevelFileNames.txt") && !f.Name.Contains("forcelev.txt") && !f.Name.Contains("home.txt"))
            {
                // Only as many files are listed as there are buttons; extra files are skipped.
                // listedCount is the number of labels filled so far.
                if(buttons.Count > listedCount)
                {
                    levels[listedCount].text = f.Name;
                    listedCount++;
                }
            }

            // Unlike the filter above, this needs an exact name.
            if(f.Name == "forcelev.txt") //Force a level to load on start (helpful for the Meta Quest store)
            {
                string lev = "";

                try
                {
                    using (StreamReader levReader = new StreamReader(f.FullName))
                    {
                        // For an empty file ReadLine gives null, which passes the check below;
                        // Replace then throws into the catch, which logs the error.
                        lev = levReader.ReadLine();
                    }

                    if(lev != "")
                    {
                        // Every ".txt" is removed; for example, "level1.txt" becomes "level1".
                        LevelHandler.NextLevel = lev.Replace(".txt","");
                        LevelHandler.EditorSaveLevel = LevelHandler.NextLevel;
                        SceneManager.LoadScene("VRScene");
                        // break ends the file scan, but Start still goes on to hide buttons and
                        // set shadows, since Unity finishes LoadScene on the next frame.
                        break;
                    }
                    
                }
                catch(Exception e)
                {
                    Debug.LogError("Error loading forcelev.txt: " + e.Message);
                }
                
            }

        }

        // Hides the buttons that got no file; for example, with 5 buttons and 3 listed files,
        // buttons 3 and 4 are turned off.
        for (int i = listedCount; i < buttons.Count; i++)
        {
            buttons[i].SetActive(false);
        }

        QualitySettings.shadows = ShadowQuality.HardOnly;

        // Sets the initial handedness label from LevelHandler.flipVRHands.
        if (handedText != null)
        {
            if (LevelHandler.flipVRHands)
            {
                handedText.text = "Left Handed";
            }
            else
            {
                handedText.text = "Right Handed";
            }
        }
    }

    // Update is called once per frame
    void Update()
    {

        // Refreshed every frame so the label follows toggles made through handedButton.
        if (handedText != null)
        {
            if (LevelHandler.flipVRHands)
            {
                handedText.text = "Left Handed";
            }
            else
            {
                handedText.text = "Right Handed";
            }
        }

        bool triggerRT = false;
        bool triggerLT = false;
        // A trigger counts as down above 0.5. triggerRT is true only on the frame the trigger
        // crosses that value; held for three frames it gives true, false, false.
        if (OVRInput.Get(OVRInput.Axis1D.SecondaryIndexTrigger) > 0.5f)
        {
            if (!wasRT)
            {
                triggerRT = true;
            }
            wasRT = true;
        }
        else
        {
            wasRT = false;
        }

        // The same edge detection as above, for the primary index trigger, feeding triggerLT.
        if (OVRInput.Get(OVRInput.Axis1D.PrimaryIndexTrigger) > 0.5f)
        {
            if (!wasLT)
            {
                triggerLT = true;
            }
            wasLT = true;
        }
        else
        {
            wasLT = false;
        }

        // Picks only act when LevelHandler.WasVR is set.
        if ((LevelHandler.WasVR) && triggerRT)
        {
            // The hand is found by tag on each press; if it is missing, nothing happens.
            GameObject hand_r = GameObject.FindWithTag("VR_Hand_Right");

            RaycastHit hit;
            // Casts up to 999 units along the hand's forward direction.
            if (hand_r != null && Physics.Raycast(hand_r.transform.position, hand_r.transform.forward, out hit, 999f))
            {
                GameObject hitObject = hit.transform.gameObject;
                // A hit on the hand object itself is ignored.
                if (hitObject.GetInstanceID() != hand_r.GetInstanceID())
                {
                    //if we press level button, launch to vr scene
                    if (hitObject.tag == "Special")
                    {
                        // Matches the hit object against buttons by instance ID; a "Special"
                        // object that is not in the list does nothing.
                        for (int i = 0; i < buttons.Count; i++)
                        {
                            if (hitObject.GetInstanceID() == buttons[i].GetInstanceID())
                            {
                                // Stores the paired label without its extension as both the next
                                // level and the editor save level.
                                LevelHandler.NextLevel = levels[i].text.Replace(".txt", "");
                                LevelHandler.EditorSaveLevel = levels[i].text.Replace(".txt", "");
                                SceneManager.LoadScene("VRScene");
                                break;
                            }
                        }
                    }

                    //if we press setting button, change settings
                    if(hitObject.tag == "Switch")
                    {
                        // The same hit object is checked against settingButtons, handedButton and
                        // turnSettings in that order, so an object in more than one of them
                        // applies each change.
                        for (int i = 0; i < settingButtons.Count; i++)
                        {
                            if (hitObject.GetInstanceID() == settingButtons[i].GetInstanceID())
                            {
                                // Index 0 turns foveation off, 1 sets low, 2 sets medium, and any
                                // later index sets high.
                                switch (i)
                                {
                                    case 0:
                                        OVRManager.fixedFoveatedRenderingLevel = OVRManager.FixedFoveatedRenderingLevel.Off;
                                        break;
                                    case 1:
                                        OVRManager.fixedFoveatedRenderingLevel = OVRManager.FixedFoveatedRenderingLevel.Low;
                                        break;
                                    case 2:
                                        OVRManager.fixedFoveatedRenderingLevel = OVRManager.FixedFoveatedRenderingLevel.Medium;
                                        break;
                                    default:
                                        OVRManager.fixedFoveatedRenderingLevel = OVRManager.FixedFoveatedRenderingLevel.High;
                                        break;
                                }

                                break;
                            }
                        }

                        //Change the hand flip
                        if (handedButton != null && hitObject.GetInstanceID() == handedButton.GetInstanceID())
                        {
                            LevelHandler.flipVRHands = !LevelHandler.flipVRHands;
                        }

                        //Change the turning/teleporting settings
                        for (int i = 0; i < turnSettings.Count; i++)
                        {
                            if (hitObject.GetInstanceID() == turnSettings[i].GetInstanceID())
                            {
                                // Index 0 turns rotation off and leaves snapVR unchanged; 1
                                // enables snapping rotation; 2 enables smooth rotation; any higher
                                // index changes nothing.
                                switch (i)
                                {
                                    case 0:
                                        LevelHandler.rotateVR = false;
                                        break;
                                    case 1:
                                        LevelHandler.rotateVR = true;
                                        LevelHandler.snapVR = true;
                                        break;
                                    case 2:
                                        LevelHandler.rotateVR = true;
                                        LevelHandler.snapVR = false;
                                        break;
                                    default:
                                        break;
                                }

                                // Settings are pushed only for indices 0 to 2, and only to an
                                // OVRPlayerController already in the scene. The current hand flip
                                // goes along with them.
                                if (i >= 0 && i <= 2) //if teleport or rotation changed
                                {
                                    OVRPlayerController player = FindObjectOfType<OVRPlayerController>();
                                    if (player != null)
                                    {
                                        player.flipHands = LevelHandler.flipVRHands;
                                        player.EnableRotation = LevelHandler.rotateVR;
                                        player.SnapRotation = LevelHandler.snapVR;
                                    }


                                }

                                break;
                            }
                        }
                    }
                }

            }
        }

        // Handles the left hand the same way, after the right hand. If both triggers fire on one
        // frame, both picks are applied.
        if ((LevelHandler.WasVR) && triggerLT)
        {
            GameObject hand_l = GameObject.FindWithTag("VR_Hand_Left");

            RaycastHit hit;
            if (hand_l != null && Physics.Raycast(hand_l.transform.position, hand_l.transform.forward, out hit, 999f))
            {
                GameObject hitObject = hit.transform.gameObject;
                if (hitObject.GetInstanceID() != hand_l.GetInstanceID())
                {
                    //if we press level button, launch to vr scene
                    if (hitObject.tag == "Special")
                    {
                        for (int i = 0; i < buttons.Count; i++)
                        {
                            if (hitObject.GetInstanceID() == buttons[i].GetInstanceID())
                            {
                                // Same launch as the right-hand path; the scene load is deferred,
                                // so the rest of this frame still runs.
                                LevelHandler.NextLevel = levels[i].text.Replace(".txt", "");
                                LevelHandler.EditorSaveLevel = levels[i].text.Replace(".txt", "");
                                SceneManager.LoadScene("VRScene");
                                break;
                            }
                        }
                    }

                    if (hitObject.tag == "Switch")
                    {
                        for (int i = 0; i < settingButtons.Count; i++)
                        {
                            if (hitObject.GetInstanceID() == settingButtons[i].GetInstanceID())
                            {
                                // Same foveation mapping as the right-hand path: index 0 off, 1
                                // low, 2 medium, any later index high.
                                switch (i)
                                {
                                    case 0:
                                        OVRManager.fixedFoveatedRenderingLevel = OVRManager.FixedFoveatedRenderingLevel.Off;
                                        break;
                                    case 1:
                                        OVRManager.fixedFoveatedRenderingLevel = OVRManager.FixedFoveatedRenderingLevel.Low;
                                        break;
                                    case 2:
                                        OVRManager.fixedFoveatedRenderingLevel = OVRManager.FixedFoveatedRenderingLevel.Medium;
                                        break;
                                    default:
                                        OVRManager.fixedFoveatedRenderingLevel = OVRManager.FixedFoveatedRenderingLevel.High;
                                        break;
                                }

                                break;
                            }
                        }

                        //Change the hand flip
                        if (handedButton != null && hitObject.GetInstanceID() == handedButton.GetInstanceID())
                        {
                            LevelHandler.flipVRHands = !LevelHandler.flipVRHands;
                        }

                        //Change the turning/teleporting settings
                        for (int i = 0; i < turnSettings.Count; i++)
                        {
                            if (hitObject.GetInstanceID() == turnSettings[i].GetInstanceID())
                            {
                                // Same turning mapping as the right-hand path.
                                switch (i)
                                {
                                    case 0:
                                        LevelHandler.rotateVR = false;
                                        break;
                                    case 1:
                                        LevelHandler.rotateVR = true;
                                        LevelHandler.snapVR = true;
                                        break;
                                    case 2:
                                        LevelHandler.rotateVR = true;
                                        LevelHandler.snapVR = false;
                                        break;
                                    default:
                                        break;
                                }

                                if(i >= 0 && i <= 2) //if teleport or rotation changed
                                {
                                    OVRPlayerController player = FindObjectOfType<OVRPlayerController>();
                                    if (player != null)
                                    {
                                        player.flipHands = LevelHandler.flipVRHands;
                                        player.EnableRotation = LevelHandler.rotateVR;
                                        player.SnapRotation = LevelHandler.snapVR;
                                    }


                                }
                                // Ends Update at once. Nothing follows this block, so this acts
                                // like the break in the right-hand path.
                                return;
                            }
                        }
                    }
                }

            }
        }

        //End of update
    }
}
