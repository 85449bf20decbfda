// Stand-in for NGUI (Tasharen's UI library): a button that, when clicked, sends its target the message named in the scene.
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;

	private void OnClick()
	{
		if (target != null)
		{
			target.SendMessage(functionName, null, SendMessageOptions.DontRequireReceiver);
		}
	}
}
