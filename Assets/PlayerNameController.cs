/*
 * Name tag that follows its target, faces the main camera and grows as the camera zooms out. Awake
 * caches the main camera and its MouseMover, so both must exist when the tag is created.
 */
using UnityEngine;
using System.Linq;

public class PlayerNameController : MonoBehaviour
{
    private Transform m_cameraTransform;
    private TextMesh m_textMesh;
    private Renderer m_renderer;
	private MouseMover m_mouseControler; 

    public GameObject target;

	[SerializeField]
	private Color maincolor = Color.black;

	[SerializeField]
	private float m_minSize = 1f;

	[SerializeField]
	private float m_maxSize = 2f;

	void Awake()
	{
		m_cameraTransform = Camera.main.transform;
		m_mouseControler = Camera.main.GetComponentInChildren<MouseMover>(); //Seeking Mouse Controler In Camera.
		m_textMesh = GetComponentInChildren<TextMesh>();
		m_renderer = GetComponentInChildren<Renderer>();
		TagColor = maincolor;
	}

	public string TagName
	{ 
		set { m_textMesh.text = value; }
		get { return m_textMesh.text; }
	}
	 
	public Color TagColor
	{
		set { m_renderer.material.color = value; }
		get { return m_renderer.material.color; }
	}

	void LateUpdate()
	{
		float distPercent = m_mouseControler.GetZoomPercent();

		// Size scales linearly with zoom; with sizes 1 and 2, a zoom of 0.5 gives 1.5.
		float currSize = m_minSize + (m_maxSize - m_minSize) * distPercent;

		if (target != null)
		{
			// The tag sits above the target's origin by the height of the combined bounds of the
			// target's renderers, leaving out the tag's own renderer.
			float y = GetObjectSize(target, m_renderer).y;
            transform.position = target.transform.position + y * Vector3.up;
		}

		transform.LookAt(m_cameraTransform, m_cameraTransform.localToWorldMatrix * (Vector4)Vector3.up);
		transform.localScale = new Vector3(currSize, currSize, currSize);

	}

	Vector3 GetObjectSize(GameObject target, params Renderer[] ignore)
	{
		// Returns a zero size when no other renderer is found.
		var renderers = target.GetComponentsInChildren<Renderer>().Except(ignore).ToArray();

		if (renderers.Length == 0)
			return Vector3.zero;

		Bounds bounds = renderers[0].bounds;
		for (int i = 1; i < renderers.Length; i++)
		{
			bounds.Encapsulate(renderers[i].bounds);
		}

		return bounds.size;
	}
	
}
