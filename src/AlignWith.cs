/*
 * Keeps this object's local position at Target's, shifted left by half of Target's preferred
 * layout width and then by Offset. It also runs in edit mode.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class AlignWith : MonoBehaviour
{
	public Transform Target;

	public Vector3 Offset;

	private ILayoutElement LayoutElement;

	private void Start()
	{
		this.LayoutElement = (this.Target != null) ? this.Target.GetComponent<ILayoutElement>() : null;
	}

	private void Update()
	{
		if (this.LayoutElement != null)
		{
			base.transform.localPosition = this.Target.transform.localPosition + new Vector3(-this.LayoutElement.preferredWidth / 2f, 0f) + this.Offset;
		}
	}
}
