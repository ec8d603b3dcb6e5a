/*
 * Drives the visibility of camera navigation and selects a camera view through values kept in
 * LevelHandler. Start stores m_UIBool as false. Each frame, Update reads that flag and the mode
 * value. In mode 1 it shows m_CamNav and stores the selected view name under m_CamView, showing
 * that view's caption if it has one. In any other mode it hides the navigation. When the flag is
 * off or the object is inactive, it hides the navigation and resets the selection. setCamView
 * changes the selection and toggleLabels flips a stored flag.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PainClinicUI : MonoBehaviour
{
    [SerializeField] string m_UIBool = "PainClinicUI";
    [SerializeField] string m_UIMode = "PainClinicMode";

    [SerializeField] string m_CamView = "PainClinicCam";
    [SerializeField] string m_ShowLabels = "PainClinicLabels";

    [SerializeField] GameObject m_CamNav;
    [SerializeField] List<string> m_CamViews = new List<string>();
    [SerializeField] List<string> m_CamViewText = new List<string>();
    [SerializeField] int m_CurrentCamView = 0;
    [SerializeField] GameObject m_CamTextPanel;
    [SerializeField] Text m_CamTextObj;

    void Start()
    {
        // Update starts in its hidden branch until this flag is stored as true.
        LevelHandler.storeBool(m_UIBool, false);
    }

    // Update is called once per frame
    void Update()
    {
        if(gameObject.activeInHierarchy && LevelHandler.getBool(m_UIBool))
        {
            //Clinical UI
            if(LevelHandler.getInt(m_UIMode) == 1)
            {
                if(m_CamNav != null && m_CamNav.activeInHierarchy == false)
                {
                    m_CamNav.SetActive(true);
                }

                try
                {
                    // An index at or past the end of m_CamViews wraps to the first view; for
                    // example, 5 with three views becomes 0.
                    if(m_CurrentCamView >= m_CamViews.Count)
                    {
                        m_CurrentCamView = 0;
                    }

                    // A negative index, or a caption list shorter than the view list, throws here
                    // or on the next line; the empty catch below swallows it.
                    LevelHandler.storeString(m_CamView, m_CamViews[m_CurrentCamView]);
                    string text = m_CamViewText[m_CurrentCamView];
                    // An empty caption leaves the panel and the text as they were.
                    if(text != "")
                    {
                        if(m_CamTextPanel != null)
                        {
                            m_CamTextPanel.SetActive(true);
                        }
                        if(m_CamTextObj != null)
                        {
                            m_CamTextObj.text = text;
                        }
                    }
                }
                catch
                {
                    
                }
                
            }
            else //General UI
            {
                if(m_CamNav != null && m_CamNav.activeInHierarchy == true)
                {
                    m_CamNav.SetActive(false);
                }
            }
        }
        else
        {
            if(m_CamNav != null)
            {
                m_CamNav.SetActive(false);
            }

            // Leaving the UI always returns the selection to the first view.
            m_CurrentCamView = 0;

            if(m_CamNav != null && m_CamNav.activeInHierarchy == true)
            {
                m_CamNav.SetActive(false);
            }
        }
    }

    public void setCamView(int view)
    {
        // Any integer is accepted; Update wraps values that are too large.
        m_CurrentCamView = view;
    }

    public void toggleLabels()
    {
        // Flips the flag stored under m_ShowLabels.
        LevelHandler.storeBool(m_ShowLabels, !LevelHandler.getBool(m_ShowLabels));
    }
}
