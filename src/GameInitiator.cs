/*
 * Drives startup loading and shows its progress. Start creates or reuses the DataStore and
 * initializes it, then asks YJPanel to create three panel prefabs; each callback adds its panel to
 * the list. Each LateUpdate adds weighted data progress to weighted panel progress and passes the
 * sum to LoadingPanel. When the sum reaches 1, it reports loading done and destroys its own
 * GameObject.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
public class GameInitiator : MonoBehaviour {

	/// <summary>
	/// Both parts are weighted 0.55, so fully loaded data (0.55) needs only 0.45 from the panels
	/// for the total to reach 1.
	/// </summary>
	private float dataProgress = 0.55f;
	private float panelProgress = 0.55f;
	private float progressPerPanel;

    private DataStore store;

    private List<YJPanel> panels = new List<YJPanel>();
    /// <summary>
    /// Must match the number of panels created in InitPanel for the all-initialized check to pass.
    /// </summary>
    private int panelCount = 3;
	
	// Use this for initialization
	void Start ()
    {
        InitData();
        InitPanel();
      
	}
	
	void LateUpdate ()
    {
        // Nothing is reported until the first panel callback has run.
        if (panels.Count == 0) return;

        float panelTotalProgress = GetPanelTotalProgress();
        float dataTotalProgress = GetDataTotalProgress();
        float totalProgress = panelTotalProgress + dataTotalProgress;
        if (totalProgress >= 1)
        {
            LoadingPanel.LoadingDone();
            Destroy(this.gameObject);
        }
        else
        {
            LoadingPanel.AppenProgress(totalProgress);
        }
	}

    private void InitData()
    {
        store = DataStore.Instance;
        if (store == null)
        {
            GameObject go = new GameObject("_DataStore");
            store = go.AddComponent<DataStore>();
        }
        store.Init();
    }


    private void InitPanel()
    {
        // With three panels, each one counts for one third of the panel share.
        progressPerPanel = 1.0f / panelCount;

        InitChapterSelection();
        InitLevelSelection();
        InitPlayPanel();
    }

  private void InitChapterSelection()
    {
        YJPanel.CreateNormalPanel("UI/Panels/ChapterSelection.prefab", delegate(GameObject o, System.Object o1)
        {
            o.name = "ChapterSelection";
            panels.Add(o.GetComponent<YJPanel>());
        }, null);
    }

  private void InitLevelSelection()
    {
        YJPanel.CreateNormalPanel("UI/Panels/LevelSelection.prefab", delegate(GameObject o, System.Object o1)
        {
            o.name = "LevelSelection";
            panels.Add(o.GetComponent<YJPanel>());
        }, null);
    }

  private void InitPlayPanel()
    {
        YJPanel.CreateNormalPanel("UI/Panels/PlayPanel.prefab", delegate(GameObject o, System.Object o1)
        {
            o.name = "PlayPanel";
            panels.Add(o.GetComponent<YJPanel>());
        }, null);
    }

    private float GetPanelTotalProgress()
    {
        float totalProgress = 0;
        for (int i = 0; i < panels.Count; i++)
        {
            // A panel at progress 0.5 adds 0.5 × 1/3 × 0.55, which is about 0.092.
            totalProgress += panels[i].GetProgress() * this.progressPerPanel * panelProgress;
        }

        // Once all three panels exist and report Inited, the full 0.55 is returned whatever their
        // GetProgress values are.
        if (panels.Count == this.panelCount)
        {
            bool allInited = true;
            for (int i = 0; i < panels.Count; i++)
            {
                if (!panels[i].Inited)
                {
                    allInited = false;
                    break;
                }
            }

            if (allInited)
            {
                return panelProgress;
            }
        }
        return totalProgress;
    }
    
    private float GetDataTotalProgress()
    {
       float totalProgress = 0;
       // Data counts as 0 until a store exists.
       if (store == null) return totalProgress;
       return store.GetProgress() * dataProgress;
    }
    
}
