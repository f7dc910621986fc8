using UnityEngine;

/// <summary>
/// The tutorial's highlight. Every frame it moves and sizes its own rect onto _target, so it
/// follows the rects that GuideManager tweens.
/// </summary>
public class Guide : MonoBehaviour
{
    private static Guide instance;
    public static Guide Instance
    {
        get
        {
            return instance;
        }
    }

    [HideInInspector]
    public RectTransform _target;

    private RectTransform rect;

    private void Awake()
    {
        instance = this;
        rect = GetComponent<RectTransform>();
    }

    void Update()
    {
        if (_target == null)
        {
            return;
        }
        rect.position = _target.position;
        rect.sizeDelta = new Vector2(_target.sizeDelta.x * _target.localScale.x, _target.sizeDelta.y * _target.localScale.y);
    }
}
