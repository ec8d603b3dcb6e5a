/*
 * Exposes physics, collider, rendering and model-loading controls for the object held by myScript,
 * taking and returning vectors and colors as comma-separated strings. Most methods first check
 * that myScript and the component they touch (m_Rigidbody, m_Collider, m_Mesh, m_Sprite) exist,
 * and otherwise do nothing or return a neutral value such as false, "" or -1. Raycast,
 * OverlapSphere and createObjChild record the game objects they find or create in the parallel
 * lists storedObjs and storedIndexes, mirrored into myScript's own lists, and return positions in
 * storedObjs so later calls can refer to an object by integer. Gravity and time scale are set
 * through Unity's Physics and Time statics, so they affect the whole scene, not just this object.
 */
using System;
using System.IO;
using System.Globalization;
using MoonSharp.Interpreter;
using Siccity.GLTFUtility;
using UnityEngine;
using UnityEngine.Rendering;
using LightBuzz.Archiver;

internal partial class InData {
    /// <summary>
    /// True only when a collider exists and is enabled; a missing script or collider reads as false
    /// instead of throwing.
    /// </summary>
    public bool getColliderEnabled() {
        return myScript != null && myScript.m_Collider != null && myScript.m_Collider.enabled;
    }        

    public bool isTrigger() {
        return myScript != null && myScript.m_Collider != null && myScript.m_Collider.isTrigger;
    }

    /// <summary>
    /// Turns the object into a trigger volume: it makes sure there is a rigidbody and a collider,
    /// makes the body kinematic and the collider a trigger, and optionally tags the collider's
    /// object. An existing collider of any type is reused and also switched to trigger mode.
    /// </summary>
    public void makeSimpleDetector(string tag = "") {
        if (myScript != null) {
            // The kinematic rigidbody lets trigger events fire without gravity or collisions
            // moving the object.
            if(myScript.m_Rigidbody == null) {
                myScript.m_Rigidbody = myScript.gameObject.AddComponent<Rigidbody>();
            }
            // A mesh gets a MeshCollider on the mesh's own game object, which may differ from
            // myScript.gameObject; without a mesh a BoxCollider goes on the root.
            if(myScript.m_Collider == null) {
                if (myScript.m_Mesh != null) {
                    myScript.m_Collider = myScript.m_Mesh.gameObject.AddComponent<MeshCollider>();
                }
                else {
                    myScript.m_Collider = myScript.gameObject.AddComponent<BoxCollider>();
                }
            }
            if(myScript.m_Rigidbody != null)
                myScript.m_Rigidbody.isKinematic = true;
            if(myScript.m_Collider != null)
            {
                myScript.m_Collider.isTrigger = true;
                // The tag is set on the collider's game object, so with a mesh collider it lands
                // on the mesh object, not the root.
                if (tag != "")
                    myScript.m_Collider.gameObject.tag = tag;
            }
        }
    }
    /// <summary>
    /// Casts one ray and returns the stored index of the first collider hit, or -1 on blank input
    /// or no hit. start and direction are "x,y,z" strings, e.g. start "0,5,0" and direction
    /// "0,-1,0" with maxDistance 0 casts straight down without limit. When storeHitPos is given,
    /// the hit point is saved under that key through setDictString as "x,y,z".
    /// </summary>
    public int Raycast(string start, string direction, float maxDistance = 0.0f, string layers = "", bool hitTriggers = false, string storeHitPos = "") {
        if (start != "" && direction != "")
        {
            int lmask = Physics.DefaultRaycastLayers; //default is to hit everything except the Ignore Raycast layer
            // Names are split on commas without trimming, so a space after a comma becomes part of
            // the next layer name.
            if (layers != "")
                lmask = LayerMask.GetMask(layers.Split(','));
            float sx = 0.0F, sy = 0.0F, sz = 0.0F;
            float dx = 0.0F, dy = 0.0F, dz = 0.0F;
            // Fewer than three parts leave the zero defaults, and float.TryParse writes 0 for any
            // part it cannot parse in the current culture.
            string[] params_s = start.Split(',');
            if (params_s.Length > 2) {
                float.TryParse(params_s[0], out sx);
                float.TryParse(params_s[1], out sy);
                float.TryParse(params_s[2], out sz);
            }
            string[] params_d = direction.Split(',');
            if (params_d.Length > 2) {
                float.TryParse(params_d[0], out dx);
                float.TryParse(params_d[1], out dy);
                float.TryParse(params_d[2], out dz);
            }
            float fDistance = maxDistance;
            // Zero or a negative distance means the ray is unlimited.
            if (fDistance <= 0.0f)
                fDistance = Mathf.Infinity;
            Vector3 start_v = new Vector3(sx, sy, sz);
            Vector3 direction_v = new Vector3(dx, dy, dz);
            // Trigger colliders are ignored unless hitTriggers is set.
            QueryTriggerInteraction QTI = QueryTriggerInteraction.Ignore;
            if (hitTriggers)
                QTI = QueryTriggerInteraction.Collide;
            else
                QTI = QueryTriggerInteraction.Ignore;
            RaycastHit RH;
            if (Physics.Raycast(start_v, direction_v, out RH, fDistance, lmask, QTI))
            {
                if (storeHitPos != "") {
                    string hitPos = "";
                    // The hit point is formatted with the default float formatting of the current
                    // culture, not invariant culture.
                    hitPos += RH.point.x + "," + RH.point.y + "," + RH.point.z;
                    this.setDictString(storeHitPos, hitPos);
                }
                GameObject GO = RH.collider.gameObject;
                // storedObjs and storedIndexes stay parallel, so the instance ID's position in
                // storedIndexes is also the object's index in storedObjs; an object already stored
                // keeps its first index instead of being added again.
                if (!storedIndexes.Contains(GO.GetInstanceID())) {
                    storedObjs.Add(GO);
                    storedIndexes.Add(GO.GetInstanceID());
                    myScript.storedObjs.Add(GO);
                    myScript.storedIndexes.Add(GO.GetInstanceID());
                    // A newly added object gets the last index, e.g. with three stored objects a
                    // new hit returns 3.
                    return storedObjs.Count - 1;
                }
                else {
                    return storedIndexes.IndexOf(GO.GetInstanceID());
                }
            }
        }
        else
            this.debugLog("Raycast error: start, and direction cannot be blank");
        return -1;
    }
    /// <summary>
    /// Shorthand overloads that forward to the full Raycast with an unlimited distance (0) and,
    /// where omitted, all default layers and no triggers.
    /// </summary>
    public int Raycast(string start, string direction, string layers, bool hitTriggers, string storeHitPos = "") {
        return Raycast(start, direction, 0f, layers, hitTriggers, storeHitPos);
    }
    public int Raycast(string start, string direction, bool hitTriggers, string storeHitPos = "") {
        return Raycast(start, direction, 0f, "", hitTriggers, storeHitPos);
    }
    public int Raycast(string start, string direction,  string storeHitPos) {
        return Raycast(start, direction, 0.0f, "", false, storeHitPos);
    }
    /// <summary>
    /// Returns the stored indexes of every collider overlapping a sphere, joined by ", ", e.g. "0,
    /// 4, 5". Unlike Raycast, a layer list is required; blank pos or layers, or a radius of zero or
    /// less, returns "" with no query.
    /// </summary>
    public string OverlapSphere(string pos, float radius, string layers, bool hitTriggers = false) {
        if(pos != "" && layers != "" && radius > 0.0F) {
            int lmask = LayerMask.GetMask(layers.Split(','));
            float sx = 0.0F, sy = 0.0F, sz = 0.0F;
            // A position with fewer than three parts is treated as the origin.
            string[] params_s = pos.Split(',');
            if (params_s.Length > 2) {
                float.TryParse(params_s[0], out sx);
                float.TryParse(params_s[1], out sy);
                float.TryParse(params_s[2], out sz);
            }
            Vector3 start_v = new Vector3(sx, sy, sz);
            QueryTriggerInteraction QTI = QueryTriggerInteraction.Ignore;
            if (hitTriggers)
                QTI = QueryTriggerInteraction.Collide;
            else
                QTI = QueryTriggerInteraction.Ignore;
            Collider[] hits = Physics.OverlapSphere(start_v, radius, lmask, QTI);
            //returning index of each
            string indexString = "";
            string comma = "";
            // Each hit collider's object is stored in the same way as in Raycast, so repeated
            // queries return stable indexes for the same objects; no hits give "".
            foreach (Collider col in hits) {
                GameObject GO = col.gameObject;
                int this_index = 0;
                if (!storedIndexes.Contains(GO.GetInstanceID())) {
                    storedObjs.Add(GO);
                    storedIndexes.Add(GO.GetInstanceID());
                    myScript.storedObjs.Add(GO);
                    myScript.storedIndexes.Add(GO.GetInstanceID());
                    this_index = storedObjs.Count - 1;
                }
                else {
                    this_index = storedIndexes.IndexOf(GO.GetInstanceID());
                }
                indexString += comma + this_index;
                comma = ", ";
            }
            return indexString;
        }
        return "";
    }
    public string Mouse3DPoint(string layers, bool hitTriggers = false) {
        return "";
    }

    /// <summary>
    /// Adds a rigidbody only if none is recorded, so repeated calls keep the first body.
    /// </summary>
    public void addRigidbody() {
        if (myScript != null && myScript.m_Rigidbody == null) {
            myScript.m_Rigidbody = myScript.gameObject.AddComponent<Rigidbody>();
        }
    }
    public void rbKinematic(bool _tf) {
        if (myScript != null && myScript.m_Rigidbody != null) {
            myScript.m_Rigidbody.isKinematic = _tf;
        }
    }
    public bool isKinematic() {
        return myScript != null && myScript.m_Rigidbody != null && myScript.m_Rigidbody.isKinematic;
    }
    public void useGravity(bool _tf) { 
        if (myScript != null && myScript.m_Rigidbody != null) {
            myScript.m_Rigidbody.useGravity = _tf;
        }
    }
    public bool isGravity() {
        return myScript != null && myScript.m_Rigidbody != null && myScript.m_Rigidbody.useGravity;
    }
    /// <summary>
    /// Expects "x,y,z"; a string with fewer than three parts leaves the velocity unchanged, while
    /// unparseable parts become 0.
    /// </summary>
    public void setVelocity(string vel) {
        if (vel != "" && myScript != null && myScript.m_Rigidbody != null)
        {
            string[] p = vel.Split(',');
            if (p.Length > 2)
            {
                float f1 = 0.0F, f2 = 0.0F, f3 = 0.0F;
                float.TryParse(p[0], out f1);
                float.TryParse(p[1], out f2);
                float.TryParse(p[2], out f3);
                myScript.m_Rigidbody.velocity = new Vector3(f1, f2, f3);
            }
        }
    }
    /// <summary>
    /// The z default of 0 lets 2D-style callers pass only x and y.
    /// </summary>
    public void setVelocity(float x, float y, float z = 0.0F) {
        if (myScript != null && myScript.m_Rigidbody != null) 
            myScript.m_Rigidbody.velocity = new Vector3(x, y, z);
    }
    /// <summary>
    /// Returns "x,y,z" formatted in the current culture, or "" without a rigidbody.
    /// </summary>
    public string getVelocity() {
        if (myScript != null && myScript.m_Rigidbody != null)
            return myScript.m_Rigidbody.velocity.x + "," + myScript.m_Rigidbody.velocity.y + "," + myScript.m_Rigidbody.velocity.z;
        else
            return "";
    }
    public void setMass(float mass) {
        if (myScript != null && myScript.m_Rigidbody != null) {
            myScript.m_Rigidbody.mass = mass;
        }
    }
    /// <summary>
    /// -1 marks a missing rigidbody; the drag getters below use the same value.
    /// </summary>
    public float getMass() {
        if (myScript != null && myScript.m_Rigidbody != null) {
            return myScript.m_Rigidbody.mass;
        }
        return -1.0F;
    }
    public void setDrag(float drag) {
        if (myScript != null && myScript.m_Rigidbody != null) {
            myScript.m_Rigidbody.drag = drag;
        }
    }
    public float getDrag() {
        if (myScript != null && myScript.m_Rigidbody != null) {
            return myScript.m_Rigidbody.drag;
        }
        return -1.0F;
    }
    public void setAngularDrag(float drag) {
        if (myScript != null && myScript.m_Rigidbody != null)
        {
            myScript.m_Rigidbody.angularDrag = drag;
        }
    }
    public float getAngularDrag() {
        if (myScript != null && myScript.m_Rigidbody != null)
        {
            return myScript.m_Rigidbody.angularDrag;
        }
        return -1.0F;
    }
    /// <summary>
    /// Applies a force from an "x,y,z" string with Unity's default force mode; relative uses the
    /// body's local axes. With fewer than three parts a zero vector is applied, which has no
    /// effect.
    /// </summary>
    public void addForce(string force, bool relative = false) {
        if (myScript != null && myScript.m_Rigidbody != null) {
            Vector3 _force = new Vector3(0, 0, 0);
            string[] params_s = force.Split(',');
            if (params_s.Length > 2) {
                float fx = 0, fy = 0, fz = 0;
                float.TryParse(params_s[0], out fx);
                float.TryParse(params_s[1], out fy);
                float.TryParse(params_s[2], out fz);
                _force = new Vector3(fx, fy, fz);
            }
            if(relative)
                myScript.m_Rigidbody.AddRelativeForce(_force);
            else
                myScript.m_Rigidbody.AddForce(_force);
        }
    }
    /// <summary>
    /// Same parsing and fallback as addForce, but applied as torque.
    /// </summary>
    public void addTorque(string torque, bool relative = false) {
        if (myScript != null && myScript.m_Rigidbody != null) {
            Vector3 _torque = new Vector3(0, 0, 0);
            string[] params_s = torque.Split(',');
            if (params_s.Length > 2) {
                float fx = 0, fy = 0, fz = 0;
                float.TryParse(params_s[0], out fx);
                float.TryParse(params_s[1], out fy);
                float.TryParse(params_s[2], out fz);
                _torque = new Vector3(fx, fy, fz);
            }
            if(relative)
                myScript.m_Rigidbody.AddRelativeTorque(_torque);
            else
                myScript.m_Rigidbody.AddTorque(_torque);
        }
    }
    /// <summary>
    /// Maps the three flags onto rotation freeze constraints; the eight branches cover every
    /// combination. Each assignment replaces the whole constraints value, so any position freezes
    /// set elsewhere are cleared.
    /// </summary>
    public void rotationConstraints(bool freezeX, bool freezeY, bool freezeZ) { 
        if(myScript != null && myScript.m_Rigidbody != null) {
            if (!freezeX && !freezeY && !freezeZ) {
                myScript.m_Rigidbody.constraints = RigidbodyConstraints.None;
                return;
            }
            if (freezeX && !freezeY && !freezeZ) {
                myScript.m_Rigidbody.constraints = RigidbodyConstraints.FreezeRotationX;
                return;
            }
            if (!freezeX && freezeY && !freezeZ) {
                myScript.m_Rigidbody.constraints = RigidbodyConstraints.FreezeRotationY;
                return;
            }
            if (!freezeX && !freezeY && freezeZ) {
                myScript.m_Rigidbody.constraints = RigidbodyConstraints.FreezeRotationZ;
                return;
            }
            if (freezeX && freezeY && !freezeZ) {
                myScript.m_Rigidbody.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
                return;
            }
            if (!freezeX && freezeY && freezeZ) {
                myScript.m_Rigidbody.constraints = RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
                return;
            }
            if (freezeX && !freezeY && freezeZ) {
                myScript.m_Rigidbody.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
                return;
            }
            if (freezeX && freezeY && freezeZ) {
                myScript.m_Rigidbody.constraints = RigidbodyConstraints.FreezeRotation;
                return;
            }
        }
    }
    /// <summary>
    /// Sets gravity for the entire physics scene, not just this object; fewer than three parts
    /// leave it unchanged.
    /// </summary>
    public void setGravityDir(string dir) {
        string[] p = dir.Split(',');
        if (p.Length > 2) {
            float f1 = 0.0F, f2 = 0.0F, f3 = 0.0F;
            float.TryParse(p[0], out f1);
            float.TryParse(p[1], out f2);
            float.TryParse(p[2], out f3);
            Physics.gravity = new Vector3(f1, f2, f3);
        }
    }
    public string gravityDir() {
        return Physics.gravity.x + "," + Physics.gravity.y + "," + Physics.gravity.z;
    }
    /// <summary>
    /// Clamps the multiplier to between 0.1 and 25, e.g. 50 becomes 25 and 0 becomes 0.1.
    /// </summary>
    public void setTimeScale(float mult) {
        //default physics fixed timestep is 0.02F
        Time.timeScale = Mathf.Min(Mathf.Max(0.1f, mult), 25.0F);
        // Scaling the fixed step with timeScale keeps physics at about fifty steps per real
        // second: timeScale 2 gives a step of 0.04 scaled seconds, which passes in 0.02 real
        // seconds.
        Time.fixedDeltaTime = 0.02f * Time.timeScale;
    }
    public float timeScale() { 
        return Time.timeScale;
    }

    public void enableMesh(bool _tf) {
        if(myScript != null && myScript.m_Mesh != null)
            myScript.m_Mesh.enabled = _tf;
    }
    public bool getMeshEnabled() {
        return myScript != null && myScript.m_Mesh != null && myScript.m_Mesh.enabled;
    }
    /// <summary>
    /// Parses "r,g,b,a" or "r,g,b" in invariant culture (so "." is the decimal separator) and sets
    /// the material's _Color. Three parts give alpha 1; any other count leaves all four channels at
    /// 0, giving transparent black.
    /// </summary>
    public void setMeshColor(string color) {
        if (myScript != null && myScript.m_Mesh != null && myScript.m_Mesh.material != null)
        {
            float r = 0.0F, g = 0.0F, b = 0.0F, a = 0.0F;
            string[] p_c = color.Split(',');
            if (p_c.Length > 3) {
                float.TryParse(p_c[0], NumberStyles.Float, CultureInfo.InvariantCulture, out r);
                float.TryParse(p_c[1], NumberStyles.Float, CultureInfo.InvariantCulture, out g);
                float.TryParse(p_c[2], NumberStyles.Float, CultureInfo.InvariantCulture, out b);
                float.TryParse(p_c[3], NumberStyles.Float, CultureInfo.InvariantCulture, out a);
            }
            else if (p_c.Length == 3) {
                float.TryParse(p_c[0], NumberStyles.Float, CultureInfo.InvariantCulture, out r);
                float.TryParse(p_c[1], NumberStyles.Float, CultureInfo.InvariantCulture, out g);
                float.TryParse(p_c[2], NumberStyles.Float, CultureInfo.InvariantCulture, out b);
                a = 1.0F;
            }
            // Only shaders that define _Color are changed; exceptions from the material are
            // swallowed so a bad shader leaves the color as it was.
            try {
                if (myScript.m_Mesh.material != null && myScript.m_Mesh.material.HasProperty("_Color"))
                {
                    myScript.m_Mesh.material.color = new Color(r, g, b, a);
                }
            }catch { }
        }
    }
    /// <summary>
    /// Returns "r,g,b,a" in invariant culture, or white when the shader has no _Color; "" means
    /// there is no script, mesh or material.
    /// </summary>
    public string getMeshColor() {
        string retVal = "";
        if (myScript != null && myScript.m_Mesh != null && myScript.m_Mesh.material != null)
        {
            Color getColor = Color.white;
            try {
                if (myScript.m_Mesh.material != null && myScript.m_Mesh.material.HasProperty("_Color"))
                {
                    getColor = myScript.m_Mesh.material.color;
                }
            }catch { }
            retVal += string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}", getColor.r, getColor.g, getColor.b, getColor.a);
        }
        return retVal;
    }
    public void setMeshShadow(bool _tf) {
        if(myScript != null && myScript.m_Mesh != null) {
            if (_tf) {
                myScript.m_Mesh.shadowCastingMode = ShadowCastingMode.On;
            } else {
                myScript.m_Mesh.shadowCastingMode = ShadowCastingMode.Off;
            }
        } 
    }
    /// <summary>
    /// Only ShadowCastingMode.On counts as true; other casting modes such as TwoSided or
    /// ShadowsOnly read as false.
    /// </summary>
    public bool getMeshShadow() {
        if(myScript != null && myScript.m_Mesh != null)
            if(myScript.m_Mesh.shadowCastingMode == ShadowCastingMode.On)
                return true;
        return false;
    }
    public void setMeshReceiveShadow(bool _tf) {
        if(myScript != null && myScript.m_Mesh != null)
            myScript.m_Mesh.receiveShadows = _tf;
    }
    public bool getMeshReceiveShadow() {
        return myScript != null && myScript.m_Mesh != null && myScript.m_Mesh.receiveShadows;
    }
    /// <summary>
    /// Checks renderers in a fixed order, mesh, then sprite, then trail, then any Renderer on the
    /// root, and returns the first one found; isVisible is true when some camera renders it.
    /// </summary>
    public bool isOnCamera() {
        if (myScript != null) {
            if (myScript.m_Mesh != null)
                return myScript.m_Mesh.isVisible;
            if (myScript.m_Sprite != null)
                return myScript.m_Sprite.isVisible;
            if (myScript.m_Trail != null)
                return myScript.m_Trail.isVisible;
            var renderer = myScript.GetComponent<Renderer>();
            if (renderer != null)
                return renderer.isVisible;
        }
        return false;
    }

    public void reverseNormals() {
        if (myScript != null)
        {
            myScript.FlipNormals();
        }
    }
    public void loadGLTF(string name) {
        if (myScript != null)
        {
            myScript.TryGLTF(name);
        }
    }
    /// <summary>
    /// Tints every material on every MeshRenderer and SkinnedMeshRenderer below the object that
    /// defines _Color. Parsing is invariant culture; three parts keep alpha 1, and any other count
    /// below four falls back to opaque white.
    /// </summary>
    public void colorGLTF(string color)
    {
        if (myScript != null)
        {
            var currentGLTFModel = myScript.gameObject;
            float r = 0.0F, g = 0.0F, b = 0.0F, a = 1.0F;
            string[] p_c = color.Split(',');
            if (p_c.Length > 3)
            {
                float.TryParse(p_c[0], NumberStyles.Float, CultureInfo.InvariantCulture, out r);
                float.TryParse(p_c[1], NumberStyles.Float, CultureInfo.InvariantCulture, out g);
                float.TryParse(p_c[2], NumberStyles.Float, CultureInfo.InvariantCulture, out b);
                float.TryParse(p_c[3], NumberStyles.Float, CultureInfo.InvariantCulture, out a);
            }
            else if (p_c.Length == 3)
            {
                float.TryParse(p_c[0], NumberStyles.Float, CultureInfo.InvariantCulture, out r);
                float.TryParse(p_c[1], NumberStyles.Float, CultureInfo.InvariantCulture, out g);
                float.TryParse(p_c[2], NumberStyles.Float, CultureInfo.InvariantCulture, out b);
            }
            else
            {
                r = 1.0F;
                g = 1.0F;
                b = 1.0F;
            }
            Color setColor = new Color(r, g, b, a);
            var meshRenderers = currentGLTFModel.GetComponentsInChildren<MeshRenderer>();
            foreach(MeshRenderer mr in meshRenderers) {
                // Renderer.materials returns this renderer's own material instances, so the tint
                // does not spread to other objects sharing the same assets.
                Material[] materials = mr.materials;
                foreach(Material mat in materials)
                {
                    if (mat.HasProperty("_Color"))
                    {
                        mat.SetColor("_Color", setColor);
                    }
                }
            }
            var skinnedRenderers = currentGLTFModel.GetComponentsInChildren<SkinnedMeshRenderer>();
            foreach (SkinnedMeshRenderer smr in skinnedRenderers)
            {
                Material[] materials = smr.materials;
                foreach (Material mat in materials)
                {
                    if (mat.HasProperty("_Color"))
                    {
                        mat.SetColor("_Color", setColor);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Clears the last model's name, author and description before loading, so polyName, polyAuthor
    /// and polyDesc return "" if the load does not fill them again.
    /// </summary>
    public void loadPoly(string name) {
        if (myScript != null)
        {
            myScript.lastPolyName = "";
            myScript.lastPolyAuthor = "";
            myScript.lastPolyDesc = "";
            myScript.TryPoly(name);
        }
    }
    /// <summary>
    /// Parses colors like colorGLTF but only touches MeshRenderers, not skinned ones, and only each
    /// renderer's first material, using _BaseColorFactor instead of _Color.
    /// </summary>
    public void colorPoly(string color)
    {
        if (myScript != null)
        {
            var currentGLTFModel = myScript.gameObject;
            float r = 0.0F, g = 0.0F, b = 0.0F, a = 1.0F;
            string[] p_c = color.Split(',');
            if (p_c.Length > 3)
            {
                float.TryParse(p_c[0], NumberStyles.Float, CultureInfo.InvariantCulture, out r);
                float.TryParse(p_c[1], NumberStyles.Float, CultureInfo.InvariantCulture, out g);
                float.TryParse(p_c[2], NumberStyles.Float, CultureInfo.InvariantCulture, out b);
                float.TryParse(p_c[3], NumberStyles.Float, CultureInfo.InvariantCulture, out a);
            }
            else if (p_c.Length == 3)
            {
                float.TryParse(p_c[0], NumberStyles.Float, CultureInfo.InvariantCulture, out r);
                float.TryParse(p_c[1], NumberStyles.Float, CultureInfo.InvariantCulture, out g);
                float.TryParse(p_c[2], NumberStyles.Float, CultureInfo.InvariantCulture, out b);
            }
            else
            {
                r = 1.0F;
                g = 1.0F;
                b = 1.0F;
            }
            Color setColor = new Color(r, g, b, a);
            var meshRenderers = currentGLTFModel.GetComponentsInChildren<MeshRenderer>();
            foreach (MeshRenderer mr in meshRenderers)
            {
                if (mr.material.HasProperty("_BaseColorFactor"))
                {
                    mr.material.SetColor("_BaseColorFactor", setColor);
                }
            }
        }
    }
    public string polyName() {
        if (myScript != null)
            return myScript.lastPolyName;
        return "";
    }
    public string polyAuthor() {
        if (myScript != null)
            return myScript.lastPolyAuthor;
        return "";
    }
    public string polyDesc() {
        if (myScript != null)
            return myScript.lastPolyDesc;
        return "";
    }

    /// <summary>
    /// Texture replacement is delegated to ReplaceTextureWithAsset and is only tried when a mesh
    /// renderer exists.
    /// </summary>
    public void loadTexture(string name) {
        if(myScript != null && myScript.m_Mesh != null)
            myScript.ReplaceTextureWithAsset(name);
    }

    /// <summary>
    /// Swaps in a named material from LevelHandler while keeping the current tint. The swap only
    /// happens when the current material has _Color; otherwise, or if the name is not found, the
    /// old material stays.
    /// </summary>
    public void useGlobalMaterial(string name) {
        if (myScript != null && myScript.m_Mesh != null && myScript.m_Mesh.material != null)
        {
            Material newMat = LevelHandler.getMaterial(name);
            if (newMat != null)
            {
                try
                {
                    if (myScript.m_Mesh.material != null && myScript.m_Mesh.material.HasProperty("_Color"))
                    {
                        // The tint is read before the assignment because replacing the material
                        // would otherwise lose it.
                        Color tintColor = myScript.m_Mesh.material.color;
                        myScript.m_Mesh.material = newMat;
                        myScript.m_Mesh.material.color = tintColor;
                    }
                }catch { }
            }
        }
    }
    /// <summary>
    /// Sets any float property by name on the mesh's material instance; it does not check that the
    /// shader has that property.
    /// </summary>
    public void modifyMaterialFloat(string parameter, float value) {
        if (myScript != null && myScript.m_Mesh != null) {
            myScript.m_Mesh.material.SetFloat(parameter, value);
        }
    }
    /// <summary>
    /// Reads the main texture tiling as "x,y" in the current culture; scaleTexture and
    /// offsetTexture write the same _MainTex slot that this and textureOffset read.
    /// </summary>
    public string textureScale() {
        string retVal = "";
        if(myScript != null && myScript.m_Mesh != null) {
            var scale = myScript.m_Mesh.material.GetTextureScale("_MainTex");
            retVal += scale.x + "," + scale.y;
        }
        return retVal;
    }
    public void scaleTexture(float x, float y) {
        if(myScript != null && myScript.m_Mesh != null)
            myScript.m_Mesh.material.SetTextureScale("_MainTex", new Vector2(x, y));
    }
    public void offsetTexture(float x, float y) {
        if(myScript != null && myScript.m_Mesh != null)
            myScript.m_Mesh.material.SetTextureOffset("_MainTex", new Vector2(x, y));
    }
    public string textureOffset() {
        string retVal = "";
        if(myScript != null && myScript.m_Mesh != null) {
            var offset = myScript.m_Mesh.material.GetTextureOffset("_MainTex");
            retVal += offset.x + "," + offset.y;
        }
        return retVal;
    }

    /// <summary>
    /// Loads an OBJ file from the data directory and returns its new stored index, or -1 if the
    /// file is missing or loading yields nothing. A negative index parents it to this object, a
    /// valid index to that stored object, and an index past the end leaves it unparented but still
    /// stored.
    /// </summary>
    public int createObjChild(int index = -1, string obj = "") {
        int result = -1;
        string path = Path.Combine(LevelHandler.GetDataDir(false), obj);
        GameObject parent = null;
        if (index < 0)
        {
            if (myScript != null)
                parent = myScript.gameObject;
        }
        else if (storedObjs.Count > index) {
            parent = storedObjs[index];
        }
        // obj is combined with the data directory, so a blank obj tests the directory path itself
        // and normally fails File.Exists.
        if (File.Exists(path)) {
            var loadedObj = new Dummiesman.OBJLoader().Load(path);
            if (loadedObj != null) { 
                if (parent != null) { 
                    // Copying the parent's world position and rotation before parenting puts the
                    // model at the parent's origin and orientation.
                    loadedObj.transform.position = parent.transform.position;
                    loadedObj.transform.rotation = parent.transform.rotation;
                    loadedObj.transform.parent = parent.transform;
                }
                storedObjs.Add(loadedObj);
                storedIndexes.Add(loadedObj.GetInstanceID());
                if (myScript != null) {
                    myScript.storedObjs.Add(loadedObj);
                    myScript.storedIndexes.Add(loadedObj.GetInstanceID());
                }
                // A newly loaded object is always appended, so each successful call returns a
                // fresh index, e.g. 2 when two objects were stored before.
                result = storedObjs.Count - 1;
            }
        }
        return result;
    }

    /// <summary>
    /// Adds a MeshCollider only when a mesh exists and no collider is recorded, so an existing
    /// collider is never replaced.
    /// </summary>
    public void addCollider() {
        if (myScript != null && myScript.m_Mesh != null && myScript.m_Collider == null)
        {
            myScript.m_Collider = myScript.m_Mesh.gameObject.AddComponent<MeshCollider>();
        }
    }
    /// <summary>
    /// Makes sure a BoxCollider exists and optionally moves its center and sets its size. A new box
    /// starts at center (0,0,0) and size (1,1,1) unless the matching flag is set, e.g.
    /// boxCollider(false,0,0,0,true,2,1,1) gives a centered 2x1x1 box.
    /// </summary>
    public void boxCollider(bool moveCenter = false, float x = 0.0F, float y = 0.0F, float z = 0.0F, bool setSize = false, float width = 0.0F, float height = 0.0F, float depth = 0.0F) {
        if(myScript != null) {
            if(myScript.m_Collider == null) {
                BoxCollider BC = myScript.gameObject.AddComponent<BoxCollider>();
                myScript.m_Collider = BC;
                if (!moveCenter)
                    BC.center = new Vector3(0, 0, 0);
                if (!setSize)
                    BC.size = new Vector3(1, 1, 1);
            }
            // An existing collider that is not a BoxCollider is left untouched, and nothing is
            // changed when neither flag is set.
            if (myScript.m_Collider != null && myScript.m_Collider is BoxCollider && (moveCenter | setSize)) {
                BoxCollider BC = (BoxCollider)myScript.m_Collider;
                if (moveCenter)
                    BC.center = new Vector3(x, y, z);
                if (setSize)
                    BC.size = new Vector3(width, height, depth);
            }
        }
    }
    /// <summary>
    /// Removal goes through myScript.RemoveComponent rather than destroying the collider here.
    /// </summary>
    public void removeCollider() {
        if(myScript != null && myScript.m_Collider != null) {
            myScript.RemoveComponent(myScript.m_Collider);
        }
    }

    public void enableSprite(bool _tf) {
        if (myScript != null && myScript.m_Sprite != null)
            myScript.m_Sprite.enabled = _tf;
    }
    public bool getSpriteEnabled() {
        return myScript != null && myScript.m_Sprite != null && myScript.m_Sprite.enabled;
    }
    /// <summary>
    /// Only the four-part "r,g,b,a" form is parsed, in invariant culture; any other count leaves
    /// every channel at 0, so the sprite becomes transparent black.
    /// </summary>
    public void setSpriteColor(string color) {
        if (myScript != null && myScript.m_Sprite != null) {
            float r = 0.0F, g = 0.0F, b = 0.0F, a = 0.0F;
            string[] p_c = color.Split(',');
            if (p_c.Length > 3) {
                float.TryParse(p_c[0], NumberStyles.Float, CultureInfo.InvariantCulture, out r);
                float.TryParse(p_c[1], NumberStyles.Float, CultureInfo.InvariantCulture, out g);
                float.TryParse(p_c[2], NumberStyles.Float, CultureInfo.InvariantCulture, out b);
                float.TryParse(p_c[3], NumberStyles.Float, CultureInfo.InvariantCulture, out a);
            }

            myScript.m_Sprite.color = new Color(r, g, b, a);
        }
    }
}
