/*
 * Lets Lua scripts read and change the owning object's sprite, particle system and light, and
 * manage named timers, tag-triggered actions, collision lists, component checks and level-wide
 * scripts and messages. Most calls go through myScript and do nothing, or return a sentinel such
 * as "", -1 or false, when myScript or the component it references is null. Light calls take an
 * optional index: a negative index means myScript's own light, and a non-negative index means the
 * RunLUA component on storedObjs[index]. Colors cross into Lua as "r,g,b,a" strings, formatted and
 * parsed with the invariant culture so decimals always use '.'. Timers and actions are
 * dictionaries on myScript keyed by name, while shared scripts and groups are handed to the static
 * LevelHandler.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using MoonSharp.Interpreter;

/// <summary>
/// This class acts as the interface between .lua scripts and Unity's systems. If a command is exposed with [MoonSharpHidden], Lua will ignore it. 
/// </summary>
internal partial class InData {
    //-visual-//
    public string getSpriteColor() {
        // Stays empty when there is no myScript or no sprite, so Lua can test for "" to detect a
        // missing renderer.
        string data = "";

        if (myScript != null) {
            if (myScript.m_Sprite != null) {
                Color imgClr = myScript.m_Sprite.color;

                // The invariant culture keeps '.' as the decimal mark, so commas only ever
                // separate components; an opaque white sprite gives "1,1,1,1".
                data += string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}", imgClr.r, imgClr.g, imgClr.b, imgClr.a);
            }
        }

        return data;
    }

    /// <summary>
    /// Sets the draw order within the sprite's sorting layer, where higher values draw on top;
    /// ignored when no sprite is attached.
    /// </summary>
    public void setSpriteOrder(int order) {
        if (myScript != null) {
            if (myScript.m_Sprite != null) myScript.m_Sprite.sortingOrder = order;
        }
    }
    public int spriteOrder() {
        if (myScript != null) {
            if (myScript.m_Sprite != null)
                return myScript.m_Sprite.sortingOrder;
        }
        // -1 is the value used when there is no myScript or no sprite.
        return -1;
    }
    public void setSpriteLayer(string layer) {
        if (myScript != null) {
            if (myScript.m_Sprite != null) myScript.m_Sprite.sortingLayerName = layer;
        }
    }
    public string spriteLayer() {
        if (myScript != null) {
            if (myScript.m_Sprite != null)
                return myScript.m_Sprite.sortingLayerName;
        }

        // An empty string signals that no sprite renderer is attached.
        return "";
    }

    /// <summary>
    /// Only swaps the image when a sprite renderer already exists; finding and loading the asset
    /// happens in ReplaceSpriteWithAsset.
    /// </summary>
    public void loadSprite(string name) {
        if (myScript != null) {
            if (myScript.m_Sprite != null) myScript.ReplaceSpriteWithAsset(name);
        }
    }

    /// <summary>
    /// Play the ParticleSystem, if it hasn't started yet. If forceReset is true, the system will rewind to start at the beginning of the emission.
    /// </summary>
    public void playParticles(bool forceReset = false) {
        if (myScript != null) {
            if (myScript.m_Particles != null) {
                // Starts playback only when the system isn't already playing, unless forceReset is
                // set. Example: a running system with forceReset false is left alone; with
                // forceReset true its live particles are removed, its clock returns to 0 and Play
                // restarts emission from the beginning.
                if (forceReset || !myScript.m_Particles.isPlaying) {
                    if(forceReset) {
                        // Clear removes particles already emitted and time = 0 rewinds the
                        // simulation, so a forced restart doesn't leave old particles on screen.
                        myScript.m_Particles.Clear();
                        myScript.m_Particles.time = 0;
                    }

                    myScript.m_Particles.Play();
                }
            }
        }
    }
    public void stopParticles() {
        if (myScript != null) {
            // Stop uses Unity's default behaviour of halting emission only, so live particles
            // finish their lifetime; call clearParticles to remove them at once.
            if (myScript.m_Particles != null) myScript.m_Particles.Stop();
        }
    }
    public void clearParticles() {
        if (myScript != null) {
            // Removes live particles immediately without changing whether the system keeps
            // playing.
            if (myScript.m_Particles != null) myScript.m_Particles.Clear();
        }
    }
    
    public bool particlesPlaying() {
        if (myScript != null) {
            if (myScript.m_Particles != null) return myScript.m_Particles.isPlaying;
        }

        // false also covers the case where no particle system is attached.
        return false;
    }

    public void setParticleRate(float rate) {
        if (myScript != null) {
            if (myScript.m_Particles != null) {
                // The module is a struct that forwards to the native particle system, so setting a
                // property on this local copy changes the system without assigning the module
                // back.
                ParticleSystem.EmissionModule emit = myScript.m_Particles.emission;
                // The float converts implicitly to a constant MinMaxCurve, replacing any curve or
                // random-between-two-values mode.
                emit.rateOverTime = rate;
            }
        }
    }
    public float getParticleRate() {
        if (myScript != null) {
            if (myScript.m_Particles != null) {
                // Reads the curve's constant, which holds what setParticleRate stored; -1 below
                // means no particle system.
                return myScript.m_Particles.emission.rateOverTime.constant;
            }
        }

        return -1;
    }

    public void setParticleLife(float life) {
        if (myScript != null) {
            if (myScript.m_Particles != null) {
                // Same forwarding pattern as the emission module: writing to m updates the system
                // directly.
                ParticleSystem.MainModule m = myScript.m_Particles.main;
                m.startLifetime = life;
            }
        }
    }
    public float getParticleLife() {
        if (myScript != null) {
            if (myScript.m_Particles != null) {
                // startLifetime is in seconds and is read as its constant value.
                return myScript.m_Particles.main.startLifetime.constant;
            }
        }

        return -1;
    }

    public void setParticleSpeed(float speed) {
        if (myScript != null) {
            if (myScript.m_Particles != null) {
                ParticleSystem.MainModule m = myScript.m_Particles.main;
                m.startSpeed = speed;
            }
        }
    }
    public float getParticleSpeed() {
        if (myScript != null) {
            if (myScript.m_Particles != null) {
                return myScript.m_Particles.main.startSpeed.constant;
            }
        }

        return -1;
    }

    public void setParticleGravity(float gravity) {
        if (myScript != null) {
            if (myScript.m_Particles != null) {
                ParticleSystem.MainModule m = myScript.m_Particles.main;
                // gravityModifier scales the physics gravity applied to particles: 0 turns it off
                // and negative values push particles the opposite way.
                m.gravityModifier = gravity;
            }
        }
    }
    public float getParticleGravity() {
        if (myScript != null) {
            if (myScript.m_Particles != null) {
                return myScript.m_Particles.main.gravityModifier.constant;
            }
        }

        return -1;
    }

    public void setParticleConeShape(float angle, float radius) {
        if (myScript != null) {
            if (myScript.m_Particles != null) {
                ParticleSystem.ShapeModule s = myScript.m_Particles.shape;
                // Forces the emitter shape to a cone first, because angle only affects cone
                // shapes; the check avoids reassigning the type when it is already a cone.
                if (s.shapeType != ParticleSystemShapeType.Cone) s.shapeType = ParticleSystemShapeType.Cone;
                s.angle = angle;
                s.radius = radius;
            }
        }
    }

    public void setParticleTexture(string filename) {
        // Unlike the other particle setters this only checks myScript; handling a missing particle
        // system is left to ReplaceParticleWithAsset.
        if (myScript != null) myScript.ReplaceParticleWithAsset(filename);
    }
    public void setParticleMesh(int index) {
        if (myScript != null) {
            if(myScript.m_Particles != null) {
                // index must be a valid slot of storedObjs; negative or out-of-range values do
                // nothing.
                if(storedObjs.Count > index && index >= 0) {
                    GameObject g = storedObjs[index];
                    if(g != null) {
                        // Searches the stored object and all its children. The first MeshFilter
                        // that has a mesh supplies both the mesh and the material, then the loop
                        // stops.
                        MeshFilter[] filters = g.GetComponentsInChildren<MeshFilter>();
                        if(filters != null) {
                            foreach(MeshFilter filt in filters) {
                                if(filt.mesh != null) {
                                    ParticleSystemRenderer r = myScript.m_Particles.GetComponent<ParticleSystemRenderer>();
                                    r.renderMode = ParticleSystemRenderMode.Mesh;
                                    // Instantiate makes a separate copy of the mesh, so later
                                    // edits to the particle mesh don't change the source object's
                                    // mesh.
                                    r.mesh = GameObject.Instantiate(filt.mesh);
                                    // new Material copies the source material for the same reason,
                                    // so the particles' material stays separate from the source
                                    // object's.
                                    r.material = new Material(filt.GetComponent<MeshRenderer>().material);
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    public void setParticleColor(string color) {
        float r = 0, g = 0, b = 0, a = 1;
        // Needs at least three comma parts; with fewer nothing changes. TryParse writes 0 on
        // failure, so "1,x,0" gives r=1, g=0, b=0. Alpha stays 1 only when no fourth part is
        // given: "1,1,1" gives opaque white, while "1,1,1,x" gives alpha 0.
        string[] items = color.Split(',');

        if(items.Length > 2) {
            float.TryParse(items[0], NumberStyles.Float, CultureInfo.InvariantCulture, out r);
                float.TryParse(items[1], NumberStyles.Float, CultureInfo.InvariantCulture, out g);
                float.TryParse(items[2], NumberStyles.Float, CultureInfo.InvariantCulture, out b);
            if (items.Length > 3) {
                float.TryParse(items[3], NumberStyles.Float, CultureInfo.InvariantCulture, out a);
            }

            setParticleColor(r, g, b, a);
        }
    }

    public void setParticleColor(float r, float g, float b, float a = 1) {
        // Alpha defaults to 1, so three-value calls give opaque colors; assigning the Color makes
        // startColor a single constant color.
        Color col = new Color(r, g, b, a);

        if (myScript != null) {
            if (myScript.m_Particles != null) {
                ParticleSystem.MainModule m = myScript.m_Particles.main;
                m.startColor = col;
            }
        }
    }

    public string getParticleColor() {
        string col = "";

        if(myScript != null) {
            if(myScript.m_Particles != null) {
                // Reads the gradient's constant color, which is what setParticleColor writes.
                Color c = myScript.m_Particles.main.startColor.color;

                col = string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}", c.r, c.g, c.b, c.a);
            }
        }

        return col;
    }

    public void setParticleSize(float size) {
        if (myScript != null) {
            if (myScript.m_Particles != null) {
                ParticleSystem.MainModule m = myScript.m_Particles.main;
                // startSize is given in world units and read back below as its constant.
                m.startSize = size;
            }
        }
    }
    public float getParticleSize() {
        if (myScript != null) {
            if (myScript.m_Particles != null) {
                return myScript.m_Particles.main.startSize.constant;
            }
        }

        return -1;
    }

    public void setParticleRotation(float angle) {
        if (myScript != null) {
            if (myScript.m_Particles != null) {
                ParticleSystem.MainModule m = myScript.m_Particles.main;
                // Unity keeps startRotation in radians, so pass about 1.5708 for a quarter turn
                // and expect radians back from getParticleRotation.
                m.startRotation = angle;
            }
        }
    }
    public float getParticleRotation() {
        if (myScript != null) {
            if (myScript.m_Particles != null) {
                return myScript.m_Particles.main.startRotation.constant;
            }
        }

        return -1;
    }

    //-lighting-//
    public void setLightActive(bool _tf, int index = -1) {
        // A negative index, the default, targets myScript's own light; any other index goes to the
        // light held by the RunLUA on storedObjs[index].
        if (index < 0) {
            if (myScript != null) {
                if (myScript.m_Light != null) {
                    myScript.m_Light.enabled = _tf;
                }
            }
        } else {
            // Only the upper bound is checked, because negative indices were already routed to the
            // first branch.
            if(storedObjs.Count > index) {
                GameObject o = storedObjs[index];
                if(o != null) {
                    RunLUA l = o.GetComponent<RunLUA>();
                    if(l != null) {
                        if(l.m_Light != null) {
                            l.m_Light.enabled = _tf;
                        }
                    }
                }
            }
        }
    }
    public bool getLightActive(int index = -1) {
        if (index < 0) {
            if (myScript != null) {
                if (myScript.m_Light != null) {
                    return myScript.m_Light.enabled;
                }
            }
        } else {
            if(storedObjs.Count > index) {
                GameObject o = storedObjs[index];
                if(o != null) {
                    RunLUA l = o.GetComponent<RunLUA>();
                    if(l != null) {
                        if (l.m_Light != null)
                            return l.m_Light.enabled;
                    }
                }
            }
        }

        // false covers both a disabled light and one that can't be found.
        return false;
    }

    public void setLightColor(string color, int index = -1) {
        if (color != "") {
            if (myScript != null) {
                // myScript must exist even when another object is addressed by index; on the
                // own-light path m_Light must exist as well.
                if (myScript.m_Light != null || index >= 0) {
                    float r = 0, g = 0, b = 0, a = 0;
                    string[] items = color.Split(',');
                    // All four parts are needed; with fewer, the color stays (0,0,0,0). Example:
                    // "1,0,0" has three parts, so the light becomes black with alpha 0, while
                    // "1,0,0,1" gives opaque red. Alpha defaults to 0 here, unlike in
                    // setParticleColor.
                    if (items.Length > 3) {
                        float.TryParse(items[0], NumberStyles.Float, CultureInfo.InvariantCulture, out r);
                        float.TryParse(items[1], NumberStyles.Float, CultureInfo.InvariantCulture, out g);
                        float.TryParse(items[2], NumberStyles.Float, CultureInfo.InvariantCulture, out b);
                        float.TryParse(items[3], NumberStyles.Float, CultureInfo.InvariantCulture, out a);
                    }

                    if (index < 0) {
                        if (myScript != null) {
                            if (myScript.m_Light != null) {
                                myScript.m_Light.color = new Color(r, g, b, a);
                            }
                        }
                    } else {
                        if(storedObjs.Count > index) {
                            GameObject o = storedObjs[index];
                            if(o != null) {
                                RunLUA l = o.GetComponent<RunLUA>();
                                if(l != null) {
                                    if(l.m_Light != null) {
                                        l.m_Light.color = new Color(r, g, b, a);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// intensity defaults to 1, so a call with no arguments resets myScript's own light to that
    /// level.
    /// </summary>
    public void setLightIntensity(float intensity = 1, int index = -1) {
        if (index < 0) {
            if (myScript != null) {
                if (myScript.m_Light != null) {
                    myScript.m_Light.intensity = intensity;
                }
            }
        } else {
            if(storedObjs.Count > index) {
                GameObject o = storedObjs[index];
                if(o != null) {
                    RunLUA l = o.GetComponent<RunLUA>();
                    if(l != null) {
                        if(l.m_Light != null) {
                            l.m_Light.intensity = intensity;
                        }
                    }
                }
            }
        }
    }
    public void setLightShadow(int shadow = 0, int index = -1) {
        if (index < 0) {
            if (myScript != null) {
                if (myScript.m_Light != null) {
                    // 0 = None, 1 = Hard, 2 = Soft; any other value leaves the shadow setting
                    // unchanged.
                    if (shadow == 0) { myScript.m_Light.shadows = LightShadows.None; }
                    else if (shadow == 1) { myScript.m_Light.shadows = LightShadows.Hard; }
                    else if (shadow == 2) { myScript.m_Light.shadows = LightShadows.Soft; }
                }
            }
        }else {
            if(storedObjs.Count > index) {
                GameObject o = storedObjs[index];
                if(o != null) {
                    RunLUA l = o.GetComponent<RunLUA>();
                    if(l != null) {
                        if(l.m_Light != null) {
                            if(shadow == 0) { l.m_Light.shadows = LightShadows.None; }
                            else if(shadow == 1) { l.m_Light.shadows = LightShadows.Hard; }
                            else if(shadow == 2) { l.m_Light.shadows = LightShadows.Soft; }
                        }
                    }
                }
            }
        }
    }

    public string lightColor(int index = -1) {
        // Stays "" when no matching light is found; otherwise the invariant-culture "r,g,b,a" form
        // that setLightColor accepts is returned.
        string col = "";

        if (index < 0) {
            if (myScript != null) {
                if (myScript.m_Light != null) {
                    return string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}", myScript.m_Light.color.r, myScript.m_Light.color.g, myScript.m_Light.color.b, myScript.m_Light.color.a);
                }
            }
        } else {
            if(storedObjs.Count > index) {
                GameObject o = storedObjs[index];
                if(o != null) {
                    RunLUA l = o.GetComponent<RunLUA>();
                    if(l != null) {
                        if(l.m_Light != null) {
                            return string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}", l.m_Light.color.r, l.m_Light.color.g, l.m_Light.color.b, l.m_Light.color.a);
                        }
                    }
                }
            }
        }

        return col;
    }
    public float lightIntensity(int index = -1) {
        // -1 is returned when the addressed light can't be found.
        float intensity = -1;

        if (index < 0) {
            if (myScript != null) {
                if (myScript.m_Light != null) {
                    return myScript.m_Light.intensity;
                }
            }
        } else {
            if(storedObjs.Count > index) {
                GameObject o = storedObjs[index];
                if(o != null) {
                    RunLUA l = o.GetComponent<RunLUA>();
                    if(l != null) {
                        if(l.m_Light != null) {
                            return l.m_Light.intensity;
                        }
                    }
                }
            }
        }

        return intensity;
    }
    public int lightShadow(int index = -1) {
        int shadow = -1;

        if (index < 0) {
            if (myScript != null) {
                if (myScript.m_Light != null) {
                    // Reverses setLightShadow's mapping. LightShadows has only these three values,
                    // so -1 means no light was found.
                    if (myScript.m_Light.shadows == LightShadows.None) { return 0; }
                    else if (myScript.m_Light.shadows == LightShadows.Hard) { return 1; }
                    else if (myScript.m_Light.shadows == LightShadows.Soft) { return 2; }
                }
            }
        }else {
            if(storedObjs.Count > index) {
                GameObject o = storedObjs[index];
                if(o != null) {
                    RunLUA l = o.GetComponent<RunLUA>();
                    if(l != null) {
                        if(l.m_Light != null) {
                            if(l.m_Light.shadows == LightShadows.None) { return 0; }
                            else if(l.m_Light.shadows == LightShadows.Hard) { return 1; }
                            else if(l.m_Light.shadows == LightShadows.Soft) { return 2; }
                        }
                    }
                }
            }
        }

        return shadow;
    }

    public void setLightCookie(string texture, int index = -1) {
        // An empty texture name only logs a message. On the indexed path the "No light attached!"
        // log fires only when the stored slot is null, not when the object lacks a RunLUA or a
        // light.
        if (texture != "") {
            if (index < 0) {
                if (myScript != null) {
                    if (myScript.m_Light != null) {
                        myScript.ReplaceLightCookieWithAsset(texture);
                    }else debugLog("No light attached!");
                }
            } else {
                if(storedObjs.Count > index) {
                    GameObject o = storedObjs[index];
                    if(o != null) {
                        RunLUA l = o.GetComponent<RunLUA>();
                        if(l != null) {
                            if(l.m_Light != null) {
                                l.ReplaceLightCookieWithAsset(texture);
                            }
                        }
                    }else debugLog("No light attached!");
                }
            }
        } else debugLog("No light cookie texture specified!");
    }

    public void setLightCookieScale(float size, int index = -1) {
        if (index < 0) {
            if (myScript != null) {
                if (myScript.m_Light != null) {
                    // cookieSize is the size of the projected cookie pattern, which Unity uses for
                    // directional lights.
                    myScript.m_Light.cookieSize = size;
                }else debugLog("No light attached!");
            }
        } else {
            if(storedObjs.Count > index) {
                GameObject o = storedObjs[index];
                if(o != null) {
                    RunLUA l = o.GetComponent<RunLUA>();
                    if(l != null) {
                        if(l.m_Light != null) {
                            l.m_Light.cookieSize = size;
                        }
                    }
                }else debugLog("No light attached!");
            }
        }
    }
    public float lightCookieScale(int index = -1) {
        if (index < 0) {
            if (myScript != null) {
                if (myScript.m_Light != null) {
                    return myScript.m_Light.cookieSize;
                }else debugLog("No light attached!");
            }
        } else {
            if(storedObjs.Count > index) {
                GameObject o = storedObjs[index];
                if(o != null) {
                    RunLUA l = o.GetComponent<RunLUA>();
                    if(l != null) {
                        if(l.m_Light != null) {
                            return l.m_Light.cookieSize;
                        }
                    }
                }else debugLog("No light attached!");
            }
        }

        // -1 is returned when no light is found on either path.
        return -1;
    }

    //-timer/action-//

    /// <summary>
    /// Timers take the position provided. Once the timer is applied, it cannot be undone unless you destroy it.
    /// </summary>
    public void setTimer(string name, float targTime, string doneScript = "", bool loop = false, bool enabled = true) {
        // Setting an existing name replaces its LuaTimer with a new one, so any elapsed time is
        // lost. The timer methods use myScript without checking it, so it must be set.
        if (myScript.storedTimers.ContainsKey(name)) myScript.storedTimers[name] = new LuaTimer(targTime, doneScript, loop, enabled);
        else myScript.storedTimers.Add(name, new LuaTimer(targTime, doneScript, loop, enabled));
    }
    public bool timerDone(string name) {
        // Unknown names read as not done.
        if (myScript.storedTimers.ContainsKey(name)) return myScript.storedTimers[name].timerDone;

        return false;
    }
    public void resetTimer(string name) {
        // Delegates to LuaTimer.reset; unknown names are ignored.
        if (myScript.storedTimers.ContainsKey(name)) myScript.storedTimers[name].reset();
    }
    public void deleteTimer(string name) {
        if (myScript.storedTimers.ContainsKey(name)) myScript.storedTimers.Remove(name);
    }
    public void loopTimer(string name, bool _tf) {
        if (myScript.storedTimers.ContainsKey(name)) myScript.storedTimers[name].loopTimer = _tf;
    }
    public void enableTimer(string name, bool _tf) {
        if (myScript.storedTimers.ContainsKey(name)) myScript.storedTimers[name].enabled = _tf;
    }
    public bool timerLooping(string name) {
        if (myScript.storedTimers.ContainsKey(name)) return myScript.storedTimers[name].loopTimer;

        return false;
    }
    public bool timerEnabled(string name) {
        if (myScript.storedTimers.ContainsKey(name)) return myScript.storedTimers[name].enabled;

        return false;
    }
    public string listTimers() {
        string data = "";
        // Writes one "name: X" line per timer, in the dictionary's enumeration order; returns ""
        // when there are none.
        foreach (KeyValuePair<string, LuaTimer> timer in myScript.storedTimers) data += "name: " + timer.Key + System.Environment.NewLine;

        return data;
    }
    public float getTimeLeft(string name) {
        // -1 is returned for an unknown name.
        if (myScript.storedTimers.ContainsKey(name)) return myScript.storedTimers[name].timeLeft();

        return -1;
    }

    /// <summary>
    /// Actions allow you to specify a condition to be met, which if true, executes a script.
    /// </summary>
    public void setAction(string name, string tagsList, string tagScript = "", bool affectSelf = true, bool onTrigger = false) {
        List<string> tags = new List<string>();
        // Tags are split on ',' without trimming, so "enemy, wall" yields "enemy" and " wall"; an
        // empty list string yields one empty tag.
        string[] newTags = tagsList.Split(',');
        foreach (string tag in newTags) tags.Add(tag);

        // An existing action with the same name is replaced as a whole, including its tag list,
        // script and flags.
        if (myScript.tagScripts.ContainsKey(name)) myScript.tagScripts[name] = new IfTagDo(tags, tagScript, affectSelf, onTrigger);
        else myScript.tagScripts.Add(name, new IfTagDo(tags, tagScript, affectSelf, onTrigger));
    }
    public void deleteAction(string name) {
        if (myScript.tagScripts.ContainsKey(name)) myScript.tagScripts.Remove(name);
    }
    public void addActionTag(string name, string tag) {
        if (myScript.tagScripts.ContainsKey(name)) {
            // Keeps each tag unique when added through this method.
            if (!myScript.tagScripts[name].tags.Contains(tag)) myScript.tagScripts[name].tags.Add(tag);
        }
    }
    public void removeActionTag(string name, string tag) {
        if (myScript.tagScripts.ContainsKey(name)) {
            // List.Remove drops only the first match; duplicates can only come from the split in
            // setAction.
            if (myScript.tagScripts[name].tags.Contains(tag)) myScript.tagScripts[name].tags.Remove(tag);
        }
    }
    public void setActionOnTrigger(string name, bool _tf) {
        if (myScript.tagScripts.ContainsKey(name)) myScript.tagScripts[name].onTrigger = _tf;
    }
    public void setActionAffectSelf(string name, bool _tf) {
        if (myScript.tagScripts.ContainsKey(name)) myScript.tagScripts[name].affectSelf = _tf;
    }
    public bool actionOnTrigger(string name) {
        if (myScript.tagScripts.ContainsKey(name)) return myScript.tagScripts[name].onTrigger;

        return false;
    }
    public bool actionAffectSelf(string name) {
        if (myScript.tagScripts.ContainsKey(name)) return myScript.tagScripts[name].affectSelf;

        return false;
    }
    public void setActionScript(string name, string script) {
        if (myScript.tagScripts.ContainsKey(name)) myScript.tagScripts[name].tagScript = script;
    }
    public string actionScript(string name) {
        if (myScript.tagScripts.ContainsKey(name)) return myScript.tagScripts[name].tagScript;

        return "";
    }
    public string listActions() {
        string data = "";
        foreach (KeyValuePair<string, IfTagDo> item in myScript.tagScripts) {
            // Builds lines such as "name: hit; tags: enemy,wall; isTrigger: True"; bool.ToString
            // writes True/False with a capital letter.
            data += "name: " + item.Key + "; tags: ";
            string div = "";
            foreach (string tag in item.Value.tags) {
                data += div + tag;
                div = ",";
            }
            data += "; isTrigger: " + item.Value.onTrigger.ToString() + System.Environment.NewLine;
        }

        return data;
    }

    public string listCollisions() {
        string data = "";
        string div = "";
        // Joins object names with commas and no trailing separator: div starts empty, so the first
        // name gets no leading comma.
        foreach (GameObject o in myScript.collideObjects) {
            data += div + o.name;
            div = ",";
        }

        return data;
    }
    public string listTriggers() {
        string data = "";
        string div = "";
        foreach (GameObject o in myScript.triggerObjects) {
            data += div + o.name;
            div = ",";
        }

        return data;
    }
    /// <summary>
    /// Emptying these lists makes listCollisions and listTriggers return "" until new objects are
    /// recorded.
    /// </summary>
    public void clearColliders() { myScript.collideObjects.Clear(); }
    public void clearTriggers() { myScript.triggerObjects.Clear(); }

    /// <summary>
    /// Codes 0 to 10 check, in order, the audio source, animator, mesh, sprite, collider,
    /// rigidbody, particles, trail, camera, light and line. Any other code, including the -1 from
    /// the string overload, returns false.
    /// </summary>
    public bool haveComponent(int component) {
        if (component == 0) {
            if (myScript != null) {
                if (myScript.m_AudioSource != null) return true;
            }
        } else if (component == 1) {
            if (myScript != null) {
                if (myScript.m_Animator != null) return true;
            }
        } else if (component == 2) {
            if (myScript != null) {
                if (myScript.m_Mesh != null) return true;
            }
        } else if (component == 3) {
            if (myScript != null) {
                if (myScript.m_Sprite != null) return true;
            }
        } else if (component == 4) {
            if (myScript != null) {
                if (myScript.m_Collider != null) return true;
            }
        } else if (component == 5) {
            if (myScript != null) {
                if (myScript.m_Rigidbody != null) return true;
            }
        } else if (component == 6) {
            if (myScript != null) {
                if (myScript.m_Particles != null) return true;
            }
        }else if (component == 7) {
            if (myScript != null) {
                if (myScript.m_Trail != null) return true;
            }
        }else if (component == 8) {
            if (myScript != null) {
                if (myScript.m_Camera != null) return true;
            }
        }else if (component == 9) {
            if (myScript != null) {
                if (myScript.m_Light != null) return true;
            }
        } else if (component == 10) {
            if (myScript != null) {
                if (myScript.m_Line != null) return true;
            }
        }

        return false;
    }
    public bool haveComponent(string component) {
        int comp = -1;
        string compare = component.ToLower();

        // Matching is by lower-cased substring, and the first test that matches wins, so order
        // matters: "MeshCollider" contains "mesh" and resolves to 2, and "AnimatedSprite" contains
        // "anim" and resolves to 1. "img" and "rb" must match exactly, and text that matches
        // nothing stays -1.
        if (compare.Contains("audio") || compare.Contains("sound")) comp = 0;
        else if (compare.Contains("anim")) comp = 1;
        else if (compare.Contains("mesh") || compare.Contains("model")) comp = 2;
        else if (compare == "img" || compare.Contains("image") || compare.Contains("sprite")) comp = 3;
        else if (compare.Contains("collide") || compare.Contains("collision") || compare.Contains("solid")) comp = 4;
        else if (compare == "rb" || compare.Contains("rigidbody") || compare.Contains("physics")) comp = 5;
        else if (compare.Contains("particle") || compare.Contains("emitter")) comp = 6;
        else if (compare.Contains("trail")) comp = 7;
        else if (compare.Contains("cam")) comp = 8;
        else if (compare.Contains("light")) comp = 9;
        else if (compare.Contains("line")) comp = 10;

        return haveComponent(comp);
    }

    public void sendGlobalMessage(string data, bool messageSelf = false) {
        // Looks up every active RunLUA in the scene on each call, so the cost grows with the
        // number of scripted objects.
        RunLUA[] runners = GameObject.FindObjectsOfType<RunLUA>();
        foreach(RunLUA r in runners) {
            if (myScript != null) {
                // Skips the sender by comparing instance IDs unless messageSelf is true; when
                // myScript is null nobody is messaged.
                if((r.GetInstanceID() != myScript.GetInstanceID()) | messageSelf) r.globalMessage(data);
            }
        }
    }

    public void addGlobalScript(string name, string script, bool overwrite = false) {
        // Stores the script in LevelHandler's shared store under name, passing overwrite through,
        // so any object can later run it by that name.
        LevelHandler.addScript(name, script, overwrite);
    }
    public void runGlobalScript(string name) {
        string data = LevelHandler.getScript(name);
        if(myScript != null)
            if(data != "") myScript.ExecuteScript(data, false, false);
    }
    public void deleteGlobalScript(string name) {
        LevelHandler.deleteScript(name);
    }

    public void addToGlobalGroup(string name) {
        // Passes myScript as the member to add to the group called name; nothing happens without
        // myScript.
        if(myScript != null) LevelHandler.addToGroup(name, myScript); 
    }
    public void removeFromGlobalGroup(string name) {
        if(myScript != null) LevelHandler.removeFromGroup(name, myScript);
    }
    public string getGlobalGroups() {
        // Membership is looked up by LevelHandler for this object's myScript; "" is returned when
        // there is no myScript.
        if(myScript != null) return LevelHandler.checkGroups(myScript);
        return "";
    }
    public void runLuaOnGlobalGroup(string name, string command) {
        // Hands the command to LevelHandler for the named group; this object doesn't have to
        // belong to the group to send it.
        LevelHandler.sendGroupCommand(name, command);
    }
    public void destroyGlobalGroup(string name) {
        LevelHandler.destroyGroup(name);
    }
}
