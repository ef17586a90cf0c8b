using UnityEngine;
using EduUtils.Events;

/// <summary>
/// Shows its first child while hovered, only once the sprite tint is pure white.
/// </summary>
public class TaffInterfaceCapButton : MonoBehaviour
{

    // Use this for initialization
    public void Start()
    {
        gameObject.GetOrAddComponent<MouseEventSystem>().MouseEvent += OnInterfaceButtonTrigger;
        // Hover events need mouse-move capture, so it is turned on globally here.
        MouseEventProccessor.Instance.captureMouseMouveEvents = true;

    }

	void OnInterfaceButtonTrigger(GameObject target, MouseEventType type)
	{
        //make sure interface capitol button happens only after capitol is complete
        if(GetComponent<SpriteRenderer>().color != Color.white )
            return;
		if(type == MouseEventType.ENTER || type == MouseEventType.OVER)
		{
			transform.GetChild(0).gameObject.SetActive(true);
		}
		if(type == MouseEventType.EXIT)
		{
			transform.GetChild(0).gameObject.SetActive(false);
		}
	}
}
