/*
 * Toggles doors with the left mouse button. On each click, while door toggling is enabled, it
 * casts a ray from the main camera through the cursor. If the hit object has an enabled
 * CDoorObject, a closed door opens, and an open door closes only when nothingBeneath reports true.
 * A single instance is kept: Inst returns it, or creates one on a new GameObject, and Awake
 * destroys any duplicate. enableDoors and disableDoors switch the click handling on and off.
 */
using UnityEngine;

public class CMouseController : MonoBehaviour
{

	[SerializeField]
	private bool _doorsEnabled = true;

	private Vector3 _mousePos = new Vector3();

	private static CMouseController _inst;

	//Propiedad
	public static CMouseController Inst
	{
		get
		{
			if (_inst == null)
				return new GameObject("CMouseController").AddComponent<CMouseController>();
			else
				return _inst;
		}
	}

	private void Awake()
	{
		if (_inst != null && _inst != this)
		{
			Destroy(gameObject);
			return;
		}

		_inst = this;
	}

	private void Start()
	{

	}

	private void Update()
	{
		_mousePos = Input.mousePosition;

		if (_doorsEnabled)
			if (Input.GetKeyDown(KeyCode.Mouse0))
			{
				RaycastHit hit;
				Ray ray = Camera.main.ScreenPointToRay(_mousePos);

				// The return value is ignored. On a miss, hit keeps its default with a null
				// collider, which the check below handles.
				Physics.Raycast(ray, out hit);

				Debug.DrawRay(ray.origin, ray.direction, Color.cyan, 5.0f);

				if (hit.collider != null)
				{
					GameObject goHit = null;

					goHit = hit.collider.gameObject.GetComponent(typeof(CDoorObject)) != null ? hit.collider.gameObject : null;

					if (goHit != null)
					{
						CDoorObject cDoor = goHit.GetComponent<CDoorObject>();

						if (cDoor.enabled)
						{
							if (cDoor.getState() == CDoorObject.STATE_CLOSED)
							{
								cDoor.setState(CDoorObject.STATE_OPEN);
							}
							else if (cDoor.getState() == CDoorObject.STATE_OPEN)
							{
								if (cDoor.nothingBeneath())
								{
									cDoor.setState(CDoorObject.STATE_CLOSED);
								}
							}
						}
					}
				}
			}
	}

	public void enableDoors()
	{
		_doorsEnabled = true;
	}

	public void disableDoors()
	{
		_doorsEnabled = false;
	}
}
