/*
 * Reacts to objects entering its trigger. A golem sets _isGolem and is told to fall toward the
 * _somethigOver transform's position. A boulder sets _isBoulder, disables a BoxCollider on this
 * object and is told to fall there as well. Any entry sets _blockUnder, making nothingOver return
 * false. The private setState with STATE_IDLE resets all three flags.
 */
using UnityEngine;

public class COverHole : MonoBehaviour
{
	public static int STATE_IDLE = 0, STATE_GOLEM_FALL = 1;

	private int _state;

	[SerializeField]
	private BoxCollider _somethigOver;

	private bool _isGolem = false, _isBoulder = false, _blockUnder = false;

	private CBlockManager _blockManager;
	private CGolem _golem;

	// Start is called before the first frame update
	private void Start()
	{
		_blockManager = CBlockManager.Inst;
		_golem = _blockManager.GetComponentInChildren<CGolem>();
	}

	// Update is called once per frame
	private void Update()
	{
	}

	public bool nothingOver()
	{
		return !_blockUnder;
	}

	public bool isBoulder()
	{
		return _isBoulder;
	}

	public bool isGolem()
	{
		return _isGolem;
	}

	public int getState()
	{
		return _state;
	}

	private void setState(int aState)
	{
		_state = aState;

		if (aState == STATE_IDLE)
		{
			_isGolem = _isBoulder = _blockUnder = false;
		}
		else if (aState == STATE_GOLEM_FALL)
		{
			_golem.fallingGolem(_somethigOver.transform.position);
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.GetComponent<CGolem>() != null)
		{
			_isGolem = true;
			other.gameObject.GetComponent<CGolem>().fallingGolem(_somethigOver.transform.position);
		}
		else if (other.gameObject.GetComponent<CBoulder>() != null)
		{
			_isBoulder = true;
			GetComponent<BoxCollider>().enabled = false;
			other.gameObject.GetComponent<CBoulder>().fallingBoulder(_somethigOver.transform.position);
		}

		_blockUnder = true;
	}
}
