/*
 * Gives scripts a set of helpers: string utilities, level and asset-bundle scene loading, random
 * and Perlin noise, named global values, VR hand and controller access, and control of the 3D text
 * tied to scripted objects. Most methods either forward to static LevelHandler members or act on
 * myScript, the object this instance serves. The VR methods also use the scene objects tagged
 * VR_Hand_Left and VR_Hand_Right. Hand names are matched by substring, testing "m" and "s" first
 * and mapping them through LevelHandler.flipVRHands, then "l" and "r". Vectors come in and go out
 * as comma-separated "x,y,z" strings.
 */
using UnityEngine;
using System.Globalization;
using UnityEngine.SceneManagement;
using System.IO;
using MoonSharp.Interpreter;
using LE_LevelEditor.Example;
using System.IO.Compression;
using Siccity.GLTFUtility;
using LightBuzz.Archiver;
using Newtonsoft.Json;

partial class InData
{
    /// <summary>
    /// The three group methods pass the name and amount string unchanged to LevelHandler. The
    /// format the amount must take is whatever LevelHandler's moveGroup, rotateGroup and scaleGroup
    /// accept.
    /// </summary>
    public void moveGlobalGroup(string groupName, string moveAmount)
    {
        LevelHandler.moveGroup(groupName, moveAmount);
    }
    public void rotateGlobalGroup(string groupName, string rotateAmount)
    {
        LevelHandler.rotateGroup(groupName, rotateAmount);
    }
    public void scaleGlobalGroup(string groupName, string scaleAmount)
    {
        LevelHandler.scaleGroup(groupName, scaleAmount);
    }

    /// <summary>
    /// For example, substr("hello", 1, 3) passes the check with 5 &gt;= 4 and gives "ell". With the
    /// default, substr("hello", 2) sets number to 3 and gives "llo".
    /// </summary>
    public string substr(string input, int start, int number = -1)
    {
        string ret = "";

        // With the default -1, the rest of the input from start is taken.
        if(number == -1)
        {
            number = input.Length - start;
        }

        // Returns "" when start + number runs past the input length.
        if(input.Length >= start + number)
        {
            ret = input.Substring(start, number);
        }

        return ret;
    }

    public string divideString(string input, int divideBy)
    {
        string ret = "";
        // With 3 on "abcdefg", 7 / 3 = 2.33 rounds up to 3 and gives "abc". A divideBy of 1 or -1
        // returns the whole input.
        int len = input.Length;
        // The part rounds up: "abcdefg" with 2 or -2 gives 4 characters.
        int divide = Mathf.CeilToInt(len / (float)Mathf.Abs(divideBy));

        // The sign picks the end: 2 returns the first four characters, "abcd", and -2 returns the
        // last four, "defg".
        if(divideBy > 0)
        {
            ret = input.Substring(0, divide);
        }
        else
        {
            ret = input.Substring(len - divide, divide);
        }
        return ret;
    }

    /// <summary>
    /// Concatenates input multBy times, so "ab" with 3 gives "ababab". Zero or a negative count
    /// skips the loop and returns "".
    /// </summary>
    public string multiplyString(string input, int multBy)
    {
        string ret = "";
        for(int i = 0; i < multBy; i++)
        {
            ret += input;
        }
        return ret;
    }

    /// <summary>
    /// The + concatenation formats each float with its default ToString, which follows the current
    /// culture. toColor below pins InvariantCulture instead.
    /// </summary>
    public string toVector2(float x, float y)
    {
        return x + "," + y;
    }
    public string toVector3(float x, float y, float z)
    {
        return x + "," + y + "," + z;
    }
    /// <summary>
    /// The alpha defaults to 1, so toColor(1, 0, 0) gives "1,0,0,1".
    /// </summary>
    public string toColor(float r, float g, float b, float a = 1)
    {
        return string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}", r, g, b, a);
    }
    /// <summary>
    /// A two-argument call binds to this overload and not the nine-parameter one, because C#
    /// prefers the candidate that needs no default values filled in. Both overloads return the same
    /// result.
    /// </summary>
    public string joinString(string a, string b)
    {
        return a + b;
    }
    /// <summary>
    /// Unused trailing parameters default to "", so they add nothing to the joined result.
    /// </summary>
    public string joinString(string a, string b, string c = "", string d = "", string e = "", string f = "", string g = "", string h = "", string i = "")
    {
        return a + b + c + d + e + f + g + h + i;
    }

    /// <summary>
    /// Does nothing unless both myScript and its theGame are set.
    /// </summary>
    public void GoToEditor()
    {
        if (myScript != null)
        {
            if (myScript.theGame != null)
            {
                myScript.theGame.GoEditor();
            }
        }
    }
    public void SetLoadTime(float time)
    {

    }
    public float GetLoadTime()
    {
        return 1.0f;
    }
    // returns true/false if game is loaded yet
    public bool LevelLoaded()
    {
        return LevelHandler.sceneLoaded;
    }
    
    // have game go to a level from a resources level name 
    public void GoLevel(string level)
    {
        if(level != "")
        { 
            LevelHandler.NextLevel = level;
            LevelHandler.EditorSaveLevel = level;
        }
        if (myScript != null)
        {
            if (myScript.theGame != null)
            {
                if (LevelHandler.WasVR == true)
                {
                    SceneManager.LoadScene("VRScene");
                }
                else
                {
                    SceneManager.LoadScene("RunScene");
                }
            }
        }
    }
    // have game go to a level from the asset path 
    public void GoAssetLevel(string assetbundle, string level)
    {
        // Both names must be non-empty. The bundle is read from the data directory, and the scene
        // is loaded only when a scene path's file name, without its extension, equals level. The
        // bundle is unloaded once that scene has loaded, or at once when no scene matches.
        if (level != "" && assetbundle != "")
        {
            // The bundle file is looked up under LevelHandler.GetDataDir(false), the same
            // directory GetAssetLevels reads from.
            AssetBundle levelBundle = AssetBundle.LoadFromFile(Path.Combine(LevelHandler.GetDataDir(false), assetbundle));
            if (levelBundle != null)
            {
                if (levelBundle.isStreamedSceneAssetBundle)
                {
                    string[] scenePaths = levelBundle.GetAllScenePaths();
                    bool found = false;
                    foreach (string p in scenePaths)
                    {
                        if (Path.GetFileNameWithoutExtension(p) == level)
                        {
                            found = true;
                            break;
                        }
                    }
                    if (found == true)
                    {
                        // The local handler unsubscribes itself on its first call, so it runs once
                        // for the next scene load. It captures levelBundle so it can unload the
                        // bundle then. Unload(false) frees the bundle data and keeps the objects
                        // already loaded from it.
                        void unloadBundle(Scene s, LoadSceneMode m)
                        {
                            SceneManager.sceneLoaded -= unloadBundle;
                            levelBundle.Unload(false);
                        }
                        SceneManager.sceneLoaded += unloadBundle;
                        // LoadScene is called with the bare scene name that matched in the loop
                        // above.
                        SceneManager.LoadScene(level);
                        // Returning here skips the Unload below, so the bundle stays loaded until
                        // its scene has arrived.
                        return;
                    }
                }
                // Unloading on the no-match path also lets a later call load the same file again,
                // since Unity refuses to load one bundle twice at the same time.
                levelBundle.Unload(false);
            }
        }
    }
    // merge the level gameObjects into the current level
    public void mergeLevel(string level)
    {
        GameObject realGame = GameObject.FindWithTag("RealGame");
        if (realGame != null)
        {
            RealGame rgScript = realGame.GetComponent<RealGame>();
            if (rgScript != null)
            {
                rgScript.stackLevel(level);
            }
        }
    }
    // extract level from .zip
    public void downloadZip(string fileName, bool isLevel = false, bool stackLevel = false)
    {
        if (myScript != null)
        {
            if (fileName != "" && fileName.Contains(".zip"))
            {
                myScript.ExtractLevel(fileName, isLevel, stackLevel);
            }
            else
            {
                debugLog("Level name cannot be blank and must be in a .zip format!");
            }
        }
    }
    // get a list of levels from a downloaded asset level
    public string GetAssetLevels(string assetbundle)
    {
        string ret = "";
        if (assetbundle != "")
        {
            AssetBundle levelBundle = AssetBundle.LoadFromFile(Path.Combine(LevelHandler.GetDataDir(false), assetbundle));
            if (levelBundle != null)
            {
                if (levelBundle.isStreamedSceneAssetBundle)
                {
                    string[] scenePaths = levelBundle.GetAllScenePaths();
                    string sep = "";
                    foreach (string p in scenePaths)
                    {
                        ret = ret + sep + Path.GetFileNameWithoutExtension(p);
                        sep = ",";
                    }
                }
                // The bundle is unloaded before returning, so a later GoAssetLevel can load the
                // same file.
                levelBundle.Unload(false);
            }
        }
        return ret;
    }
    
    // pick a random option from a comma separated list
    public string pick(string items)
    {
        string ret = "";
        if(items != "")
        { 
            string[] options = items.Split(',');
            if(options.Length > 0)
            {
                // The integer Random.Range excludes its maximum, so for "red,green,blue" the index
                // is 0, 1 or 2.
                int pick = Random.Range(0, options.Length);
                ret = options[pick];
            }
        }

        return ret;
    }

    /// <summary>
    /// The float Random.Range can return max itself. With toInt, the value is floored but still
    /// returned as a float, so random(1, 3, true) gives 1 or 2, and 3 only when exactly 3 is drawn;
    /// -2.5 floors to -3.
    /// </summary>
    public float random(float min, float max, bool toInt = false)
    {
        float ret = Random.Range(min, max);
        if (toInt == true)
        {
            return Mathf.FloorToInt(ret);
        }
        return ret;
    }

    /// <summary>
    /// Each noise helper forwards its coordinates to Perlin unchanged. The fbm versions also pass
    /// the octave count through.
    /// </summary>
    public float noise(float x)
    {
        return Perlin.Noise(x);
    }

    public float noise2D(float x, float y)
    {
        return Perlin.Noise(x, y);
    }

    public float noise3D(float x, float y, float z)
    {
        return Perlin.Noise(x, y, z);
    }

    public float fbmNoise(float x, int octave)
    {
        return Perlin.Fbm(x, octave);
    }

    public float fbmNoise2D(float x, float y, int octave)
    {
        return Perlin.Fbm(x,y,octave);
    }

    public float fbmNoise3D(float x, float y, float z, int octave)
    {
        return Perlin.Fbm(x, y, z, octave);
    }

    /// <summary>
    /// The typed globals call static LevelHandler store, get and delete methods, one set per type.
    /// This makes them shared by every InData instance rather than held per object.
    /// </summary>
    public void setGlobalInt(string name, int value)
    {
        LevelHandler.storeInt(name, value);
    }
    public int globalInt(string name)
    {
        return LevelHandler.getInt(name);
    }
    public void deleteGlobalInt(string name)
    {
        LevelHandler.deleteInt(name);
    }
    public void setGlobalStr(string name, string value)
    {
        LevelHandler.storeString(name, value);
    }
    public string globalStr(string name)
    {
        return LevelHandler.getStr(name);
    }
    public void deleteGlobalStr(string name)
    {
        LevelHandler.deleteStr(name);
    }
    public void setGlobalFloat(string name, float value)
    {
        LevelHandler.storeFloat(name, value);
    }
    public float globalFloat(string name)
    {
        return LevelHandler.getFloat(name);
    }
    public void deleteGlobalFloat(string name)
    {
        LevelHandler.deleteFloat(name);
    }
    public void setGlobalBool(string name, bool value)
    {
        LevelHandler.storeBool(name, value);
    }
    public bool globalBool(string name)
    {
        return LevelHandler.getBool(name);
    }
    public void deleteGlobalBool(string name)
    {
        LevelHandler.deleteBool(name);
    }
    /// <summary>
    /// Forwards to LevelHandler.clearAll.
    /// </summary>
    public void clearGlobals()
    {
        LevelHandler.clearAll();
    }

    // return if game is in VR or not
    public bool isVR()
    {
        return LevelHandler.WasVR;
    }
    /// <summary>
    /// Sets WasVR, so a later GoLevel loads VRScene and the VR input methods respond. Only
    /// hardForce also calls myScript.ForceVR. Nothing here ever sets WasVR back to false.
    /// </summary>
    public void forceVR(bool hardForce = false)
    {
        LevelHandler.WasVR = true;

        if(hardForce == true && myScript != null)
        {
            myScript.ForceVR();
        }
    }
    /// <summary>
    /// Reparents myScript's transform under the chosen hand, then optionally sets its local offset
    /// and angles relative to that hand. When offset is empty, the object keeps the local position
    /// that Unity computed while keeping its world position during reparenting.
    /// </summary>
    public void parentToHand(string hand, string offset = "", string angle = "")
    {
        GameObject vrHand = null;
        // "main" picks the right hand unless flipVRHands is set, and "secondary" picks the other
        // hand. Because "m" and "s" are tested first, "left" and "right" reach the later branches
        // only since neither contains those letters.
        if (hand.ToLower().Contains("m"))
        {
            if (LevelHandler.flipVRHands)
            {
                vrHand = GameObject.FindWithTag("VR_Hand_Left");
            }
            else
            {
                vrHand = GameObject.FindWithTag("VR_Hand_Right");
            }
        }
        else if (hand.ToLower().Contains("s"))
        {
            if (LevelHandler.flipVRHands != true)
            {
                vrHand = GameObject.FindWithTag("VR_Hand_Left");
            }
            else
            {
                vrHand = GameObject.FindWithTag("VR_Hand_Right");
            }
        }
        else if (hand.ToLower().Contains("l"))
        {
            vrHand = GameObject.FindWithTag("VR_Hand_Left");
        }
        else if (hand.ToLower().Contains("r"))
        {
            vrHand = GameObject.FindWithTag("VR_Hand_Right");
        }
        if (vrHand != null)
        {
            if (myScript != null)
            {
                myScript.transform.parent = vrHand.transform;

                if (offset != "")
                {
                    float x = 0, y = 0, z = 0;
                    // An offset with fewer than three parts leaves x, y and z at 0, so "0,0.1"
                    // puts the object at the hand's origin. A part that fails TryParse, which uses
                    // the current culture, also becomes 0.
                    string[] part = offset.Split(',');
                    if (part.Length > 2)
                    {
                        float.TryParse(part[0], out x);
                        float.TryParse(part[1], out y);
                        float.TryParse(part[2], out z);
                    }
                    myScript.transform.localPosition = new Vector3(x, y, z);
                }
                if (angle != "")
                {
                    float x = 0, y = 0, z = 0;
                    // Angles follow the same rule as offset: fewer than three parts gives (0,0,0).
                    string[] part = angle.Split(',');
                    if (part.Length > 2)
                    {
                        float.TryParse(part[0], out x);
                        float.TryParse(part[1], out y);
                        float.TryParse(part[2], out z);
                    }
                    myScript.transform.localEulerAngles = new Vector3(x, y, z);
                }
            }
        }
    }
    
    /// <summary>
    /// Returns the matched hand's world position as "x,y,z" using default float formatting. It
    /// returns "" when no branch matches or no object carries the tag.
    /// </summary>
    public string getHandPos(string hand)
    {
        GameObject vrHand = null;
        string ret = "";
        if (hand.ToLower().Contains("m"))
        {
            if (LevelHandler.flipVRHands)
            {
                vrHand = GameObject.FindWithTag("VR_Hand_Left");
            }
            else
            {
                vrHand = GameObject.FindWithTag("VR_Hand_Right");
            }
        }
        else if (hand.ToLower().Contains("s"))
        {
            if (LevelHandler.flipVRHands != true)
            {
                vrHand = GameObject.FindWithTag("VR_Hand_Left");
            }
            else
            {
                vrHand = GameObject.FindWithTag("VR_Hand_Right");
            }
        }
        else if (hand.ToLower().Contains("l"))
        {
            vrHand = GameObject.FindWithTag("VR_Hand_Left");
        }
        else if (hand.ToLower().Contains("r"))
        {
            vrHand = GameObject.FindWithTag("VR_Hand_Right");
        }
        if (vrHand != null)
        {
            ret = vrHand.transform.position.x + "," + vrHand.transform.position.y + "," + vrHand.transform.position.z;
        }
        return ret;
    }
    /// <summary>
    /// Unlike getHandPos, this reads local Euler angles, so the values are relative to the hand's
    /// parent. Unity reports each component in the 0 to 360 range.
    /// </summary>
    public string getHandEuler(string hand)
    {
        GameObject vrHand = null;
        string ret = "";
        if (hand.ToLower().Contains("m"))
        {
            if (LevelHandler.flipVRHands)
            {
                vrHand = GameObject.FindWithTag("VR_Hand_Left");
            }
            else
            {
                vrHand = GameObject.FindWithTag("VR_Hand_Right");
            }
        }
        else if (hand.ToLower().Contains("s"))
        {
            if (LevelHandler.flipVRHands != true)
            {
                vrHand = GameObject.FindWithTag("VR_Hand_Left");
            }
            else
            {
                vrHand = GameObject.FindWithTag("VR_Hand_Right");
            }
        }
        else if (hand.ToLower().Contains("l"))
        {
            vrHand = GameObject.FindWithTag("VR_Hand_Left");
        }
        else if (hand.ToLower().Contains("r"))
        {
            vrHand = GameObject.FindWithTag("VR_Hand_Right");
        }
        if (vrHand != null)
        {
            ret = vrHand.transform.localEulerAngles.x + "," + vrHand.transform.localEulerAngles.y + "," + vrHand.transform.localEulerAngles.z;
        }
        return ret;
    }
    /// <summary>
    /// GetDown is true only on the frame the button goes down, so holding a button returns true
    /// once. Names other than the listed ones leave Button.Any, so any button press counts.
    /// </summary>
    public bool buttonVR(string button)
    {
        if(LevelHandler.WasVR == true)
        {
            OVRInput.Button checkButton = OVRInput.Button.Any;
            // Most names must match exactly after lowercasing, while the thumbstick names only
            // need to contain "primarythumb" or "secondarythumb".
            if (button.ToLower() == "start")
                checkButton = OVRInput.Button.Start;
            else if (button.ToLower() == "one")
                checkButton = OVRInput.Button.One;
            else if (button.ToLower() == "two")
                checkButton = OVRInput.Button.Two;
            else if (button.ToLower() == "three")
                checkButton = OVRInput.Button.Three;
            else if (button.ToLower() == "four")
                checkButton = OVRInput.Button.Four;
            else if (button.ToLower().Contains("primarythumb"))
                checkButton = OVRInput.Button.PrimaryThumbstick;
            else if (button.ToLower().Contains("secondarythumb"))
                checkButton = OVRInput.Button.SecondaryThumbstick;
            else if (button.ToLower() == "touchl")
                return OVRInput.GetDown(OVRInput.Touch.PrimaryThumbRest, OVRInput.Controller.Active);
            else if (button.ToLower() == "touchr")
                return OVRInput.GetDown(OVRInput.Touch.SecondaryThumbRest, OVRInput.Controller.Active);

            return OVRInput.GetDown(checkButton, OVRInput.Controller.Active);
        }
        return false;
    }
    public float triggerVR(string hand, string type, float deadzone = 0)
    {
        if (LevelHandler.WasVR == true)
        {
            float trigger = 0.0f;
            // "main" reads the secondary (right) controller and "secondary" the primary, swapped by
            // flipVRHands; otherwise a name containing "r" reads the secondary controller, and
            // anything else the primary, including an empty name. A type containing "trig" reads
            // the index trigger, and any other type reads the hand (grip) trigger.
            string h = hand.ToLower();
            if (h.Contains("m") ? !LevelHandler.flipVRHands : h.Contains("s") ? LevelHandler.flipVRHands : h.Contains("r"))
            {
                if (type.ToLower().Contains("trig"))
                {
                    trigger = OVRInput.Get(OVRInput.Axis1D.SecondaryIndexTrigger, OVRInput.Controller.Active);
                }
                else
                {
                    trigger = OVRInput.Get(OVRInput.Axis1D.SecondaryHandTrigger, OVRInput.Controller.Active);
                }
            }
            else
            {
                if (type.ToLower().Contains("trig"))
                {
                    trigger = OVRInput.Get(OVRInput.Axis1D.PrimaryIndexTrigger, OVRInput.Controller.Active);
                }
                else
                {
                    trigger = OVRInput.Get(OVRInput.Axis1D.PrimaryHandTrigger, OVRInput.Controller.Active);
                }
            }
            // Values whose magnitude is below the deadzone become 0, and larger ones pass through
            // unscaled. With deadzone 0.1, 0.05 becomes 0 and 0.2 stays 0.2. The default of 0 lets
            // every value through.
            if (Mathf.Abs(trigger) < deadzone)
            {
                trigger = 0;
            }
            return trigger;
        }
        return 0.0f;
    }
    /// <summary>
    /// Returns "" outside VR. In VR, a hand name that matches no branch returns "0,0". This method
    /// tests "r" before "l", unlike the hand lookups above.
    /// </summary>
    public string thumbstickVR(string hand, float deadzone = 0)
    {
        string ret = "";
        Vector2 stickTrigger = new Vector2(0, 0);
        if (LevelHandler.WasVR == true)
        {
            if (hand.ToLower().Contains("m"))
            {
                if (LevelHandler.flipVRHands != true)
                {
                    stickTrigger = OVRInput.Get(OVRInput.Axis2D.SecondaryThumbstick, OVRInput.Controller.Active);
                }
                else
                {
                    stickTrigger = OVRInput.Get(OVRInput.Axis2D.PrimaryThumbstick, OVRInput.Controller.Active);
                }
            }
            else if (hand.ToLower().Contains("s"))
            {
                if (LevelHandler.flipVRHands)
                {
                    stickTrigger = OVRInput.Get(OVRInput.Axis2D.SecondaryThumbstick, OVRInput.Controller.Active);
                }
                else
                {
                    stickTrigger = OVRInput.Get(OVRInput.Axis2D.PrimaryThumbstick, OVRInput.Controller.Active);
                }
            }
            else if (hand.ToLower().Contains("r"))
            {
                stickTrigger = OVRInput.Get(OVRInput.Axis2D.SecondaryThumbstick, OVRInput.Controller.Active);
            }
            else if (hand.ToLower().Contains("l"))
            {
                stickTrigger = OVRInput.Get(OVRInput.Axis2D.PrimaryThumbstick, OVRInput.Controller.Active);
            }
            // The deadzone is applied to each axis separately rather than to the stick's length.
            // With deadzone 0.1, (0.05, 0.8) becomes "0,0.8".
            if (Mathf.Abs(stickTrigger.x) < deadzone)
            {
                stickTrigger.x = 0;
            }
            if (Mathf.Abs(stickTrigger.y) < deadzone)
            {
                stickTrigger.y = 0;
            }
            ret += stickTrigger.x + "," + stickTrigger.y;
        }
        return ret;
    }
    /// <summary>
    /// Enables or disables the Collider that GetComponent returns on the matched hand object.
    /// Outside VR, for an unmatched name, or when the hand or collider is missing, nothing changes.
    /// </summary>
    public void setHandColliderOn(string hand, bool _tf)
    {
        if (LevelHandler.WasVR == true)
        {
            if (hand.ToLower().Contains("m"))
            {
                if (LevelHandler.flipVRHands == true)
                {
                    GameObject vrHand = GameObject.FindWithTag("VR_Hand_Left");
                    if (vrHand != null)
                    {
                        Collider col = vrHand.GetComponent<Collider>();
                        if (col != null)
                        {
                            col.enabled = _tf;
                        }
                    }
                }
                else
                {
                    GameObject vrHand = GameObject.FindWithTag("VR_Hand_Right");
                    if (vrHand != null)
                    {
                        Collider col = vrHand.GetComponent<Collider>();
                        if (col != null)
                        {
                            col.enabled = _tf;
                        }
                    }
                }
            }
            else if (hand.ToLower().Contains("s"))
            {
                if (LevelHandler.flipVRHands != true)
                {
                    GameObject vrHand = GameObject.FindWithTag("VR_Hand_Left");
                    if (vrHand != null)
                    {
                        Collider col = vrHand.GetComponent<Collider>();
                        if (col != null)
                        {
                            col.enabled = _tf;
                        }
                    }
                }
                else
                {
                    GameObject vrHand = GameObject.FindWithTag("VR_Hand_Right");
                    if (vrHand != null)
                    {
                        Collider col = vrHand.GetComponent<Collider>();
                        if (col != null)
                        {
                            col.enabled = _tf;
                        }
                    }
                }
            }
            else if (hand.ToLower().Contains("l"))
            {
                GameObject vrHand = GameObject.FindWithTag("VR_Hand_Left");
                if (vrHand != null)
                {
                    Collider col = vrHand.GetComponent<Collider>();
                    if (col != null)
                    {
                        col.enabled = _tf;
                    }
                }
            }
            else if (hand.ToLower().Contains("r"))
            {
                GameObject vrHand = GameObject.FindWithTag("VR_Hand_Right");
                if (vrHand != null)
                {
                    Collider col = vrHand.GetComponent<Collider>();
                    if (col != null)
                    {
                        col.enabled = _tf;
                    }
                }
            }
        }
    }
    /// <summary>
    /// The "main" and "secondary" branches are tested even outside VR, but the plain "l" and "r"
    /// names are only tested when WasVR is set. Every missing hand, missing collider or unmatched
    /// name returns false.
    /// </summary>
    public bool handColliderOn(string hand)
    {
        if (hand.ToLower().Contains("m"))
        {
            if (LevelHandler.flipVRHands == true)
            {
                GameObject vrHand = GameObject.FindWithTag("VR_Hand_Left");
                if (vrHand != null)
                {
                    Collider col = vrHand.GetComponent<Collider>();
                    if (col != null)
                    {
                        if (col.enabled == true)
                        {
                            return true;
                        }
                    }
                }
            }
            else
            {
                GameObject vrHand = GameObject.FindWithTag("VR_Hand_Right");
                if (vrHand != null)
                {
                    Collider col = vrHand.GetComponent<Collider>();
                    if (col != null)
                    {
                        if (col.enabled == true)
                        {
                            return true;
                        }
                    }
                }
            }
        }
        else if (hand.ToLower().Contains("s"))
        {
            if (LevelHandler.flipVRHands != true)
            {
                GameObject vrHand = GameObject.FindWithTag("VR_Hand_Left");
                if (vrHand != null)
                {
                    Collider col = vrHand.GetComponent<Collider>();
                    if (col != null)
                    {
                        if (col.enabled == true)
                        {
                            return true;
                        }
                    }
                }
            }
            else
            {
                GameObject vrHand = GameObject.FindWithTag("VR_Hand_Right");
                if (vrHand != null)
                {
                    Collider col = vrHand.GetComponent<Collider>();
                    if (col != null)
                    {
                        if (col.enabled == true)
                        {
                            return true;
                        }
                    }
                }
            }
        }
        else if (LevelHandler.WasVR == true)
        {
            if (hand.ToLower().Contains("l"))
            {
                GameObject vrHand = GameObject.FindWithTag("VR_Hand_Left");
                if (vrHand != null)
                {
                    Collider col = vrHand.GetComponent<Collider>();
                    if (col != null)
                    {
                        if (col.enabled == true)
                        {
                            return true;
                        }
                    }
                }
            }
            else if (hand.ToLower().Contains("r"))
            {
                GameObject vrHand = GameObject.FindWithTag("VR_Hand_Right");
                if (vrHand != null)
                {
                    Collider col = vrHand.GetComponent<Collider>();
                    if (col != null)
                    {
                        if (col.enabled == true)
                        {
                            return true;
                        }
                    }
                }
            }
        }
        return false;
    }
    /// <summary>
    /// The hand and body visibility setters only store the flag on LevelHandler; nothing here
    /// touches scene objects directly.
    /// </summary>
    public void setHandsVisible(bool _tf)
    {
        LevelHandler.showVRHands = _tf;
    }
    public bool getHandsVisible()
    {
        return LevelHandler.showVRHands;
    }
    public void setBodyVisible(bool _tf)
    {
        LevelHandler.showVRBody = _tf;
    }
    public bool getBodyVisible()
    {
        return LevelHandler.showVRBody;
    }
    /// <summary>
    /// m_VRGrab on myScript gates setGrabbed: while it is false, setGrabbed changes nothing.
    /// </summary>
    public void setGrabbable(bool _tf)
    {
        if (myScript != null)
        {
            myScript.m_VRGrab = _tf;
        }
    }
    public bool isGrabbable()
    {
        if (myScript != null)
        {
            return myScript.m_VRGrab;
        }
        return false;
    }
    /// <summary>
    /// Stores which hand holds myScript in m_VRHand: 0 for none, 1 for left, 2 for right, after
    /// mapping "main" and "secondary" through flipVRHands. Passing false clears it to 0 whatever
    /// hand is named. Passing true with an unmatched name leaves the old value.
    /// </summary>
    public void setGrabbed(string hand, bool _tf)
    {
        if (myScript != null)
        {
            if (myScript.m_VRGrab)
            {
                if (!_tf)
                {
                    myScript.m_VRHand = 0;
                }
                else if (hand.ToLower().Contains("m"))
                {
                    if (LevelHandler.flipVRHands)
                    {
                        myScript.m_VRHand = 1;
                    }
                    else
                    {
                        myScript.m_VRHand = 2;
                    }
                }
                else if (hand.ToLower().Contains("s"))
                {
                    if (LevelHandler.flipVRHands != true)
                    {
                        myScript.m_VRHand = 1;
                    }
                    else
                    {
                        myScript.m_VRHand = 2;
                    }
                }
                else if (hand.ToLower().Contains("l"))
                {
                    myScript.m_VRHand = 1;
                }
                else if (hand.ToLower().Contains("r"))
                {
                    myScript.m_VRHand = 2;
                }
            }
        }
    }
    /// <summary>
    /// True for any nonzero hand code stored by setGrabbed. grabHand returns that code itself, or 0
    /// without myScript.
    /// </summary>
    public bool isGrabbed()
    {
        if (myScript != null)
        {
            if (myScript.m_VRHand > 0)
            {
                return true;
            }
        }
        return false;
    }
    public int grabHand()
    {
        if (myScript != null)
        {
            return myScript.m_VRHand;
        }
        return 0;
    }

    /// <summary>
    /// Only stores the flag on LevelHandler.
    /// </summary>
    public void enableDefaultVRGrab(bool _tf)
    {
        LevelHandler.defaultVRGrab = _tf;
    }
    public bool getDefaultVRGrab()
    {
        return LevelHandler.defaultVRGrab;
    }
    /// <summary>
    /// The flag is always stored, so later "main" and "secondary" lookups swap hands at once. It is
    /// pushed to the OVRPlayerController that FindObjectOfType returns only while in VR and only if
    /// one is found.
    /// </summary>
    public void setVRLeftHanded(bool _tf)
    {
        LevelHandler.flipVRHands = _tf;

        if (LevelHandler.WasVR)
        {
            OVRPlayerController ovrPlayer = GameObject.FindObjectOfType<OVRPlayerController>();
            if (ovrPlayer != null)
            {
                ovrPlayer.flipHands = _tf;
            }
        }
    }
    public bool getVRLeftHanded()
    {
        return LevelHandler.flipVRHands;
    }
    /// <summary>
    /// The three turning modes always update the LevelHandler flags. They update the live
    /// OVRPlayerController only in VR and only if one exists.
    /// </summary>
    public void snapTurnVR()
    {
        LevelHandler.rotateVR = true;
        LevelHandler.snapVR = true;

        if (LevelHandler.WasVR)
        {
            OVRPlayerController ovrPlayer = GameObject.FindObjectOfType<OVRPlayerController>();
            if (ovrPlayer != null)
            {
                ovrPlayer.EnableRotation = true;
                ovrPlayer.SnapRotation = true;
            }
        }
    }
    public void smoothTurnVR()
    {
        LevelHandler.rotateVR = true;
        LevelHandler.snapVR = false;

        if (LevelHandler.WasVR)
        {
            OVRPlayerController ovrPlayer = GameObject.FindObjectOfType<OVRPlayerController>();
            if (ovrPlayer != null)
            {
                ovrPlayer.EnableRotation = true;
                ovrPlayer.SnapRotation = false;
            }
        }
    }
    public void noTurnVR()
    {
        // noTurnVR leaves snapVR as it was; snapTurnVR and smoothTurnVR both set it again when
        // turning is re-enabled.
        LevelHandler.rotateVR = false;

        if (LevelHandler.WasVR)
        {
            OVRPlayerController ovrPlayer = GameObject.FindObjectOfType<OVRPlayerController>();
            if (ovrPlayer != null)
            {
                ovrPlayer.EnableRotation = false;
            }
        }
    }
    // Create Floating Text at position (x,y,z) with the given type
    public void floatingText(string text, string position = "", int type = 2)
    {
        float x = 0, y = 0, z = 0;
        string[] part = position.Split(',');
        if (part.Length > 2)
        {
            float.TryParse(part[0], out x);
            float.TryParse(part[1], out y);
            float.TryParse(part[2], out z);
        }
        else
        {
            if (myScript != null)
            {
                x = myScript.gameObject.transform.position.x;
                y = myScript.gameObject.transform.position.y;
                z = myScript.gameObject.transform.position.z;
            }
        }
        FloatingText.instance.InitializeScriptableText(type, new Vector3(x, y, z), text);
    }

    /// <summary>
    /// A negative index targets myScript's own text. Otherwise the index picks an entry of
    /// storedObjs, and a RunLUA is added to that object when it has none. An index at or past
    /// storedObjs.Count changes nothing.
    /// </summary>
    public void set3DText(string text, int index = -1)
    {
        if (index < 0)
        {
            if (myScript.m_Text != null)
            {
                myScript.m_Text.text = text;
            }
        }
        else if (index < storedObjs.Count)
        {
            GameObject obj = storedObjs[index];
            RunLUA sc = obj.GetComponent<RunLUA>();
            if (sc == null)
            {
                sc = obj.AddComponent<RunLUA>();
            }
            if (sc != null)
            {
                if (sc.m_Text != null)
                {
                    sc.m_Text.text = text;
                }
            }
        }
    }
    /// <summary>
    /// A scale with fewer than three parts gives (0,0,0), so the text shrinks to nothing. Indexing
    /// follows the same rules as set3DText.
    /// </summary>
    public void set3DTextScale(string scale, int index = -1)
    {
        float x = 0, y = 0, z = 0;
        string[] part = scale.Split(',');
        if (part.Length > 2)
        {
            float.TryParse(part[0], out x);
            float.TryParse(part[1], out y);
            float.TryParse(part[2], out z);
        }


        if (index < 0)
        {
            if (myScript.m_TextObj != null)
            {
                myScript.m_TextObj.transform.localScale = new Vector3(x, y, z);
            }
        }
        else if (index < storedObjs.Count)
        {
            GameObject obj = storedObjs[index];
            RunLUA sc = obj.GetComponent<RunLUA>();
            if (sc == null)
            {
                sc = obj.AddComponent<RunLUA>();
            }
            if (sc != null)
            {
                if (sc.m_TextObj != null)
                {
                    sc.m_TextObj.transform.localScale = new Vector3(x, y, z);
                }
            }
        }
    }
    /// <summary>
    /// When the text object has a CopyPosition, the offset is handed to its setOffset. Only without
    /// one is localPosition written directly.
    /// </summary>
    public void set3DTextOffset(string pos, int index = -1)
    {
        float x = 0, y = 0, z = 0;
        string[] part = pos.Split(',');
        if (part.Length > 2)
        {
            float.TryParse(part[0], out x);
            float.TryParse(part[1], out y);
            float.TryParse(part[2], out z);
        }

        if (index < 0)
        {
            if (myScript.m_TextObj != null)
            {
                CopyPosition cp = myScript.m_TextObj.GetComponent<CopyPosition>();
                if (cp != null)
                {
                    cp.setOffset(new Vector3(x, y, z));
                }
                else
                {
                    myScript.m_TextObj.transform.localPosition = new Vector3(x, y, z);
                }
            }
        }
        else if (index < storedObjs.Count)
        {
            GameObject obj = storedObjs[index];
            RunLUA sc = obj.GetComponent<RunLUA>();
            if (sc == null)
            {
                sc = obj.AddComponent<RunLUA>();
            }
            if (sc != null)
            {
                if (sc.m_TextObj != null)
                {
                    CopyPosition cp = sc.m_TextObj.GetComponent<CopyPosition>();
                    if (cp != null)
                    {
                        cp.setOffset(new Vector3(x, y, z));
                    }
                    else
                    {
                        sc.m_TextObj.transform.localPosition = new Vector3(x, y, z);
                    }
                }
            }
        }
    }
    /// <summary>
    /// setTarget(null) is called on any FaceTo before the world eulerAngles are set;
    /// reset3DTextAngle later calls targetCamera on it. Unlike the other text setters, this one
    /// does nothing at all when myScript is null.
    /// </summary>
    public void set3DTextEuler(string euler, int index = -1)
    {
        float x = 0, y = 0, z = 0;
        string[] part = euler.Split(',');
        if (part.Length > 2)
        {
            float.TryParse(part[0], out x);
            float.TryParse(part[1], out y);
            float.TryParse(part[2], out z);
        }

        if (myScript != null)
        {
            if (index < 0)
            {
                if (myScript.m_TextObj != null)
                {
                    FaceTo ft = myScript.m_TextObj.GetComponent<FaceTo>();
                    if (ft != null)
                    {
                        ft.setTarget(null);
                    }
                    myScript.m_TextObj.transform.eulerAngles = new Vector3(x, y, z);
                }
            }
            else if (index < storedObjs.Count)
            {
                GameObject obj = storedObjs[index];
                RunLUA sc = obj.GetComponent<RunLUA>();
                if (sc == null)
                {
                    sc = obj.AddComponent<RunLUA>();
                }
                if (sc != null)
                {
                    if (sc.m_TextObj != null)
                    {
                        FaceTo ft = sc.m_TextObj.GetComponent<FaceTo>();
                        if (ft != null)
                        {
                            ft.setTarget(null); 
                        }
                        sc.m_TextObj.transform.eulerAngles = new Vector3(x, y, z);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Only text objects that carry a FaceTo are affected. For those, targetCamera is called, for
    /// myScript's own text when index is negative or for the stored object at index.
    /// </summary>
    public void reset3DTextAngle(int index = -1)
    {
        if (myScript != null)
        {
            if (index < 0)
            {
                if (myScript.m_TextObj != null)
                {
                    FaceTo ft = myScript.m_TextObj.GetComponent<FaceTo>();
                    if (ft != null)
                    {
                        ft.targetCamera();
                    }
                }
            }
            else if (index < storedObjs.Count)
            {
                GameObject obj = storedObjs[index];
                RunLUA sc = obj.GetComponent<RunLUA>();
                if (sc == null)
                {
                    sc = obj.AddComponent<RunLUA>();
                }
                if (sc != null)
                {
                    if (sc.m_TextObj != null)
                    {
                        FaceTo ft = sc.m_TextObj.GetComponent<FaceTo>();
                        if (ft != null)
                        {
                            ft.targetCamera();
                        }
                    }
                }
            }
        }
    }
}
