/*
 * Gives callers one place to poll player input (gamepad buttons, mouse buttons and position, named
 * axes, screen size) and to drive the media and physics components held by myScript. Input queries
 * go straight to Unity's static Input and Screen classes. Video, audio, animator and collider
 * calls all check that myScript and the relevant component exist first, and otherwise do nothing
 * or return a fallback value. The audio setters differ: they add an AudioSource to myScript's
 * GameObject when none is set, so a later getter reads the stored value. playVideo and stopVideo
 * also start and stop m_AudioSource, so video and its sound track move together.
 */
using UnityEngine;
using MoonSharp.Interpreter;

partial class InData
{
    /// <summary>
    /// Reports whether a button is held right now. Input.GetKey stays true on every frame the
    /// button is down, not only on the frame it is pressed. Gamepad 0, the default, reads Unity's
    /// JoystickButtonN codes, which match that button on any connected joystick. Gamepads 1 to 8
    /// read the codes for that one joystick number. For example, checkGamepad(3, 2) reads
    /// Joystick2Button3, while checkGamepad(3) is true if any pad has button 3 down.
    /// </summary>
    public bool checkGamepad(int button, int gamepad = 0)
    {
        if (gamepad == 0)
        {
            // Buttons 0 to 19 are mapped. Negatives and numbers above 19 fall through to false on
            // every gamepad.
            if (button == 0) return Input.GetKey(KeyCode.JoystickButton0);
            if (button == 1) return Input.GetKey(KeyCode.JoystickButton1);
            if (button == 2) return Input.GetKey(KeyCode.JoystickButton2);
            if (button == 3) return Input.GetKey(KeyCode.JoystickButton3);
            if (button == 4) return Input.GetKey(KeyCode.JoystickButton4);
            if (button == 5) return Input.GetKey(KeyCode.JoystickButton5);
            if (button == 6) return Input.GetKey(KeyCode.JoystickButton6);
            if (button == 7) return Input.GetKey(KeyCode.JoystickButton7);
            if (button == 8) return Input.GetKey(KeyCode.JoystickButton8);
            if (button == 9) return Input.GetKey(KeyCode.JoystickButton9);
            if (button == 10) return Input.GetKey(KeyCode.JoystickButton10);
            if (button == 11) return Input.GetKey(KeyCode.JoystickButton11);
            if (button == 12) return Input.GetKey(KeyCode.JoystickButton12);
            if (button == 13) return Input.GetKey(KeyCode.JoystickButton13);
            if (button == 14) return Input.GetKey(KeyCode.JoystickButton14);
            if (button == 15) return Input.GetKey(KeyCode.JoystickButton15);
            if (button == 16) return Input.GetKey(KeyCode.JoystickButton16);
            if (button == 17) return Input.GetKey(KeyCode.JoystickButton17);
            if (button == 18) return Input.GetKey(KeyCode.JoystickButton18);
            if (button == 19) return Input.GetKey(KeyCode.JoystickButton19);
        }
        else
        if (gamepad == 1)
        {
            // Joystick numbers here follow Unity's own joystick numbering, so gamepad 1 means
            // Unity's Joystick1 and not the first pad seen by any other API.
            if (button == 0) return Input.GetKey(KeyCode.Joystick1Button0);
            if (button == 1) return Input.GetKey(KeyCode.Joystick1Button1);
            if (button == 2) return Input.GetKey(KeyCode.Joystick1Button2);
            if (button == 3) return Input.GetKey(KeyCode.Joystick1Button3);
            if (button == 4) return Input.GetKey(KeyCode.Joystick1Button4);
            if (button == 5) return Input.GetKey(KeyCode.Joystick1Button5);
            if (button == 6) return Input.GetKey(KeyCode.Joystick1Button6);
            if (button == 7) return Input.GetKey(KeyCode.Joystick1Button7);
            if (button == 8) return Input.GetKey(KeyCode.Joystick1Button8);
            if (button == 9) return Input.GetKey(KeyCode.Joystick1Button9);
            if (button == 10) return Input.GetKey(KeyCode.Joystick1Button10);
            if (button == 11) return Input.GetKey(KeyCode.Joystick1Button11);
            if (button == 12) return Input.GetKey(KeyCode.Joystick1Button12);
            if (button == 13) return Input.GetKey(KeyCode.Joystick1Button13);
            if (button == 14) return Input.GetKey(KeyCode.Joystick1Button14);
            if (button == 15) return Input.GetKey(KeyCode.Joystick1Button15);
            if (button == 16) return Input.GetKey(KeyCode.Joystick1Button16);
            if (button == 17) return Input.GetKey(KeyCode.Joystick1Button17);
            if (button == 18) return Input.GetKey(KeyCode.Joystick1Button18);
            if (button == 19) return Input.GetKey(KeyCode.Joystick1Button19);
        }
        else
        if (gamepad == 2)
        {
            if (button == 0) return Input.GetKey(KeyCode.Joystick2Button0);
            if (button == 1) return Input.GetKey(KeyCode.Joystick2Button1);
            if (button == 2) return Input.GetKey(KeyCode.Joystick2Button2);
            if (button == 3) return Input.GetKey(KeyCode.Joystick2Button3);
            if (button == 4) return Input.GetKey(KeyCode.Joystick2Button4);
            if (button == 5) return Input.GetKey(KeyCode.Joystick2Button5);
            if (button == 6) return Input.GetKey(KeyCode.Joystick2Button6);
            if (button == 7) return Input.GetKey(KeyCode.Joystick2Button7);
            if (button == 8) return Input.GetKey(KeyCode.Joystick2Button8);
            if (button == 9) return Input.GetKey(KeyCode.Joystick2Button9);
            if (button == 10) return Input.GetKey(KeyCode.Joystick2Button10);
            if (button == 11) return Input.GetKey(KeyCode.Joystick2Button11);
            if (button == 12) return Input.GetKey(KeyCode.Joystick2Button12);
            if (button == 13) return Input.GetKey(KeyCode.Joystick2Button13);
            if (button == 14) return Input.GetKey(KeyCode.Joystick2Button14);
            if (button == 15) return Input.GetKey(KeyCode.Joystick2Button15);
            if (button == 16) return Input.GetKey(KeyCode.Joystick2Button16);
            if (button == 17) return Input.GetKey(KeyCode.Joystick2Button17);
            if (button == 18) return Input.GetKey(KeyCode.Joystick2Button18);
            if (button == 19) return Input.GetKey(KeyCode.Joystick2Button19);
        }
        else
        if (gamepad == 3)
        {
            if (button == 0) return Input.GetKey(KeyCode.Joystick3Button0);
            if (button == 1) return Input.GetKey(KeyCode.Joystick3Button1);
            if (button == 2) return Input.GetKey(KeyCode.Joystick3Button2);
            if (button == 3) return Input.GetKey(KeyCode.Joystick3Button3);
            if (button == 4) return Input.GetKey(KeyCode.Joystick3Button4);
            if (button == 5) return Input.GetKey(KeyCode.Joystick3Button5);
            if (button == 6) return Input.GetKey(KeyCode.Joystick3Button6);
            if (button == 7) return Input.GetKey(KeyCode.Joystick3Button7);
            if (button == 8) return Input.GetKey(KeyCode.Joystick3Button8);
            if (button == 9) return Input.GetKey(KeyCode.Joystick3Button9);
            if (button == 10) return Input.GetKey(KeyCode.Joystick3Button10);
            if (button == 11) return Input.GetKey(KeyCode.Joystick3Button11);
            if (button == 12) return Input.GetKey(KeyCode.Joystick3Button12);
            if (button == 13) return Input.GetKey(KeyCode.Joystick3Button13);
            if (button == 14) return Input.GetKey(KeyCode.Joystick3Button14);
            if (button == 15) return Input.GetKey(KeyCode.Joystick3Button15);
            if (button == 16) return Input.GetKey(KeyCode.Joystick3Button16);
            if (button == 17) return Input.GetKey(KeyCode.Joystick3Button17);
            if (button == 18) return Input.GetKey(KeyCode.Joystick3Button18);
            if (button == 19) return Input.GetKey(KeyCode.Joystick3Button19);
        }
        else
        if (gamepad == 4)
        {
            if (button == 0) return Input.GetKey(KeyCode.Joystick4Button0);
            if (button == 1) return Input.GetKey(KeyCode.Joystick4Button1);
            if (button == 2) return Input.GetKey(KeyCode.Joystick4Button2);
            if (button == 3) return Input.GetKey(KeyCode.Joystick4Button3);
            if (button == 4) return Input.GetKey(KeyCode.Joystick4Button4);
            if (button == 5) return Input.GetKey(KeyCode.Joystick4Button5);
            if (button == 6) return Input.GetKey(KeyCode.Joystick4Button6);
            if (button == 7) return Input.GetKey(KeyCode.Joystick4Button7);
            if (button == 8) return Input.GetKey(KeyCode.Joystick4Button8);
            if (button == 9) return Input.GetKey(KeyCode.Joystick4Button9);
            if (button == 10) return Input.GetKey(KeyCode.Joystick4Button10);
            if (button == 11) return Input.GetKey(KeyCode.Joystick4Button11);
            if (button == 12) return Input.GetKey(KeyCode.Joystick4Button12);
            if (button == 13) return Input.GetKey(KeyCode.Joystick4Button13);
            if (button == 14) return Input.GetKey(KeyCode.Joystick4Button14);
            if (button == 15) return Input.GetKey(KeyCode.Joystick4Button15);
            if (button == 16) return Input.GetKey(KeyCode.Joystick4Button16);
            if (button == 17) return Input.GetKey(KeyCode.Joystick4Button17);
            if (button == 18) return Input.GetKey(KeyCode.Joystick4Button18);
            if (button == 19) return Input.GetKey(KeyCode.Joystick4Button19);
        }
        else
        if (gamepad == 5)
        {
            if (button == 0) return Input.GetKey(KeyCode.Joystick5Button0);
            if (button == 1) return Input.GetKey(KeyCode.Joystick5Button1);
            if (button == 2) return Input.GetKey(KeyCode.Joystick5Button2);
            if (button == 3) return Input.GetKey(KeyCode.Joystick5Button3);
            if (button == 4) return Input.GetKey(KeyCode.Joystick5Button4);
            if (button == 5) return Input.GetKey(KeyCode.Joystick5Button5);
            if (button == 6) return Input.GetKey(KeyCode.Joystick5Button6);
            if (button == 7) return Input.GetKey(KeyCode.Joystick5Button7);
            if (button == 8) return Input.GetKey(KeyCode.Joystick5Button8);
            if (button == 9) return Input.GetKey(KeyCode.Joystick5Button9);
            if (button == 10) return Input.GetKey(KeyCode.Joystick5Button10);
            if (button == 11) return Input.GetKey(KeyCode.Joystick5Button11);
            if (button == 12) return Input.GetKey(KeyCode.Joystick5Button12);
            if (button == 13) return Input.GetKey(KeyCode.Joystick5Button13);
            if (button == 14) return Input.GetKey(KeyCode.Joystick5Button14);
            if (button == 15) return Input.GetKey(KeyCode.Joystick5Button15);
            if (button == 16) return Input.GetKey(KeyCode.Joystick5Button16);
            if (button == 17) return Input.GetKey(KeyCode.Joystick5Button17);
            if (button == 18) return Input.GetKey(KeyCode.Joystick5Button18);
            if (button == 19) return Input.GetKey(KeyCode.Joystick5Button19);
        }
        else
        if (gamepad == 6)
        {
            if (button == 0) return Input.GetKey(KeyCode.Joystick6Button0);
            if (button == 1) return Input.GetKey(KeyCode.Joystick6Button1);
            if (button == 2) return Input.GetKey(KeyCode.Joystick6Button2);
            if (button == 3) return Input.GetKey(KeyCode.Joystick6Button3);
            if (button == 4) return Input.GetKey(KeyCode.Joystick6Button4);
            if (button == 5) return Input.GetKey(KeyCode.Joystick6Button5);
            if (button == 6) return Input.GetKey(KeyCode.Joystick6Button6);
            if (button == 7) return Input.GetKey(KeyCode.Joystick6Button7);
            if (button == 8) return Input.GetKey(KeyCode.Joystick6Button8);
            if (button == 9) return Input.GetKey(KeyCode.Joystick6Button9);
            if (button == 10) return Input.GetKey(KeyCode.Joystick6Button10);
            if (button == 11) return Input.GetKey(KeyCode.Joystick6Button11);
            if (button == 12) return Input.GetKey(KeyCode.Joystick6Button12);
            if (button == 13) return Input.GetKey(KeyCode.Joystick6Button13);
            if (button == 14) return Input.GetKey(KeyCode.Joystick6Button14);
            if (button == 15) return Input.GetKey(KeyCode.Joystick6Button15);
            if (button == 16) return Input.GetKey(KeyCode.Joystick6Button16);
            if (button == 17) return Input.GetKey(KeyCode.Joystick6Button17);
            if (button == 18) return Input.GetKey(KeyCode.Joystick6Button18);
            if (button == 19) return Input.GetKey(KeyCode.Joystick6Button19);
        }
        else
        if (gamepad == 7)
        {
            if (button == 0) return Input.GetKey(KeyCode.Joystick7Button0);
            if (button == 1) return Input.GetKey(KeyCode.Joystick7Button1);
            if (button == 2) return Input.GetKey(KeyCode.Joystick7Button2);
            if (button == 3) return Input.GetKey(KeyCode.Joystick7Button3);
            if (button == 4) return Input.GetKey(KeyCode.Joystick7Button4);
            if (button == 5) return Input.GetKey(KeyCode.Joystick7Button5);
            if (button == 6) return Input.GetKey(KeyCode.Joystick7Button6);
            if (button == 7) return Input.GetKey(KeyCode.Joystick7Button7);
            if (button == 8) return Input.GetKey(KeyCode.Joystick7Button8);
            if (button == 9) return Input.GetKey(KeyCode.Joystick7Button9);
            if (button == 10) return Input.GetKey(KeyCode.Joystick7Button10);
            if (button == 11) return Input.GetKey(KeyCode.Joystick7Button11);
            if (button == 12) return Input.GetKey(KeyCode.Joystick7Button12);
            if (button == 13) return Input.GetKey(KeyCode.Joystick7Button13);
            if (button == 14) return Input.GetKey(KeyCode.Joystick7Button14);
            if (button == 15) return Input.GetKey(KeyCode.Joystick7Button15);
            if (button == 16) return Input.GetKey(KeyCode.Joystick7Button16);
            if (button == 17) return Input.GetKey(KeyCode.Joystick7Button17);
            if (button == 18) return Input.GetKey(KeyCode.Joystick7Button18);
            if (button == 19) return Input.GetKey(KeyCode.Joystick7Button19);
        }
        else
        if (gamepad == 8)
        {
            if (button == 0) return Input.GetKey(KeyCode.Joystick8Button0);
            if (button == 1) return Input.GetKey(KeyCode.Joystick8Button1);
            if (button == 2) return Input.GetKey(KeyCode.Joystick8Button2);
            if (button == 3) return Input.GetKey(KeyCode.Joystick8Button3);
            if (button == 4) return Input.GetKey(KeyCode.Joystick8Button4);
            if (button == 5) return Input.GetKey(KeyCode.Joystick8Button5);
            if (button == 6) return Input.GetKey(KeyCode.Joystick8Button6);
            if (button == 7) return Input.GetKey(KeyCode.Joystick8Button7);
            if (button == 8) return Input.GetKey(KeyCode.Joystick8Button8);
            if (button == 9) return Input.GetKey(KeyCode.Joystick8Button9);
            if (button == 10) return Input.GetKey(KeyCode.Joystick8Button10);
            if (button == 11) return Input.GetKey(KeyCode.Joystick8Button11);
            if (button == 12) return Input.GetKey(KeyCode.Joystick8Button12);
            if (button == 13) return Input.GetKey(KeyCode.Joystick8Button13);
            if (button == 14) return Input.GetKey(KeyCode.Joystick8Button14);
            if (button == 15) return Input.GetKey(KeyCode.Joystick8Button15);
            if (button == 16) return Input.GetKey(KeyCode.Joystick8Button16);
            if (button == 17) return Input.GetKey(KeyCode.Joystick8Button17);
            if (button == 18) return Input.GetKey(KeyCode.Joystick8Button18);
            if (button == 19) return Input.GetKey(KeyCode.Joystick8Button19);
        }
        // Reached when the gamepad number is outside 0 to 8, for example checkGamepad(0, 9) or
        // checkGamepad(0, -1). No exception is raised for either bad argument; the caller just
        // sees an unpressed button.
        return false;
    }

    public void setGamepadTriggerClicks(bool _tf)
    {
    }

    public bool gamepadTriggerClicks()
    {
        return true;
    }

    /// <summary>
    /// Button numbers follow Unity's mouse numbering: 0 is the left button, 1 the right and 2 the
    /// middle. Like the gamepad check, this reports a held button on every frame it stays down.
    /// </summary>
    public bool checkMouseButton(int button)
    {
        return Input.GetMouseButton(button);
    }

    /// <summary>
    /// The axis name must be one defined in the project's Input Manager settings, because Unity
    /// raises an error for an unknown name. Values below the deadzone in absolute size become 0,
    /// and larger values pass through unchanged rather than being rescaled. For example, with a
    /// deadzone of 0.15, -0.1 returns 0 and 0.2 returns 0.2. With the default deadzone of 0 nothing
    /// is cut, because an absolute value is never below 0.
    /// </summary>
    public float checkAxis(string axis, float deadzone = 0.0f)
    {
        // Unity smooths GetAxis for keyboard-driven axes, so the value can ramp over several
        // frames instead of jumping straight to its end value.
        float value = Input.GetAxis(axis);
        if (Mathf.Abs(value) < deadzone) value = 0;
        return value;
    }

    public string checkMousePos()
    {
        // Packs the pixel position into one "x,y" string, with x first and Unity's bottom-left
        // screen origin, and drops the z part. A mouse at (640, 360) gives "640,360". Callers must
        // split on the comma to get the numbers back.
        return Input.mousePosition.x + "," + Input.mousePosition.y;
    }

    /// <summary>
    /// True when the mouse lies inside the window's pixel rectangle. Both edges count as inside, so
    /// x equal to Screen.width still returns true. Unity can report positions outside the window,
    /// such as negative values, and those return false.
    /// </summary>
    public bool mouseOnScreen()
    {
        // Horizontal bounds are checked first; a point can fail on either axis alone.
        if (Input.mousePosition.x < 0 || Input.mousePosition.x > Screen.width)
            return false;
        if (Input.mousePosition.y < 0 || Input.mousePosition.y > Screen.height)
            return false;
        return true;
    }

    /// <summary>
    /// Returns the current pixel width, which can change while running if the window is resized, so
    /// callers should read it again rather than cache it.
    /// </summary>
    public int getScreenWidth()
    {
        return Screen.width;
    }

    /// <summary>
    /// Returns the current pixel height, which can change the same way as the width.
    /// </summary>
    public int getScreenHeight()
    {
        return Screen.height;
    }

    // VIDEO

    public void playVideo()
    {
        // Video and audio are checked separately, so a missing video component still lets the
        // audio source start, and the reverse is also true.
        if (myScript != null)
        {
            if (myScript.m_Video != null)
                myScript.m_Video.Play();

            // The audio source starts together with the video, so any clip on m_AudioSource plays
            // as the video's sound. Unlike the audio setters, this does not create a source when
            // none is set.
            if (myScript.m_AudioSource != null)
                myScript.m_AudioSource.Play();
        }
    }

    public void stopVideo()
    {
        // Stops both components, matching playVideo, so a sound track started with a video does
        // not keep running after it.
        if (myScript != null)
        {
            if (myScript.m_Video != null)
                myScript.m_Video.Stop();

            if (myScript.m_AudioSource != null)
                myScript.m_AudioSource.Stop();
        }
    }

    public void loopVideo(bool _tf)
    {
        // Only the video's looping flag changes here. The audio source keeps its own loop setting,
        // which loopAudio controls, so a looping video can have a sound track that ends after one
        // pass.
        if (myScript != null)
            if (myScript.m_Video != null)
                myScript.m_Video.isLooping = _tf;
    }

    public bool videoPlaying()
    {
        // Returns false when myScript or the video component is missing, the same as a video that
        // exists but is stopped.
        return (myScript != null && myScript.m_Video != null && myScript.m_Video.isPlaying);
    }

    public bool videoLooping()
    {
        // A missing video reads as not looping, so false alone cannot tell a missing component
        // from one that simply has looping off.
        return (myScript != null && myScript.m_Video != null && myScript.m_Video.isLooping);
    }

    public void loadVideo(string name)
    {
        // The asset name goes unchanged to myScript.ReplaceVideoWithAsset. Without myScript the
        // call is silently ignored.
        if (myScript != null)
            myScript.ReplaceVideoWithAsset(name);
    }

    // SOUND

    public void playAudio()
    {
        // Plays only the audio source and never creates one, so calling this before any audio
        // setter or loadAudio does nothing.
        if (myScript != null && myScript.m_AudioSource != null)
            myScript.m_AudioSource.Play();
    }

    public void stopAudio()
    {
        // Stopping does not touch the video, so a playing video keeps running silently.
        if (myScript != null && myScript.m_AudioSource != null)
            myScript.m_AudioSource.Stop();
    }

    public void loopAudio(bool _tf)
    {
        if (myScript != null)
        {
            // Adds an AudioSource on first use. This lets a caller set looping before any clip is
            // loaded and keep that setting on the same component.
            if (myScript.m_AudioSource == null)
                myScript.m_AudioSource = myScript.gameObject.AddComponent<AudioSource>();

            // The second check is still needed on the path where a source was just added.
            if (myScript.m_AudioSource != null)
                myScript.m_AudioSource.loop = _tf;
        }
    }

    public void setAudioVol(float volume)
    {
        if (myScript != null)
        {
            // Like loopAudio, this creates the source on demand, so setting the volume first and
            // calling getAudioVol afterwards returns the new value instead of -1.
            if (myScript.m_AudioSource == null)
                myScript.m_AudioSource = myScript.gameObject.AddComponent<AudioSource>();

            if (myScript.m_AudioSource != null)
                myScript.m_AudioSource.volume = volume;
        }
    }

    public float getAudioVol()
    {
        // -1 means there is no source. A real AudioSource volume lies between 0 and 1, so a
        // negative result can only be this fallback.
        if (myScript != null && myScript.m_AudioSource != null)
            return myScript.m_AudioSource.volume;
        return -1.0f;
    }

    public void setAudioMinDist(float distance)
    {
        if (myScript != null)
        {
            // Same on-demand creation as the other audio setters, so distance settings can be made
            // before a clip exists.
            if (myScript.m_AudioSource == null)
                myScript.m_AudioSource = myScript.gameObject.AddComponent<AudioSource>();

            if (myScript.m_AudioSource != null)
                myScript.m_AudioSource.minDistance = distance;
        }
    }

    public float audioMinDist()
    {
        // -1 marks a missing source, so callers should check for a negative result before using it
        // as a distance.
        if (myScript != null && myScript.m_AudioSource != null)
            return myScript.m_AudioSource.minDistance;
        return -1.0f;
    }

    public void setAudioMaxDist(float distance)
    {
        if (myScript != null)
        {
            // Created the same way as for the minimum distance, so both distance setters work on
            // one shared component.
            if (myScript.m_AudioSource == null)
                myScript.m_AudioSource = myScript.gameObject.AddComponent<AudioSource>();

            if (myScript.m_AudioSource != null)
                myScript.m_AudioSource.maxDistance = distance;
        }
    }

    public float audioMaxDist()
    {
        // The same -1 fallback as audioMinDist.
        if (myScript != null && myScript.m_AudioSource != null)
            return myScript.m_AudioSource.maxDistance;
        return -1.0f;
    }

    public bool audioPlaying()
    {
        // Returns false when no audio source exists, the same answer as a source that is present
        // but stopped.
        return (myScript != null && myScript.m_AudioSource != null && myScript.m_AudioSource.isPlaying);
    }

    public bool audioLooping()
    {
        // A missing source reads as not looping, so false alone cannot tell the two cases apart.
        return (myScript != null && myScript.m_AudioSource != null && myScript.m_AudioSource.loop);
    }

    public void loadAudio(string name, bool playAtStart = false)
    {
        if (myScript != null)
        {
            // Both the name and the playAtStart flag go unchanged to
            // myScript.ReplaceAudioWithAsset. Whether playback starts depends on that method.
            myScript.ReplaceAudioWithAsset(name, playAtStart);
        }
    }

    // Values should be between -3.0F and 3.0F
    public void setAudioPitch(float value)
    {
        if (myScript != null)
        {
            // Creates the source on demand, like the other audio setters.
            if (myScript.m_AudioSource == null)
                myScript.m_AudioSource = myScript.gameObject.AddComponent<AudioSource>();

            if (myScript.m_AudioSource != null)
                myScript.m_AudioSource.pitch = value;
        }
    }

    public float getAudioPitch()
    {
        // The fallback 1.0 is also Unity's normal playback pitch, so a missing source and a source
        // at normal speed give the same result.
        if (myScript != null && myScript.m_AudioSource != null)
            return myScript.m_AudioSource.pitch;
        return 1.0f;
    }

    // Values should be between -1.0F and 1.0F
    public void setStereoPan(float value)
    {
        if (myScript != null)
        {
            // Creates the source on demand, like the other audio setters.
            if (myScript.m_AudioSource == null)
                myScript.m_AudioSource = myScript.gameObject.AddComponent<AudioSource>();

            if (myScript.m_AudioSource != null)
                myScript.m_AudioSource.panStereo = value;
        }
    }

    public float getStereoPan()
    {
        // The fallback 0 is the centred position, so a missing source reads the same as one panned
        // to the middle.
        if (myScript != null && myScript.m_AudioSource != null)
            return myScript.m_AudioSource.panStereo;
        return 0.0f;
    }

    // Sets how much the 3D engine has an effect on the AudioSource.
    public void setSpatialBlend(float value)
    {
        if (myScript != null)
        {
            // Creates the source on demand. In Unity, 0 gives a fully 2D sound and 1 a fully 3D
            // positioned sound.
            if (myScript.m_AudioSource == null)
                myScript.m_AudioSource = myScript.gameObject.AddComponent<AudioSource>();

            if (myScript.m_AudioSource != null)
                myScript.m_AudioSource.spatialBlend = value;
        }
    }

    public float getSpatialBlend()
    {
        // The fallback 0 matches a fully 2D source, so a missing source cannot be told apart from
        // a 2D one.
        if (myScript != null && myScript.m_AudioSource != null)
            return myScript.m_AudioSource.spatialBlend;
        return 0.0f;
    }

    // ANIMATION

    public void enableAnimator(bool _tf)
    {
        // Unlike audio, no Animator is ever created, so this does nothing on an object without
        // one.
        if (myScript != null && myScript.m_Animator != null)
            myScript.m_Animator.enabled = _tf;
    }

    public bool getAnimEnabled()
    {
        // Returns false when the Animator is missing, the same as when it is disabled.
        return (myScript != null && myScript.m_Animator != null && myScript.m_Animator.enabled);
    }

    public void setAnimBool(string paramName, bool value)
    {
        // The parameter name must match a parameter in the Animator's controller for the value to
        // have any effect.
        if (myScript != null && myScript.m_Animator != null)
            myScript.m_Animator.SetBool(paramName, value);
    }

    public void setAnimNum(string paramName, float value)
    {
        // Numbers are stored as Animator float parameters. An int parameter should not be set
        // through this path.
        if (myScript != null && myScript.m_Animator != null)
            myScript.m_Animator.SetFloat(paramName, value);
    }

    public bool getAnimBool(string paramName)
    {
        // The && chain stops before GetBool runs, so a missing Animator returns false rather than
        // failing.
        return (myScript != null && myScript.m_Animator != null && myScript.m_Animator.GetBool(paramName));
    }

    public float getAnimNum(string paramName)
    {
        // The fallback -1 can also be a real parameter value, so callers that allow negative
        // values cannot tell a missing Animator apart from one.
        if (myScript != null && myScript.m_Animator != null)
            return myScript.m_Animator.GetFloat(paramName);
        return -1.0f;
    }

    public bool checkAnimName(string name)
    {
        if (myScript != null && myScript.m_Animator != null)
        {
            // Only layer 0 is read, so states on other Animator layers are never matched. The
            // state info is stored in the shared field myScript.m_A, and each call to
            // checkAnimName or checkAnimTag overwrites it.
            myScript.m_A = myScript.m_Animator.GetCurrentAnimatorStateInfo(0);
            // IsName accepts either the bare state name or the layer-qualified path, so both "Run"
            // and "Base Layer.Run" match a state named Run on the base layer.
            return myScript.m_A.IsName(name);
        }
        return false;
    }

    public bool checkAnimTag(string tag)
    {
        if (myScript != null && myScript.m_Animator != null)
        {
            // Reads layer 0 into the same shared m_A field as checkAnimName. IsTag then compares
            // the tag set on the current state, so several states can share one tag and match the
            // same check.
            myScript.m_A = myScript.m_Animator.GetCurrentAnimatorStateInfo(0);
            return myScript.m_A.IsTag(tag);
        }
        return false;
    }

    // COLLIDER

    public void enableCollider(bool _tf)
    {
        // Like the Animator, no collider is added when m_Collider is missing, so this call is
        // ignored on an object without one.
        if (myScript != null && myScript.m_Collider != null)
            myScript.m_Collider.enabled = _tf;
    }

    public void collideTrigger(bool _tf)
    {
        // With isTrigger true, other colliders pass through this one and Unity sends trigger
        // events instead of collision responses. Setting it back to false restores solid contact.
        if (myScript != null && myScript.m_Collider != null)
            myScript.m_Collider.isTrigger = _tf;
    }
}
