/*
 * Reads and changes Unity transforms, gives clock readings and does small vector sums, exchanging
 * numbers and comma-separated text such as "1,2,3". Most methods pick their object by an integer
 * index. A negative index means the GameObject myScript sits on, and an index inside storedObjs
 * means that entry. Any other index makes the getters return "" or -1 and leaves the moving
 * methods with nothing to do. Objects enter storedObjs through getData with store set or through
 * createObject. Both also push the object and its instance ID onto myScript's lists. Text parts
 * that fail to parse count as 0.
 */
using UnityEngine;
using MoonSharp.Interpreter;

partial class InData
{
    /// <summary>
    /// Finds objects by tag and returns 15 comma-separated values for the first match: world
    /// position, world Euler angles, local position, local Euler angles and local scale, three
    /// values each. With compareUID -1 the first object from the tag search wins; otherwise the
    /// object must carry an ObjUID whose myUID equals compareUID. An empty tag or no match gives
    /// "". With store set, the matched object gets the next storedObjs index.
    /// </summary>
    public string getData(string tag, int compareUID = -1, bool store = false)
    {
        string res = "";

        if (tag != "")
        {
            //Find all game objects with a given tag
            GameObject[] objs = GameObject.FindGameObjectsWithTag(tag);

            //Loop through to find the correct object with given UID
            foreach (GameObject obj in objs)
            {
                //-1 can be used if only one obj with the given tag exists
                if (compareUID == -1)
                {
                    // Taken without looking for an ObjUID, so with several tagged objects the
                    // result depends on the order the tag search returns them.
                    Vector3 pos = obj.transform.position;
                    Vector3 rot = obj.transform.eulerAngles;
                    Vector3 localPos = obj.transform.localPosition;
                    Vector3 localRot = obj.transform.localEulerAngles;
                    Vector3 localScale = obj.transform.localScale;

                    //return multiple data-sets
                    res += pos.x + "," + pos.y + "," + pos.z + "," + rot.x + "," + rot.y + "," + rot.z + "," + localPos.x + "," + localPos.y + "," + localPos.z + "," + localRot.x + "," + localRot.y + "," + localRot.z + "," + localScale.x + "," + localScale.y + "," + localScale.z;

                    //option for storing
                    if (store && !this.storedIndexes.Contains(obj.GetInstanceID()))
                    {
                        // The duplicate check looks only at this instance's storedIndexes.
                        // storedObjs and storedIndexes are appended together, so their positions
                        // stay aligned.
                        this.storedObjs.Add(obj);
                        this.storedIndexes.Add(obj.GetInstanceID());

                        // also store as a member of the parent
                        this.myScript.storedObjs.Add(obj);
                        this.myScript.storedIndexes.Add(obj.GetInstanceID());
                    }

                    //Break out of loop, returning data for the object
                    break;
                }

                //Get object UID - if exists
                ObjUID uidObj = obj.GetComponent<ObjUID>();
                // An object without an ObjUID component can never match a given UID; the loop
                // moves on to the next tagged object.
                if (uidObj != null && uidObj.myUID == compareUID)
                {
                    Vector3 pos = obj.transform.position;
                    Vector3 rot = obj.transform.eulerAngles;
                    Vector3 localPos = obj.transform.localPosition;
                    Vector3 localRot = obj.transform.localEulerAngles;
                    Vector3 localScale = obj.transform.localScale;

                    //return multiple data-sets
                    res += pos.x + "," + pos.y + "," + pos.z + "," + rot.x + "," + rot.y + "," + rot.z + "," + localPos.x + "," + localPos.y + "," + localPos.z + "," + localRot.x + "," + localRot.y + "," + localRot.z + "," + localScale.x + "," + localScale.y + "," + localScale.z;

                    //option for storing
                    if (store && !this.storedIndexes.Contains(obj.GetInstanceID()))
                    {
                        this.storedObjs.Add(obj);
                        this.storedIndexes.Add(obj.GetInstanceID());

                        // also store as a member of the parent
                        this.myScript.storedObjs.Add(obj);
                        this.myScript.storedIndexes.Add(obj.GetInstanceID());
                    }

                    //Break out of loop, returning data
                    break;
                }
            }
        }

        // Each branch breaks after appending, so at most one object contributes to the string.
        return res;
    }

    /// <summary>
    /// Returns "x,y,z" of the resolved object, as a world position unless local is set. A negative
    /// index with no myScript, or an index past the end of storedObjs, gives "".
    /// </summary>
    public string getPos(int index = -1, bool local = false) {
        string res = "";
        if (index < 0 && this.myScript != null) { //this object
            GameObject obj = this.myScript.gameObject;
            if (!local)
                res += obj.transform.position.x + "," + obj.transform.position.y + "," + obj.transform.position.z;
            else
                res += obj.transform.localPosition.x + "," + obj.transform.localPosition.y + "," + obj.transform.localPosition.z;
        } else if (index >= 0 && this.storedObjs.Count > index) {
            GameObject obj = this.storedObjs[index]; //create local reference to retain game state
            if (!local)
                res += obj.transform.position.x + "," + obj.transform.position.y + "," + obj.transform.position.z;
            else
                res += obj.transform.localPosition.x + "," + obj.transform.localPosition.y + "," + obj.transform.localPosition.z;
        }
        return res;
    }

    /// <summary>
    /// Picks the object as getPos does and returns one coordinate, or -1 when nothing resolves.
    /// isNull(float) tests for this value, and a real coordinate of exactly -1 reads the same.
    /// </summary>
    public float getX(int index = -1, bool local = false) {
        if (index < 0 && this.myScript != null) { //this object
            GameObject obj = this.myScript.gameObject;
            if (!local)
                return obj.transform.position.x;
            else
                return obj.transform.localPosition.x;
        } else if (index >= 0 && this.storedObjs.Count > index) {
            GameObject obj = this.storedObjs[index]; //create local reference to retain game state
            if (!local)
                return obj.transform.position.x;
            else
                return obj.transform.localPosition.x;
        }
        return -1; //position doesn't/cannot exist
    }

    /// <summary>
    /// Same resolution and -1 fallback as getX, for the y axis.
    /// </summary>
    public float getY(int index = -1, bool local = false) {
        if (index < 0 && this.myScript != null) { //this object
            GameObject obj = this.myScript.gameObject;
            if (!local)
                return obj.transform.position.y;
            else
                return obj.transform.localPosition.y;
        } else if (index >= 0 && this.storedObjs.Count > index) {
            GameObject obj = this.storedObjs[index]; //create local reference to retain game state
            if (!local)
                return obj.transform.position.y;
            else
                return obj.transform.localPosition.y;
        }
        return -1; //position doesn't/cannot exist
    }

    /// <summary>
    /// Same resolution and -1 fallback as getX, for the z axis.
    /// </summary>
    public float getZ(int index = -1, bool local = false) {
        if (index < 0 && this.myScript != null) { //this object
            GameObject obj = this.myScript.gameObject;
            if (!local)
                return obj.transform.position.z;
            else
                return obj.transform.localPosition.z;
        } else if (index >= 0 && this.storedObjs.Count > index) {
            GameObject obj = this.storedObjs[index]; //create local reference to retain game state
            if (!local)
                return obj.transform.position.z;
            else
                return obj.transform.localPosition.z;
        }
        return -1; //position doesn't/cannot exist
    }

    /// <summary>
    /// Resolves obj first, then formats its Euler angles in degrees as "x,y,z", world or local, or
    /// "" when nothing resolves. Unity reports these angles from 0 up to 360, so a rotation set as
    /// -90 reads back as 270.
    /// </summary>
    public string getEuler(int index = -1, bool local = false) {
        string res = "";
        GameObject obj = null;
        if (index < 0) { //this object
            if (this.myScript != null) {
                obj = this.myScript.gameObject;
            }
        } else if (index >= 0 && this.storedObjs.Count > index) {
            obj = this.storedObjs[index]; //create local reference to retain game state
        }
        if (obj != null) {
            if (!local)
                res += obj.transform.eulerAngles.x + "," + obj.transform.eulerAngles.y + "," + obj.transform.eulerAngles.z;
            else
                res += obj.transform.localEulerAngles.x + "," + obj.transform.localEulerAngles.y + "," + obj.transform.localEulerAngles.z;
        }
        return res;
    }

    /// <summary>
    /// Single-axis form of getEuler. Its -1 fallback lies outside the 0 to 360 range that Unity
    /// reports.
    /// </summary>
    public float getEulerX(int index = -1, bool local = false) {
        GameObject obj = null;
        if (index < 0) { //this object
            if (this.myScript != null) {
                obj = this.myScript.gameObject;
            }
        } else if (index >= 0 && this.storedObjs.Count > index) {
            obj = this.storedObjs[index]; //create local reference to retain game state
        }
        if (obj != null) {
            if (!local)
                return obj.transform.eulerAngles.x;
            else
                return obj.transform.localEulerAngles.x;
        }
        return -1;
    }

    /// <summary>
    /// Single-axis form of getEuler for y, with the same -1 fallback.
    /// </summary>
    public float getEulerY(int index = -1, bool local = false) {
        GameObject obj = null;
        if (index < 0) { //this object
            if (this.myScript != null) {
                obj = this.myScript.gameObject;
            }
        } else if (index >= 0 && this.storedObjs.Count > index) {
            obj = this.storedObjs[index]; //create local reference to retain game state
        }
        if (obj != null) {
            if (!local)
                return obj.transform.eulerAngles.y;
            else
                return obj.transform.localEulerAngles.y;
        }
        return -1;
    }

    /// <summary>
    /// Single-axis form of getEuler for z, with the same -1 fallback.
    /// </summary>
    public float getEulerZ(int index = -1, bool local = false) {
        GameObject obj = null;
        if (index < 0) { //this object
            if (this.myScript != null) {
                obj = this.myScript.gameObject;
            }
        } else if (index >= 0 && this.storedObjs.Count > index) {
            obj = this.storedObjs[index]; //create local reference to retain game state
        }
        if (obj != null) {
            if (!local)
                return obj.transform.eulerAngles.z;
            else
                return obj.transform.localEulerAngles.z;
        }
        return -1;
    }

    /// <summary>
    /// Reports only localScale, relative to the parent, as "x,y,z". Unlike getPos and getEuler, it
    /// has no world option.
    /// </summary>
    public string getScale(int index = -1) {
        string res = "";
        GameObject obj = null;
        if (index < 0) { //this object
            if (this.myScript != null) {
                obj = this.myScript.gameObject;
            }
        } else if (index >= 0 && this.storedObjs.Count > index) {
            obj = this.storedObjs[index]; //create local reference to retain game state
        }
        if (obj != null) {
            res += obj.transform.localScale.x + "," + obj.transform.localScale.y + "," + obj.transform.localScale.z;
        }
        return res;
    }

    /// <summary>
    /// One axis of localScale, or -1 when nothing resolves. A mirrored axis with scale -1 reads the
    /// same as the fallback.
    /// </summary>
    public float getScaleX(int index = -1) {
        GameObject obj = null;
        if (index < 0) { //this object
            if (this.myScript != null) {
                obj = this.myScript.gameObject;
            }
        } else if (index >= 0 && this.storedObjs.Count > index) {
            obj = this.storedObjs[index]; //create local reference to retain game state
        }
        if (obj != null) {
            return obj.transform.localScale.x;
        }
        return -1;
    }

    public float getScaleY(int index = -1) {
        GameObject obj = null;
        if (index < 0) { //this object
            if (this.myScript != null) {
                obj = this.myScript.gameObject;
            }
        } else if (index >= 0 && this.storedObjs.Count > index) {
            obj = this.storedObjs[index]; //create local reference to retain game state
        }
        if (obj != null) {
            return obj.transform.localScale.y;
        }
        return -1;
    }

    public float getScaleZ(int index = -1) {
        GameObject obj = null;
        if (index < 0) { //this object
            if (this.myScript != null) {
                obj = this.myScript.gameObject;
            }
        } else if (index >= 0 && this.storedObjs.Count > index) {
            obj = this.storedObjs[index]; //create local reference to retain game state
        }
        if (obj != null) {
            return obj.transform.localScale.z;
        }
        return -1;
    }

    //Time
    public string getDate() {
        // Local machine date in the current culture's long date format, so the text differs
        // between locales.
        return System.DateTime.Now.ToLongDateString();
    }

    public int getHours() {
        // Hour of the local clock, 0 to 23. getHours, getMinutes and getSeconds each read the
        // clock separately, so calls combined across a minute boundary can mix two readings.
        return System.DateTime.Now.Hour;
    }

    public int getMinutes() {
        return System.DateTime.Now.Minute;
    }

    public int getSeconds() {
        return System.DateTime.Now.Second;
    }

    public int getMilliseconds() {
        // Millisecond part of the current second, 0 to 999.
        return System.DateTime.Now.Millisecond;
    }

    /// <summary>
    /// Parses both strings with TimeSpan.Parse and returns -1, 0 or 1 as timeA is earlier than,
    /// equal to or later than timeB. For example, "09:15" against "10:30" gives -1. Text that
    /// TimeSpan.Parse rejects throws instead of returning.
    /// </summary>
    public int compareTime(string timeA, string timeB) {
        System.TimeSpan spanA = System.TimeSpan.Parse(timeA);
        System.TimeSpan spanB = System.TimeSpan.Parse(timeB);

        return spanA.CompareTo(spanB);
    }

    /// <summary>
    /// Makes the resolved child a child of the object found under tag, chosen by compareUID as in
    /// getData, then sets its local position to the offset. An index past the end of storedObjs or
    /// a blank tag is logged through debugLog and leaves the hierarchy unchanged. A tag with no
    /// match changes nothing without a log.
    /// </summary>
    public void parentToTag(int index = -1, string tag = "", string offset = "", int compareUID = -1) {
        GameObject child = null;
        if (index < 0) { //this object
            if (this.myScript != null) {
                child = this.myScript.gameObject;
            }
        } else if (index >= 0 && index < this.storedObjs.Count) {
            child = this.storedObjs[index]; //create local reference to retain game state
        } else {
            debugLog("No object found at index: " + index);
        }

        GameObject parent = null;
        if (tag != "") {

            //Find all game objects with a given tag
            GameObject[] objs = GameObject.FindGameObjectsWithTag(tag);

            //Loop through to find the correct object with given UID
            foreach (GameObject obj in objs) {
                //-1 can be used if only one obj with the given tag exists
                if (compareUID == -1) {
                    parent = obj;
                    break;
                }

                //Get object UID - if exists
                ObjUID uidObj = obj.GetComponent<ObjUID>();

                if (uidObj != null && uidObj.myUID == compareUID) {
                    parent = obj;
                    break;
                }
            }

        } else {
            debugLog("Tag cannot be blank!");
        }

        //Use offset
        Vector3 offsetVec = new Vector3(0, 0, 0);
        // The offset needs a comma to be read. "1,2,3" gives (1,2,3), "1,2" gives (1,2,0), and "5"
        // or "" keep the zero vector.
        if (offset.Contains(",")) {
            string[] vecArgs = offset.Split(',');

            if (vecArgs.Length >= 3) { //3 Axis offset
                float x = 0;
                float y = 0;
                float z = 0;
                float.TryParse(vecArgs[0], out x);
                float.TryParse(vecArgs[1], out y);
                float.TryParse(vecArgs[2], out z);

                offsetVec.x = x;
                offsetVec.y = y;
                offsetVec.z = z;

            } else if (vecArgs.Length >= 2) { //2 Axis offset
                float x = 0;
                float y = 0;
                float.TryParse(vecArgs[0], out x);
                float.TryParse(vecArgs[1], out y);

                offsetVec.x = x;
                offsetVec.y = y;
            }
        }

        // Assigning transform.parent keeps the child's world position. The localPosition line is
        // what places the child at the offset in the parent's space, where the parent's rotation
        // and scale apply.
        if (child != null && parent != null) {
            //Child
            child.transform.parent = parent.transform;
            child.transform.localPosition = offsetVec;
        }
    }

    /// <summary>
    /// Puts the child at its current parent's world position plus an offset, parsed as in
    /// parentToTag. The offset is added in world axes, so the parent's rotation and scale don't
    /// affect it. A parent at (5,0,0) with offset "0,1" puts the child at (5,1,0). A child with no
    /// parent is left alone.
    /// </summary>
    public void moveToParent(int index = -1, string offset = "") {
        GameObject child = null;
        if (index < 0) { //this object
            if (this.myScript != null) {
                child = this.myScript.gameObject;
            }
        } else if (index >= 0 && index < this.storedObjs.Count) {
            child = this.storedObjs[index]; //create local reference to retain game state
        }

        //Use offset
        Vector3 offsetVec = new Vector3(0, 0, 0);
        if (offset.Contains(",")) {
            string[] vecArgs = offset.Split(',');

            if (vecArgs.Length >= 3) { //3 Axis offset
                float x = 0;
                float y = 0;
                float z = 0;
                float.TryParse(vecArgs[0], out x);
                float.TryParse(vecArgs[1], out y);
                float.TryParse(vecArgs[2], out z);

                offsetVec.x = x;
                offsetVec.y = y;
                offsetVec.z = z;

            } else if (vecArgs.Length >= 2) { //2 Axis offset
                float x = 0;
                float y = 0;
                float.TryParse(vecArgs[0], out x);
                float.TryParse(vecArgs[1], out y);

                offsetVec.x = x;
                offsetVec.y = y;
            }
        }

        if (child != null && child.transform.parent != null) {
            //Reset object position
            child.transform.position = child.transform.parent.position + offsetVec;
        }
    }

    /// <summary>
    /// Sets the position from "x,y,z", world unless local is set. Fewer than three parts does
    /// nothing, and extra parts are ignored. "1,,3" moves the object to (1,0,3).
    /// </summary>
    public void moveStored(string newPos, int index = -1, bool local = false) {
        GameObject obj = null;
        if (index < 0) { //this object
            if (this.myScript != null) {
                obj = this.myScript.gameObject;
            }
        } else if (index >= 0 && index < this.storedObjs.Count) {
            obj = this.storedObjs[index]; //create local reference to retain game state
        }

        if (obj != null) {
            //Convert single string parameter into usable Vector3 position
            float newX = 0; //these are set to default pos
            float newY = 0;
            float newZ = 0;
            string[] posArgs = newPos.Split(',');
            if (posArgs.Length > 2) {
                float.TryParse(posArgs[0], out newX);
                float.TryParse(posArgs[1], out newY);
                float.TryParse(posArgs[2], out newZ);

                if (!local)
                    obj.transform.position = new Vector3(newX, newY, newZ);

                else
                    obj.transform.localPosition = new Vector3(newX, newY, newZ);
            }
        }
    }

    /// <summary>
    /// Adds the parsed vector to the current position instead of replacing it, with the three-part
    /// rule of moveStored. "0,1,0" raises the object one unit along y.
    /// </summary>
    public void translateStored(string newPos, int index = -1, bool local = false) {
        GameObject obj = null;
        if (index < 0) { //this object
            if (this.myScript != null) {
                obj = this.myScript.gameObject;
            }
        } else if (index >= 0 && index < this.storedObjs.Count) {
            obj = this.storedObjs[index]; //create local reference to retain game state
        }

        if (obj != null) {
            //Convert single string parameter into usable Vector3 position
            float newX = 0; //these are set to default pos
            float newY = 0;
            float newZ = 0;
            string[] posArgs = newPos.Split(',');
            if (posArgs.Length > 2) {
                float.TryParse(posArgs[0], out newX);
                float.TryParse(posArgs[1], out newY);
                float.TryParse(posArgs[2], out newZ);

                if (!local)
                    obj.transform.position += new Vector3(newX, newY, newZ);

                else
                    obj.transform.localPosition += new Vector3(newX, newY, newZ);
            }
        }
    }

    /// <summary>
    /// Sets Euler angles in degrees from "x,y,z", world or local, with the three-part rule of
    /// moveStored.
    /// </summary>
    public void orientStored(string newRot, int index = -1, bool local = false) {
        GameObject obj = null;
        if (index < 0) { //this object
            if (this.myScript != null) {
                obj = this.myScript.gameObject;
            }
        } else if (index >= 0 && index < this.storedObjs.Count) {
            obj = this.storedObjs[index]; //create local reference to retain game state
        }

        if (obj != null) {
            //Convert single string parameter into usable Vector3 rotation
            float newX = 0; //these are set to default rot
            float newY = 0;
            float newZ = 0;
            string[] rotArgs = newRot.Split(',');
            if (rotArgs.Length > 2) {
                float.TryParse(rotArgs[0], out newX);
                float.TryParse(rotArgs[1], out newY);
                float.TryParse(rotArgs[2], out newZ);

                if (!local)
                    obj.transform.eulerAngles = new Vector3(newX, newY, newZ);

                else
                    obj.transform.localEulerAngles = new Vector3(newX, newY, newZ);
            }
        }
    }

    /// <summary>
    /// Adds degrees to the Euler angles read back from the transform and writes the sum. Applying
    /// "0,90,0" four times turns the object a full circle about y.
    /// </summary>
    public void rotateStored(string newRot, int index = -1, bool local = false) {
        GameObject obj = null;
        if (index < 0) { //this object
            if (this.myScript != null) {
                obj = this.myScript.gameObject;
            }
        } else if (index >= 0 && index < this.storedObjs.Count) {
            obj = this.storedObjs[index]; //create local reference to retain game state
        }

        if (obj != null) {
            //Convert single string parameter into usable Vector3 rotation
            float newX = 0; //these are set to default rot
            float newY = 0;
            float newZ = 0;
            string[] rotArgs = newRot.Split(',');
            if (rotArgs.Length > 2) {
                float.TryParse(rotArgs[0], out newX);
                float.TryParse(rotArgs[1], out newY);
                float.TryParse(rotArgs[2], out newZ);

                if (!local)
                    obj.transform.eulerAngles += new Vector3(newX, newY, newZ);

                else
                    obj.transform.localEulerAngles += new Vector3(newX, newY, newZ);
            }
        }
    }

    /// <summary>
    /// Replaces localScale with the parsed vector. A part that fails to parse becomes 0, which
    /// flattens the object on that axis.
    /// </summary>
    public void scaleStored(string newScale, int index = -1) {
        GameObject obj = null;
        if (index < 0) { //this object
            if (this.myScript != null) {
                obj = this.myScript.gameObject;
            }
        } else if (index >= 0 && index < this.storedObjs.Count) {
            obj = this.storedObjs[index]; //create local reference to retain game state
        }

        if (obj != null) {
            //Convert single string parameter into usable Vector3 scale
            float newX = 0; //these are set to default scales
            float newY = 0;
            float newZ = 0;
            string[] scaleArgs = newScale.Split(',');
            if (scaleArgs.Length > 2) {
                float.TryParse(scaleArgs[0], out newX);
                float.TryParse(scaleArgs[1], out newY);
                float.TryParse(scaleArgs[2], out newZ);

                obj.transform.localScale = new Vector3(newX, newY, newZ);
            }
        }
    }

    /// <summary>
    /// Adds to localScale rather than multiplying it. "0.5,0.5,0.5" turns (1,1,1) into
    /// (1.5,1.5,1.5), and negative parts shrink the object and can pass zero into a mirrored scale.
    /// </summary>
    public void resizeStored(string newScale, int index = -1) {
        GameObject obj = null;
        if (index < 0) { //this object
            if (this.myScript != null) {
                obj = this.myScript.gameObject;
            }
        } else if (index >= 0 && index < this.storedObjs.Count) {
            obj = this.storedObjs[index]; //create local reference to retain game state
        }

        if (obj != null) {
            //Convert single string parameter into usable Vector3 resize
            float newX = 0; //these are set to default scales
            float newY = 0;
            float newZ = 0;
            string[] scaleArgs = newScale.Split(',');
            if (scaleArgs.Length > 2) {
                float.TryParse(scaleArgs[0], out newX);
                float.TryParse(scaleArgs[1], out newY);
                float.TryParse(scaleArgs[2], out newZ);

                obj.transform.localScale += new Vector3(newX, newY, newZ);
            }
        }
    }

    //Maths + Vectors
    public string scaleVector3(float x, float y, float z, float x2, float y2, float z2) {
        // Multiplies the vectors component by component and returns text. (1,2,3) and (2,2,0.5)
        // give "2,4,1.5".
        string res = "";
        res += (x * x2) + "," + (y * y2) + "," + (z * z2);

        return res;
    }

    /// <summary>
    /// Multiplies each component by one factor. (1,2,3) scaled by 2 gives "2,4,6".
    /// </summary>
    public string scaleVector3(float x, float y, float z, float scale) {
        string res = "";
        res += (x * scale) + "," + (y * scale) + "," + (z * scale);

        return res;
    }

    /// <summary>
    /// Two-axis forms of scaleVector3, returning "x,y".
    /// </summary>
    public string scaleVector2(float x, float y, float x2, float y2) {
        return "" + (x * x2) + "," + (y * y2);
    }

    public string scaleVector2(float x, float y, float scale) {
        return "" + (x * scale) + "," + (y * scale);
    }

    /// <summary>
    /// Straight-line distance between the points. (0,0,0) to (3,4,0) gives 5.
    /// </summary>
    public float distVector3(float x, float y, float z, float x2, float y2, float z2) {
        return Vector3.Distance(new Vector3(x, y, z), new Vector3(x2, y2, z2));
    }

    public float distVector2(float x, float y, float x2, float y2) {
        return Vector2.Distance(new Vector2(x, y), new Vector2(x2, y2));
    }

    /// <summary>
    /// Subtracts the second vector from the first, giving the offset from the second point to the
    /// first. (5,5,5) and (1,2,3) give "4,3,2".
    /// </summary>
    public string diffVector3(float x, float y, float z, float x2, float y2, float z2) {
        string res = "";
        res += "" + (x - x2).ToString() + "," + (y - y2).ToString() + "," + (z - z2).ToString();

        return res;
    }

    public string diffVector2(float x, float y, float x2, float y2) {
        string res = "";
        res += "" + (x - x2).ToString() + "," + (y - y2).ToString();

        return res;
    }

    /// <summary>
    /// Adds two 2D vectors component by component and returns "x,y".
    /// </summary>
    public string addVector2(float x, float y, float x2, float y2) {
        string res = "";
        res += "" + (x + x2).ToString() + "," + (y + y2).ToString();

        return res;
    }

    /// <summary>
    /// Routes to the three-axis string overload, so 2D input gains a third value: "1,2" plus "3,4"
    /// returns "4,6,0".
    /// </summary>
    public string addVector2(string vecA, string vecB) { return addVector3(vecA, vecB); }
    /// <summary>
    /// Parses two vector strings of two or three parts and adds them through the float overload. A
    /// string without a comma, such as "5", counts as the zero vector, and a missing third part
    /// counts as 0.
    /// </summary>
    public string addVector3(string vecA, string vecB) {
        float x = 0;
        float y = 0;
        float z = 0;

        float x2 = 0;
        float y2 = 0;
        float z2 = 0;

        if (vecA != "" && vecA.Contains(",")) {
            string[] args = vecA.Split(',');
            if (args.Length > 2) {
                float.TryParse(args[0], out x);
                float.TryParse(args[1], out y);
                float.TryParse(args[2], out z);
            }
            else if (args.Length > 1) {
                float.TryParse(args[0], out x);
                float.TryParse(args[1], out y);
            }
        }
        if (vecB != "" && vecB.Contains(",")) {
            string[] args = vecB.Split(',');
            if (args.Length > 2) {
                float.TryParse(args[0], out x2);
                float.TryParse(args[1], out y2);
                float.TryParse(args[2], out z2);
            }
            else if (args.Length > 1) {
                float.TryParse(args[0], out x2);
                float.TryParse(args[1], out y2);
            }
        }

        return addVector3(x, y, z, x2, y2, z2);
    }

    public string addVector3(float x, float y, float z, float x2, float y2, float z2) {
        string res = "";
        res += "" + (x + x2).ToString() + "," + (y + y2).ToString() + "," + (z + z2).ToString();

        return res;
    }

    /// <summary>
    /// Returns the angle in radians, from -π to π, of the direction from (x2,y2) to (x,y). (1,1)
    /// against (0,0) gives about 0.785, which radToDeg turns into 45.
    /// </summary>
    public float angToPoint(float x, float y, float x2, float y2) {
        return Mathf.Atan2(y - y2, x - x2);
    }
    /// <summary>
    /// Returns 0 for equal angles. Otherwise it returns -1 or 1 from the sign of targetAngle minus
    /// currentAngle after the shifts below. For current -10 and target 30, the first shift makes
    /// target 20 and current -20, so the difference is 40 and the result is 1. For current 10 and
    /// target -30, the second shift makes current -20 and target -60, so the difference is -40 and
    /// the result is -1.
    /// </summary>
    public float dirToAngle(float currentAngle, float targetAngle) {
        if (currentAngle == targetAngle)
            return 0;

        if (currentAngle < 0)
        {
            targetAngle += currentAngle;
            currentAngle += currentAngle;
        }
        // This test sees targetAngle after the first shift, so both shifts can run in one call.
        if (targetAngle < 0)
        {
            currentAngle += targetAngle;
            targetAngle += targetAngle;
        }

        if (targetAngle - currentAngle < 0)
            return -1;

        return 1;
    }

    /// <summary>
    /// Turns objA so its forward axis points at objB's position. A negative indexA makes this
    /// object objA. Only when indexA is not negative does a negative indexB make this object objB.
    /// With both negative, objB stays null and nothing turns.
    /// </summary>
    public void lookAt(int indexA, int indexB) {
        GameObject objA = null;
        GameObject objB = null;
        if (indexA < 0 && this.myScript != null) { //this object
            objA = this.myScript.gameObject;
        } else if (indexB < 0 && this.myScript != null) { //this object
            objB = this.myScript.gameObject;
        }

        // Stored entries fill only the sides not already set to this object. An index outside
        // storedObjs leaves that side null.
        if (objA == null && indexA >= 0 && indexA < this.storedObjs.Count) {
            objA = this.storedObjs[indexA];
        }
        if (objB == null && indexB >= 0 && indexB < this.storedObjs.Count) {
            objB = this.storedObjs[indexB];
        }

        if (objA != null && objB != null) {
            objA.transform.LookAt(objB.transform);
        }
    }

    public float radToDeg(float rad) {
        // Mathf.Rad2Deg is about 57.29578 degrees per radian, so π gives 180.
        return Mathf.Rad2Deg * rad;
    }

    public float degToRad(float deg) {
        // Mathf.Deg2Rad is π/180, so 90 gives about 1.5708.
        return Mathf.Deg2Rad * deg;
    }

    /// <summary>
    /// Scales by 10^dp, rounds, and scales back. 3.14159 with dp 2 becomes 314.159, then 314, then
    /// 3.14. A negative dp returns num unchanged.
    /// </summary>
    public float roundToDP(float num, int dp = 2) {
        if (dp > -1) {
            if (dp == 0) {
                // Exact halves round to the even integer here and in Mathf.Round below, so 2.5
                // gives 2 and 3.5 gives 4.
                return Mathf.RoundToInt(num);
            } else {
                float roundNum = Mathf.Pow(10, dp); //10^2 = 100 gives 2 dp
                return Mathf.Round(num * roundNum) / roundNum;
            }
        }
        return num;
    }

    /// <summary>
    /// A negative t is mirrored to its absolute value instead of being clamped to 0, and t above 1
    /// becomes 1. From 0 to 10, t -0.3 gives 3 and t 2 gives 10.
    /// </summary>
    public float lerp(float start, float end, float t) {
        if (t < 0)
            t = Mathf.Abs(t);
        if (t > 1)
            t = 1;

        return Mathf.Lerp(start, end, t);
    }

    /// <summary>
    /// Interpolates two vector strings, taking the dimension from start's part count. A start with
    /// fewer than two parts returns "". end is indexed up to that count without a length check, so
    /// it must have at least as many parts.
    /// </summary>
    public string lerpVector(string start, string end, float t) {
        string res = "";
        if (t < 0)
            t = Mathf.Abs(t);
        if (t > 1)
            t = 1;

        string[] startArgs = start.Split(',');
        string[] endArgs = end.Split(',');

        if (startArgs.Length > 2) { //3d lerp
            Vector3 startVec = new Vector3(0, 0, 0);
            Vector3 endVec = new Vector3(0, 0, 0);

            float.TryParse(startArgs[0], out startVec.x);
            float.TryParse(startArgs[1], out startVec.y);
            float.TryParse(startArgs[2], out startVec.z);

            float.TryParse(endArgs[0], out endVec.x);
            float.TryParse(endArgs[1], out endVec.y);
            float.TryParse(endArgs[2], out endVec.z);

            // t is already within 0 to 1. "0,0,0" to "10,20,30" at 0.5 gives "5,10,15".
            Vector3 newLerp = Vector3.Lerp(startVec, endVec, t);

            res = newLerp.x.ToString() + "," + newLerp.y.ToString() + "," + newLerp.z.ToString();

        } else if (startArgs.Length > 1) { //2d lerp
            Vector2 startVec = new Vector2(0, 0);
            Vector2 endVec = new Vector2(0, 0);

            float.TryParse(startArgs[0], out startVec.x);
            float.TryParse(startArgs[1], out startVec.y);

            float.TryParse(endArgs[0], out endVec.x);
            float.TryParse(endArgs[1], out endVec.y);

            Vector2 newLerp = Vector2.Lerp(startVec, endVec, t);

            res = newLerp.x.ToString() + "," + newLerp.y.ToString();
        }

        return res;
    }

    /// <summary>
    /// Lerps start toward mid and mid toward end by t, then lerps between those two results. With
    /// start 0, mid 10, end 20 and t 0.5, q is 5, r is 15 and the result is 10. With end 0 the
    /// curve peaks at 5, short of mid.
    /// </summary>
    public float qarp(float start, float mid, float end, float t) {
        if (t < 0)
            t = Mathf.Abs(t);
        if (t > 1)
            t = 1;

        float q = Mathf.Lerp(start, mid, t);
        float r = Mathf.Lerp(mid, end, t);
        // Written out by hand, but t is already within 0 to 1, so this matches Mathf.Lerp(q, r,
        // t).
        float p = q + (r - q) * t;

        return p;
    }

    /// <summary>
    /// String form of qarp over two or three axes, with the dimension taken from start as in
    /// lerpVector. mid and end must have at least that many parts, and a start with fewer than two
    /// parts returns "".
    /// </summary>
    public string qarpVector(string start, string mid, string end, float t) {
        string res = "";
        if (t < 0)
            t = Mathf.Abs(t);
        if (t > 1)
            t = 1;

        string[] startArgs = start.Split(',');
        string[] midArgs = mid.Split(',');
        string[] endArgs = end.Split(',');

        if (startArgs.Length > 2) { //3d lerp
            Vector3 startVec = new Vector3(0, 0, 0);
            Vector3 midVec = new Vector3(0, 0, 0);
            Vector3 endVec = new Vector3(0, 0, 0);

            float.TryParse(startArgs[0], out startVec.x);
            float.TryParse(startArgs[1], out startVec.y);
            float.TryParse(startArgs[2], out startVec.z);

            float.TryParse(midArgs[0], out midVec.x);
            float.TryParse(midArgs[1], out midVec.y);
            float.TryParse(midArgs[2], out midVec.z);

            float.TryParse(endArgs[0], out endVec.x);
            float.TryParse(endArgs[1], out endVec.y);
            float.TryParse(endArgs[2], out endVec.z);

            Vector3 newLerp = Qarp(startVec, midVec, endVec, t);

            res = newLerp.x.ToString() + "," + newLerp.y.ToString() + "," + newLerp.z.ToString();

        } else if (startArgs.Length > 1) { //2d lerp
            Vector2 startVec = new Vector2(0, 0);
            Vector2 midVec = new Vector2(0, 0);
            Vector2 endVec = new Vector2(0, 0);

            float.TryParse(startArgs[0], out startVec.x);
            float.TryParse(startArgs[1], out startVec.y);

            float.TryParse(midArgs[0], out midVec.x);
            float.TryParse(midArgs[1], out midVec.y);

            float.TryParse(endArgs[0], out endVec.x);
            float.TryParse(endArgs[1], out endVec.y);

            Vector2 newLerp = Qarp(startVec, midVec, endVec, t);

            res = newLerp.x.ToString() + "," + newLerp.y.ToString();
        }

        return res;
    }

    /// <summary>
    /// Doesn't clamp blend; qarpVector folds t into 0 to 1 before calling.
    /// </summary>
    private Vector2 Qarp(Vector2 a, Vector2 b, Vector2 c, float blend) {
        Vector2 ab = Vector2.Lerp(a, b, blend);
        Vector2 bc = Vector2.Lerp(b, c, blend);
        Vector2 ac = ab + (bc - ab) * blend;

        return ac;
    }

    /// <summary>
    /// Three-axis form of the Vector2 Qarp, with the same three lerps.
    /// </summary>
    private Vector3 Qarp(Vector3 a, Vector3 b, Vector3 c, float blend) {
        Vector3 ab = Vector3.Lerp(a, b, blend);
        Vector3 bc = Vector3.Lerp(b, c, blend);
        Vector3 ac = ab + (bc - ab) * blend;

        return ac;
    }

    /// <summary>
    /// Treats sizeA and sizeB as diameters and compares the centre distance with the sum of the
    /// radii: 1 means overlapping, 0 exactly touching, -1 apart. Centres (0,0,0) and (3,0,0) with
    /// sizes 2 and 2 are 3 apart against a radius sum of 2, so -1; moving the second to (2,0,0)
    /// gives 0. A position with fewer than three parts counts as the origin.
    /// </summary>
    public int checkSphereTouch(string posA, float sizeA, string posB, float sizeB) {
        float x = 0;
        float y = 0;
        float z = 0;

        float x2 = 0;
        float y2 = 0;
        float z2 = 0;

        string[] posAArgs = posA.Split(',');
        string[] posBArgs = posB.Split(',');
        if (posAArgs.Length >= 3) {
            float.TryParse(posAArgs[0], out x);
            float.TryParse(posAArgs[1], out y);
            float.TryParse(posAArgs[2], out z);
        }
        if (posBArgs.Length >= 3) {
            float.TryParse(posBArgs[0], out x2);
            float.TryParse(posBArgs[1], out y2);
            float.TryParse(posBArgs[2], out z2);
        }

        float dist_x = (x - x2) * (x - x2);
        float dist_y = (y - y2) * (y - y2);
        float dist_z = (z - z2) * (z - z2);

        float dist = Mathf.Sqrt(dist_x + dist_y + dist_z);

        if (dist < (sizeA / 2) + (sizeB / 2)) {
            return 1;
        } else if (dist == (sizeA / 2) + (sizeB / 2)) {
            return 0;
        } else {
            return -1;
        }
    }

    /// <summary>
    /// Tests whether pos lies in an axis-aligned box centred on boxPos, with boxWidth along x,
    /// boxHeight along y and boxDepth along z. Points on the faces count as inside. Depth comes
    /// before height in the arguments. A box at "0,0,0" with width 2 accepts x from -1 to 1.
    /// Positions with fewer than three parts count as the origin.
    /// </summary>
    public bool inBox(string pos, string boxPos, float boxWidth, float boxDepth, float boxHeight) {
        string[] posArgs = pos.Split(',');
        string[] boxPosArgs = boxPos.Split(',');

        float x = 0;
        float y = 0;
        float z = 0;

        float box_x = 0;
        float box_y = 0;
        float box_z = 0;

        if (posArgs.Length >= 3) {
            float.TryParse(posArgs[0], out x);
            float.TryParse(posArgs[1], out y);
            float.TryParse(posArgs[2], out z);
        }
        if (boxPosArgs.Length >= 3) {
            float.TryParse(boxPosArgs[0], out box_x);
            float.TryParse(boxPosArgs[1], out box_y);
            float.TryParse(boxPosArgs[2], out box_z);
        }

        if (x <= box_x + (boxWidth / 2) && x >= box_x - (boxWidth / 2) &&
           y <= box_y + (boxHeight / 2) && y >= box_y - (boxHeight / 2) &&
           z <= box_z + (boxDepth / 2) && z >= box_z - (boxDepth / 2)) {
            return true;
        } else {
            return false;
        }

    }

    //Returns time since last frame - delta time
    public float getDT() {
        // Seconds Unity reports between the previous frame and the current one.
        return Time.deltaTime;
    }
    
    /// <summary>
    /// Matches the fallbacks above: "" for text and -1 for numbers. Floats are compared exactly, so
    /// -1.0001 is not null.
    /// </summary>
    public bool isNull(string value) {
        if (value == "") {
            return true;
        }
        return false;
    }
    public bool isNull(int value) {
        if (value == -1) {
            return true;
        }
        return false;
    }
    public bool isNull(float value) {
        if (value == -1) {
            return true;
        }
        return false;
    }
    /// <summary>
    /// An empty array counts as null. A null reference throws on Length, so callers must pass an
    /// array.
    /// </summary>
    public bool isNull(string[] value) {
        if (value.Length == 0) {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Each notNull overload returns the opposite of the matching isNull.
    /// </summary>
    public bool notNull(string value) {
        return !this.isNull(value);
    }
    public bool notNull(int value) {
        return !this.isNull(value);
    }
    public bool notNull(float value) {
        return !this.isNull(value);
    }
    public bool notNull(string[] value) {
        return !this.isNull(value);
    }
    //Objects Code
    public int createObject(string resource, float x, float y, float z, int UID = -1) {
        // Returns the new object's index in this instance's storedObjs, which the other methods
        // accept as index, or -1 if nothing was created.
        int res = -1;
        // Resources.Load takes a path under a Resources folder and yields null when no asset is
        // there. An asset that is not a GameObject makes the cast on the next line throw.
        UnityEngine.Object prefab = Resources.Load(resource);
        // The new object appears at (x,y,z) with no rotation.
        GameObject newObj = prefab != null ? (GameObject)UnityEngine.Object.Instantiate(prefab, new Vector3(x, y, z), Quaternion.identity) : null;
        if (newObj != null) {
            // attempt to set UID
            if (UID > -1) {
                // Only a UID of 0 or more is written. An existing ObjUID is reused and one is
                // added otherwise, so getData and parentToTag can find the object by this UID.
                ObjUID objUID = newObj.GetComponent<ObjUID>();
                if (objUID == null) {
                    objUID = newObj.AddComponent<ObjUID>();
                }
                if (objUID != null)
                    objUID.myUID = UID;
            }

            // The object is new, so no duplicate check applies. myScript's lists are written
            // without a null check, so myScript must be set before calling.
            this.storedObjs.Add(newObj);
            //Store instance ID (different to UID)
            this.storedIndexes.Add(newObj.GetInstanceID());

            // store refs to ALL items created within 'InData' to start with despite having multiple instances of 'InData' (see groups)

            this.myScript.storedObjs.Add(newObj);
            //Store instance ID (different to UID)
            this.myScript.storedIndexes.Add(newObj.GetInstanceID());

            // Count - 1 is the slot just appended: with two objects already stored, the new one
            // gets index 2.
            res = this.storedObjs.Count - 1;
        }
        return res;
    }
}
