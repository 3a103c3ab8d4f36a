/*
 * Forwards clicks from a Button, or from a Toggle when there is no Button, to YJUIEventManager,
 * which identifies the sender by its full path; the sender unregisters itself when destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class YJUIEventSender : YJBehaviour
{
    public YJUIEventSender() { }
    protected override void Awake()
    {
        base.Awake();
        Button btn = GetComponent<Button>();
        if (btn != null)
        {
            btn.onClick.AddListener(OnClickButton);
        }
        else
        {
            Toggle t = GetComponent<Toggle>();
            t.onValueChanged.AddListener(OnValueChanged);
        }
    }
    public string FullPath
    {
        get
        {
            return YJPathHelper.GetFullPath(transform);
        }
    }
    void OnClickButton()
    {
        YJUIEventManager.Instance.HandleClick(this);
    }
    void OnValueChanged(bool sel)
    {
        // Only switching the Toggle on counts as a click; switching it off is ignored.
        if (sel)
        {
            YJUIEventManager.Instance.HandleClick(this);
        }
    }
    void OnDestroy()
    {
        YJUIEventManager.Instance.Unregister(this);
    }
}
