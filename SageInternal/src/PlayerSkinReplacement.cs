/*
 * On start, finds the owning model through the parent Controller, or through an AnimatedProp when
 * there is none. It then registers itself with that model's PlayerSkin in the slot named by its
 * category; an unknown category throws.
 */
using UnityEngine;

public class PlayerSkinReplacement : MonoBehaviour {
	public enum Category
	{
		Body,
		Gloves,
		Helm,
	}

	[SerializeField]
	private Category m_category;

	void Start()
	{
		Model parentModel = null;
		Controller controller = ObjectUtils.GetParent<Controller>(transform.parent);
		if (controller != null)
		{
			parentModel = controller.Model;
		}
		else
		{
			AnimatedProp animatedProp = ObjectUtils.GetParent<AnimatedProp>(transform.parent);
			parentModel = animatedProp.Model;
		}

		PlayerSkin skin = parentModel.GetComponent<PlayerSkin>();
		switch (m_category)
		{
			case Category.Body:
				skin.Body = this;
				break;
			case Category.Gloves:
				skin.Gloves = this;
				break;
			case Category.Helm:
				skin.Helm = this;
				break;
			default:
				throw new System.NotSupportedException();
		}
	}
}
