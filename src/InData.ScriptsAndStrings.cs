using UnityEngine;
using System.IO;
using System;

partial class InData
{
    /// <summary>
    /// Builds the bundle path from the data directory and assetbundle, loads the GameObject prefab
    /// named objName from it and instantiates it at (x, y, z) with identity rotation, so any
    /// rotation stored on the prefab is not kept. It then moves any ImportRunLUA settings onto a
    /// RunLUA, optionally tags the copy with UID, and records it. Returns the new object's position
    /// in storedObjs, or -1 when the file, bundle, prefab or instance is missing.
    /// </summary>
    public int createAsset(string assetbundle, string objName, float x, float y, float z, int UID = -1)
    {
        int newIndex = -1;
        string filelocation = Path.Combine(LevelHandler.GetDataDir(false), assetbundle);

        // A copy of the bundle inside the EditorSaveLevel folder takes priority over the one at
        // the data directory root; the directory check runs first, then the file inside it must
        // also exist.
        if (Directory.Exists(Path.Combine(LevelHandler.GetDataDir(false), LevelHandler.EditorSaveLevel)) &&
            File.Exists(Path.Combine(LevelHandler.GetDataDir(false), LevelHandler.EditorSaveLevel, assetbundle)))
        {
            filelocation = Path.Combine(LevelHandler.GetDataDir(false), LevelHandler.EditorSaveLevel, assetbundle);
        }

        if (File.Exists(filelocation))
        {
            // LoadFromFile returns null rather than throwing when the file is not a readable
            // bundle, which the next check handles.
            AssetBundle ab = AssetBundle.LoadFromFile(filelocation);
            if (ab != null)
            {
                GameObject loadObj = ab.LoadAsset<GameObject>(objName);
                if (loadObj != null)
                {
                    GameObject newObj = GameObject.Instantiate(loadObj, new Vector3(x, y, z), Quaternion.identity);
                    if (newObj != null)
                    {
                        // ImportRunLUA carries the script settings inside the bundle; they are
                        // copied onto a RunLUA, added if the prefab has none, and the importer is
                        // then removed.
                        ImportRunLUA importScript = newObj.GetComponent<ImportRunLUA>();
                        if (importScript != null)
                        {
                            RunLUA newScript = newObj.GetComponent<RunLUA>();
                            if (newScript == null)
                            {
                                newScript = newObj.AddComponent<RunLUA>();
                            }
                            if (newScript != null)
                            {
                                newScript.script = importScript.script;
                                // The cast converts between the two enums by underlying integer
                                // value, so both enums must list their members in the same order
                                // for the data type to carry over correctly.
                                newScript.m_DataType = (RunLUA.outputType)importScript.m_DataType;
                                newScript.RunScript = importScript.RunScript;
                                newScript.RunEveryInterval = importScript.RunEveryInterval;
                                newScript.RunInterval = importScript.RunInterval;
                                newScript.waitTime = importScript.waitTime;
                                newScript.m_RunInLevelEditor = importScript.m_RunInLevelEditor;

                                // Each reference is copied only when the importer has one, so a
                                // reference the RunLUA already holds survives when the importer's
                                // slot is empty.
                                if (importScript.m_AudioSource != null)
                                {
                                    newScript.m_AudioSource = importScript.m_AudioSource;
                                }
                                if (importScript.m_Animator != null)
                                {
                                    newScript.m_Animator = importScript.m_Animator;
                                }
                                if (importScript.m_Mesh != null)
                                {
                                    newScript.m_Mesh = importScript.m_Mesh;
                                }
                                if (importScript.m_Sprite != null)
                                {
                                    newScript.m_Sprite = importScript.m_Sprite;
                                }
                                if (importScript.m_Collider != null)
                                {
                                    newScript.m_Collider = importScript.m_Collider;
                                }
                                if (importScript.m_Rigidbody != null)
                                {
                                    newScript.m_Rigidbody = importScript.m_Rigidbody;
                                }
                                if (importScript.m_Particles != null)
                                {
                                    newScript.m_Particles = importScript.m_Particles;
                                }
                                if (importScript.m_Trail != null)
                                {
                                    newScript.m_Trail = importScript.m_Trail;
                                }
                                if (importScript.m_Light != null)
                                {
                                    newScript.m_Light = importScript.m_Light;
                                }
                                if (importScript.m_TextObj != null)
                                {
                                    newScript.m_TextObj = importScript.m_TextObj;
                                }
                                if (importScript.m_Text != null)
                                {
                                    newScript.m_Text = importScript.m_Text;
                                }
                                if (importScript.m_Camera != null)
                                {
                                    newScript.m_Camera = importScript.m_Camera;
                                }
                                if (importScript.m_Video != null)
                                {
                                    newScript.m_Video = importScript.m_Video;
                                }
                                if (importScript.m_Line != null)
                                {
                                    newScript.m_Line = importScript.m_Line;
                                }

                                // Points are appended, not swapped in: if the RunLUA already held
                                // two points and the importer has three, the result has five.
                                foreach (Vector3 item in importScript.m_LinePoints)
                                {
                                    newScript.m_LinePoints.Add(item);
                                }

                                // Unity performs the Destroy at the end of the frame, so the
                                // importer is still attached for the rest of this call.
                                GameObject.Destroy(importScript);
                            }
                        }

                        // A UID of -1 or less means no UID; otherwise an ObjUID is added if needed
                        // and set, overwriting any value baked into the prefab.
                        if (UID > -1)
                        {
                            ObjUID objUidScript = newObj.GetComponent<ObjUID>();
                            if (objUidScript == null)
                            {
                                objUidScript = newObj.AddComponent<ObjUID>();
                            }
                            if (objUidScript != null)
                            {
                                objUidScript.myUID = UID;
                            }
                        }

                        // storedObjs and storedIndexes are parallel lists (object and its instance
                        // ID at the same position), and the same pair is appended to myScript's
                        // lists so both sides stay in step.
                        storedObjs.Add(newObj);
                        storedIndexes.Add(newObj.GetInstanceID());
                        myScript.storedObjs.Add(newObj);
                        myScript.storedIndexes.Add(newObj.GetInstanceID());

                        // The new object is last in the list, so with three stored objects
                        // beforehand this returns 3.
                        newIndex = storedObjs.Count - 1;
                    }
                }
                // Unload(false) releases the bundle but keeps loaded assets and the instance
                // alive, which lets the same bundle be loaded again on a later call; it also runs
                // when the prefab name was not found.
                ab.Unload(false);
            }
        }
        return newIndex;
    }

    /// <summary>
    /// A negative index clones the object myScript sits on; an index from 0 to Count - 1 clones
    /// that stored object; any other index returns -1. The copy is placed at (x, y, z) with
    /// identity rotation and added to both sets of lists like createAsset.
    /// </summary>
    public int cloneObject(int index = -1, float x = 0f, float y = 0f, float z = 0f, int UID = -1)
    {
        // Clones itself
        int newIndex = -1;
        GameObject sourceObj = null;
        if (index < 0)
        {
            if (myScript != null)
            {
                sourceObj = myScript.gameObject;
            }
        }
        else if (index < storedObjs.Count && index >= 0)
        {
            sourceObj = storedObjs[index];
        }

        if (sourceObj != null)
        {
            GameObject newObj = GameObject.Instantiate(sourceObj, new Vector3(x, y, z), Quaternion.identity);

            if (newObj != null)
            {
                // Instantiate copies every component, including an ObjUID, so with UID left at -1
                // the clone keeps its source's UID.
                if (UID > -1)
                {
                    ObjUID objUidScript = newObj.GetComponent<ObjUID>();
                    if (objUidScript == null)
                    {
                        objUidScript = newObj.AddComponent<ObjUID>();
                    }
                    if (objUidScript != null)
                    {
                        objUidScript.myUID = UID;
                    }
                }

                storedObjs.Add(newObj);
                storedIndexes.Add(newObj.GetInstanceID());
                myScript.storedObjs.Add(newObj);
                myScript.storedIndexes.Add(newObj.GetInstanceID());

                newIndex = storedObjs.Count - 1;
            }
        }

        return newIndex;
    }

    /// <summary>
    /// Joins the names of stored objects with ", " in list order; with debug each name is prefixed
    /// by its index, e.g. "0: Cube, 1: Sphere". An empty list gives "".
    /// </summary>
    public string list(bool debug = false)
    {
        string returnStr = "";

        int i = 0;
        foreach (GameObject item in storedObjs)
        {
            // The separator is added only once text exists, so if the first object has an empty
            // name no separator appears before the second.
            if (returnStr != "")
            {
                returnStr = returnStr + ", ";
            }

            if (debug)
            {
                returnStr = returnStr + i + ": " + item.name;
            }
            else
            {
                returnStr = returnStr + item.name;
            }
            i++;
        }

        return returnStr;
    }

    /// <summary>
    /// Sets the script text on the stored object at index, adding a RunLUA first if it has none;
    /// out-of-range indexes are ignored. Unlike most methods here, a negative index does not target
    /// myScript.
    /// </summary>
    public void replaceLua(int index, string newScript)
    {
        if (index >= 0 && index < storedObjs.Count)
        {
            GameObject obj = storedObjs[index];
            RunLUA luaScript = obj.GetComponent<RunLUA>();
            if (luaScript != null)
            {
                luaScript.SetScript(newScript);
            }
            else
            {
                luaScript = obj.AddComponent<RunLUA>();
                if (luaScript != null)
                {
                    luaScript.SetScript(newScript);
                }
            }
        }
    }

    /// <summary>
    /// Does nothing for an out-of-range index or an object without a RunLUA.
    /// </summary>
    public void runLua(int index)
    {
        if (index >= 0 && index < storedObjs.Count)
        {
            RunLUA luaScript = storedObjs[index].GetComponent<RunLUA>();
            if (luaScript != null)
            {
                luaScript.TriggerRun();
            }
        }
    }

    /// <summary>
    /// Reads a variable from myScript for a negative index, or from a stored object's RunLUA;
    /// returns "" when the index is out of range, the object has no RunLUA, or myScript is null
    /// with a negative index.
    /// </summary>
    public string checkLuaVar(string variable, int index = -1)
    {
        if (index <= -1 && myScript != null)
        {
            return myScript.CheckVariable(variable);
        }
        else if (index >= 0 && index < storedObjs.Count)
        {
            RunLUA luaScript = storedObjs[index].GetComponent<RunLUA>();
            if (luaScript != null)
            {
                return luaScript.CheckVariable(variable);
            }
        }

        return "";
    }

    public void runLuaFunction(string function, int index = -1)
    {
        if (index <= -1 && myScript != null)
        {
            myScript.RunFunction(function);
        }
        else if (index >= 0 && index < storedObjs.Count)
        {
            RunLUA luaScript = storedObjs[index].GetComponent<RunLUA>();
            if (luaScript != null)
            {
                luaScript.RunFunction(function);
            }
        }
    }

    /// <summary>
    /// Only updates an ObjUID that already exists; unlike createAsset and cloneObject it never adds
    /// one.
    /// </summary>
    public void setUID(int UID, int index = -1)
    {
        if (index <= -1 && myScript != null)
        {
            ObjUID objUID = myScript.GetComponent<ObjUID>();
            if (objUID != null)
            {
                objUID.myUID = UID;
            }
        }
        else if (index >= 0 && index < storedObjs.Count)
        {
            ObjUID objUID = storedObjs[index].GetComponent<ObjUID>();
            if (objUID != null)
            {
                objUID.myUID = UID;
            }
        }
    }

    /// <summary>
    /// Returns -1 when no ObjUID is found, the same value that createAsset and cloneObject treat as
    /// having no UID.
    /// </summary>
    public int getUID(int index)
    {
        if (index <= -1 && myScript != null)
        {
            ObjUID objUID = myScript.GetComponent<ObjUID>();
            if (objUID != null)
            {
                return objUID.myUID;
            }
        }
        else if (index >= 0 && index < storedObjs.Count)
        {
            ObjUID objUID = storedObjs[index].GetComponent<ObjUID>();
            if (objUID != null)
            {
                return objUID.myUID;
            }
        }

        return -1;
    }

    /// <summary>
    /// Resetting waitTime to 0 restarts the countdown, so a new interval is measured from this call
    /// instead of continuing the old timer.
    /// </summary>
    public void runInterval(int index, float time, bool active = true)
    {
        if (index <= -1 && myScript != null)
        {
            myScript.RunInterval = time;
            myScript.waitTime = 0f;
            myScript.RunEveryInterval = active;
        }
        else if (index >= 0 && index < storedObjs.Count)
        {
            RunLUA luaScript = storedObjs[index].GetComponent<RunLUA>();
            if (luaScript != null)
            {
                luaScript.RunInterval = time;
                luaScript.waitTime = 0f;
                luaScript.RunEveryInterval = active;
            }
        }
    }

    /// <summary>
    /// Only clears the flag; RunInterval and waitTime keep their values until runInterval sets them
    /// again.
    /// </summary>
    public void stopInterval(int index)
    {
        if (index <= -1 && myScript != null)
        {
            myScript.RunEveryInterval = false;
        }
        else if (index >= 0 && index < storedObjs.Count)
        {
            RunLUA luaScript = storedObjs[index].GetComponent<RunLUA>();
            if (luaScript != null)
            {
                luaScript.RunEveryInterval = false;
            }
        }
    }

    public int count()
    {
        return storedObjs.Count;
    }

    /// <summary>
    /// item is 1-based: for "a,b,c", item 2 gives "b", while item 0 or 4 gives "". char.Parse
    /// throws a FormatException unless separator is exactly one character.
    /// </summary>
    public string getElement(string input, int item = 1, string separator = ",")
    {
        string[] spl = input.Split(char.Parse(separator));

        if (spl.Length > (item - 1) && item >= 1)
        {
            return spl[item - 1];
        }
        else
        {
            return "";
        }
    }

    /// <summary>
    /// Splits on one character only; empty parts between adjacent separators are kept, so "a,,b"
    /// yields three entries.
    /// </summary>
    public string[] split(string input, string separator = ",")
    {
        return input.Split(char.Parse(separator));
    }

    public string[] split(string input)
    {
        return split(input, ",");
    }

    /// <summary>
    /// Unlike getElement, index here is 0-based: for "a,b,c" index 1 gives "b"; a negative or
    /// too-large index gives "".
    /// </summary>
    public string split(string input, string separator, int index)
    {
        string[] spl = split(input, separator);

        if (index >= 0 && spl.Length > index)
        {
            return spl[index];
        }
        else
        {
            return "";
        }
    }

    public string split(string input, int index)
    {
        return split(input, ",", index);
    }

    /// <summary>
    /// The literal token "[newline]" as the replacement becomes the platform line break, so scripts
    /// can insert newlines. Empty or null input returns ""; an empty find string makes
    /// string.Replace throw.
    /// </summary>
    public string replace(string input, string find, string replace)
    {
        if (input != null && input.Length > 0)
        {
            if (replace == "[newline]")
            {
                replace = Environment.NewLine;
            }
            return input.Replace(find, replace);
        }
        else
        {
            return "";
        }
    }

    /// <summary>
    /// Writes the rotation in w,x,y,z order, e.g. "1,0,0,0" for no rotation, which is the order
    /// setQuaternion reads back. An unknown index or missing object gives "".
    /// </summary>
    public string getQuaternion(int index = -1)
    {
        string returnResult = "";

        GameObject theObj = null;

        if (index < 0)
        {
            if (myScript != null)
            {
                theObj = myScript.gameObject;
            }
        }
        else if (index >= 0 && index < storedObjs.Count)
        {
            theObj = storedObjs[index];
        }

        if (theObj != null)
        {
            Quaternion rot = theObj.transform.rotation;
            returnResult = returnResult + rot.w + "," + rot.x + "," + rot.y + "," + rot.z;
        }

        return returnResult;
    }

    /// <summary>
    /// Needs at least four comma-separated parts; extra parts are ignored and fewer leave the
    /// rotation unchanged.
    /// </summary>
    public void setQuaternion(int index = -1, string quat = "")
    {
        GameObject theObj = null;

        if (index < 0)
        {
            if (myScript != null)
            {
                theObj = myScript.gameObject;
            }
        }
        else if (index >= 0 && index < storedObjs.Count)
        {
            theObj = storedObjs[index];
        }

        if (theObj != null)
        {
            float newW = 0f;
            float newX = 0f;
            float newY = 0f;
            float newZ = 0f;

            string[] splitStr = quat.Split(',');
            if (splitStr.Length > 3)
            {
                // TryParse leaves 0 for a part that cannot be parsed, so "1,x,0,0" sets w = 1 and
                // x = 0.
                float.TryParse(splitStr[0], out newW);
                float.TryParse(splitStr[1], out newX);
                float.TryParse(splitStr[2], out newY);
                float.TryParse(splitStr[3], out newZ);

                // Unity's constructor takes x, y, z, w, so the w read first is passed last.
                Quaternion newQuat = new Quaternion(newX, newY, newZ, newW);

                theObj.transform.rotation = newQuat;
            }
        }
    }

    /// <summary>
    /// Returns the object's unit forward direction scaled by multiply as "x,y,z"; facing world
    /// forward with multiply 5 gives "0,0,5". A missing object gives "".
    /// </summary>
    public string getForward(int index, float multiply = 1f)
    {
        GameObject obj = null;
        if (index < 0 && myScript != null)
        {
            obj = myScript.gameObject;
        }
        else if (index >= 0 && storedObjs.Count > index)
        {
            obj = storedObjs[index];
        }

        if (obj != null)
        {
            Vector3 forward = obj.transform.forward;
            forward.x = forward.x * multiply;
            forward.y = forward.y * multiply;
            forward.z = forward.z * multiply;

            return forward.x + "," + forward.y + "," + forward.z;
        }
        return "";
    }

    /// <summary>
    /// Same as getForward but for the object's right direction; facing world forward with multiply
    /// 2 gives "2,0,0".
    /// </summary>
    public string getRight(int index, float multiply = 1f)
    {
        GameObject obj = null;
        if (index < 0 && myScript != null)
        {
            obj = myScript.gameObject;
        }
        else if (index >= 0 && storedObjs.Count > index)
        {
            obj = storedObjs[index];
        }

        if (obj != null)
        {
            Vector3 right = obj.transform.right;
            right.x = right.x * multiply;
            right.y = right.y * multiply;
            right.z = right.z * multiply;

            return right.x + "," + right.y + "," + right.z;
        }
        return "";
    }

    /// <summary>
    /// Names a virtual button from Unity's Input Manager and is true on every frame it is held, not
    /// only the frame it is pressed.
    /// </summary>
    public bool checkInput(string button)
    {
        return Input.GetButton(button);
    }

    /// <summary>
    /// Takes a key name string such as "space" and is true while that key is held.
    /// </summary>
    public bool checkKey(string key)
    {
        return Input.GetKey(key);
    }
}
